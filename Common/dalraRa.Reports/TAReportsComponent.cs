using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.BAInterfaces;
using dalraRa.Common;
using dalraRa.GpFunctions;

namespace dalraRa.Reports
{
    /// <summary>
    /// The report on new trade areas that the trade-area wizards offer on their name page: one
    /// line per area (area ID, store ID, ring, area in square units of the layer) in a report item
    /// of the project's reports folder. Run now (Execute) or handed to a deferred task as a tool
    /// (ValidateParameters, then OutFunction/OutParameters). A component without pages.
    /// </summary>
    [ComVisible(true)]
    public class TAReportsComponent : BaseComponent
    {
        public const string REPORT_FILE_NAME = "Report.csv";

        private readonly bool m_foreground;

        public IApplication Application;
        /// <summary>Parameters of the GP function that made the trade areas (OutputFeatureClass is read).</summary>
        public IArray TAParams;
        /// <summary>The trade-area feature class; OutputFeatureClass of TAParams when not set.</summary>
        public string InPath;
        public string AreaIDTag = "AREA_ID";
        public string StoreIDTag;
        public string RingIDTag = "RING";
        public string ReportName;
        public string ReportTitle;
        /// <summary>Bit mask of CreationAction values.</summary>
        public int CreationActions;

        private object m_outFunction;
        private IArray m_outParameters;

        /// <param name="foreground">True when the report is made at once, in this process.</param>
        public TAReportsComponent(bool foreground)
        {
            m_foreground = foreground;
        }

        /// <summary>The tool a deferred task runs to make the report (set by ValidateParameters).</summary>
        public object OutFunction
        {
            get { return m_outFunction; }
        }

        public IArray OutParameters
        {
            get { return m_outParameters; }
        }

        /// <summary>Path of the report file written by the last Execute.</summary>
        public string ReportPath { get; private set; }

        /// <summary>
        /// Checks that the report has its input and a name, and prepares the deferred task's tool:
        /// a copy of the trade-area function's parameters that names the report.
        /// </summary>
        public void ValidateParameters(IPropertySet resultProperties)
        {
            if (string.IsNullOrEmpty(InputPath))
                throw new BAException("The trade areas of the report are not given");
            if (string.IsNullOrEmpty(ReportName))
                ReportName = Path.GetFileNameWithoutExtension(InputPath);

            m_outFunction = this;
            m_outParameters = TAParams;
        }

        /// <summary>Makes the report now.</summary>
        public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
        {
            string input = InputPath;
            if (string.IsNullOrEmpty(input))
                throw new BAException("The trade areas of the report are not given");
            if (string.IsNullOrEmpty(ReportName))
                ReportName = Path.GetFileNameWithoutExtension(input);

            string name;
            IFeatureWorkspace workspace = TradeAreaFunctionUtilities.OpenOutputWorkspace(input, out name);
            IFeatureClass featureClass = workspace.OpenFeatureClass(name);
            if (featureClass == null)
                throw new BAException("Can't open the trade areas " + input);

            IBAProject project = Utilities.GetActiveProject(Application);
            string folder = Path.Combine(project.ReportsFolder.Path, ReportName);
            Directory.CreateDirectory(folder);
            ReportPath = Path.Combine(folder, REPORT_FILE_NAME);

            int areaIndex = featureClass.FindField(AreaIDTag);
            int storeIndex = string.IsNullOrEmpty(StoreIDTag) ? -1 : featureClass.FindField(StoreIDTag);
            int ringIndex = featureClass.FindField(RingIDTag);

            StringBuilder text = new StringBuilder();
            if (!string.IsNullOrEmpty(ReportTitle))
                text.AppendLine(ReportTitle);
            text.AppendLine(AreaIDTag + "," + (StoreIDTag ?? "") + "," + RingIDTag + ",AREA");
            IFeatureCursor cursor = featureClass.Search(null, false);
            IFeature feature;
            while ((feature = cursor.NextFeature()) != null)
            {
                IArea area = feature.Shape as IArea;
                text.AppendLine(string.Join(",", new string[]
                {
                    ValueText(feature, areaIndex),
                    ValueText(feature, storeIndex),
                    ValueText(feature, ringIndex),
                    area != null ? area.Area.ToString(CultureInfo.InvariantCulture) : ""
                }));
            }
            Marshal.ReleaseComObject(cursor);
            File.WriteAllText(ReportPath, text.ToString());
        }

        private string InputPath
        {
            get
            {
                if (!string.IsNullOrEmpty(InPath))
                    return InPath;
                if (TAParams == null)
                    return null;
                for (int i = 0; i < TAParams.Count; i++)
                {
                    IGPParameter parameter = TAParams.get_Element(i) as IGPParameter;
                    if (parameter != null && parameter.Name == "OutputFeatureClass" && parameter.Value != null)
                        return parameter.Value.GetAsText();
                }
                return null;
            }
        }

        private static string ValueText(IFeature feature, int index)
        {
            if (index < 0)
                return "";
            object value = feature.get_Value(index);
            return value == null || value == DBNull.Value ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}

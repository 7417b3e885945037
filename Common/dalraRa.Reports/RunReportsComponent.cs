/*
 * Runs a two-page wizard, a template page and then an actions page, and in Execute makes one
 * trade-area report per chosen template. The input is TradeAreasPath or, when that is empty, the
 * feature class of the polygon layer selected in the table of contents. Templates, action flags
 * and export path are read back from the result properties, each with a fallback when missing. For
 * every template a foreground TAReportsComponent writes the report, its path is stored in
 * ReportPaths, and the report is then exported, printed and opened as the flags ask.
 */
using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using dalraRa.Common;
using dalraRa.ReportingRuntime;

namespace dalraRa.Reports
{
    /// <summary>
    /// The Run Reports wizard of the Reports menu: reports on the trade areas of the layer selected
    /// in the table of contents. Pages: the report templates (SelectTemplatesPage), then what to do
    /// with the reports (QuickReportActionsPage). Execute makes each report in the active project's
    /// reports folder (TAReportsComponent) and views, exports or prints it as asked.
    /// </summary>
    [ComVisible(true)]
    [Guid("8C1E4B7A-2D3F-4E5A-9B6C-7D8E9F0A1B2C")]
    [ClassInterface(ClassInterfaceType.None)]
    public class RunReportsComponent : BaseComponent
    {
        /// <summary>The trade-area feature class; the selected layer's when not set.</summary>
        public string TradeAreasPath;

        /// <summary>Paths of the report files made by the last Execute.</summary>
        public string[] ReportPaths { get; private set; }

        public override string Name
        {
            get { return "Run Reports"; }
        }

        public override string Caption
        {
            get { return "Run Reports"; }
        }

        public override int Init(object Application, IPropertySet propertySet)
        {
            base.Init(Application, propertySet);

            SelectTemplatesPage templatesPage = new SelectTemplatesPage();
            AddPage(templatesPage, null, Caption);
            AddPage(new QuickReportActionsPage(), templatesPage, Caption);
            return 0;
        }

        public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
        {
            string input = TradeAreasPath;
            string layerName = null;
            // With no path given, the selected polygon layer is required; its name then prefixes
            // the report names instead of the file name.
            if (string.IsNullOrEmpty(input))
            {
                IFeatureLayer layer = SelectedTradeAreaLayer();
                if (layer == null)
                    throw new BAUserInfoException("Select a trade-area (polygon) layer in the table of contents to run reports on.");
                input = ((IDataset)layer.FeatureClass).GetDatasetFilePath();
                layerName = layer.Name;
            }

            // Falls back to every known template when the property is missing or is not a string
            // array.
            string[] templates = WizardUtilities.GetPropertyOrNull(resultProperties, "ReportTemplates") as string[]
                ?? SelectTemplatesPage.TEMPLATES;
            object actionsValue = WizardUtilities.GetPropertyOrNull(resultProperties, "ReportCreationActions");
            // A missing mask means view only; a null export path later skips export even when its
            // flag is set.
            int actions = actionsValue is int ? (int)actionsValue : (int)Globals.ReportCreationActionFlags.rcaViewReport;
            string exportPath = WizardUtilities.GetPropertyOrNull(resultProperties, Globals.PropNameReportExportPath) as string;

            // Slots are filled one per finished report, so if a report throws, the later slots
            // stay null.
            ReportPaths = new string[templates.Length];
            for (int i = 0; i < templates.Length; i++)
            {
                TAReportsComponent report = new TAReportsComponent(true);
                report.Application = m_application;
                report.InPath = input;
                report.ReportTitle = templates[i];
                // For example, layer "Stores TA" and template "Trade Area Summary" give "Stores TA
                // Trade Area Summary"; TAReportsComponent uses this name as the report's folder,
                // so each template gets its own folder.
                report.ReportName = (layerName ?? System.IO.Path.GetFileNameWithoutExtension(input)) + " " + templates[i];
                report.CreationActions = actions;
                report.Execute(resultProperties, wizardParams);
                ReportPaths[i] = report.ReportPath;

                if ((actions & (int)Globals.ReportCreationActionFlags.rcaExportReport) != 0 && !string.IsNullOrEmpty(exportPath))
                {
                    // One template exports to the path as given; with several, a numbered suffix
                    // keeps the files apart, e.g. out\r.pdf becomes out\r_1.pdf, out\r_2.pdf.
                    string target = templates.Length == 1 ? exportPath
                        : System.IO.Path.Combine(System.IO.Path.GetDirectoryName(exportPath),
                            System.IO.Path.GetFileNameWithoutExtension(exportPath) + "_" + (i + 1) + System.IO.Path.GetExtension(exportPath));
                    ReportFrameworkUtilities.ExportReport(report.ReportPath, target, 0, IntPtr.Zero, true);
                }
                // Printing and viewing happen inside the loop, so each report is printed on the
                // default printer (one collated copy) and opened before the next is made.
                if ((actions & (int)Globals.ReportCreationActionFlags.rcaPrintReport) != 0)
                    ReportUtilities.PrintReport(report.ReportPath, "", 1, true);
                if ((actions & (int)Globals.ReportCreationActionFlags.rcaViewReport) != 0)
                    ReportUtilities.OpenReportFile(report.ReportPath, m_application);
            }
        }

        /// <summary>The polygon feature layer selected in the table of contents, or null.</summary>
        private IFeatureLayer SelectedTradeAreaLayer()
        {
            // Returns null when there is no application, no map document, a selected item that is
            // not a feature layer, a layer with no feature class, or a non-polygon shape type.
            IApplication application = m_application;
            IMxDocument document = application != null ? application.Document as IMxDocument : null;
            IFeatureLayer layer = document != null ? document.SelectedLayer as IFeatureLayer : null;
            if (layer == null || layer.FeatureClass == null || layer.FeatureClass.ShapeType != esriGeometryType.esriGeometryPolygon)
                return null;
            return layer;
        }
    }
}

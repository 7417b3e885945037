using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.esriSystem;

using dalraRa.Common;

namespace dalraRa.Reports
{
    /// <summary>
    /// Print Map (Reports menu): prints the document's page layout, the map as laid out for the page. A
    /// component without pages: the wizard executes it at once.
    /// </summary>
    [ComVisible(true)]
    [Guid("5B2D7E1F-3A4C-4D6E-8F9A-1B2C3D4E5F60")]
    [ClassInterface(ClassInterfaceType.None)]
    public class MapLayoutReportComponent : BaseComponent
    {
        public override string Name
        {
            get { return "Print Map"; }
        }

        public override string Caption
        {
            get { return "Print Map"; }
        }

        public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
        {
            if (m_application == null)
                throw new BAException("The map can't be printed without the application");
            m_application.PrintDocument();
        }
    }
}

// Stand-in for the host GIS application's API (GeoprocessingUI): a tool dialog's custom parameter control and the
// editor (the dialog) that it reads and writes parameter values through.
using ESRI.ArcGIS.Geoprocessing;

namespace ESRI.ArcGIS.GeoprocessingUI
{
    public interface IMdElementEditor
    {
        IGPValue GetValue(string name);
        void SetValue(string name, IGPValue value);
        bool GetEnabled(string name);
    }

    public interface IMdElementCtrl
    {
        void Initialize(IMdElementEditor editor, string propname, string Dependencies);
        void Uninitialize();
        void Refresh();
    }
}

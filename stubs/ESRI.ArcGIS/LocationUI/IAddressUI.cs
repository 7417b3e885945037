// Stand-in for the host GIS application's API (LocationUI): a locator's rematch dialog. The stand-in's locator
// has no user interface (ILocator.UserInterface is null), so nothing implements this.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.LocationUI
{
    public interface IAddressUI
    {
        void RematchTable(int hWnd, IFeatureClass inputTable, string inputFieldNames, string inputJoinFieldName,
            IFeatureClass outputTable, string outputFieldNames, string outputJoinFieldName, ILocator locator);
    }
}

// Stand-in for the host GIS API (ESRI.ArcGIS.Display enums).
namespace ESRI.ArcGIS.Display
{
    public enum esriSimpleMarkerStyle
    {
        esriSMSCircle = 0,
        esriSMSSquare = 1,
        esriSMSCross = 2,
        esriSMSX = 3,
        esriSMSDiamond = 4
    }

    public enum esriSimpleLineStyle
    {
        esriSLSSolid = 0,
        esriSLSDash = 1,
        esriSLSDot = 2,
        esriSLSDashDot = 3,
        esriSLSDashDotDot = 4,
        esriSLSNull = 5,
        esriSLSInsideFrame = 6
    }

    public enum esriSimpleFillStyle
    {
        esriSFSSolid = 0,
        esriSFSNull = 1,
        esriSFSHollow = 1,
        esriSFSHorizontal = 2,
        esriSFSVertical = 3,
        esriSFSForwardDiagonal = 4,
        esriSFSBackwardDiagonal = 5,
        esriSFSCross = 6,
        esriSFSDiagonalCross = 7
    }
}

// Stand-in for the host GIS application's API (ArcMapUI): the application's start dialog, where the user picks a
// document to open (FilePath, empty when none was chosen).
namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IStartupDialog
    {
        string FilePath { get; }
        bool DoModal(int hWnd);
    }
}

// Stand-in for the host GIS application's API (Editor): the editor's events (an edit session starting, ...).
namespace ESRI.ArcGIS.Editor
{
    public delegate void IEditEvents_OnStartEditingEventHandler();

    public delegate void IEditEvents_OnStopEditingEventHandler(bool save);

    public interface IEditEvents_Event
    {
        event IEditEvents_OnStartEditingEventHandler OnStartEditing;
        event IEditEvents_OnStopEditingEventHandler OnStopEditing;
    }
}

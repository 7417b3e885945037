// Stand-in for the host GIS application's API (Framework): the running application as the extension sees it.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Framework
{
    public interface IApplication
    {
        string Name { get; }
        string Caption { get; set; }
        int hWnd { get; }
        bool Visible { get; set; }
        IDocument Document { get; }
        ICommandItem CurrentTool { get; set; }
        ITemplates Templates { get; }
        IExtension FindExtensionByName(string extensionName);
        IExtension FindExtensionByCLSID(UID extensionCLSID);
        void OpenDocument(string path);
        void SaveDocument(string saveAsPath);
        void PrintDocument();
    }

    /// <summary>The document paths of the application's templates, the current document's last.</summary>
    public interface ITemplates
    {
        int Count { get; }
        string this[int index] { get; }
    }

    public interface IApplicationStatus
    {
        bool Initialized { get; }
    }

    public delegate void IApplicationStatusEvents_InitializedEventHandler();

    public interface IApplicationStatusEvents_Event
    {
        event IApplicationStatusEvents_InitializedEventHandler Initialized;
    }
}

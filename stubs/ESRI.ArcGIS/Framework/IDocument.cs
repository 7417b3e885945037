// Stand-in for the host GIS application's API (Framework): the application's document (its command bars and key bindings;
// the map side is IMxDocument).
namespace ESRI.ArcGIS.Framework
{
    public interface IDocument
    {
        string Title { get; set; }
        IApplication Parent { get; }
        ICommandBars CommandBars { get; }
        IAcceleratorTable Accelerators { get; }
    }

    public interface IDocumentDirty
    {
        bool IsDirty();
        void SetDirty();
    }

    public interface IDocumentDirty2 : IDocumentDirty
    {
        void SetClean();
    }
}

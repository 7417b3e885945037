// Stand-in for the host GIS application's API (SystemUI): a command that, once current, receives the map's mouse and key input.
namespace ESRI.ArcGIS.SystemUI
{
    public interface ITool
    {
        int Cursor { get; }
        bool Deactivate();
        bool OnContextMenu(int x, int y);
        void OnDblClick();
        void OnKeyDown(int keyCode, int shift);
        void OnKeyUp(int keyCode, int shift);
        void OnMouseDown(int button, int shift, int x, int y);
        void OnMouseMove(int button, int shift, int x, int y);
        void OnMouseUp(int button, int shift, int x, int y);
        void Refresh(int hdc);
    }
}

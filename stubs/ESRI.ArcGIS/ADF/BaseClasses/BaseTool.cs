// Stand-in for the host GIS application's API (ADF.BaseClasses): the base class of tools, commands that take the
// map's mouse and key input while they are the current tool. Every input method does nothing unless overridden.
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.ADF.BaseClasses
{
    public abstract class BaseTool : BaseCommand, ITool
    {
        protected BaseTool()
        {
        }

        public virtual int Cursor
        {
            get { return 0; }
        }

        /// <summary>True: the tool lets another become current.</summary>
        public virtual bool Deactivate()
        {
            return true;
        }

        /// <summary>False: the application shows its own context menu.</summary>
        public virtual bool OnContextMenu(int x, int y)
        {
            return false;
        }

        public virtual void OnDblClick()
        {
        }

        public virtual void OnKeyDown(int keyCode, int shift)
        {
        }

        public virtual void OnKeyUp(int keyCode, int shift)
        {
        }

        public virtual void OnMouseDown(int button, int shift, int x, int y)
        {
        }

        public virtual void OnMouseMove(int button, int shift, int x, int y)
        {
        }

        public virtual void OnMouseUp(int button, int shift, int x, int y)
        {
        }

        public virtual void Refresh(int hDC)
        {
        }
    }
}

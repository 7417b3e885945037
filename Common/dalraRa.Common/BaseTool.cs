using ESRI.ArcGIS.Framework;

namespace dalraRa.Common
{
    /// <summary>
    /// Base of the extension's map tools: keeps the application given to OnCreate.
    /// </summary>
    public abstract class BaseTool : ESRI.ArcGIS.ADF.BaseClasses.BaseTool
    {
        protected IApplication m_App;

        protected BaseTool()
        {
            m_category = "Business Analyst";
        }

        /// <summary>The bitmap handle, or 0 when it doesn't fit in an int (see BaseCommand.HandleToInt).</summary>
        public override int Bitmap
        {
            get { return BaseCommand.HandleToInt(m_bitmap); }
        }

        public override void OnCreate(object hook)
        {
            m_App = hook as IApplication;
        }

        /// <summary>
        /// A click at a map point (X, Y in map units), as a recorded scenario replays it. Tools
        /// that act on a clicked point override it; others ignore it.
        /// </summary>
        public virtual void OnMouseDown(int button, double[] mapPoint)
        {
        }
    }
}

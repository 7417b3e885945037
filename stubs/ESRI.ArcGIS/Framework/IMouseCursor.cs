// Stand-in for the host GIS application's API (Framework): sets the application's mouse cursor (the wait cursor while work runs).
namespace ESRI.ArcGIS.Framework
{
    public interface IMouseCursor
    {
        void SetCursor(object cursor);
    }

    public class MouseCursorClass : IMouseCursor
    {
        /// <summary>Takes a cursor number (2 = wait cursor, 0 = default) or a System.Windows.Forms.Cursor.</summary>
        public void SetCursor(object cursor)
        {
            System.Windows.Forms.Cursor c = cursor as System.Windows.Forms.Cursor;
            if (c == null)
                c = System.Convert.ToInt32(cursor) == 2 ? System.Windows.Forms.Cursors.WaitCursor : System.Windows.Forms.Cursors.Default;
            try
            {
                System.Windows.Forms.Cursor.Current = c;
            }
            catch
            {
            }
        }
    }
}

using System.Windows.Forms;
using System.Drawing;

namespace dalraRa.BAExtension
{
    /// <summary>
    /// Class that can draw and update a drop marker inside a certain control.
    /// Drop marker is a rectangle.
    /// </summary>
    class DropMarker
    {
        #region Variables
        Rectangle m_rectangle = new Rectangle();
        Control m_control;
        Color m_color;
        #endregion

        #region Constructor
        public DropMarker(Control controlToDrawOn)
        {
            m_control = controlToDrawOn;
            // Draw runs on every repaint of the control and fills the current rectangle with the
            // current color.
            m_control.Paint += new PaintEventHandler(Draw);
        }
        #endregion

        #region Properties
        public Rectangle Rectangle
        {
            get { return m_rectangle; }
            set
            {
                // Order matters: Update invalidates m_rectangle, so the old area is repainted with
                // the background before the field changes, and the new area is then drawn in
                // black.
                Update(m_control.BackColor);
                m_rectangle = value; 
                Update(Color.Black);
            }
        }

        public Color Color
        {
            get { return m_color; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Updates the drawing of the drop marker
        /// </summary>
        public void Update(Color color)
        {
            // With an empty rectangle nothing is invalidated and the color is not stored.
            if (m_control != null && m_rectangle != Rectangle.Empty)
            {
                m_color = color;
                m_control.Invalidate(m_rectangle);
                // Forces the repaint now, so Draw uses the color just set and not one from a later
                // call.
                m_control.Update();
            }
        }

        /// <summary>
        /// Clears the area the drop marker is occupying with the background of the control
        /// </summary>
        public void Clear()
        {
            Update(m_control.BackColor);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Draws the drop marker
        /// </summary>
        private void Draw(object sender, PaintEventArgs e)
        {
            SolidBrush brush = new SolidBrush(m_color);
            e.Graphics.FillRectangle(brush, m_rectangle);
            brush.Dispose();
        }
        #endregion
    }
}

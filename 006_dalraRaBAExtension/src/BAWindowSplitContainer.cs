/*
 * Adds a custom-painted splitter to a SplitContainer: a bevelled border, a short grip line and two
 * 10-pixel buttons whose clicks it handles itself. OnPaint recomputes both button rectangles from
 * the splitter rectangle on every paint. OnMouseMove hit-tests them into selection flags, which
 * the press, release and click handlers read to decide whether to act on the event or pass it to
 * the base splitter. The expand button pushes the splitter to the far edge, collapsing the second
 * panel, and remembers the distance it had so a later click can restore it. The split button flips
 * the orientation and centres the splitter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace dalraRa.BAExtension
{
	/// <summary>
	/// Derived from System.Windows.Forms.SplitContainer, this class draws its own splitter with two buttons.
	/// The expand button collapses the second panel and restores it on the next click. The split button
	/// switches the orientation and divides the container into 1/2 the height/width.
	/// </summary>
	public class BAWindowSplitContainer : SplitContainer
	{
		#region Member Variables
		/// <summary>
		/// Cleared only while base.OnPaint runs, so Focused reports false during base painting.
		/// </summary>
		private bool m_focused = true;
		/// <summary>
		/// True from a press away from the buttons until the release restores the width; while
		/// true, OnPaint draws the saved rectangle instead of the live splitter.
		/// </summary>
		private bool m_dragging = false;
		/// <summary>
		/// Width before the drag began; zero means none was saved, and OnMouseUp then restores
		/// nothing and leaves m_dragging set.
		/// </summary>
		private int m_oldSplitterWidth;
		#endregion.

		/// <summary>
		/// Set only in OnPaint; before the first paint they are empty, so hit tests fail.
		/// </summary>
		private Rectangle m_expandButtonRect;
		private Rectangle m_splitButtonRect;

		/// <summary>
		/// The arrow and stroke offsets, up to 8 pixels, fit inside this 10 by 10 size.
		/// </summary>
		private const int c_buttonSizeX = 10;
		private const int c_buttonSizeY = 10;

		#region Constructors and Destructors
		/// <summary>
		/// Constructor. Simply calls the base styles and assigns some default styles like re-draw-on-resize
		/// to ensure that the control looks the way that we want it to.
		/// </summary>
		public BAWindowSplitContainer()
		{
			// ResizeRedraw repaints on every resize, so the buttons follow the splitter's new
			// bounds.
			SetStyle(ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer |
				ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);

			m_direction = ExpandButtonDirection.Down;
		}

		/// <summary>
		/// Called when the control is created.
		/// </summary>
		protected override void OnCreateControl()
		{
			// Base creation runs first, so Orientation below already holds the value the owner
			// set.
			base.OnCreateControl ();
			// The owner has set the orientation by now: the arrow starts at its expanded direction.
			m_direction = Orientation == Orientation.Vertical ? ExpandButtonDirection.Right : ExpandButtonDirection.Down;
		}
		#endregion

		#region Public functions
		public override bool Focused 
		{
			get { return m_focused && base.Focused; }
		}

		/// <summary>
		/// Paint the control.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Focused returns false while the base class paints, and true again right after.
			m_focused = false;
			base.OnPaint(e);
			m_focused = true;
			// During a drag the splitter is painted at the rectangle saved at the press, not where
			// the base currently reports it.
			Rectangle rect = m_dragging ? m_mySplitterRectangle : SplitterRectangle;

			// Border rectangle
            e.Graphics.DrawRectangle(new Pen(Color.Gray), new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height));

			// Inset effect
			e.Graphics.DrawRectangle(new Pen(Color.White), new Rectangle(rect.Left, rect.Top, rect.Width + 1, rect.Height + 1));
			// The second and third rectangles step one and two pixels outward to give the inset
			// bevel.
			e.Graphics.DrawRectangle(new Pen(Color.LightSlateGray), new Rectangle(rect.Left - 1, rect.Top - 1, rect.Width + 1, rect.Height + 1));
			e.Graphics.DrawRectangle(new Pen(Color.DarkGray), new Rectangle(rect.Left - 2, rect.Top - 2, rect.Width + 2, rect.Height + 2));

			// Centre of the splitter, used to place the grip line.
			int y = rect.Y + rect.Height/2;
			int x = rect.X + rect.Width/2;
			// The grip line spans a third of the splitter's length; a 300-pixel-wide splitter gets
			// a line from x-50 to x+50.
			if(Orientation == Orientation.Horizontal)
			{
				e.Graphics.DrawLine(Pens.White, x - rect.Width/6, y-1, x + rect.Width/6, y-1);
				e.Graphics.DrawLine(Pens.Gray, x - rect.Width/6, y, x + rect.Width/6, y);

				// Buttons sit at the right end: with X 0 and width 300 the split button starts at
				// 287 and the expand button at 275, leaving a 2-pixel gap.
				m_splitButtonRect = new Rectangle(rect.X+rect.Width - c_buttonSizeX-3, rect.Y + 3, c_buttonSizeX, c_buttonSizeY);
				m_expandButtonRect = new Rectangle(rect.X+rect.Width - c_buttonSizeX-5 - c_buttonSizeX, rect.Y + 3, c_buttonSizeX, c_buttonSizeY);
			}
			else
			{
				e.Graphics.DrawLine(Pens.White, x-1, y - rect.Height/6, x-1, y + rect.Height/6);
				e.Graphics.DrawLine(Pens.Gray, x, y - rect.Height/6, x, y + rect.Height/6);
				
				// Side-by-side layout puts both buttons at the bottom of the splitter, mirroring the
				// stacked placement along the other axis.
				m_splitButtonRect = new Rectangle(rect.X + 3, rect.Y+rect.Height - c_buttonSizeY-3, c_buttonSizeX, c_buttonSizeY);
				// With Y 0 and height 400 the split button starts at 387 and the expand button
				// above it at 375.
				m_expandButtonRect = new Rectangle(rect.X + 3, rect.Y+rect.Height - c_buttonSizeY-5 - c_buttonSizeY, c_buttonSizeX, c_buttonSizeY);
			}

			// Drawn after the rectangles are set, so the buttons use this paint's positions.
			DrawExpandButton(e.Graphics, m_direction);
			DrawSplitButton(e.Graphics, Orientation);
		}

		/// <summary>
		/// Paint the background of the control.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground (e);
		}

		/// <summary>
		/// Called when the control resizes. Keeps a user control in the second panel sized to that panel.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnResize(EventArgs e)
		{
			// Only the first child of the second panel is resized, and only when it is a
			// UserControl; it is pinned to the panel's origin.
			if(Panel2.Controls.Count > 0)
			{
				UserControl userControl = Panel2.Controls[0] as UserControl;

				// Make sure that any controls that are docked on the splitter container are bound properly
				if( userControl != null )
				{
					userControl.Width = Panel2.Width;
					userControl.Height = Panel2.Height;
					userControl.Location = new Point(0, 0);
				}
			}
			base.OnResize(e);
		}
		#endregion

		#region Protected functions
		/// <summary>
		/// Called when a key is released.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			// We don't want this control reacting to arrow key presses
		}

		/// <summary>
		/// Called when a key is pressed.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// We don't want this control reacting to arrow key presses
		}

		/// <summary>
		/// Called when the mouse moves inside the control.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// How's the button doing ?

			m_expandButtonSelected = m_expandButtonRect.Contains(e.Location);
			// Uses the rectangles from the latest paint; both are false when the pointer is off
			// the buttons.
			m_splitButtonSelected = m_splitButtonRect.Contains(e.Location);

			if (m_expandButtonSelected || m_splitButtonSelected)
			{
				m_oldCursor = Cursor;
				// The hand cursor shows over either button, and any other position sets the
				// default cursor.
				Cursor = Cursors.Hand;
			}
			else
			{
                Cursor = Cursors.Default;
			}
   
			base.OnMouseMove (e);

			// Repaints only the splitter, so the hover outline appears and disappears as the flags
			// change.
			Invalidate(SplitterRectangle);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Every press clears the flag an expand click set, so the arrow reset in OnMouseUp
			// runs again after that.
			if (m_buttonClicked)
				m_buttonClicked = false;
			
			// A press on a button never reaches the base class, so it starts no drag.
			if (!m_expandButtonSelected && !m_splitButtonSelected)
			{
				try
				{
					m_dragging = true;
					// The width, the splitter rectangle and the drag flag are saved here so that
					// OnPaint and OnMouseUp can use them.
					m_oldSplitterWidth = SplitterWidth;
					m_mySplitterRectangle = new Rectangle(SplitterRectangle.Location, SplitterRectangle.Size);
					// Writes the base class's private splitterWidth field directly, setting it to
					// 4 for the drag; if the field is missing or the write throws, the drag goes
					// on at the current width.
					System.Reflection.FieldInfo fi = GetType().BaseType.GetField("splitterWidth", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
					if (fi != null)
						fi.SetValue(this, 4);
				}
				catch { }

				base.OnMouseDown(e);
			}
		}
		
		
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (!m_expandButtonSelected && !m_splitButtonSelected)
			{
				if (!m_buttonClicked)
				{
					// Up and Left both become Down after a press and release off the buttons,
					// unless an expand click has just collapsed a panel.
					if (m_direction == ExpandButtonDirection.Up)
						m_direction = ExpandButtonDirection.Down;
					else
						if (m_direction == ExpandButtonDirection.Left)
						m_direction = ExpandButtonDirection.Down;

					Invalidate(m_expandButtonRect);
				}

				base.OnMouseUp(e);

				// Restores the saved width through the SplitterWidth property and ends the drag
				// painting.
				if (m_oldSplitterWidth != 0)
				{
					m_dragging = false;
					SplitterWidth = m_oldSplitterWidth;
				}

			}

		}

		/// <summary>
		/// Called when the mouse is clicked inside the control.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			// In Vertical orientation a Right arrow collapses the second panel: with a width of
			// 600 and a splitter width of 4 the distance becomes 596. Any other arrow restores the
			// saved distance and shows Down.
			if (m_expandButtonSelected)
			{
				if (Orientation == Orientation.Vertical)
				{
					if (m_direction == ExpandButtonDirection.Right)
					{
						m_direction = ExpandButtonDirection.Left;
						// Saved before moving, so the next expand click can put the splitter back.
						m_oldSplitterPosition = SplitterDistance;
						SplitterDistance = ClientRectangle.Width - SplitterWidth;
						m_buttonClicked = true;
					}
					else
					{
						m_direction = ExpandButtonDirection.Down;
						SplitterDistance = m_oldSplitterPosition;
					}
				}
				else
				{
					// In Horizontal orientation a Down arrow collapses the lower panel to zero
					// height; Up restores the saved distance.
					if (m_direction == ExpandButtonDirection.Down)
					{
						m_direction = ExpandButtonDirection.Up;
						m_oldSplitterPosition = SplitterDistance;
						SplitterDistance = ClientRectangle.Height - SplitterWidth;
						m_buttonClicked = true;
					}
					else
					{
						m_direction = ExpandButtonDirection.Down;
						SplitterDistance = m_oldSplitterPosition;
					}
				}
					
				// Clearing the flag lets the release of this click run the rest of OnMouseUp.
				m_expandButtonSelected = false;
				// The drag rectangle is refreshed so a paint during a later drag starts from the
				// new position.
				m_mySplitterRectangle = new Rectangle(SplitterRectangle.Location, SplitterRectangle.Size);
				Invalidate();
			}
			else if (m_splitButtonSelected)
			{
				m_splitButtonSelected = false;
				// After the flip the splitter is centred, for example at 300 in a 600-pixel-wide
				// client area, and the arrow shows Down.
				Orientation = Orientation == Orientation.Vertical ? Orientation.Horizontal : Orientation.Vertical;
				if (Orientation == Orientation.Vertical)
				{
					SplitterDistance = ClientRectangle.Width / 2;
					m_direction = ExpandButtonDirection.Down;
				}
				else
				{
					SplitterDistance = ClientRectangle.Height / 2;
					m_direction = ExpandButtonDirection.Down;
				}
					
				m_mySplitterRectangle = new Rectangle(SplitterRectangle.Location, SplitterRectangle.Size);
				// Only the new splitter area is repainted.
				Invalidate(SplitterRectangle);
			}
			else
			{
				// Clicks off both buttons go to the base class.
				base.OnMouseClick(e);
			}
		}
		#endregion

		#region private functions
        private void DrawFocus(Graphics g, Rectangle r)
		{
			r.Inflate(-1, -1);
            ControlPaint.DrawFocusRectangle(g, r, ForeColor, BackColor);
		}

        /// <summary>
        /// The stroke inside the button is horizontal in Vertical orientation and vertical in
        /// Horizontal orientation, matching the orientation a click switches to.
        /// </summary>
        private void DrawSplitButton(Graphics g, Orientation orientation)
		{
			g.FillRectangle(new SolidBrush(Color.White), m_splitButtonRect);
			g.DrawRectangle(Pens.Black, m_splitButtonRect);

			// A hovered button gets a blue outline one pixel outside its border.
			if (m_splitButtonSelected)
				g.DrawRectangle(new Pen(Color.FromArgb(49, 106, 197)), m_splitButtonRect.X - 1, m_splitButtonRect.Y - 1,m_splitButtonRect.Width + 2, m_splitButtonRect.Height + 2);
		
			if (orientation == Orientation.Vertical)
				g.DrawLine(Pens.Black, m_splitButtonRect.X + 2, m_splitButtonRect.Y + 5, m_splitButtonRect.X + 8, m_splitButtonRect.Y + 5);
			else
				g.DrawLine(Pens.Black, m_splitButtonRect.X + 5, m_splitButtonRect.Y + 2, m_splitButtonRect.X + 5, m_splitButtonRect.Y + 8);
		}

        /// <summary>
        /// Each arrow is two chevrons 3 pixels apart, each drawn as two lines meeting 2 pixels from
        /// their ends; Up is measured from the bottom edge and Left from the right edge, mirroring
        /// Down and Right.
        /// </summary>
        private void DrawExpandButton(Graphics g, ExpandButtonDirection direction)
		{
            g.FillRectangle(new SolidBrush(Color.White), m_expandButtonRect);
            g.DrawRectangle(Pens.Black, m_expandButtonRect);

			if (m_expandButtonSelected)
                g.DrawRectangle(new Pen(Color.FromArgb(49, 106, 197)), m_expandButtonRect.X - 1, m_expandButtonRect.Y - 1,m_expandButtonRect.Width + 2, m_expandButtonRect.Height + 2);

			switch(direction)
			{
                case ExpandButtonDirection.Up:
                    g.DrawLine(Pens.Black, m_expandButtonRect.X + 3, m_expandButtonRect.Y + m_expandButtonRect.Height - 3, m_expandButtonRect.X + 5, m_expandButtonRect.Y + m_expandButtonRect.Height - 5);
                    g.DrawLine(Pens.Black, m_expandButtonRect.X + 5, m_expandButtonRect.Y + m_expandButtonRect.Height - 5, m_expandButtonRect.X + 7, m_expandButtonRect.Y + m_expandButtonRect.Height - 3);
                    g.DrawLine(Pens.Black, m_expandButtonRect.X + 3, m_expandButtonRect.Y + m_expandButtonRect.Height - 6, m_expandButtonRect.X + 5, m_expandButtonRect.Y + m_expandButtonRect.Height - 8);
                    g.DrawLine(Pens.Black, m_expandButtonRect.X + 5, m_expandButtonRect.Y + m_expandButtonRect.Height - 8, m_expandButtonRect.X + 7, m_expandButtonRect.Y + m_expandButtonRect.Height - 6);
					break;

                case ExpandButtonDirection.Down:
                    g.DrawLine(Pens.Black, m_expandButtonRect.X + 3, m_expandButtonRect.Y + 3, m_expandButtonRect.X + 5, m_expandButtonRect.Y + 5);
                    g.DrawLine(Pens.Black, m_expandButtonRect.X + 5, m_expandButtonRect.Y + 5, m_expandButtonRect.X + 7, m_expandButtonRect.Y + 3);
                    g.DrawLine(Pens.Black, m_expandButtonRect.X + 3, m_expandButtonRect.Y + 6, m_expandButtonRect.X + 5, m_expandButtonRect.Y + 8);
                    g.DrawLine(Pens.Black, m_expandButtonRect.X + 5, m_expandButtonRect.Y + 8, m_expandButtonRect.X + 7, m_expandButtonRect.Y + 6);
					break;

			    case ExpandButtonDirection.Right:
				    g.DrawLine(Pens.Black, m_expandButtonRect.X + 3, m_expandButtonRect.Y + 3, m_expandButtonRect.X + 5, m_expandButtonRect.Y + 5);
				    g.DrawLine(Pens.Black, m_expandButtonRect.X + 5, m_expandButtonRect.Y + 5, m_expandButtonRect.X + 3, m_expandButtonRect.Y + 7);
                    g.DrawLine(Pens.Black, m_expandButtonRect.X + 6, m_expandButtonRect.Y + 3, m_expandButtonRect.X + 8, m_expandButtonRect.Y + 5);
                    g.DrawLine(Pens.Black, m_expandButtonRect.X + 8, m_expandButtonRect.Y + 5, m_expandButtonRect.X + 6, m_expandButtonRect.Y + 7);
				    break;

                case ExpandButtonDirection.Left:
                    g.DrawLine(Pens.Black, m_expandButtonRect.X + m_expandButtonRect.Width - 3, m_expandButtonRect.Y + 3, m_expandButtonRect.X + m_expandButtonRect.Width - 5, m_expandButtonRect.Y + 5);
                    g.DrawLine(Pens.Black, m_expandButtonRect.X + m_expandButtonRect.Width - 5, m_expandButtonRect.Y + 5, m_expandButtonRect.X + m_expandButtonRect.Width - 3, m_expandButtonRect.Y + 7);
                    g.DrawLine(Pens.Black, m_expandButtonRect.X + m_expandButtonRect.Width - 6, m_expandButtonRect.Y + 3, m_expandButtonRect.X + m_expandButtonRect.Width - 8, m_expandButtonRect.Y + 5);
                    g.DrawLine(Pens.Black, m_expandButtonRect.X + m_expandButtonRect.Width - 8, m_expandButtonRect.Y + 5, m_expandButtonRect.X + m_expandButtonRect.Width - 6, m_expandButtonRect.Y + 7);
				    break;
			}
		}
		#endregion

		#region Private members

		/// <summary>
		/// Up and Left mark a collapsed second panel; Down and Right mark the state in which a
		/// click collapses it.
		/// </summary>
		internal enum ExpandButtonDirection
		{ 
			Up=1,
			Down=2,
			Left=3,
			Right=4
		};

		private bool m_expandButtonSelected;
		private bool m_splitButtonSelected;
		private ExpandButtonDirection m_direction;
		private System.Windows.Forms.Cursor m_oldCursor;
		/// <summary>
		/// Splitter distance saved at a collapse and restored by the next expand click; it is 0
		/// until the first collapse.
		/// </summary>
		private int m_oldSplitterPosition;
        /// <summary>
        /// Set when an expand click collapses a panel and cleared by the next mouse press.
        /// </summary>
        private bool m_buttonClicked = false;
        /// <summary>
        /// Copy of the splitter rectangle taken at a drag start, an expand click and a split click,
        /// and painted while dragging.
        /// </summary>
        private Rectangle m_mySplitterRectangle;

		#endregion
    }
}

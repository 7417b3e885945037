/*
 * Wraps another command, found on the application's command bars by a fixed UID, and forwards
 * every tool event to it. OnCreate and OnClick both look the item up. OnClick runs the wrapped
 * command, then marks this tool checked and raises OnChecked with true. Deactivate clears the
 * flag, raises OnChecked with false and returns the wrapped tool's own answer. Checked, Enabled
 * and Cursor all depend on whether that lookup succeeded, so until it finds the item the tool
 * shows as disabled and unchecked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using dalraRa.Common;
using ESRI.ArcGIS.ArcMapUI;

namespace dalraRa.BAExtension
{

	/// <summary>
	/// Tool that wraps the application's swipe command and reports when it is switched on or off.
	/// </summary>
    [Guid("0E682706-5432-4309-81E4-C82FA40B2C35")]
    [ComVisible(true)]
    public class BASwipeTool : BaseTool, ICommandSubType
	{
		//references to the internal command/tool.
		private ICommand m_command;
        /// <summary>
        /// Null when the lookup found no item; the command and tool fields then keep whatever an
        /// earlier successful lookup stored.
        /// </summary>
        private ICommandItem m_commandItem;
        /// <summary>
        /// The wrapped command cast to ITool; null if it is not a tool, and then every mouse, key
        /// and refresh call here does nothing.
        /// </summary>
        private ITool m_tool;
        /// <summary>
        /// Set by OnClick and cleared by Deactivate; Checked also requires a wrapped command.
        /// </summary>
        private bool m_checked = false;
        /// <summary>
        /// Raised with the new checked state, true after a click and false on deactivation.
        /// </summary>
        public event SwipeToolCheckedChanged OnChecked;

		#region Constructors and Destructors
		public BASwipeTool()
		{
			try
			{
				// If the embedded resource cannot be opened or read, the exception skips the
				// caption, name, tooltip and category assignments below and only shows its
				// message.
				Bitmap imageres = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BASwipeTool.bmp"));
				// The colour of pixel (1,1) becomes transparent everywhere in the image.
				imageres.MakeTransparent(imageres.GetPixel(1, 1));
				m_bitmap = imageres.GetHbitmap();

				m_caption = "BA Swipe Tool";
				m_message = "BA Swipe Tool";
				m_name = "BASwipeTool";				//localizable text
				m_tooltip = "Toggle BA Swipe Tool";
				m_category = "Business Analyst";
			}
			catch(Exception ex)
			{
                MessageBox.Show(ex.Message);
			}
		}
		#endregion

        [DllImport("gdi32.dll")]
        static extern bool DeleteObject(IntPtr hObject);

        public override void OnCreate(Object hook)
		{
			// The hook must be an IApplication; otherwise m_App is null and the lookup below
			// throws.
			m_App = hook as ESRI.ArcGIS.Framework.IApplication;

			UID uidItemGuid = new UIDClass();
			uidItemGuid.Value = "{" + "867C6BDC-DB38-485C-B56C-BD912D0CAD74" + "}";
			m_commandItem = m_App.Document.CommandBars.Find(uidItemGuid, false, false);
			if (m_commandItem != null)
			{
				m_command = m_commandItem.Command;
				m_tool = m_command as ITool;
			}
		}

		#region Overriden Class Methods
		/// <summary>
		/// Occurs when this tool is clicked.
		/// </summary>
		public override void OnClick()
		{
			//wrap the command in this tool.
			UID uidItemGuid = new UIDClass();
            uidItemGuid.Value = "{" + "867C6BDC-DB38-485C-B56C-BD912D0CAD74" + "}";
			// The lookup repeats on every click, so an item that was missing at OnCreate can still
			// be picked up later.
			m_commandItem = m_App.Document.CommandBars.Find(uidItemGuid, false, false);
			if (m_commandItem != null)
			{
				m_command = m_commandItem.Command;
				m_tool = m_command as ITool;
			}

			// Without a wrapped item the click is ignored and OnChecked is not raised.
			if (m_commandItem == null) return;

            m_command.OnClick();

            // Set only after the wrapped command has run, so listeners see true afterwards.
            m_checked = true;
            if (OnChecked != null)
            {
                OnChecked(m_checked);
            }
		}

        public override bool Checked
        {
            get
            {
                return m_command != null && m_checked;
            }
        }


		/// <summary>
		/// Whether the wrapped command is enabled.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				return (m_command != null) && m_command.Enabled;
			}
		}

		public override int Cursor
		{
			get
			{
				if (m_tool != null)
					return m_tool.Cursor;

				return 0;
			}
		}

		public override void OnDblClick()
		{
			if (m_tool != null)
				m_tool.OnDblClick();
		}
		public override void OnKeyDown(int keyCode, int shift)
		{
			if (m_tool != null)
				m_tool.OnKeyDown(keyCode, shift);
		}
		public override void OnKeyUp(int keyCode, int shift)
		{
			if (m_tool != null)
				m_tool.OnKeyUp(keyCode, shift);
		}
		public override void OnMouseMove(int button, int shift, int x, int y)
		{
			if (m_tool != null)
				m_tool.OnMouseMove(button, shift, x, y);
		}
		public override void OnMouseUp(int button, int shift, int x, int y)
		{
			if (m_tool != null)
				m_tool.OnMouseUp(button, shift, x, y);
		}
		public override void OnMouseDown(int button, int shift, int x, int y)
		{
			if (m_tool != null)
				m_tool.OnMouseDown(button, shift, x, y);
		}

        public override void Refresh(int hDC)
        {
            if (m_tool != null)
                m_tool.Refresh(hDC);
        }
        public override bool Deactivate()
        {
            // With no wrapped tool this returns true without raising OnChecked, leaving m_checked
            // as it was.
            if (m_tool != null)
            {
                m_checked = false;
                if (OnChecked != null)
                {
                    OnChecked(m_checked);
                }
                // The flag is cleared and the event raised before asking the wrapped tool, so
                // listeners see false even when the wrapped tool refuses to deactivate.
                return m_tool.Deactivate();
            }
            return true;
        }

        /// <summary>
        /// Reports zero subtypes, and SetSubType ignores its argument.
        /// </summary>
        public int GetCount()
        {
            return 0;
        }

        public void SetSubType(int SubType)
        {
        }

        #endregion
    }
}

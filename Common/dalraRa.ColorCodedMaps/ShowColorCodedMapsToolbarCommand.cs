using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using dalraRa.BAInterfaces;
using dalraRa.Common;

namespace dalraRa.ColorCodedMaps
{
	/// <summary>
	/// Shows or hides the color-coded maps toolbar; checked while the toolbar shows. Listeners
	/// (the BA window's button) follow the state through OnCheckedChanged.
	/// </summary>
	[Guid("D0722DC2-122F-41f6-A755-3EC08433555F")]
	[ComVisible(true)]
	[ProgId("dalraRa.ColorCodedMaps.ShowColorCodedMapsToolbarCommand")]
	public class ShowColorCodedMapsToolbarCommand : BaseCommand
	{
		public event ColorCodedCommandCheckedChanged OnCheckedChanged;

		public ShowColorCodedMapsToolbarCommand()
		{
			m_caption = "Color-Coded Maps";
			m_name = "ShowColorCodedMapsToolbarCommand";
			m_message = "Shows or hides the color-coded maps toolbar.";
			m_tooltip = "Color-Coded Maps";
			// The toolbar's own icons are not part of this source: blank ones stand in, since the BA
			// window builds its button image from the command's bitmap handle.
			m_bitmap = new System.Drawing.Bitmap(16, 16).GetHbitmap();
			m_largeBitmap = new System.Drawing.Bitmap(32, 32).GetHbitmap();
		}

		protected override IBA9Component MainComponent
		{
			get { return null; }
		}

		public override bool Checked
		{
			get { return ColorCodedMapsToolbar.IsVisible; }
		}

		public override void OnClick()
		{
			ColorCodedMapsToolbar.IsVisible = !ColorCodedMapsToolbar.IsVisible;

			UID toolbarUid = new UIDClass();
			toolbarUid.Value = "dalraRa.ColorCodedMaps.ColorCodedMapsToolbar";
			ICommandBar toolbar = m_App == null ? null : m_App.Document.CommandBars.Find(toolbarUid, false, false) as ICommandBar;
			if (toolbar != null)
				toolbar.Dock(ColorCodedMapsToolbar.IsVisible ? esriDockFlags.esriDockShow : esriDockFlags.esriDockHide, null);

			if (OnCheckedChanged != null)
				OnCheckedChanged(ColorCodedMapsToolbar.IsVisible);
		}
	}
}

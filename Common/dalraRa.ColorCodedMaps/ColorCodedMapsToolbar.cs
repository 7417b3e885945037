using System.Runtime.InteropServices;
using ESRI.ArcGIS.SystemUI;

namespace dalraRa.ColorCodedMaps
{
	/// <summary>
	/// The color-coded maps toolbar, found by its ProgID. IsVisible is the state that the BA
	/// window's button and ShowColorCodedMapsToolbarCommand share. The toolbar's map tools are not
	/// part of this source, so it holds no items.
	/// </summary>
	[Guid("5B8F3F0C-7A61-4C59-9E2B-6C0C1E3A2D41")]
	[ComVisible(true)]
	[ProgId("dalraRa.ColorCodedMaps.ColorCodedMapsToolbar")]
	public class ColorCodedMapsToolbar : IToolBarDef
	{
		public static bool IsVisible { get; set; }

		public string Caption
		{
			get { return "Color-Coded Maps"; }
		}

		public string Name
		{
			get { return "ColorCodedMapsToolbar"; }
		}

		public int ItemCount
		{
			get { return 0; }
		}

		public void GetItemInfo(int pos, IItemDef itemDef)
		{
		}
	}
}

/*
 * Builds a grid of square cells over a layer's extent as a trade-area layer of the active project.
 * Init adds the grid page and then a name page without deferring or a report. Execute reads the
 * name and comments, the layer, the cell size and the units from the result properties. It creates
 * the item in the trade-areas folder, replacing one of the same name, and CreateGrid writes the
 * cells into the item's main feature class. The item is then saved. Everything runs under
 * ExecuteWithWaitCursor, so failures other than a cancel are reported as this component's.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

using BAInterfaces;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using dalraRa.Common;
using dalraRa.GpFunctions;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Trade-area grid (GridsCommand): square cells of a given size that cover the extent of a
	/// layer, as a trade-area layer of the active project, each cell an area (AREA_ID
	/// "row_column", RING 1).
	/// </summary>
	[ComVisible(true)]
	[Guid("B7C9D1E3-F5A7-4B9C-8D0E-2F4A6B8C0D12")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GrigComponent : BaseTAComponent
	{
		private const string NAME = "Grids";
		private const string SUBCATEGORY = "Grids";

		public override string Name
		{
			get { return NAME; }
		}

		public override string Caption
		{
			get { return "Grids"; }
		}

		public override string Subcategory
		{
			get { return SUBCATEGORY; }
		}

		public override string DefaultItemName
		{
			get
			{
				// Without a "DefaultName" property the item is named "Grid".
				string name = GetProperty("DefaultName") as string;
				return string.IsNullOrEmpty(name) ? "Grid" : name;
			}
		}

		public override int Init(object Application, IPropertySet propertySet)
		{
			base.Init(Application, propertySet);

			string caption = RMW.GetStr("IDS_TRADE_AREA_WIZARD", this);
			IBA9WizardPage gridPage = AddPage(new GridParametersPage(), null, caption);
			AddTANamePage(gridPage, false, false, caption);
			return 0;
		}

		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			ExecuteWithWaitCursor(delegate
			{
				string name, comments;
				GetBaseParams(resultProperties, out name, out comments);

				// Unboxing casts of the values written by GridParametersPage.WriteResults; a
				// missing value makes them throw.
				ILayer layer = (ILayer)GetProperty("GridExtentLayer", resultProperties);
				double cellSize = (double)GetProperty("GridCellSize", resultProperties);
				esriUnits units = (esriUnits)GetProperty("MeasureUnits", resultProperties);

				IBAProject project = Utilities.GetActiveProject(m_application);
				IBAFolder folder = project.TradeAreasFolder;
				IBAFolderItem item = CreateTAItem(name, folder);
				string fcPath = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(((IBAMultiLayerItem)item).MainLayerPath);

				CreateGrid(fcPath, layer.AreaOfInterest, cellSize, units);

				SaveItem(item, folder, wizardParams, comments, "Failed to create the grid");
			});
		}

		/// <summary>
		/// Writes the cells, row by row from the top left corner of the extent; the last row and
		/// column reach past the extent where it isn't a whole number of cells.
		/// </summary>
		private static void CreateGrid(string path, IEnvelope extent, double cellSize, esriUnits units)
		{
			// The page skips its size check for an empty extent, so the extent is checked here.
			if (extent == null || extent.IsEmpty)
				throw new BAException("The layer has no extent");
			ISpatialReference spatialReference = extent.SpatialReference;
			double cell = TradeAreaFunctionUtilities.ToMapUnits(cellSize, units, spatialReference);
			// Counts round up, and at least one of each is kept when the width or height is zero.
			// For example, a width of 250 with cells of 100 gives 3 columns, and the last one
			// reaches 50 past the extent. The product is taken as a long so a very large count
			// cannot overflow an int.
			int columns = Math.Max(1, (int)Math.Ceiling(extent.Width / cell));
			int rows = Math.Max(1, (int)Math.Ceiling(extent.Height / cell));
			if ((long)columns * rows > GridParametersPage.MAX_CELLS)
				throw new BAException("The grid would have more than " + GridParametersPage.MAX_CELLS + " cells");

			IFeatureClass output = TradeAreaFunctionUtilities.CreateOutputFeatureClass(path,
				TradeAreaFunctionUtilities.OutputFields(null, spatialReference));
			// Field indexes are looked up once, before the loop.
			int areaIdIndex = output.FindField(TradeAreaFunctionUtilities.AREA_ID_FIELD);
			int ringIndex = output.FindField(TradeAreaFunctionUtilities.RING_FIELD);
			// A buffered insert cursor; Flush writes any rows still in the buffer before the
			// cursor is released.
			IFeatureCursor insertCursor = output.Insert(true);
			for (int row = 0; row < rows; row++)
			{
				// Rows run down from YMax and columns run right from XMin. For example, with XMin
				// 0, YMax 500 and cells of 100, row 0, column 1 covers x from 100 to 200 and y
				// from 400 to 500, with AREA_ID "1_2".
				double yMax = extent.YMax - row * cell;
				for (int column = 0; column < columns; column++)
				{
					double xMin = extent.XMin + column * cell;
					IFeatureBuffer buffer = output.CreateFeatureBuffer();
					buffer.Shape = TradeAreaFunctionUtilities.Rectangle(xMin, yMax - cell, xMin + cell, yMax, spatialReference);
					buffer.set_Value(areaIdIndex, (row + 1).ToString(CultureInfo.InvariantCulture) + "_" + (column + 1).ToString(CultureInfo.InvariantCulture));
					// Every cell gets RING 1.
					buffer.set_Value(ringIndex, 1);
					insertCursor.InsertFeature(buffer);
				}
			}
			insertCursor.Flush();
			Marshal.ReleaseComObject(insertCursor);
		}
	}
}

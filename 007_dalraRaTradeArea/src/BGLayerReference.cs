using System;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;

using dalraRa.Common;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// A map layer handed to a background geoprocessing script: the script gets the layer's data
	/// set path (it runs apart from the map), and the layer, which the caller may take out of the
	/// map while the script edits its data, is put back when the script has run.
	/// </summary>
	public class BGLayerReference
	{
		private readonly IFeatureLayer m_layer;
		private readonly string m_path;
		private readonly bool m_removedFromMap;

		private BGLayerReference(IFeatureLayer layer, string path, bool removedFromMap)
		{
			m_layer = layer;
			m_path = path;
			m_removedFromMap = removedFromMap;
		}

		/// <summary>
		/// Refers to the layer by its data set; removedFromMap tells that the caller takes the layer
		/// out of the map for the run, so RestoreLayerOnTheMap puts it back.
		/// </summary>
		public static BGLayerReference PackMapLayerToBGParameter(IFeatureLayer layer, bool removedFromMap)
		{
			string path = DBUtilities.GetDatasetFilePath(layer.FeatureClass as IDataset);
			return new BGLayerReference(layer, path, removedFromMap);
		}

		/// <summary>The value the script gets for the layer: its data set's path.</summary>
		public object ToBGParameter()
		{
			return m_path;
		}

		/// <summary>Adds the layer to the map again when it was taken out and isn't there.</summary>
		public void RestoreLayerOnTheMap()
		{
			if (!m_removedFromMap)
				return;
			IApplication application = UtilitiesDesktop.GetApplication();
			IMxDocument document = application != null ? application.Document as IMxDocument : null;
			if (document == null)
				return;
			IMap map = document.FocusMap;
			for (int i = 0; i < map.LayerCount; i++)
			{
				if (ReferenceEquals(map.get_Layer(i), m_layer))
					return;
			}
			map.AddLayer(m_layer);
		}
	}
}

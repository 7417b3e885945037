using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using esriGeometryType = ESRI.ArcGIS.Geometry.esriGeometryType;

namespace dalraRa.CommonPages
{
	/// <summary>
	/// The lists that the wizard pages choose a layer and a field from: the feature layers of the
	/// focus map and the fields of a layer that can hold an ID.
	/// </summary>
	public static class PageLayerLists
	{
		/// <summary>
		/// The feature layers of the application's focus map that match, those of group layers
		/// (the project's items) too, in the order of the map.
		/// </summary>
		public static List<IFeatureLayer> GetFeatureLayers(IApplication application, Predicate<IFeatureLayer> match)
		{
			List<IFeatureLayer> layers = new List<IFeatureLayer>();
			IMxDocument doc = application != null ? application.Document as IMxDocument : null;
			IMap map = doc != null ? doc.FocusMap : null;
			for (int i = 0; map != null && i < map.LayerCount; i++)
				CollectFeatureLayers(map.get_Layer(i), match, layers);
			return layers;
		}

		/// <summary>The feature layers of the focus map whose shapes are of the given type.</summary>
		public static List<IFeatureLayer> GetFeatureLayers(IApplication application, esriGeometryType shapeType)
		{
			return GetFeatureLayers(application, layer => layer.FeatureClass != null
				&& layer.FeatureClass.ShapeType == shapeType);
		}

		private static void CollectFeatureLayers(ILayer layer, Predicate<IFeatureLayer> match, List<IFeatureLayer> layers)
		{
			ICompositeLayer group = layer as ICompositeLayer;
			if (group != null)
			{
				for (int i = 0; i < group.Count; i++)
					CollectFeatureLayers(group.get_Layer(i), match, layers);
				return;
			}
			IFeatureLayer featureLayer = layer as IFeatureLayer;
			if (featureLayer != null && match(featureLayer))
				layers.Add(featureLayer);
		}

		/// <summary>
		/// Lists the layers' names in the combo box and chooses the saved layer, else the first;
		/// returns the chosen index (-1 when there is no layer).
		/// </summary>
		public static int FillLayerNames(ComboBox combo, IList<IFeatureLayer> layers, string savedName)
		{
			combo.Items.Clear();
			int selected = -1;
			for (int i = 0; i < layers.Count; i++)
			{
				combo.Items.Add(layers[i].Name);
				if (layers[i].Name == savedName || selected < 0)
					selected = i;
			}
			combo.SelectedIndex = selected;
			return selected;
		}

		/// <summary>
		/// Lists the layer's text and integer fields (those that can hold an ID) in the combo box
		/// and chooses the saved field, else the other given field, else the first.
		/// </summary>
		public static void FillIDFields(ComboBox combo, IFeatureLayer layer, string savedField, string otherField)
		{
			combo.Items.Clear();
			if (layer != null)
			{
				IFields fields = layer.FeatureClass.Fields;
				for (int i = 0; i < fields.FieldCount; i++)
				{
					IField field = fields.get_Field(i);
					switch (field.Type)
					{
						case esriFieldType.esriFieldTypeString:
						case esriFieldType.esriFieldTypeInteger:
						case esriFieldType.esriFieldTypeSmallInteger:
							combo.Items.Add(field.Name);
							break;
					}
				}
			}
			int index = combo.Items.IndexOf(savedField);
			if (index < 0 && otherField != null)
				index = combo.Items.IndexOf(otherField);
			if (index < 0 && combo.Items.Count > 0)
				index = 0;
			combo.SelectedIndex = index;
		}
	}
}

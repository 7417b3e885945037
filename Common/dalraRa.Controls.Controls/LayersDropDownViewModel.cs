using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;
using dalraRa.Common;

namespace dalraRa.Controls.Controls
{
    /// <summary>
    /// The layers a LayersDropDownTreeView offers (the map's feature layers of the chosen
    /// geometry types) and the one chosen.
    /// </summary>
    public class LayersDropDownViewModel : BasePropertyChangedObject
    {
        private readonly ObservableCollection<LayerItem> m_layers = new ObservableCollection<LayerItem>();
        private LayerItem m_selectedLayer;
        private bool m_useSelected;

        public ObservableCollection<LayerItem> Layers
        {
            get { return m_layers; }
        }

        public LayerItem SelectedLayer
        {
            get { return m_selectedLayer; }
            set
            {
                if (m_selectedLayer == value)
                    return;
                m_selectedLayer = value;
                OnPropertyChanged("SelectedLayer");
            }
        }

        /// <summary>Whether only the selected features of the layer are used.</summary>
        public bool UseSelected
        {
            get { return m_useSelected; }
            set
            {
                m_useSelected = value;
                OnPropertyChanged("UseSelected");
            }
        }

        /// <summary>Whether the layers' fields may be read in the background (here they are read at once).</summary>
        public bool AllowBackgroundLoading { get; set; }

        /// <summary>Lists the focus map's feature layers of the geometry types (all when none is given).</summary>
        public void Load(esriGeometryType[] shapeTypes)
        {
            string selected = m_selectedLayer == null ? null : m_selectedLayer.Name;
            m_layers.Clear();
            IApplication app = UtilitiesDesktop.GetApplication();
            IMxDocument doc = app == null ? null : app.Document as IMxDocument;
            IMap map = doc == null ? null : doc.FocusMap;
            if (map != null)
            {
                for (int i = 0; i < map.LayerCount; i++)
                    Add(map.get_Layer(i), shapeTypes);
            }
            if (selected != null)
                SelectLayerByName(selected);
        }

        private void Add(ILayer layer, esriGeometryType[] shapeTypes)
        {
            ICompositeLayer group = layer as ICompositeLayer;
            if (group != null)
            {
                for (int i = 0; i < group.Count; i++)
                    Add(group.get_Layer(i), shapeTypes);
                return;
            }
            IFeatureLayer featureLayer = layer as IFeatureLayer;
            if (featureLayer == null || featureLayer.FeatureClass == null)
                return;
            if (shapeTypes != null && shapeTypes.Length > 0 && Array.IndexOf(shapeTypes, featureLayer.FeatureClass.ShapeType) < 0)
                return;
            m_layers.Add(new LayerItemLocal(featureLayer));
        }

        /// <summary>Chooses the listed layer of that name (none when there is no such layer).</summary>
        public void SelectLayerByName(string name)
        {
            LayerItem found = null;
            foreach (LayerItem item in m_layers)
            {
                if (string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    found = item;
                    break;
                }
            }
            SelectedLayer = found;
        }

        /// <summary>Calls the handler each time the property (e.g. () => model.SelectedLayer) changes.</summary>
        public void RegisterHandler<T>(Expression<Func<T>> property, Action handler)
        {
            MemberExpression member = property.Body as MemberExpression;
            if (member == null)
                throw new ArgumentException("Not a property: " + property);
            string name = member.Member.Name;
            PropertyChanged += delegate(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == name)
                    handler();
            };
        }
    }
}

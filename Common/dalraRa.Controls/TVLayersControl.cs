using System;
using System.ComponentModel;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using dalraRa.Common;

namespace dalraRa.Controls
{
    /// <summary>Raised when another layer is chosen in a TVLayersControl.</summary>
    public delegate void SelectedTVLayerChanged();

    /// <summary>
    /// The focus map's layers as a tree (group layers with their layers); choosing a feature
    /// layer makes it the SelectedLayer.
    /// </summary>
    public class TVLayersControl : UserControl
    {
        public event SelectedTVLayerChanged OnSelectedLayerChanged;

        private readonly TreeView m_tree;
        private ILayer m_selectedLayer;
        /// <summary>
        /// True while the tree is rebuilt, so selection changes made by the rebuild (clearing
        /// nodes, marking SelectedLayer) raise no event.
        /// </summary>
        private bool m_filling;

        public TVLayersControl()
        {
            m_tree = new TreeView();
            m_tree.Dock = DockStyle.Fill;
            m_tree.HideSelection = false;
            m_tree.AfterSelect += delegate(object sender, TreeViewEventArgs e)
            {
                if (m_filling)
                    return;
                ILayer layer = e.Node == null ? null : e.Node.Tag as ILayer;
                // Only feature layers can be chosen. Picking a group layer, or the current layer
                // again, raises nothing and keeps SelectedLayer.
                if (layer is IFeatureLayer && layer != m_selectedLayer)
                {
                    m_selectedLayer = layer;
                    // The handler is copied first, so one removed between the check and the call
                    // is not called as null.
                    SelectedTVLayerChanged handler = OnSelectedLayerChanged;
                    if (handler != null)
                        handler();
                }
            };
            this.Controls.Add(m_tree);
        }

        /// <summary>The chosen feature layer; setting one lists the map again and marks it.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILayer SelectedLayer
        {
            get { return m_selectedLayer; }
            set
            {
                // Setting the layer raises no OnSelectedLayerChanged: the rebuild marks it while
                // m_filling is set.
                m_selectedLayer = value;
                RefreshLayers();
            }
        }

        /// <summary>Lists the focus map's layers again.</summary>
        public void RefreshLayers()
        {
            IMap map = null;
            try
            {
                IApplication app = UtilitiesDesktop.GetApplication();
                IMxDocument doc = app == null ? null : app.Document as IMxDocument;
                map = doc == null ? null : doc.FocusMap;
            }
            catch (Exception ex)
            {
                // A failure to reach the map is only traced; the tree is then cleared and left
                // empty.
                Logger.Trace("TVLayersControl: " + ex.Message);
            }
            m_filling = true;
            try
            {
                m_tree.BeginUpdate();
                m_tree.Nodes.Clear();
                if (map != null)
                    for (int i = 0; i < map.LayerCount; i++)
                        AddLayer(m_tree.Nodes, map.get_Layer(i));
                m_tree.ExpandAll();
            }
            finally
            {
                // This runs in finally, so the tree repaints and m_filling is reset even if
                // listing a layer throws.
                m_tree.EndUpdate();
                m_filling = false;
            }
        }

        private void AddLayer(TreeNodeCollection nodes, ILayer layer)
        {
            if (layer == null)
                return;
            TreeNode node = nodes.Add(layer.Name);
            node.Tag = layer;
            // Matched by reference, so the layer is marked only if the same layer object is in the
            // map.
            if (layer == m_selectedLayer)
                m_tree.SelectedNode = node;
            ICompositeLayer group = layer as ICompositeLayer;
            // Group layers are walked recursively, so nested groups show at any depth.
            if (group != null)
                for (int i = 0; i < group.Count; i++)
                    AddLayer(node.Nodes, group.get_Layer(i));
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // The tree is listed again each time the control shows, so map changes made while it
            // was hidden appear.
            if (Visible)
                RefreshLayers();
        }
    }
}

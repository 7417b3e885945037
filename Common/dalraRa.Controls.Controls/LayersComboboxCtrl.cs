/*
 * Fills a WinForms drop-down list with the focus map's layers and standalone tables and reports
 * which one the user picks. Every settings setter calls RefreshList, which walks the map's layers
 * recursively through AddCandidate, keeps feature layers that AcceptsFeatureLayer allows and
 * tables when AcceptsTables allows them, and sends each one that passes through AddIfValid for the
 * exclusion list and the ValidateDataset handlers. The m_filling flag is set only while the list
 * is rebuilt and keeps that rebuild from raising OnSelectedDatasetChanged. The selection
 * properties all read the Item wrapper held by the inner ComboBox.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using dalraRa.Common;

namespace dalraRa.Controls.Controls
{
    /// <summary>
    /// A drop-down list of the focus map's layers (and standalone tables) of the chosen
    /// DatasetType: feature layers, optionally those inside group layers, minus the ExclusionItems
    /// and those the ValidateDataset handlers refuse.
    /// </summary>
    public class LayersComboboxCtrl : UserControl
    {
        public delegate void SelectedDatasetChanged(object sender, EventArgs e);

        /// <summary>Filter bits: which layers and tables are listed (0: as DatasetType says).</summary>
        public static class LayerFilter
        {
            /// <summary>
            /// 8, 16 and 32 are separate powers of two, so they can be or-ed together into one
            /// Filter value.
            /// </summary>
            public const int FeatureLayers = 8;
            public const int TableLayers = 16;
            public const int BAOpenDataTables = 32;
            /// <summary>
            /// 8 | 16 | 32 = 56, which asks for feature layers and tables at once.
            /// </summary>
            public const int BA_FeatureOrTable = FeatureLayers | TableLayers | BAOpenDataTables;
            public const int BA_Repository = 64;
            public const int BA_Processing = 128;
        }

        /// <summary>Filter bits of feature layers by geometry type.</summary>
        public static class LayersComboboxFilter
        {
            /// <summary>
            /// Aliases of the DatasetCBFilter geometry bits, so a Filter built from either class
            /// means the same thing to AcceptsFeatureLayer.
            /// </summary>
            public const int FeaturePoints = DatasetCBFilter.FCTypePoint;
            public const int FeaturePolygon = DatasetCBFilter.FCTypePoly;
            public const int FeatureLines = DatasetCBFilter.FCTypeLine;
        }

        /// <summary>Filter bits by the data's kind.</summary>
        public static class DatasetDataType
        {
            public const int Features = LayerFilter.FeatureLayers;
            public const int Polygon = DatasetCBFilter.FCTypePoly;
        }

        /// <summary>Values of FileType: the files the chooser may open.</summary>
        public static class LayerFileTypes
        {
            public const int BAAcceptedFiles = 1;
        }
        public delegate void ValidateDatasetEventHandler(object sender, ValidateDatasetEventArgs e);

        /// <summary>Asks whether a dataset may be listed.</summary>
        public class ValidateDatasetEventArgs : EventArgs
        {
            /// <summary>
            /// IsValidDataset starts true, so a dataset is refused only when a handler sets it to
            /// false.
            /// </summary>
            public ValidateDatasetEventArgs(IDataset dataset)
            {
                Dataset = dataset;
                IsValidDataset = true;
            }

            public IDataset Dataset { get; private set; }
            public bool IsValidDataset { get; set; }
        }

        /// <summary>One entry of the list.</summary>
        private class Item
        {
            public string Name;
            /// <summary>
            /// Null only for the none entry; every other entry holds the layer, group layer or
            /// standalone table object itself.
            /// </summary>
            public object Dataset;

            /// <summary>
            /// The ComboBox displays ToString, so the Name is what the user sees.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }

        public event SelectedDatasetChanged OnSelectedDatasetChanged;
        public event ValidateDatasetEventHandler ValidateDataset;

        /// <summary>
        /// Holds only Item objects, because IndexOf and DatasetsList cast every entry to Item.
        /// </summary>
        private readonly ComboBox m_combo;
        private IApplication m_application;
        private DatasetTypes m_datasetType = DatasetTypes.Feature;
        private int m_filter;
        private bool m_expandGroupLayers = true;
        private IList<string> m_exclusionItems;
        private bool m_showNoneValue;
        private string m_noneItemText;
        /// <summary>
        /// True only inside RefreshList's try block, so clearing and refilling the items does not
        /// look like a user choice.
        /// </summary>
        private bool m_filling;

        public LayersComboboxCtrl()
        {
            m_combo = new ComboBox();
            // DropDownList lets the user pick listed entries only, never type free text.
            m_combo.DropDownStyle = ComboBoxStyle.DropDownList;
            m_combo.Dock = DockStyle.Fill;
            m_combo.SelectedIndexChanged += delegate
            {
                // Only selection changes made outside a rebuild are reported.
                if (!m_filling)
                    RaiseSelectedDatasetChanged();
            };
            this.Controls.Add(m_combo);
            this.Size = new Size(200, 21);
        }

        #region Settings

        /// <summary>The application whose focus map is listed; setting it fills the list.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IApplication Application
        {
            get { return m_application; }
            set
            {
                m_application = value;
                // Like every settings setter here, this refills the list at once; when there is no
                // focus map yet, RefreshList leaves the list as it is.
                RefreshList();
            }
        }

        public DatasetTypes DatasetType
        {
            get { return m_datasetType; }
            set
            {
                m_datasetType = value;
                RefreshList();
            }
        }

        /// <summary>Filter bits (LayerFilter, DatasetCBFilter, FilterTypesDataset); 0: as DatasetType says.</summary>
        public int Filter
        {
            get { return m_filter; }
            set
            {
                m_filter = value;
                RefreshList();
            }
        }

        /// <summary>Kind of file the chooser may open (0: none).</summary>
        public int FileType { get; set; }

        public bool ExpandGroupLayers
        {
            get { return m_expandGroupLayers; }
            set
            {
                m_expandGroupLayers = value;
                RefreshList();
            }
        }

        /// <summary>Names that are not listed.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IList<string> ExclusionItems
        {
            get { return m_exclusionItems; }
            set
            {
                m_exclusionItems = value;
                RefreshList();
            }
        }

        /// <summary>Whether the list starts with a "none" entry.</summary>
        public bool ShowNoneValue
        {
            get { return m_showNoneValue; }
            set
            {
                m_showNoneValue = value;
                RefreshList();
            }
        }

        public string NoneItemText
        {
            get { return m_noneItemText; }
            set
            {
                m_noneItemText = value;
                RefreshList();
            }
        }

        public bool CanOpenFromFile { get; set; }
        public bool BDSOnTop { get; set; }
        public string LayerComboName { get; set; }
        public int HelpID { get; set; }

        #endregion

        #region Selection

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
        {
            get { return m_combo.SelectedIndex; }
            set
            {
                // Only the upper bound is checked, so an index at or past Count is ignored rather
                // than thrown on.
                if (value < m_combo.Items.Count)
                    m_combo.SelectedIndex = value;
            }
        }

        /// <summary>The listed name that is selected ("" for none); setting an unknown name clears the selection.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedName
        {
            get
            {
                Item item = m_combo.SelectedItem as Item;
                return item == null || item.Dataset == null ? "" : item.Name;
            }
            set
            {
                // An unknown name, or "", makes IndexOf return -1, which clears the selection; the
                // none entry never matches because its Dataset is null.
                m_combo.SelectedIndex = IndexOf(i => i.Dataset != null && i.Name == value);
            }
        }

        /// <summary>Path of the selected dataset's data; setting a path selects the dataset stored there.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedPath
        {
            get
            {
                Item item = m_combo.SelectedItem as Item;
                return item == null ? null : PathOf(item.Dataset);
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;
                // The comparison ignores case, so a path typed with different capitals still
                // selects the dataset; when no entry matches, the selection is left as it was.
                int index = IndexOf(i => string.Equals(PathOf(i.Dataset), value, StringComparison.OrdinalIgnoreCase));
                if (index >= 0)
                    m_combo.SelectedIndex = index;
            }
        }

        /// <summary>The selected layer or table; null for none.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDataset SelectedDataset
        {
            get
            {
                Item item = m_combo.SelectedItem as Item;
                return item == null ? null : item.Dataset as IDataset;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILayer SelectedLayer
        {
            get
            {
                Item item = m_combo.SelectedItem as Item;
                return item == null ? null : item.Dataset as ILayer;
            }
        }

        /// <summary>The listed datasets (without the none entry).</summary>
        [Browsable(false)]
        public ArrayList DatasetsList
        {
            get
            {
                ArrayList list = new ArrayList();
                // A new ArrayList is built on each read, and ListCount builds one as well.
                foreach (Item item in m_combo.Items)
                    if (item.Dataset != null)
                        list.Add(item.Dataset);
                return list;
            }
        }

        /// <summary>Number of listed datasets (without the none entry).</summary>
        [Browsable(false)]
        public int ListCount
        {
            get { return DatasetsList.Count; }
        }

        #endregion

        /// <summary>Adds a layer to the list (even one that isn't in the map).</summary>
        public void AddLayer(ILayer layer)
        {
            if (layer == null)
                return;
            // This entry bypasses the filters, the exclusion list and ValidateDataset, and it is
            // gone after the next RefreshList, which lists only what the map holds.
            m_combo.Items.Add(new Item { Name = layer.Name, Dataset = layer });
        }

        /// <summary>Empties the list.</summary>
        public void Clear()
        {
            m_combo.Items.Clear();
        }

        /// <summary>Lists the focus map's datasets again, keeping the selection when it is still listed.</summary>
        public void RefreshList()
        {
            IMap map = FocusMap;
            // Without a map the current items and selection stay untouched.
            if (map == null)
                return;
            // The name is read before the items are cleared, because clearing loses the selection.
            string selected = SelectedName;
            m_filling = true;
            try
            {
                m_combo.BeginUpdate();
                m_combo.Items.Clear();
                if (m_showNoneValue)
                    m_combo.Items.Add(new Item { Name = string.IsNullOrEmpty(m_noneItemText) ? "<None>" : m_noneItemText, Dataset = null });
                for (int i = 0; i < map.LayerCount; i++)
                    AddCandidate(map.get_Layer(i));
                IStandaloneTableCollection tables = map as IStandaloneTableCollection;
                // Standalone tables are listed after all layers, so they follow them in the list.
                if (tables != null && AcceptsTables)
                {
                    for (int i = 0; i < tables.StandaloneTableCount; i++)
                    {
                        IStandaloneTable table = tables.get_StandaloneTable(i);
                        if (table != null)
                            AddIfValid(table.Name, table);
                    }
                }
            }
            finally
            {
                m_combo.EndUpdate();
                m_filling = false;
            }
            // This runs after m_filling is reset, so restoring the old choice raises
            // OnSelectedDatasetChanged. When several entries share the name, the first one wins;
            // when none has it, nothing is selected.
            int index = IndexOf(i => i.Dataset != null && i.Name == selected);
            if (index >= 0)
                m_combo.SelectedIndex = index;
        }

        /// <summary>The focus map of the application given, else of the running one.</summary>
        private IMap FocusMap
        {
            get
            {
                // An explicit Application takes precedence; otherwise the static
                // dalraRa.ArcGIS.Application is used.
                IApplication app = m_application ?? dalraRa.ArcGIS.Application;
                if (app == null)
                    return null;
                IMxDocument doc = app.Document as IMxDocument;
                return doc == null ? null : doc.FocusMap;
            }
        }

        private void AddCandidate(ILayer layer)
        {
            if (layer == null)
                return;
            ICompositeLayer group = layer as ICompositeLayer;
            if (group != null)
            {
                // The group itself is listed only when DatasetType includes MultiLayer and Filter
                // has no kind bits. Its children are examined either way when ExpandGroupLayers is
                // set, so nested groups recurse to any depth.
                if ((m_datasetType & DatasetTypes.MultiLayer) != 0 && !Has(m_filter, KindBits))
                    AddIfValid(layer.Name, layer);
                if (m_expandGroupLayers)
                    for (int i = 0; i < group.Count; i++)
                        AddCandidate(group.get_Layer(i));
                return;
            }
            // Layers that are neither groups nor feature layers are never listed.
            IFeatureLayer featureLayer = layer as IFeatureLayer;
            if (featureLayer != null && AcceptsFeatureLayer(featureLayer))
                AddIfValid(layer.Name, layer);
        }

        private static bool Has(int filter, int bits)
        {
            return (filter & bits) != 0;
        }

        /// <summary>
        /// Any of these bits in Filter means the bits, not DatasetType, decide which feature layers
        /// and tables are listed.
        /// </summary>
        private const int KindBits = LayerFilter.FeatureLayers | LayerFilter.TableLayers | LayerFilter.BAOpenDataTables
            | DatasetCBFilter.FCTypePoint | DatasetCBFilter.FCTypePoly | DatasetCBFilter.FCTypeLine;

        private const int GeometryBits = DatasetCBFilter.FCTypePoint | DatasetCBFilter.FCTypePoly | DatasetCBFilter.FCTypeLine;

        /// <summary>
        /// Without kind bits in the Filter the DatasetType decides; with them, the bits do: point /
        /// line / polygon ones, else (no geometry bit) any feature layer. The field bits
        /// (FilterTypes) then ask for a LOC_NAME or GEOLEVEL field.
        /// </summary>
        private bool AcceptsFeatureLayer(IFeatureLayer layer)
        {
            bool accepts;
            IFeatureClass fc = layer.FeatureClass;
            // Example: with Filter = FeatureLayers | FCTypePoint, a polygon layer fails the
            // geometry test; with Filter = FeatureLayers alone, any feature layer passes; a layer
            // whose feature class is null passes only when FeatureLayers is set.
            if (!Has(m_filter, KindBits))
                accepts = (m_datasetType & (DatasetTypes.Feature | DatasetTypes.File)) != 0;
            else if (fc == null || !Has(m_filter, GeometryBits))
                accepts = Has(m_filter, LayerFilter.FeatureLayers);
            else
            {
                esriGeometryType shape = fc.ShapeType;
                accepts = (Has(m_filter, DatasetCBFilter.FCTypePoint) && (shape == esriGeometryType.esriGeometryPoint || shape == esriGeometryType.esriGeometryMultipoint))
                    || (Has(m_filter, DatasetCBFilter.FCTypeLine) && shape == esriGeometryType.esriGeometryPolyline)
                    || (Has(m_filter, DatasetCBFilter.FCTypePoly) && shape == esriGeometryType.esriGeometryPolygon);
            }
            // When both field bits are set, either field is enough. A missing feature class always
            // fails this check.
            if (accepts && Has(m_filter, FilterTypes.HasFieldLocName | FilterTypes.HasFieldGeoLevel))
            {
                accepts = fc != null
                    && ((Has(m_filter, FilterTypes.HasFieldLocName) && fc.FindField("LOC_NAME") >= 0)
                        || (Has(m_filter, FilterTypes.HasFieldGeoLevel) && fc.FindField("GEOLEVEL") >= 0));
            }
            return accepts;
        }

        private bool AcceptsTables
        {
            get
            {
                // Tables follow the same rule as layers: without kind bits DatasetType must
                // include Table, and otherwise either table bit is enough.
                if (!Has(m_filter, KindBits))
                    return (m_datasetType & DatasetTypes.Table) != 0;
                return Has(m_filter, LayerFilter.TableLayers | LayerFilter.BAOpenDataTables);
            }
        }

        private void AddIfValid(string name, object dataset)
        {
            // Exclusion matches the exact listed name through IList.Contains, so it applies to
            // layers, group layers and tables alike.
            if (m_exclusionItems != null && m_exclusionItems.Contains(name))
                return;
            ValidateDatasetEventHandler handler = ValidateDataset;
            if (handler != null)
            {
                // All handlers share this one args object, so each handler sees the IsValidDataset
                // value that earlier handlers left. Dataset is null for an object that is not an
                // IDataset.
                ValidateDatasetEventArgs args = new ValidateDatasetEventArgs(dataset as IDataset);
                handler(this, args);
                if (!args.IsValidDataset)
                    return;
            }
            m_combo.Items.Add(new Item { Name = name, Dataset = dataset });
        }

        private int IndexOf(Predicate<Item> match)
        {
            for (int i = 0; i < m_combo.Items.Count; i++)
                if (match((Item)m_combo.Items[i]))
                    return i;
            return -1;
        }

        private static string PathOf(object dataset)
        {
            IDataset ds = dataset as IDataset;
            // A feature layer's path comes from its feature class, so the result names the stored
            // data rather than the layer.
            if (dataset is IFeatureLayer && ((IFeatureLayer)dataset).FeatureClass != null)
                ds = ((IFeatureLayer)dataset).FeatureClass as IDataset;
            if (ds == null)
                return null;
            try
            {
                IWorkspace ws = ds.Workspace;
                // For a workspace path "w" and a dataset name "n", the result is "w\n".
                return ws == null ? ds.Name : System.IO.Path.Combine(ws.PathName, ds.Name);
            }
            catch
            {
                // If reading the workspace throws, the bare name is returned instead of a path.
                return ds.Name;
            }
        }

        private void RaiseSelectedDatasetChanged()
        {
            SelectedDatasetChanged handler = OnSelectedDatasetChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}

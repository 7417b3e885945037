using System;
using ESRI.ArcGIS.Carto;
using esriBA.GeographyDirectory;

namespace dalraRa.Controls.Controls
{
    /// <summary>
    /// A layer chooser for geography layers: besides the map's layers of the DatasetType it can
    /// keep to the layers of the data collections (UseBDSLayersOnly), and it finds a layer by a
    /// part of its name (SelectSimilar). The geography-directory filter bits are kept for the pages
    /// that set them.
    /// </summary>
    public class AdvancedLayersControl : LayersComboboxCtrl
    {
        private bool m_useBDSLayersOnly;

        public AdvancedLayersControl()
        {
            ValidateDataset += delegate(object sender, ValidateDatasetEventArgs e)
            {
                if (m_useBDSLayersOnly)
                    e.IsValidDataset = e.Dataset is ILayer && dalraRa.Common.Utilities.IsLayerBDS((ILayer)e.Dataset);
            };
        }

        /// <summary>Geography-directory layer kinds to list.</summary>
        public new future1Layers Filter { get; set; }

        public future1Layers CheckedFilterPart { get; set; }
        public future1Layers UncheckedFilterPart { get; set; }
        public bool UseCheckboxFilter { get; set; }
        /// <summary>The text of the filter check box (UseCheckboxFilter).</summary>
        public string FilterCheckboxText { get; set; }

        /// <summary>Whether the list starts with a "none" entry.</summary>
        public bool NoneValue
        {
            get { return ShowNoneValue; }
            set { ShowNoneValue = value; }
        }

        /// <summary>Lists only the layers of data collections.</summary>
        public bool UseBDSLayersOnly
        {
            get { return m_useBDSLayersOnly; }
            set
            {
                m_useBDSLayersOnly = value;
                RefreshList();
            }
        }

        /// <summary>
        /// Selects the first listed layer whose name holds the text (or equals it when
        /// wholeName); true when one was found.
        /// </summary>
        public bool SelectSimilar(string text, bool ignoreCase, bool wholeName)
        {
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            foreach (object dataset in DatasetsList)
            {
                ILayer layer = dataset as ILayer;
                if (layer == null || layer.Name == null)
                    continue;
                bool matches = wholeName ? string.Equals(layer.Name, text, comparison) : layer.Name.IndexOf(text, comparison) >= 0;
                if (matches)
                {
                    SelectedName = layer.Name;
                    return true;
                }
            }
            return false;
        }
    }
}

/*
 * Shows a modal search-area dialog whose state is kept in a name-to-value map. Callers fill the
 * map with SetParam, call ShowDialog, then read the results with GetParam. ShowDialog uses the
 * inputs to preset its controls and lists the focus map's feature layers as the boundary choices.
 * On OK it writes the chosen values back under the same names. isOK is set to false before the
 * form opens and set to true only on OK, so a cancelled dialog leaves the other parameters as they
 * were.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;

namespace BALoadByLocationLib
{
    /// <summary>
    /// The "load by location" dialog: where a business search looks. The caller hands in and reads
    /// back named parameters: SearchStyle (1 the analysis extent, 2 the polygons of a layer,
    /// 3 specific locations), BoundariesLayer and UseSelectedBoundaries, Locations (string[]),
    /// States/Cities/Zips (how many places of each kind the data has), Application; isOK after
    /// ShowDialog tells whether the user confirmed.
    /// </summary>
    public interface IBALocationDialog
    {
        void SetParam(string name, object value);

        object GetParam(string name);

        bool DisableSpecificLocations { get; set; }

        void ShowDialog();
    }

    public class BALocationDialogClass : IBALocationDialog
    {
        /// <summary>
        /// Shared by input and output: GetParam answers null for a name never set, and SetParam
        /// replaces any earlier value.
        /// </summary>
        private readonly Dictionary<string, object> m_params = new Dictionary<string, object>();

        public bool DisableSpecificLocations { get; set; }

        public void SetParam(string name, object value)
        {
            m_params[name] = value;
        }

        public object GetParam(string name)
        {
            object value;
            return m_params.TryGetValue(name, out value) ? value : null;
        }

        public void ShowDialog()
        {
            m_params["isOK"] = false;
            using (var form = new Form { Text = "Search area", FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(360, 200) })
            {
                var extent = new RadioButton { Text = "Analysis extent", Bounds = new Rectangle(12, 12, 330, 20) };
                var layer = new RadioButton { Text = "Polygons of the layer:", Bounds = new Rectangle(12, 38, 160, 20) };
                var layers = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Bounds = new Rectangle(176, 37, 170, 20) };
                // A missing or non-bool UseSelectedBoundaries leaves the box unchecked.
                var selected = new CheckBox { Text = "Selected polygons only", Bounds = new Rectangle(30, 62, 310, 20), Checked = GetParam("UseSelectedBoundaries") as bool? ?? false };
                var locations = new RadioButton { Text = "Places (one a line):", Bounds = new Rectangle(12, 88, 330, 20), Enabled = !DisableSpecificLocations };
                var places = new TextBox { Multiline = true, Bounds = new Rectangle(30, 110, 316, 50), Enabled = !DisableSpecificLocations, Lines = GetParam("Locations") as string[] ?? new string[0] };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(190, 168, 75, 23) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(271, 168, 75, 23) };
                var layerList = new List<IFeatureLayer>();
                IMap map = dalraRa.Common.Utilities.GetDocumentFocusMap();
                // Only the map's top-level layers are read; with no focus map the list and the
                // combo stay empty.
                for (int i = 0; map != null && i < map.LayerCount; i++)
                {
                    var featureLayer = map.get_Layer(i) as IFeatureLayer;
                    if (featureLayer != null)
                    {
                        layerList.Add(featureLayer);
                        layers.Items.Add(featureLayer.Name);
                    }
                }
                // IndexOf gives -1 when BoundariesLayer is unset or not in the map, and index -1
                // leaves the combo with no selection.
                layers.SelectedIndex = layerList.IndexOf(GetParam("BoundariesLayer") as IFeatureLayer);
                // A missing or non-int SearchStyle counts as 1. Style 3 falls back to the extent
                // when specific locations are disabled.
                int style = GetParam("SearchStyle") as int? ?? 1;
                (style == 2 ? layer : style == 3 && locations.Enabled ? locations : extent).Checked = true;
                form.Controls.AddRange(new Control[] { extent, layer, layers, selected, locations, places, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialog() != DialogResult.OK)
                    return;
                // Layer style needs a chosen layer: with "Polygons of the layer" checked but no
                // layer picked, the result is 1 (extent), not 2.
                m_params["SearchStyle"] = layer.Checked && layers.SelectedIndex >= 0 ? 2 : locations.Checked ? 3 : 1;
                // Written whatever the style, so a chosen layer is returned even when the extent
                // or locations are used.
                m_params["BoundariesLayer"] = layers.SelectedIndex >= 0 ? layerList[layers.SelectedIndex] : null;
                m_params["UseSelectedBoundaries"] = selected.Checked;
                m_params["Locations"] = places.Lines;
                m_params["isOK"] = true;
            }
        }
    }
}

/*
 * Shows the map's layers in a WPF ComboBox below a caption, plus a check box for using only the
 * selected features. Both controls bind two-way to the public LayersDropDownViewModel, so changes
 * on the screen and changes in the model update each other.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ESRI.ArcGIS.Geometry;

namespace dalraRa.Controls.Controls
{
    /// <summary>
    /// A WPF drop-down of the map's layers (LayersDropDownViewModel) under a caption, with the
    /// choice of using only the selected features.
    /// </summary>
    public class LayersDropDownTreeView : UserControl
    {
        /// <summary>
        /// Callers read the choice from this model and call its Load or SelectLayerByName methods
        /// directly.
        /// </summary>
        public readonly LayersDropDownViewModel _model = new LayersDropDownViewModel();

        private readonly TextBlock m_caption;

        public LayersDropDownTreeView()
        {
            StackPanel panel = new StackPanel();
            m_caption = new TextBlock { Margin = new Thickness(0, 0, 0, 4) };
            // Because ItemsSource is the model's ObservableCollection, each Load's clearing and
            // adding shows up in the list without rebinding.
            ComboBox layers = new ComboBox { ItemsSource = _model.Layers };
            layers.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding("SelectedLayer") { Source = _model, Mode = BindingMode.TwoWay });
            CheckBox useSelected = new CheckBox { Content = "Use selected features only", Margin = new Thickness(0, 4, 0, 0) };
            useSelected.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding("UseSelected") { Source = _model, Mode = BindingMode.TwoWay });
            panel.Children.Add(m_caption);
            panel.Children.Add(layers);
            panel.Children.Add(useSelected);
            Content = panel;
        }

        public string Caption
        {
            get { return m_caption.Text; }
            set { m_caption.Text = value; }
        }

        /// <summary>Lists the map's feature layers of the geometry types.</summary>
        public void LoadDefault(esriGeometryType[] shapeTypes)
        {
            // A null or empty array lists every feature layer, and the previously chosen layer is
            // chosen again by name when it is still listed.
            _model.Load(shapeTypes);
        }
    }
}

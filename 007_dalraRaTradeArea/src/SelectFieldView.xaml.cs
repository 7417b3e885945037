/*
 * A WPF control, a converter and a view model for picking one variable, either from a layer's
 * variables or from a data collection list. The converter ties radio buttons to an enum property
 * by comparing the bound value with the converter parameter. In the view model, property side
 * effects run only when SetProperty returns true. Hiding layer variables forces the data
 * collection mode. Replacing the layer list keeps a same-named selection. The data collection list
 * loads lazily from an online or a local source chosen by ShowOnline, and it reloads whenever that
 * flag changes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using dalraRa.Controls;
using System.Linq.Expressions;
using Microsoft.Win32;
using System.Xml.Serialization;

namespace dalraRa.TradeArea
{
    /// <summary>
    /// Interaction logic for SelectFieldView.xaml
    /// </summary>
    public partial class SelectFieldView : UserControl
    {
        public SelectFieldView()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// For a radio button, Convert gives true when the bound value equals ConverterParameter. For
    /// example, FieldSelectionWay set to FromDataCollection with parameter FromDataCollection
    /// checks that button.
    /// </summary>
    public class EnumToBooleanConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // Returning Binding.DoNothing for an unchecked button leaves the source untouched, so
            // only the checked button writes its parameter back.
            return value.Equals(true) ? parameter : System.Windows.Data.Binding.DoNothing;
        }
    }    

    public class SelectFieldViewModel : Controls.BasePropertyChangedObject
    {

        private SelectionWay _fieldSelectionWay;
        public SelectionWay FieldSelectionWay
        {
            get
            {
                return _fieldSelectionWay;
            }
            set
            {
                SetProperty(ref _fieldSelectionWay, value, () => FieldSelectionWay);
            }
        }

        private bool _showLayerVariables;
        public bool ShowLayerVariables
        {
            get
            {
                return _showLayerVariables;
            }
            set
            {
                // When layer variables are hidden, the selection mode is switched to
                // FromDataCollection.
                if (SetProperty(ref _showLayerVariables, value, () => ShowLayerVariables))
                {
                    if (!_showLayerVariables)
                    {
                        FieldSelectionWay = SelectionWay.FromDataCollection;
                    }
                }
            }
        }

        private Common.Variable _selectedLayerVariable;
        public Common.Variable SelectedLayerVariable
        {
            get
            {
                return _selectedLayerVariable;
            }
            set
            {
                SetProperty(ref _selectedLayerVariable, value, () => SelectedLayerVariable);
            }
        }

        private Common.Variable[] _layerVariables;
        public Common.Variable[] LayerVariables
        {
            get
            {
                return _layerVariables;
            }
            set
            {
                // If the old selection was named "POP" and the new array holds a variable named
                // "POP", that new element becomes selected. Otherwise the first element is
                // selected, or FirstOrDefault's default when the array is empty.
                if (SetProperty(ref _layerVariables, value, () => LayerVariables))
                {
                    if (SelectedLayerVariable.IsValid())
                    {
                        var svar = _layerVariables.FirstOrDefault(x => x.Name == SelectedLayerVariable.Name);
                        if (svar.IsValid())
                        {
                            SelectedLayerVariable = svar;
                        }
                        else
                        {
                            SelectedLayerVariable = _layerVariables.FirstOrDefault();
                        }
                    }
                    else
                    {
                        SelectedLayerVariable = _layerVariables.FirstOrDefault();
                    }
                }
            }
        }

        /// <summary>
        /// ShowOnline picks the source: Geoenrichment summarizations for the default country, or
        /// the local DataCollectionHelper variables.
        /// </summary>
        private Common.Variable[] LoadDataCollectionVariables()
        {
            if (ShowOnline)
            {
                return Common.GEClient.Geoenrichment.GetAllCountrySummarizations(Common.GEClient.Geoenrichment.DefaultCountryInfo).ToArray();
            }
            else
            {
                return Common.DataCollectionHelper.GetVariables().ToArray();
            }
        }

        private Common.Variable _selectedDataCollectionVariable;
        public Common.Variable SelectedDataCollectionVariable
        {
            get
            {
                return _selectedDataCollectionVariable;
            }
            set
            {
                SetProperty(ref _selectedDataCollectionVariable, value, () => SelectedDataCollectionVariable);
            }
        }

        private Common.Variable[] _dataCollectionVariables;
        public Common.Variable[] DataCollectionVariables
        {
            get
            {
                // The first read loads the list through the setter, so a selection is also made.
                if (_dataCollectionVariables == null)
                {
                    DataCollectionVariables = LoadDataCollectionVariables();
                }
                return _dataCollectionVariables;
            }
            protected set
            {
                if (SetProperty(ref _dataCollectionVariables, value, () => DataCollectionVariables))                
                {
                    // Each replacement of the list resets the selection to its first element and
                    // discards the earlier choice.
                    SelectedDataCollectionVariable = _dataCollectionVariables.FirstOrDefault();
                }
            }
        }

        private bool _showOnline;
        public bool ShowOnline
        {
            get
            {
                return _showOnline;
            }
            set
            {
                // Toggling the flag reloads the list from the other source, which resets the
                // selection.
                if (SetProperty(ref _showOnline, value, () => ShowOnline))
                {
                    DataCollectionVariables = LoadDataCollectionVariables();
                }
            }
        }
    }

}

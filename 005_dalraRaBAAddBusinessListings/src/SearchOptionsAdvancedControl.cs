/*
 * A WinForms user control that collects business-search options (query text, exact match,
 * company-name-only, search area and result limit), returns them as a SearchOptions value and
 * raises a Go event to start a search. It follows SearchFactory: at construction, and whenever the
 * selected search type changes (through SelectedSearchTypeChanged or the weak-event callback),
 * SetSupportedOptions enables or hides panels, resets the limit bounds and may rebuild the area
 * combobox. The area combobox holds fixed extent filters plus user-defined filters. These come
 * either from the locations dialog or from a static cache that is written when the host form
 * closes and reloaded by ReInitLocationsComboBox in later instances. ShowLocationsDialog reads
 * location metadata, passes tables and field names to a dialog, and turns the user's choice into a
 * LocationFilter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using dalraRa.GpFunctions;
using dalraRa.Common;
using BABusinessObjectsLib;
using dalraRa.BAAddBusinessListings.res;
using BALoadByLocationLib;
using System.IO;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Controls;
using System.Drawing;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Framework;

namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// Implementing IWeakEventListener lets SearchFactory deliver change notifications through
    /// ReceiveWeakEvent.
    /// </summary>
    internal class SearchOptionsAdvancedControl : UserControl, ISearchOptionsControl, System.Windows.IWeakEventListener
    {
        #region locations advanced dialog variables
        /// <summary>
        /// The numeric values go to the dialog and come back through its "SearchStyle" parameter as
        /// ints, starting at 1. Reordering or renumbering them changes what the dialog receives and
        /// how its answer is read.
        /// </summary>
        [Guid("67E875B2-71B1-48a5-A87E-E378C1A654EB")]
        public enum LocationSearchStyle { lssExtent = 1, lssLayer, lssLocations }

        /// <summary>
        /// Keeps the dialog's choices between openings of the same control, so a reopened dialog
        /// shows the previous style, layer, counts and locations. The style defaults to
        /// lssLocations.
        /// </summary>
        class SelectLocationsDialogParams
        {
            public LocationSearchStyle LocationSearchStyle;
            public IFeatureLayer BoundariesLayer;
            public bool UseSelectedBounds;

            /// <summary>
            /// These counts are sent to the dialog as "States", "Cities" and "Zips" and read back
            /// on OK. They are forced to 0 whenever no location metadata is loaded.
            /// </summary>
            public int NumberOfStates;
            public int NumberOfCities;
            public int NumberOfZips;
            public string[] Locations;
            public SelectLocationsDialogParams()
            {
                this.LocationSearchStyle = LocationSearchStyle.lssLocations;
            }
        }

        /// <summary>
        /// This is per instance, unlike the static cache below, so a new control starts the dialog
        /// from defaults even when its combobox restores cached filters.
        /// </summary>
        SelectLocationsDialogParams m_selectLocationsDialogParams = new SelectLocationsDialogParams();
        #endregion

        #region locations combobox variables
        ToolTip tooltipOfLocationsCombobox;
        #endregion

        #region cache user defined locations
        // cache valid user defained locations to avoid query their actual states each time when new SearchOptionsControl gets created
        static List<LocationFilter> userDefainedLocations = new List<LocationFilter>();

        // MAP that was active when user defained locations was cached
        // we need to check a feature selection
        // because a map may not be re-activated after closing the ArcBA Ui...
        static IMap mapActiveWhenUserDefainedLocationsWasCached = null;
        #endregion

        /// <summary>
        /// Local search uses this value as both the maximum and the default of the limit box.
        /// Online search uses BusinessFinderByGE.GEBusinessSearchFeatureLimit instead.
        /// </summary>
        public static int LocalBusinessSearchFeatureLimit { get { return 1000000; } }

        /// <summary>
        /// Order matters here. InitializeComponent must create the panels before they are mirrored,
        /// and ReInitLocationsComboBox must select an item before SetSupportedOptions, which casts
        /// the combobox's SelectedItem and reads its Type.
        /// </summary>
        public SearchOptionsAdvancedControl()
        {
            InitializeComponent();

            // For right-to-left UI cultures, the whole control and the limit and locations panels
            // are mirrored.
            if (System.Globalization.CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
            {
                RightToLeft = RightToLeft.Yes;
                limitPanel.RightToLeft = RightToLeft.Yes;
                Utilities.Mirroring(limitPanel);

                this.locationsPanel.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
                Utilities.Mirroring(this.locationsPanel);

                Utilities.Mirroring(this);
            }

            ReInitLocationsComboBox();
            searchTextBox.Go += searchTextBox_Go;

            // listen to WPF even od changes made to the "current" instance of SearchFactory
            SearchFactory.AddListener(this);

            // this control is alwais created for the current/active web/local search
            // so set items to be disabled/visible
            // and listen to changes of the SearchFactory.SelectedSearchType 
            // because it can be changed when this control is already created and visible
            SetSupportedOptions();
            // The handler ignores the new search type and re-reads the flags from SearchFactory.
            SearchFactory.SelectedSearchTypeChanged += new Action<SearchType>(searchType => SetSupportedOptions());

            locationsComboBox.MouseHover += new EventHandler(locationsComboBox_MouseHover);
            locationsComboBox.DropDownWidth = 350;

            // The top-level form exists only once the control is parented. The handler is removed
            // before being added so that several parent changes leave a single FormClosing
            // subscription.
            ParentChanged += (s, e) =>
                {
                    (TopLevelControl as Form).safeDo(form =>
                        {
                            form.FormClosing -= form_FormClosing;
                            form.FormClosing += form_FormClosing;
                        });
                };
        }

        /// <summary>
        /// Rebuilds the list in a fixed order: analysis extent, map extent, whole country, then
        /// cached user filters. It ends by selecting index 0, so any previous selection is lost.
        /// </summary>
        void ReInitLocationsComboBox()
        {
            locationsComboBox.Items.Clear();

            locationsComboBox.Items.Add(LocationFilter.CurrentAnalysisExtent);
            locationsComboBox.Items.Add(LocationFilter.CurrentMapExtent);

            var wholeCountryFilter = LocationFilter.WholeCountry;
            // For online search, the whole-country entry gets a different localized title.
            if (SearchFactory.IsOnlineSearchSelected)
            {
                wholeCountryFilter.DisplayName = RMW.GetStr("IDS_WHOLE_COUNTRY_FILTER_TITLE", typeof(dalraRa.GpFunctions.LocationFilter));
            }
            locationsComboBox.Items.Add(wholeCountryFilter);

            // The cache is only used after some form has closed at least once and recorded its
            // focus map.
            if (mapActiveWhenUserDefainedLocationsWasCached != null)
            {
                var focusMap = Utilities.GetDocumentFocusMap();
                foreach (var filter in userDefainedLocations)
                {
                    // Polygon-layer filters are restored only if the focus map is unchanged and a
                    // layer of that name still exists. Filters that use selected boundaries also
                    // need a current selection on that layer. Filters of any other cached type are
                    // added unconditionally.
                    if (filter.Type == bablTypeOfLocation.bablLocationByPolygonLayer)
                    {
                        // before adding user defained "Selected boundaries" check if inout boundaries feature layer still exists
                        // and if it has the feature selection
                        if (mapActiveWhenUserDefainedLocationsWasCached != focusMap) { continue; /*if map was changed?*/ }
                        bool isSelectedBoundary;
                        var layerName = filter.Filter.GetPolygonalLayerName(out isSelectedBoundary);
                        var boundariesLayerActual = Utilities.FindLayerInMapByName(layerName, focusMap) as IFeatureLayer;
                        if (boundariesLayerActual == null) { continue; }
                        var fselection = boundariesLayerActual as IFeatureSelection;
                        if (isSelectedBoundary)
                            if (!fselection.AnyFeatures()) { continue; }
                    }
                    locationsComboBox.Items.Add(filter);
                }
            }

            // Index 0 is always the current analysis extent, added first above.
            locationsComboBox.SelectedIndex = 0;
        }

        void searchTextBox_Go(object sender, EventArgs e)
        {
            RaiseGoEvent();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SearchQuery
        {
            get { return searchTextBox.Text; }
            set { searchTextBox.Text = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SearchOptions SearchOptions
        {
            // Builds a new SearchOptions on each read. The limit's decimal value is truncated to
            // int.
            get
            {
                return new SearchOptions
                {
                    ExactMatch = exactMatcCheckBox.Checked,
                    CompanyNameOnly = companyNameOnlyCheckBox.Checked,
                    Locations = (LocationFilter)locationsComboBox.SelectedItem,
                    Limit = (int)limitNumericUpDown.Value
                };
            }
            // A null Locations value leaves the combobox as it is. The limit is clamped only from
            // above: 5,000,000 with a local maximum of 1,000,000 becomes 1,000,000, while a value
            // below the minimum of 1 is rejected by NumericUpDown with an exception.
            set
            {
                exactMatcCheckBox.Checked = value.ExactMatch;
                companyNameOnlyCheckBox.Checked = value.CompanyNameOnly;
                SetLocation(value.Locations);
                limitNumericUpDown.Value = Math.Min(value.Limit, limitNumericUpDown.Maximum);
            }
        }

        /**
		 * Set combobox item and select it.
		 */
        void SetLocation(LocationFilter locationFilter)
        {
            // Filters are matched by DisplayName, not by reference. A new filter with the same
            // name as an existing entry selects that entry, and the existing entry's content is
            // what gets used. Otherwise the filter is appended, and Items.Add returns the index to
            // select.
            if (locationFilter == null) return;
            // try to select the existing entry if it exists
            var existingItem = locationsComboBox.Items.Cast<LocationFilter>().FirstOrDefault(f => f.DisplayName == locationFilter.DisplayName);
            if (existingItem != null)
                locationsComboBox.SelectedItem = existingItem;
            else
                locationsComboBox.SelectedIndex =
                    locationsComboBox.Items.Add(locationFilter);
        }

        /// <summary>
        /// With no search selected, the result is an empty flag set, which disables every option in
        /// SetSupportedOptions.
        /// </summary>
        SearchOptionFlags SearchFlags
        {
            get
            {
                var searchType = SearchFactory.SelectedSearch;
                return (searchType != null) ? SearchFactory.GetSupportedOptions(searchType.Value) : default(SearchOptionFlags);
            }
        }

        /// <summary>
        /// Runs at construction and on every search-type change.
        /// </summary>
        void SetSupportedOptions()
        {
            var flags = SearchFlags;

            exactMatcCheckBox.Enabled = flags.HasFlag(SearchOptionFlags.ExactMatch);
            companyNameOnlyCheckBox.Enabled = flags.HasFlag(SearchOptionFlags.CompanyNameOnly);
            // The show-all panel is hidden for online search and shown for local search.
            showAllPanel.Visible = !SearchFactory.IsOnlineSearchSelected;

            showAllPanel.Enabled = flags.HasFlag(SearchOptionFlags.ShowAll);
            locationsPanel.Enabled = flags.HasFlag(SearchOptionFlags.Locations);
            // The combobox is rebuilt, selecting the analysis extent, when the locations panel is
            // disabled, or when a specific-locations filter is selected but the new search type
            // lacks SpecificLocations. Because && binds tighter than ||, the second condition is
            // evaluated as a single group.
            if (!locationsPanel.Enabled || !flags.HasFlag(SearchOptionFlags.SpecificLocations) && ((LocationFilter)locationsComboBox.SelectedItem).Type == bablTypeOfLocation.bablLocationByLocation)
                ReInitLocationsComboBox();
            limitPanel.Enabled = flags.HasFlag(SearchOptionFlags.Limit);
            // The limit is reset to the new maximum on every call, which discards the user's
            // value. The increment is a tenth of the maximum, so a local maximum of 1,000,000
            // steps by 100,000.
            limitNumericUpDown.Maximum = SearchFactory.IsOnlineSearchSelected ? BusinessFinderByGE.GEBusinessSearchFeatureLimit : LocalBusinessSearchFeatureLimit;
            limitNumericUpDown.Value = limitNumericUpDown.Maximum;
            limitNumericUpDown.Increment = limitNumericUpDown.Maximum / 10;
        }

        /// <summary>
        /// Handlers are stored in the private delegate ee, which RaiseGoEvent invokes.
        /// </summary>
        public event EventHandler Go
        {
            add { ee = (EventHandler)Delegate.Combine(ee, value); }
            remove { ee = (EventHandler)Delegate.Remove(ee, value); }
        }
        event EventHandler ee;

        /// <summary>
        /// Both accessors discard the handler, so subscribing has no effect and this control never
        /// raises Switch.
        /// </summary>
        public event EventHandler Switch { add { return; } remove { return; } }

        /// <summary>
        /// Called when the search text box raises Go and when the show-all button is clicked.
        /// </summary>
        void RaiseGoEvent()
        {
            if (ee != null) ee(this, EventArgs.Empty);
        }

        /// <summary>
        /// Clears the query text, so the search runs with an empty query. Nothing happens when no
        /// search type is selected.
        /// </summary>
        void showAllBusinessesButton_Click(object sender, EventArgs e)
        {
            if (SearchFactory.SelectedSearch != null)
            {
                SearchQuery = "";
                RaiseGoEvent();
            }
        }

        void multipleLocationsLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowLocationsDialog();
        }

        // listen to WPF event of combobox changes made to the "current" instance of SearchFactory
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Returning true tells the weak event manager that the event was handled. The manager
            // type and the arguments are ignored.
            SetSupportedOptions();
            return true;
        }

        /// <summary>
        /// Online search has no metadata, so hasLocations is false and only extent or layer styles
        /// make sense. Local search loads the metadata from the current path, then from the old
        /// path, and throws a localized error if neither file exists.
        /// </summary>
        void ShowLocationsDialog()
        {
            IABLMainDatasetInfo ablMainDatasetInfoClass;
            if (SearchFactory.IsOnlineSearchSelected)
                ablMainDatasetInfoClass = null;
            else
            {
                ablMainDatasetInfoClass = new ABLMainDatasetInfoClass();
                if (File.Exists(SearchFactory.MetadataFilePathOfSelectedData))
                {
                    ablMainDatasetInfoClass.Load(SearchFactory.MetadataFilePathOfSelectedData);
                }
                else if (File.Exists(SearchFactory.MetadataFilePathOfSelectedData_Old))
                {
                    ablMainDatasetInfoClass.Load(SearchFactory.MetadataFilePathOfSelectedData_Old);
                }
                else
                {
                    throw new Exception(localization.IDS_ERROR_METADATA_FILE_DOE_NOT_EXIST);
                }
            }


            bool hasLocations = ablMainDatasetInfoClass != null;
            IMouseCursor mouseCursor = new MouseCursorClass();
            mouseCursor.SetCursor(2);
            ITable stateTable = null;
            ITable cityTable = null;
            ITable zipTable = null;
            string cityFieldName = "";
            string upCityFieldName = "";
            string stateFieldName = "";
            string zipFieldName = "";
            string stateCityField = "";
            string stateNameField = "";
            string stateUpCityField = "";
            string stateZipField = "";
            string zipCityField = "";
            string zipNameField = "";
            string zipUpCityField = "";
            string zipStateField = "";
            string zipPostField = "";
            string stateCaption = "";
            string cityCaption = "";
            string zipCaption = "";
            // Appended to each city field name to form the "Up" city field names passed to the
            // dialog. For example, a CityField of "CITY" becomes "CITYUP".
            string separator = "UP";
            if (hasLocations)
            {
                // Only location fields are used. Region, city and zip fields each provide their
                // caption, descriptions table and field names, and if several fields share a type,
                // the last one wins.
                for (int j = 0; j < ablMainDatasetInfoClass.FieldInfos.Count; j++)
                {
                    IABLMainDataFieldInfo ablMainDataFieldInfo = ablMainDatasetInfoClass.FieldInfos[j];
                    var ablMainDataLocationFieldInfo = ablMainDataFieldInfo as IABLMainDataLocationFieldInfo;
                    if (ablMainDataLocationFieldInfo != null)
                    {
                        switch (ablMainDataLocationFieldInfo.LocationType)
                        {
                            case esriBAABLLocationType.ablLocationTypeRegion:
                                stateCaption = ablMainDataFieldInfo.Caption;
                                stateTable = ablMainDataLocationFieldInfo.DescriptionsTable;
                                stateNameField = ablMainDataLocationFieldInfo.StateField;
                                stateCityField = ablMainDataLocationFieldInfo.CityField;
                                stateUpCityField = ablMainDataLocationFieldInfo.CityField + separator;
                                stateZipField = ablMainDataLocationFieldInfo.ZipField;
                                break;
                            case esriBAABLLocationType.ablLocationTypeCity:
                                cityCaption = ablMainDataFieldInfo.Caption;
                                cityTable = ablMainDataLocationFieldInfo.DescriptionsTable;
                                cityFieldName = ablMainDataLocationFieldInfo.CityField;
                                upCityFieldName = ablMainDataLocationFieldInfo.CityField + separator;
                                stateFieldName = ablMainDataLocationFieldInfo.StateField;
                                zipFieldName = ablMainDataLocationFieldInfo.ZipField;
                                break;
                            case esriBAABLLocationType.ablLocationTypeZip:
                                zipCaption = ablMainDataFieldInfo.Caption;
                                zipTable = ablMainDataLocationFieldInfo.DescriptionsTable;
                                zipPostField = ablMainDataLocationFieldInfo.ZipField;
                                zipStateField = ablMainDataLocationFieldInfo.StateField;
                                zipCityField = ablMainDataLocationFieldInfo.CityField;
                                zipUpCityField = ablMainDataLocationFieldInfo.CityField + separator;
                                break;
                        }
                    }
                }
            }

            // show dialog with selection types
            IBALocationDialog locationDialog = new BALocationDialogClass();
            // The window handle is passed as an int so the dialog can attach to this control.
            locationDialog.SetParam("hWnd", Handle.ToInt32());
            locationDialog.SetParam("States", hasLocations ? m_selectLocationsDialogParams.NumberOfStates : 0);
            locationDialog.SetParam("Cities", hasLocations ? m_selectLocationsDialogParams.NumberOfCities : 0);
            locationDialog.SetParam("Zips", hasLocations ? m_selectLocationsDialogParams.NumberOfZips : 0);
            locationDialog.SetParam("CityCaption", cityCaption);
            locationDialog.SetParam("StateCaption", stateCaption);
            locationDialog.SetParam("ZipCaption", zipCaption);
            // Each group of table parameters is sent only when that table was found in the
            // metadata.
            if (hasLocations)
            {
                if (cityTable != null)
                {
                    locationDialog.SetParam("CityTable", cityTable);
                    locationDialog.SetParam("CityNameField", cityFieldName);
                    locationDialog.SetParam("CityUpNameField", upCityFieldName);
                    locationDialog.SetParam("CityStateField", stateFieldName);
                    locationDialog.SetParam("CityZipField", zipFieldName);
                }

                if (stateTable != null)
                {
                    locationDialog.SetParam("StateTable", stateTable);
                    locationDialog.SetParam("StateNameField", stateNameField);
                    locationDialog.SetParam("StateCityField", stateCityField);
                    locationDialog.SetParam("StateUpCityField", stateUpCityField);
                    locationDialog.SetParam("StateZipField", stateZipField);
                }

                if (zipTable != null)
                {
                    locationDialog.SetParam("ZipTable", zipTable);
                    locationDialog.SetParam("ZipNameField", zipPostField);
                    locationDialog.SetParam("ZipStateField", zipStateField);
                    locationDialog.SetParam("ZipCityField", zipCityField);
                    locationDialog.SetParam("ZipUpCityField", zipUpCityField);
                    locationDialog.SetParam("ZipPostField", zipNameField);
                }
            }

            var newStyle = m_selectLocationsDialogParams.LocationSearchStyle;
            // The saved style is overridden only for this showing. The stored value changes only
            // if the user confirms.
            if (newStyle == LocationSearchStyle.lssLocations && !hasLocations)
            // nothing to use if the there is no locations - let's use extent
                newStyle = LocationSearchStyle.lssExtent;
            locationDialog.SetParam("SearchStyle", (int)newStyle);
            if (m_selectLocationsDialogParams.BoundariesLayer != null)
                locationDialog.SetParam("BoundariesLayer", m_selectLocationsDialogParams.BoundariesLayer);
            locationDialog.SetParam("UseSelectedBoundaries", m_selectLocationsDialogParams.UseSelectedBounds);

            locationDialog.SetParam("Application", ArcGIS.Application);
            // The dialog always receives an array, empty when there is no metadata or nothing was
            // chosen before.
            locationDialog.SetParam("Locations", hasLocations && m_selectLocationsDialogParams.Locations != null ? m_selectLocationsDialogParams.Locations : new string[0]);

            var searchOptionFlags = SearchFlags;
            // Specific locations are disabled when there is no metadata or the current search type
            // does not support them.
            locationDialog.DisableSpecificLocations = hasLocations ? !searchOptionFlags.HasFlag(SearchOptionFlags.SpecificLocations) : true;
            
            locationDialog.ShowDialog();
            // Nothing is changed unless the dialog reports OK.
            bool ok = (bool)locationDialog.GetParam("isOK");
            if (ok) // if OK
            {
                this.Refresh();
                // The dialog's answers are copied back so the next opening restores them.
                // Locations are only read when metadata was loaded, so earlier locations survive
                // an online-search session.
                m_selectLocationsDialogParams.NumberOfStates = hasLocations ? (int)locationDialog.GetParam("States") : 0;
                m_selectLocationsDialogParams.NumberOfCities = hasLocations ? (int)locationDialog.GetParam("Cities") : 0;
                m_selectLocationsDialogParams.NumberOfZips = hasLocations ? (int)locationDialog.GetParam("Zips") : 0;
                if (hasLocations)
                    m_selectLocationsDialogParams.Locations = (string[])locationDialog.GetParam("Locations");
                m_selectLocationsDialogParams.LocationSearchStyle = (LocationSearchStyle)(int)locationDialog.GetParam("SearchStyle");
                m_selectLocationsDialogParams.BoundariesLayer = (IFeatureLayer)locationDialog.GetParam("BoundariesLayer");
                m_selectLocationsDialogParams.UseSelectedBounds = (bool)locationDialog.GetParam("UseSelectedBoundaries");

                // The extent style maps to the analysis extent, and the layer style maps to a
                // polygon filter keyed by layer name. The locations style maps to a
                // specific-locations filter that records which of the state, city and zip tables
                // exist. The layer style with no layer produces no filter, so the selection stays
                // unchanged.
                LocationFilter locFilter = null;
                if (m_selectLocationsDialogParams.LocationSearchStyle == LocationSearchStyle.lssExtent)
                {
                    // the MapExtent filter was selected by user - the analysis extent was updated
                    locFilter = LocationFilter.CurrentAnalysisExtent;
                }
                else if (m_selectLocationsDialogParams.LocationSearchStyle == LocationSearchStyle.lssLayer && m_selectLocationsDialogParams.BoundariesLayer != null)
                {
                    locFilter = LocationFilter.AreaOfPolygonalFeatures(m_selectLocationsDialogParams.BoundariesLayer.Name/*no need to save layer, it will be found by name*/, m_selectLocationsDialogParams.UseSelectedBounds);
                }
                else if (m_selectLocationsDialogParams.LocationSearchStyle == LocationSearchStyle.lssLocations)
                {
                    locFilter = LocationFilter.SpecificLocations(m_selectLocationsDialogParams.Locations, stateTable != null, cityTable != null, zipTable != null);
                }

                if (locFilter != null)
                    SetLocation(locFilter);
            }
        }

        void locationsComboBox_MouseHover(object sender, EventArgs e)
        {
            // The tooltip is created on first hover and reused afterwards. RemoveAll clears the
            // previous text before each showing.
            if (tooltipOfLocationsCombobox == null)
            {
                tooltipOfLocationsCombobox = new ToolTip()
                {
                    UseFading = false,
                    UseAnimation = false,
                    IsBalloon = false,
                    AutoPopDelay = 5000,
                    InitialDelay = 500,
                    ReshowDelay = 0
                };
            }

            tooltipOfLocationsCombobox.RemoveAll();


            // do not use a tooltip at all if text fits combobox width
            Size res = TextRenderer.MeasureText(locationsComboBox.Text, locationsComboBox.Font);
            // The tooltip is shown for 3 seconds, and only when the selected text is wider than
            // the combobox.
            if (res.Width > locationsComboBox.Width)
            {
                tooltipOfLocationsCombobox.Show(locationsComboBox.Text, locationsComboBox, 3000);
            }
        }

        /// <summary>
        /// Replaces the whole static cache with this control's polygon-layer filters that have a
        /// layer name and its specific-locations filters. Extent and whole-country entries are
        /// dropped. The focus map recorded here is compared against the current one when later
        /// instances rebuild their combobox.
        /// </summary>
        void form_FormClosing(object sender, FormClosingEventArgs e)
        {
            // cache user defained analysis area locations
            bool tmpUseSelected;
            userDefainedLocations = locationsComboBox.Items.Cast<LocationFilter>().Where(f =>
            {
                if (f.Type == bablTypeOfLocation.bablLocationByPolygonLayer)
                    return f.Filter.GetPolygonalLayerName(out tmpUseSelected) != null;
                else if (f.Type == bablTypeOfLocation.bablLocationByLocation)
                    return true;
                return false;
            }).ToList();

            mapActiveWhenUserDefainedLocationsWasCached = Utilities.GetDocumentFocusMap();
        }

        #region Auto-generated code from Wizard
        /// <summary>
        /// Designer-managed child controls, created in InitializeComponent.
        /// </summary>
        System.ComponentModel.IContainer components = null;
        System.Windows.Forms.Label searchLimitResultsLabel;
        System.Windows.Forms.NumericUpDown limitNumericUpDown;
        System.Windows.Forms.Label searchLimitLabel;
        System.Windows.Forms.ComboBox locationsComboBox;
        System.Windows.Forms.Label searchAreaLabel;
        System.Windows.Forms.Panel verticalLine;
        System.Windows.Forms.Label showAllBusinessesLabel;
        System.Windows.Forms.CheckBox companyNameOnlyCheckBox;
        System.Windows.Forms.CheckBox exactMatcCheckBox;
        System.Windows.Forms.Button showAllBusinessesButton;
        dalraRa.Controls.ControlHost searchTextBoxHost;
        SearchTextBox searchTextBox;
        System.Windows.Forms.Label searchLabel;
        System.Windows.Forms.LinkLabel multipleLocationsLinkLabel;
        System.Windows.Forms.Panel showAllPanel;
        System.Windows.Forms.Panel locationsPanel;
        System.Windows.Forms.Panel limitPanel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The limit maximum of 20,000,000 and value of 1,000,000 set here are overwritten when the
        /// constructor calls SetSupportedOptions. The company-name-only box starts checked.
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchOptionsAdvancedControl));
            this.searchLimitResultsLabel = new System.Windows.Forms.Label();
            this.limitNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.searchLimitLabel = new System.Windows.Forms.Label();
            this.locationsComboBox = new System.Windows.Forms.ComboBox();
            this.searchAreaLabel = new System.Windows.Forms.Label();
            this.verticalLine = new System.Windows.Forms.Panel();
            this.showAllBusinessesLabel = new System.Windows.Forms.Label();
            this.companyNameOnlyCheckBox = new System.Windows.Forms.CheckBox();
            this.exactMatcCheckBox = new System.Windows.Forms.CheckBox();
            this.showAllBusinessesButton = new System.Windows.Forms.Button();
            this.searchLabel = new System.Windows.Forms.Label();
            this.multipleLocationsLinkLabel = new System.Windows.Forms.LinkLabel();
            this.showAllPanel = new System.Windows.Forms.Panel();
            this.locationsPanel = new System.Windows.Forms.Panel();
            this.limitPanel = new System.Windows.Forms.Panel();
            this.searchTextBoxHost = new dalraRa.Controls.ControlHost();
            this.searchTextBox = new dalraRa.BAAddBusinessListings.SearchTextBox(false);
            ((System.ComponentModel.ISupportInitialize)(this.limitNumericUpDown)).BeginInit();
            this.showAllPanel.SuspendLayout();
            this.locationsPanel.SuspendLayout();
            this.limitPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // searchLimitResultsLabel
            // 
            this.searchLimitResultsLabel.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.searchLimitResultsLabel, "searchLimitResultsLabel");
            this.searchLimitResultsLabel.Name = "searchLimitResultsLabel";
            // 
            // limitNumericUpDown
            // 
            this.limitNumericUpDown.Increment = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            resources.ApplyResources(this.limitNumericUpDown, "limitNumericUpDown");
            this.limitNumericUpDown.Maximum = new decimal(new int[] {
            20000000,
            0,
            0,
            0});
            this.limitNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.limitNumericUpDown.Name = "limitNumericUpDown";
            this.limitNumericUpDown.Value = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            // 
            // searchLimitLabel
            // 
            this.searchLimitLabel.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.searchLimitLabel, "searchLimitLabel");
            this.searchLimitLabel.Name = "searchLimitLabel";
            // 
            // locationsComboBox
            // 
            this.locationsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.locationsComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.locationsComboBox, "locationsComboBox");
            this.locationsComboBox.MaximumSize = new System.Drawing.Size(400, 0);
            this.locationsComboBox.MinimumSize = new System.Drawing.Size(187, 0);
            this.locationsComboBox.Name = "locationsComboBox";
            // 
            // searchAreaLabel
            // 
            resources.ApplyResources(this.searchAreaLabel, "searchAreaLabel");
            this.searchAreaLabel.Name = "searchAreaLabel";
            // 
            // verticalLine
            // 
            resources.ApplyResources(this.verticalLine, "verticalLine");
            this.verticalLine.BackColor = System.Drawing.SystemColors.ControlDark;
            this.verticalLine.Name = "verticalLine";
            // 
            // showAllBusinessesLabel
            // 
            resources.ApplyResources(this.showAllBusinessesLabel, "showAllBusinessesLabel");
            this.showAllBusinessesLabel.Name = "showAllBusinessesLabel";
            // 
            // companyNameOnlyCheckBox
            // 
            this.companyNameOnlyCheckBox.Checked = true;
            this.companyNameOnlyCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.companyNameOnlyCheckBox, "companyNameOnlyCheckBox");
            this.companyNameOnlyCheckBox.Name = "companyNameOnlyCheckBox";
            this.companyNameOnlyCheckBox.UseVisualStyleBackColor = true;
            // 
            // exactMatcCheckBox
            // 
            resources.ApplyResources(this.exactMatcCheckBox, "exactMatcCheckBox");
            this.exactMatcCheckBox.Name = "exactMatcCheckBox";
            this.exactMatcCheckBox.UseVisualStyleBackColor = true;
            // 
            // showAllBusinessesButton
            // 
            resources.ApplyResources(this.showAllBusinessesButton, "showAllBusinessesButton");
            this.showAllBusinessesButton.Name = "showAllBusinessesButton";
            this.showAllBusinessesButton.UseVisualStyleBackColor = true;
            this.showAllBusinessesButton.Click += new System.EventHandler(this.showAllBusinessesButton_Click);
            // 
            // searchLabel
            // 
            resources.ApplyResources(this.searchLabel, "searchLabel");
            this.searchLabel.Name = "searchLabel";
            // 
            // multipleLocationsLinkLabel
            // 
            resources.ApplyResources(this.multipleLocationsLinkLabel, "multipleLocationsLinkLabel");
            this.multipleLocationsLinkLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.multipleLocationsLinkLabel.Name = "multipleLocationsLinkLabel";
            this.multipleLocationsLinkLabel.TabStop = true;
            this.multipleLocationsLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.multipleLocationsLinkLabel_LinkClicked);
            // 
            // showAllPanel
            // 
            this.showAllPanel.Controls.Add(this.showAllBusinessesLabel);
            this.showAllPanel.Controls.Add(this.showAllBusinessesButton);
            resources.ApplyResources(this.showAllPanel, "showAllPanel");
            this.showAllPanel.Name = "showAllPanel";
            // 
            // locationsPanel
            // 
            this.locationsPanel.BackColor = System.Drawing.SystemColors.Control;
            this.locationsPanel.Controls.Add(this.multipleLocationsLinkLabel);
            resources.ApplyResources(this.locationsPanel, "locationsPanel");
            this.locationsPanel.Name = "locationsPanel";
            // 
            // limitPanel
            // 
            this.limitPanel.BackColor = System.Drawing.SystemColors.Control;
            this.limitPanel.Controls.Add(this.searchLimitResultsLabel);
            this.limitPanel.Controls.Add(this.limitNumericUpDown);
            this.limitPanel.Controls.Add(this.searchLimitLabel);
            resources.ApplyResources(this.limitPanel, "limitPanel");
            this.limitPanel.Name = "limitPanel";
            // 
            // searchTextBoxHost
            // 
            this.searchTextBoxHost.BackColorTransparent = true;
            resources.ApplyResources(this.searchTextBoxHost, "searchTextBoxHost");
            this.searchTextBoxHost.Name = "searchTextBoxHost";
            this.searchTextBoxHost.Child = this.searchTextBox;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.locationsComboBox);
            this.Controls.Add(this.searchAreaLabel);
            this.Controls.Add(this.limitPanel);
            this.Controls.Add(this.locationsPanel);
            this.Controls.Add(this.verticalLine);
            this.Controls.Add(this.companyNameOnlyCheckBox);
            this.Controls.Add(this.exactMatcCheckBox);
            this.Controls.Add(this.searchTextBoxHost);
            this.Controls.Add(this.searchLabel);
            this.Controls.Add(this.showAllPanel);
            this.Name = "SearchOptionsAdvancedControl";
            ((System.ComponentModel.ISupportInitialize)(this.limitNumericUpDown)).EndInit();
            this.showAllPanel.ResumeLayout(false);
            this.locationsPanel.ResumeLayout(false);
            this.limitPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}

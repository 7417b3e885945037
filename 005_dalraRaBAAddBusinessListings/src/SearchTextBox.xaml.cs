using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Globalization;
using System.Diagnostics;
using System.Linq;

using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;

using dalraRa.SharedControls;
using dalraRa.Controls;
using dalraRa.Common;

namespace dalraRa.BAAddBusinessListings {

#region SearchTextBox
/// <summary>
/// Interaction logic for SearchTextBox.xaml
/// </summary>
public partial class SearchTextBox : IWeakEventListener {

    static SearchTextBox() {
        ControlUtilities.Ping();
    }

    /// <summary>
    /// The constructor catches every exception and only logs it at Verbose level, so the control is
    /// still created. The menu may then be empty and the selection listener unregistered.
    /// </summary>
    public SearchTextBox(bool forBAToolbar = false) {
        InitializeComponent();

        try {
            // ReloadItems runs before AddListener. If it throws, the listener is never added, and
            // later selection changes do not reach this box.
            ReloadItems();
            // Each notification delivered to ReceiveWeakEvent refreshes the checked menu item, the
            // icon and the watermark.
            SearchFactory.AddListener(this);

            // Mirrors the whole control for right-to-left cultures, so the split button sits on
            // the left of the text.
            if (CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft) {
                FlowDirection = FlowDirection.RightToLeft;
            }

            //Fix for defect DA007570
            if (forBAToolbar && WizardUtilities.DpiY > 96) {
                // Runs once, at construction, and only on the toolbar when DpiY is above 96. It
                // divides FontSize, so running it again would shrink the font further.
                ApplyHighDpiFixWhenOnToolbar();
            }
        } catch (Exception ex) {
            Logger.Trace("Exception in SearchTextBox ctor: " + ex.ToString(), "dalraRa.BAExtension", TraceLevel.Verbose);
        }
    }

    /// <summary>
    /// Setting Text raises TextChanged, which re-evaluates both watermarks.
    /// </summary>
    public string Text {
        get { return textBox.Text; }
        set { textBox.Text = value; }
    }

    public event EventHandler Go;

    bool reloadingForSelection;

    /// <summary>
    /// Closes the drop-down before handling the item and marks the click handled. An exception is
    /// shown in an error dialog rather than propagated.
    /// </summary>
    void Menu_ItemClick(object sender, RoutedEventArgs e) {
        try {
            splitButton.IsOpen = false;
            e.Handled = true;
            DependencyObject d = (DependencyObject)e.OriginalSource;
            // OriginalSource may be the Image or TextBlock inside the item template. DataContext
            // is inherited, so it still resolves to the view object. A Separator carries neither
            // view type, so clicking it does nothing.
            object o = d.GetValue(DataContextProperty);
            if (o is SearchProviderView) {
                SearchProviderView view = (SearchProviderView)d.GetValue(DataContextProperty);
                SearchFactory.SelectedSearch = view.SearchProvider;
            } else if (o is CustomizeItemView) {
                // The Customize entry invokes the command registered under this GUID. It does not
                // change the selected search.
                BaseCommand.Find("B50A397E-D5CF-43E4-B1CA-76CF96EC763A").Invoke();
            }

        } catch (Exception ex) {
            MsgUtilities.ShowErrorDlg(ex);
        }
    }

    private void textBox_IsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e) {
        UpdateWatermark();
    }

    private void textBox_TextChanged(object sender, TextChangedEventArgs e) {
        UpdateWatermark();
    }

    /// <summary>
    /// The dataset-name label shows whenever the text is blank and the selected provider has no
    /// watermark image, even while focused. The image watermark also hides on keyboard focus. Both
    /// overlay the TextBox with hit testing off.
    /// </summary>
    void UpdateWatermark() {
        datasetNameLabel.Visibility = watermarkImage.Source == null && string.IsNullOrWhiteSpace(textBox.Text) ? Visibility.Visible : Visibility.Collapsed;

        bool visible = !textBox.IsKeyboardFocused && string.IsNullOrWhiteSpace(textBox.Text);
        watermarkImage.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
    }

    private void textBox_KeyDown(object sender, KeyEventArgs e) {
        // Handled stops the TextBox from processing Enter any further.
        if (e.Key == Key.Return) {
            e.Handled = true;
            RaiseGoEvent();
        }
    }

    private void splitButton_Click(object sender, EventArgs e) {
        RaiseGoEvent();
    }

    /// <summary>
    /// Go is raised only for non-blank text and an existing selection. Otherwise Enter and the
    /// button click are silently ignored.
    /// </summary>
    private void RaiseGoEvent() {
        if (string.IsNullOrWhiteSpace(textBox.Text))
            return;

        if (!SearchFactory.SelectedSearch.HasValue)
            return;    //disable search

        if (Go != null)
            Go(this, EventArgs.Empty);
    }

    /// <summary>
    /// The menu is rebuilt on every open, so datasets added to the factory since the last open
    /// appear.
    /// </summary>
    void splitButton_Opened(object sender, EventArgs e) {
        ReloadItems();
    }

    static void Map<T>(IEnumerable<T> c, Action<T> action) {
        foreach (var item in c)
            action(item);
    }

    /// <summary>
    /// Groups are added in a fixed order: preinstalled, custom data, then the Customize entry. A
    /// separator goes only between two non-empty groups, so an empty group leaves no doubled or
    /// leading separator.
    /// </summary>
    void ReloadItems() {
        searchesMenu.Items.Clear();

        // The argument must be an ICollection because Count decides the separator. Provider
        // collections become views; anything else is added to the menu as it is.
        Action<System.Collections.ICollection> addItems = (itemObjs) => {
            if (searchesMenu.Items.Count > 0 && itemObjs.Count > 0)
                searchesMenu.Items.Add(new Separator());

            if (itemObjs is IEnumerable<SearchProvider>)
                AddSearches(itemObjs as IEnumerable<SearchProvider>);
            else
                Map((itemObjs as IEnumerable).Cast<object>(), o => searchesMenu.Items.Add(o));
        };

        addItems(SearchFactory.PreinstalledSearches);
        addItems(SearchFactory.CustomDataSearches);
        addItems(new CustomizeItemView[] { new CustomizeItemView() });

        // All views are recreated with IsChecked false, so the selection has to be reapplied after
        // every reload.
        UpdateSelection();
    }

    /// <summary>
    /// Adds one view per provider. A SearchType missing from this switch adds nothing, and its
    /// provider then has no menu entry.
    /// </summary>
    void AddSearches(IEnumerable<SearchProvider> searches) {
        foreach (var se in searches) {
            switch (se.Type) {
                case SearchType.StandardLocal:
                    searchesMenu.Items.Add(new StandardLocalSearchProviderView());
                    break;
                case SearchType.Online:
                    searchesMenu.Items.Add(new OnlineSearchProviderView());
                    break;
                case SearchType.Bing:
                    searchesMenu.Items.Add(new BingSearchProviderView());
                    break;
                case SearchType.Custom:
                    searchesMenu.Items.Add(new CustomSearchProviderView(se.CustomDataName));
                    break;
            }
        }
    }

    /// <summary>
    /// Matches views to the factory selection by comparing SearchProvider values, since each view
    /// builds a new value on every read. At most the matching views are checked; all others are
    /// unchecked.
    /// </summary>
    public void UpdateSelection() {
        SearchProvider? selectedSearch = SearchFactory.SelectedSearch;

        SearchProviderView selectedView = null;
        foreach (var item in searchesMenu.Items.OfType<SearchProviderView>()) {
            SearchProvider search = item.SearchProvider;
            bool v = selectedSearch.HasValue && search == selectedSearch.GetValueOrDefault();
            item.IsChecked = v;
            if (v) selectedView = item;
        }

        if (selectedView != null) {
            iconImage.Source = selectedView.Icon;
            watermarkImage.Source = selectedView.Watermark;
            // Only providers without a watermark image, such as the local, online and custom
            // views, get the formatted dataset-name text. Title fills the format's first
            // placeholder.
            datasetNameLabel.Text = selectedView.Watermark == null ? string.Format(RMW.GetStr("IDS_CURRENT_ABL_DATASET", this), selectedView.Title) : string.Empty;
        } else if (selectedSearch != null && !reloadingForSelection) {
            reloadingForSelection = true;
            try {
                ReloadItems();
            } finally {
                reloadingForSelection = false;
            }
        } else {
            // With no selection, or one that has no view even after a reload, the default icon is
            // shown and Go stays disabled.
            SetDefaultIcon();
            watermarkImage.Source = null;
            datasetNameLabel.Text = string.Empty;
        }
    }

    public void SetDefaultIcon() {
        iconImage.Source = BASearchProviderView.IconOfBASearch;
    }

    /// <summary>
    /// Setting Text fires UpdateWatermark before the label is cleared. The label may therefore stay
    /// visible but empty until the next UpdateSelection.
    /// </summary>
    public void ClearText() {
        this.Text = "";
        this.datasetNameLabel.Text = "";                    
    }

    #region Hack to support High DPI at 10.2.x line
    //Fix for defect DA007570
    void ApplyHighDpiFixWhenOnToolbar() {
        // Uses the DPI of the ArcGIS main window, not WPF's, and disposes the Graphics. At DpiY
        // 144: top padding -3.5*(1.5-1) = -1.75, font divided by 1+0.5*0.5 = 1.25, so 12 becomes
        // 9.6. At 192: padding -3.5, font divided by 1.5. At 288: padding -0.7*2 = -1.4, font
        // divided by 1+1.1*2 = 3.2.
        using (var graphics = Graphics.FromHwnd(ArcGIS.Window.Handle)) {
            double fSteepnessFactor = graphics.DpiY <= 192 ? 3.5 : 0.7;
            double margin = -fSteepnessFactor * (graphics.DpiY / 96d - 1);
            textBox.Padding = new Thickness(0, margin, 0, 0);
            
            fSteepnessFactor = graphics.DpiY <= 192 ? 0.5 : 1.1;
            textBox.FontSize /= (1 + fSteepnessFactor * (graphics.DpiY / 96d - 1));
        } 
    }
    #endregion

    #region IWeakEventListener impl
    /// <summary>
    /// Returns true for every event from any manager, and every event triggers a full selection
    /// refresh.
    /// </summary>
    public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e) {
        UpdateSelection();
        return true;
    }
    #endregion

}
#endregion

#region search engine types

/// <summary>
/// Data item for one menu entry. IsChecked raises PropertyChanged only on a real change, which
/// drives the bold-title trigger in the menu template.
/// </summary>
abstract class SearchProviderView : INotifyPropertyChanged {
    bool isChecked;

    public abstract SearchProvider SearchProvider { get; }

    public abstract ImageSource Icon { get; }

    public abstract string Title { get; }

    public abstract ImageSource Watermark { get; }


    public bool IsChecked {
        get { return isChecked; }
        set {
            if (isChecked == value) return;
            isChecked = value;
            NotifyPropertyChanged("IsChecked");
        }
    }

    private void NotifyPropertyChanged(string propertyName) {
        if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    #region INotifyPropertyChanged Members
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion
}

class BingSearchProviderView : SearchProviderView {

    BitmapImage icon;
    BitmapImage watermark;

    public override SearchProvider SearchProvider {
        get { return new SearchProvider(SearchType.Bing); }
    }

    public override System.Windows.Media.ImageSource Icon {
        get {
            // The image is cached per view instance. ReloadItems creates new views on each menu
            // open, so the cache lasts only until the next open.
            if (icon == null)
                icon = new BitmapImage(new Uri("res/BingSearch.png", UriKind.Relative));
            return icon;
        }
    }

    public override string Title {
        get { return dalraRa.BAAddBusinessListings.res.localization.IDS_BING_BUSINESS_SEARCH; }
    }

    public override ImageSource Watermark {
        get {
            if (watermark == null)
                watermark = new BitmapImage(new Uri("res/BingLogo.png", UriKind.Relative));
            return watermark;
        }
    }
}

abstract class BASearchProviderView : SearchProviderView {
    /// <summary>
    /// A single static image is shared by every BA view and by SetDefaultIcon.
    /// </summary>
    static BitmapImage iconOfBASearch;

    public static ImageSource IconOfBASearch {
        get {
            if (iconOfBASearch == null)
                iconOfBASearch = new BitmapImage(new Uri("res/BASearch.png", UriKind.Relative));
            return iconOfBASearch;
        }
    }

    public override System.Windows.Media.ImageSource Icon {
        get { return IconOfBASearch; }
    }

    /// <summary>
    /// A null watermark makes UpdateSelection show the dataset-name label instead of an image.
    /// </summary>
    public override ImageSource Watermark {
        get { return null; }
    }

}

class StandardLocalSearchProviderView : BASearchProviderView {
    public override SearchProvider SearchProvider {
        get { return new SearchProvider(SearchType.StandardLocal); }
    }

    public override string Title {
        get {
            // Creates and loads the dataset info on every read. Both the menu binding and
            // UpdateSelection read Title.
            BABusinessObjectsLib.IABLMainDatasetInfo info = new BABusinessObjectsLib.ABLMainDatasetInfoClass();
            info.Load(SearchFactory.StandardSearchMetadata);
            return "Local " + info.Title;
        }
    }
}

class OnlineSearchProviderView : BASearchProviderView {
    public override SearchProvider SearchProvider {
        get { return new SearchProvider(SearchType.Online); }
    }

    public override string Title {
        get {
            string businesses = "Businesses";
            return "Online " + businesses;
        }
    }
}

class CustomSearchProviderView : BASearchProviderView {
    string customDataName;
    /// <summary>
    /// The name serves both as the menu title and as the argument that identifies the provider.
    /// </summary>
    public CustomSearchProviderView(string customDataName) {
        this.customDataName = customDataName;
    }

    public override SearchProvider SearchProvider {
        get { return new SearchProvider(this.customDataName); }
    }

    public override string Title {
        get { return this.customDataName; }
    }
}

/// <summary>
/// This is not a SearchProviderView, so UpdateSelection never checks it and Menu_ItemClick treats
/// it as the Customize command.
/// </summary>
class CustomizeItemView {
    public string Title {
        get { return dalraRa.BAAddBusinessListings.res.localization.IDS_ABL_CUSTOMIZE; }
    }
}

#endregion search engine types

#region StopperImpl
/// <summary>
/// Adapts ITrackCancel to IABLStopper. Only cancellation is forwarded; the progress calls are
/// accepted and ignored.
/// </summary>
class StopperImpl : BABusinessObjectsLib.IABLStopper {
    ESRI.ArcGIS.esriSystem.ITrackCancel trackCancel;
    public StopperImpl(ESRI.ArcGIS.esriSystem.ITrackCancel trackCancel) {
        this.trackCancel = trackCancel;
    }
    #region IABLStopper impl
    public bool CanContinue() {
        // Without a trackCancel, the work is never asked to stop.
        if (this.trackCancel == null) return true;
        return this.trackCancel.Continue();
    }

    public void SetProgressOfSubtask(double dNumberOfPercentsOfSubtask) {
    }

    public void StartSubtask(double dMinOfSubtaskPercentRange, double dMaxOfSubtaskPercentRange, string sMessage) {
    }
    #endregion
}
#endregion

#region Business Analyst interfaces (copied from BA internal repository as is)

/// <summary>
/// Represents a database field, for example, the "Name" field in the "BusinessTypes" table
/// </summary>
public interface IFieldWrapper
{
	///<Summary>Field name</summary>
	string Name
	{
		get;
	}
 
	///<Summary>Field alias name</summary>
	string AliasName
	{
		get;
	}
 
	///<Summary>Field type. May be string, double, int32, etc</summary>
	ESRI.ArcGIS.Geodatabase.esriFieldType Type
	{
		get;
	}
}
 
/// <summary>
/// Represents database information about fields, for example, the list of fields of the "BusinessTypes" table
/// </summary>
public interface IFieldsInfo
{
	///<summary>Returns zero based index of field with specified name. Return -1 if there is no
	///field with this name</summary>
	///<param name="name">Field name for search</param>
	int FindField(string name);
 
	///<summary>Returns number of fields</summary>
	int FieldCount
	{
		get;
	}
 
	///<summary>Returns field for specified index. Throws exception if index is invalid</summary>
	///<param name="i">Zero based field index</param>
	IFieldWrapper get_Field(int i);
}
 
///<Summary>Wrapper around one row of the database table</summary>
public interface IBaseABLRowValues
{
	///<summary>Returns number of values in the row the the same as number of fields</summary>
	int Count
	{
		get;
	}
 
	///<summary>Returns value for specified field index. Throws exception if index is invalid</summary>
	///<param name="fieldIndex">0 based index of field</param>
	object GetAt(int fieldIndex);
 
	///<summary>Returns Object ID field value</summary>
	int OID
	{
		get;
	}
}
 
///<Summary>Wrapper around interface to iterate over table rows</summary>
public interface IBaseABLSetOfRows
{
	///<Summary>Resets internal iterator to set it to start position. You should call it one time
	///before ing cycle "while(MoveNext){}"</Summary>
	void Reset();
 
	///<Summary>Moves iterator to next row. Return true if there is next row or false otherwise</Summary>
	bool MoveNext();
 
	///<Summary>Returns current row of iterator</Summary> 
	IBaseABLRowValues Current
	{
		get;
	}
 
	///<Summary>Returns ObjectID of current row of iterator</Summary>
	int CurrentOID
	{
		get;
	}
 
	///<Summary>Returns number of rows</Summary>
	int Count
	{
		get;
	}

	System.Collections.Generic.IEnumerable<IBaseABLRowValues> Rows { get; }

}
 
///<Summary>Wrapper around requested category of classificator</Summary>
public interface IBaseABLFilterCategory
{
	///<Summary>Returns true iif category is numeric one and it is main category of classificator</Summary>
	bool IsCategoryOfRangeFilters
	{
		get;
	}
 
	///<Summary>Returns index of corresponded field</Summary>
	int FieldIndex
	{
		get;
	}
 
	///<Summary>Returns name of corresponded field</Summary>
	string FieldName
	{
		get;
	}
 
	///<Summary>Returns number of filters in category</Summary>
	int NumberOfFilters
	{
		get;
	}
 
	///<Summary>Returns filter with specified index. Throws exception if index is invalid</Summary>
	///<param name="filterIndex">0 based index of filter</param>
	IBaseABLFilter GetFilter(int filterIndex);
}
 
///<Summary>Wrapper around result of application of classificator to results of search in main dataset</Summary>
public interface IBaseABLClassificatorResults
{
	///<Summary>Returns category with specified index, throws exception if index is invalid</Summary>
	///<param name="lCategoryIndex">0 based index of category</param>
	IBaseABLFilterCategory GetCategory(int lCategoryIndex);
 
	///<Summary>Returns number of categories</Summary>
	int NumberOfCategories
	{
		get;
	}
}
 
///<Summary>Wrapper around column of classificator</Summary>
public interface IBaseABLFilter
{
	///<Summary>Returns value of lower threshold of range filter ot value of value filter</Summary>
	object SingleValue
	{
		get;
	}
 
	///<Summary>Returns number of features, which are covered by filter</Summary>
	int NumberOfFeatures
	{
		get;
	}
 
	///<Summary>Returns index of field, which was used to create current filter</Summary>
	int FieldIndex
	{
		get;
	}
}
 
///<Summary>Wrapper around range filter for a column of numeric categories </Summary>
public interface IBaseABLNumericRangeFlter
{
	///<Summary>Returns lower threshold of filter</Summary>
	double Min
	{
		get;
	}
 
	///<Summary>Returns upper threshold of filter</Summary>
	double Max
	{
		get;
	}
 
	///<Summary>Returns index of field, which was used to create current filter</Summary>
	int FieldIndex
	{
		get;
	}
}

/// <summary>
/// Represents one set of constraints or filters already applied to some search results
/// </summary>
public interface IBaseABLSetOfFilters
{
	///<Summary>Add new filter at the end of list</Summary>
	///<param name="filter">A filter to add</param>
	void Add(IBaseABLFilter filter);
 
	///<Summary>Removes all filters from set</Summary>
	void Clear();
 
	///<Summary>Returns number of filters in set</Summary>
	int Count
	{
		get;
	}
 
	///<Summary>Returns filter the the specified index. Throws exception if index is invalid</Summary>
	///<param name="index">0 based index to obtain</param>
	IBaseABLFilter GetAt(int index);
}


/// <summary>
/// Represents results of search in main dataset
/// </summary>
public interface IBaseABLSearchResults
{
    IFieldsInfo Fields { get; }

	///<Summary>Returns classificator results</Summary>
	IBaseABLClassificatorResults ClassificatorResults
	{
		get;
	}
 
	///<Summary>Returns number of found businesses</Summary>
	int Count
	{
		get;
	}
 
	///<Summary>Computes and returns histogram with specified number of grids for specified fields</Summary>
	///<param name="fieldName">Field to return histogram. Must be numeric</param>
	///<param name="gridCount">Number of grids in histogram</param>
	///<param name="min">Out parameter, returned min histogram value</param>
	///<param name="max">Out parameter, returned max histogram value</param>
	void GetHistogram(string fieldName, int gridCount, out double min, out double max, out int[] values);
 
	///<Summary>Returns rows sublist</Summary>
	///<param name="startIndex">0 based start row index</param>
	///<param name="numberOfRowsToReturn">Number of rows to return</param>
	///<param name="subfieldIndices">Specifies list of fields which must be returned in
	///each row. Pass null to return all fields</param>
	IBaseABLSetOfRows GetRows(int startIndex, int numberOfRowsToReturn, BABusinessObjectsLib.IABLSetOfIDs subfieldIndices);
 
	///<Summary>Sorts search results by specified field</Summary>
	///<param name="fieldName">Field to sort</param>
	///<param name="isDscendingOrder">Flag which shows order. IF true then result will  sorted from big to small values</param>
	void SortByField(string fieldName, bool isDscendingOrder);

	///<Summary>Creates feature layer on search results. ArcMap may be crashed if there are large number of found businesses</Summary>
	///<param name="trackCancel">ITrackCancel object using internally to control canceling of some behavior</param>
    ESRI.ArcGIS.Carto.IFeatureLayer CreateFeatureLayer(ESRI.ArcGIS.Geodatabase.IFeatureClassName featureClassName, 
        string layerName, int[] excludeList, int[] includeList, ESRI.ArcGIS.esriSystem.ITrackCancel trackCancel);

    string ShapeFieldName { get; }
}

/// <summary>
/// Provides all necessary interfaces around business engine (local/cml) but not providing any iteraction with user interface
/// Featurs: In one session none of the API can be called pararelly to other API. It means that this should be single
/// thread controlled engine. One side note - Any of query API call can be internally interrupted with one line code
/// "System.Threading.Thread.Sleep(some_time)" inside where some_time is approx time of query execution. 
/// So dead lock or stale will be when you call any method in that lightning event
/// All methods with arguments with 'fieldIndex' shoul not be used since there is no reliable way to get int index 
/// </summary>
public interface IBaseABLEngine
{
	/// <summary>
    /// Helper interface to perform busy indicator with possibility to cancel current operation
	/// </summary>
    ESRI.ArcGIS.esriSystem.ITrackCancel TrackCancel { get; set; }
	
    string DefaultFieldForSorting { get; }
	string BusinessDatasetName { get; }

	///<Summary>Returns extent of dataset</Summary>
	ESRI.ArcGIS.Geometry.ISpatialReference SROfBusinessFC
	{
		get;
	}
        ESRI.ArcGIS.Geometry.IGeometry CurrentAnalysisExtent { set; }
        ESRI.ArcGIS.Geometry.IGeometry CurrentMapExtent { set; }

	///<Summary>Returns extent of dataset. If dataset is file geodatabase then returned object is ESRI.ArcGIS.Geometry.IEnvelope. If dataset is SQLServer dataset, then returned object is polygon</Summary>
	ESRI.ArcGIS.Geometry.IEnvelope ExtentOfBusinessFC
	{
		get;
	}

	///<summary>Specifies current engine type</summary>
	EngineKind EngineKind
	{
		get;
	}

	IBaseABLSearchResults Search(string keywords, bool exactMatch, bool searchInCompanyNameOnly, BABusinessObjectsLib.IABLLocationFilter locationFilter, int maxNumberOfBusinesses, bool recycledSearchResult);
 
	///<summary>Utilitarian method which implements "PutSICCodes" method of COM object</summary>
	///<param name="businessTypeFieldName">Business type field name in main dataset</param>
	///<param name="businessTypeCodesSeparatedByComma">List of business matching types separated by comma</param>
	///<param name="boolOperatorToCombine">How to combine current constraint with other constraints which are
	///set by other API calls</param>
    void PutBusinessTypeCodes(string businessTypeFieldName, string businessTypeCodesSeparatedByComma, 
        BABusinessObjectsLib.bablBooleanOperator boolOperatorToCombine);

    IBaseABLSearchResults ApplyFilters(IBaseABLSearchResults inputSearchResults,
        IBaseABLSetOfFilters setOfAppliedFilters, IBaseABLSetOfFilters setOfConstraints);

    BABusinessObjectsLib.IABLMainDataFieldInfo GetField(string name);

    void _InitCppDebugLog(BABusinessObjectsLib.IABLDebugLog externalDebugLogImpl);
}

public enum EngineKind { Local, Online, }

#endregion Business Analyst interfaces

#region interfaces & enums copied from BAAnalystWorkflows

interface ISearchOptionsControl : IDisposable {
    SearchOptions SearchOptions { get; set; }

    string SearchQuery { get; set; }

    event EventHandler Go;

    event EventHandler Switch;
}

interface ISearchResultFilter {
    string FieldName { get; }
}

internal interface INumericFilter : ISearchResultFilter {
    double Lower { get; set; }
    double Upper { get; set; }
    double Min { get; }
    double Max { get; }
    int[] Histogam { get; }
}

interface IStringFilter : ISearchResultFilter {
    string Label { get; }
    int RowCount { get; }
}

interface IFilterItemView {
    ISearchResultFilter Filter { get; }
}

interface IWrapperOfComObject {
    void ReleaseComObject(bool final);
}

/// <summary>
/// Each option is a distinct bit, so options combine with |. All is 1+2+4+8+16+32+64 = 127.
/// </summary>
[Flags]
enum SearchOptionFlags {
    None = 0,
    CompanyNameOnly = 1 << 0,
    ExactMatch = 1 << 1,
    Limit = 1 << 2,
    Locations = 1 << 3,
    ShowAll = 1 << 4,
    RemovePermanently = 1 << 5,
    SpecificLocations = 1 << 6,
    All = CompanyNameOnly | ExactMatch | Limit | Locations | ShowAll | RemovePermanently | SpecificLocations
}

public enum ABLCustomDataType {
    DataUpdate,
    CustomBusinessListings,
}

/// <summary>
/// AddSearches handles all four values; a new value needs a case there to appear in the menu.
/// </summary>
public enum SearchType {
    StandardLocal,
    Bing,
    Custom,
    Online,
}
#endregion

}

/*
 * Runs a business-listing search through the provider chosen in SearchFactory and shows the result
 * in a virtual-mode grid, 100 rows per page. The user can sort by a column, narrow the rows with
 * string and numeric filters from a WPF tree view, and mark rows as removed temporarily or
 * permanently. Assigning Result rebuilds the columns and then resets paging, filters, sort glyphs
 * and the proposed layer name. Paging runs through LoadData, UpdatePage and InvalidateData, which
 * leave an empty page array that CellValueNeeded fills only for visible rows. Removed OIDs live in
 * two sets that the row painter, context menu and credits estimate all read. The layer name is
 * checked against the project's custom data folder before Finish is enabled.
 */
using BABusinessObjectsLib;
using BAControls;
using dalraRa.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Data;
using Geodatabase = ESRI.ArcGIS.Geodatabase;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;
using System.IO;
using dalraRa.BAAddBusinessListings.res;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// Dialog whose Finish and Cancel buttons close it with DialogResult OK and Cancel. LayerName,
    /// Result and the two removed-OID sets are public, so callers can read them after it closes.
    /// </summary>
    internal class SearchResultsForm : Form
    {
        /// <summary>
        /// Rows per grid page. Page p covers result rows p*100 to p*100+99, so page index 2 shows
        /// rows 200 to 299.
        /// </summary>
        private const int PageSize = 100;

        /// <summary>
        /// Zero-based index of the page on screen. It is reset to 0 by LoadData and is always below
        /// pageCount.
        /// </summary>
        private int pageIndex;
        /// <summary>
        /// Number of pages, never less than 1, so an empty result still shows "page 1 of 1".
        /// </summary>
        private int pageCount;
        /// <summary>
        /// Row cache for the current page, indexed by grid row. Its length always equals
        /// dataGridView.RowCount, and a null entry means that row has not been fetched yet.
        /// </summary>
        private SearchResultRow[] page;

        private Search search;
        private SearchResult result;
        /// <summary>
        /// Maps a grid column index to a result field index. With fields OID, Shape, NAME, ADDR,
        /// DATE the grid has columns NAME and DATE, and this holds [2, 4].
        /// </summary>
        private int[] fieldIndices;
        /// <summary>
        /// Parallel to fieldIndices: "d" (short date) for date fields, null for all others.
        /// </summary>
        private string[] fieldFormats;
        /// <summary>
        /// Copy of Result.Sorting. The SearchOptions getter puts it into InitialSorting, so the
        /// next search keeps the user's column order.
        /// </summary>
        private SearchResultSorting sorting;

        /// <summary>
        /// String filter items collected from non-Ctrl picks. They are cleared only on a new Result
        /// or when the user removes the filters.
        /// </summary>
        private List<IStringFilter> stringFilters = new List<IStringFilter>();
        /// <summary>
        /// At most one numeric filter per field, keyed by field name. A later pick for the same
        /// field replaces the earlier entry.
        /// </summary>
        private Dictionary<string, INumericFilter> numericFilters = new Dictionary<string, INumericFilter>();

        /// <summary>
        /// Hatch brushes and the cell style are created on first use and then reused for every
        /// paint.
        /// </summary>
        private HatchBrush removedTemporaryBrush;
        private HatchBrush removedPermanentlyBrush;

        private DataGridViewCellStyle updatedItemStyle;

        /// <summary>
        /// Set when a filter change happens while Ctrl is held. The filters are then applied once,
        /// when Ctrl is released in the tree view.
        /// </summary>
        private bool applyFiltersOnCtrlUp;

        /// <summary>
        /// Stays false while InitializeComponent runs, so SizeChanged events raised during
        /// construction skip the layout code.
        /// </summary>
        private bool afterInitializeComponent;

        /// <summary>
        /// Makes sure the small-screen height reduction is applied only once, even though
        /// SizeChanged can fire many times.
        /// </summary>
        private bool formHeightReduced;

        // Cached search parameters for creditss comsumption
        private SearchParams? searchParamsOfDisplayedResults;

        private IContainer components;
        private SearchOptionsControlContainer searchOptionsControl;
        private LinkLabel clearSearchLinkLabel;
        private Label searchResultsLabel;
        private System.Windows.Forms.Integration.ElementHost filtersElementHost;
        private FiltersTreeView filtersTreeView;
        private Button lastPageButton;
        private Button firstPageButton;
        private Label pageNumberLabel;
        private Button nextPageButton;
        private Button previousPageButton;
        private ResultDataGridView dataGridView;
        private LinkLabel removeFiltersLinkLabel;
        private Label filerLabel;
        private Panel horizontalLine1;
        private Label layerLabel;
        private TextBox layerTextBox;
        private Button finishButton;
        private Button cacelButton;
        private Panel horizontalLine2;
        private Button helpButton;
        private ErrorProvider errorProvider;
        private Panel resultsPanel;
        private ContextMenuStrip resultContextMenu;
        private ToolStripMenuItem removeTemporaryToolStripMenuItem;
        private ToolStripMenuItem removePermanentlyToolStripMenuItem;
        private ToolStripMenuItem selectAllToolStripMenuItem;
        private ToolStripMenuItem restoreAllRemovedToolStripMenuItem;

        public SearchResultsForm()
        {
            // The controls must exist before the code below touches searchOptionsControl,
            // resultsPanel and filtersTreeView.
            InitializeComponent();

            // On screens of 1024x768 or smaller the form scrolls instead of clipping its controls.
            var screenSize = Screen.PrimaryScreen.Bounds;
            if (screenSize.Width <= 1024 || Screen.PrimaryScreen.Bounds.Height <= 768)
                this.AutoScroll = true; 

            afterInitializeComponent = true;

            // Right-to-left UI cultures mirror the whole form, the options control and the results
            // panel.
            if (System.Globalization.CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
            {
                this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
                this.RightToLeftLayout = true;
                searchOptionsControl.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
                dalraRa.Common.Utilities.Mirroring(this.resultsPanel);
            }

            // Both sets must exist before the Search setter runs, because that setter clears them.
            RemovedTemporary = new Set<int>();
            RemovedPermanently = new Set<int>();

            // The tree view is a WPF control hosted in filtersElementHost, so its events are wired
            // here rather than in InitializeComponent.
            filtersTreeView.ItemPicked += filtersTreeView_ItemPicked;
            filtersTreeView.ItemChanged += filtersTreeView_ItemChanged;
            filtersTreeView.PreviewKeyUp += filtersTreeView_PreviewKeyUp;
        }
       
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // With no Result yet, this builds an empty grid and disables all four paging buttons
            // (pageCount is 0 until LoadData runs, so both conditions fail).
            UpdatePage();
        }

        public string LayerName
        {
            // Trimmed, so leading or trailing spaces in the box never reach the file name.
            get { return layerTextBox.Text.Trim(); }
        }
        
        /// <summary>
        /// OIDs hidden from the credits count and drawn with a forward-diagonal hatch. Restored
        /// from the context menu or emptied when Search changes.
        /// </summary>
        public Set<int> RemovedTemporary { get; private set; }

        /// <summary>
        /// OIDs drawn with a cross hatch. An OID is moved between this set and RemovedTemporary,
        /// never kept in both through the menu commands.
        /// </summary>
        public Set<int> RemovedPermanently { get; private set; }

        /// <summary>
        /// Invoked on search complete
        /// </summary>
        public SearchResult Result
        {
            get { return result; }
            set
            {
                // The form owns the result it shows, so the previous one is disposed before it is
                // replaced.
                if (result != null)
                    result.Dispose();

                result = value;

                // Stored filters belong to the old result's fields, so they are dropped before the
                // new result is shown.
                stringFilters.Clear();
                numericFilters.Clear();

                if (result != null)
                {
                    var fields = result.Fields;
                    int n = fields.FieldCount;
                    var indices = new List<int>(n);
                    var formats = new List<string>(n);
                    // Columns are rebuilt for every result. The OID and geometry fields are never
                    // shown, and a field named ADDR is also left out of the grid.
                    dataGridView.Columns.Clear();
                    for (int i = 0; i < n; i++)
                    {
                        var field = fields.get_Field(i);
                        switch (field.Type)
                        {
                            case Geodatabase.esriFieldType.esriFieldTypeOID:
                            case Geodatabase.esriFieldType.esriFieldTypeGeometry:
                                continue;
                        }

                        if (field.Name != "ADDR")
                        {
                            var column = new DataGridViewTextBoxColumn
                            {
                                Name = field.Name,
                                HeaderText = result.GetFieldAlias(i)
                            };
                            dataGridView.Columns.Add(column);
                            indices.Add(i);
                            switch (field.Type)
                            {
                                case Geodatabase.esriFieldType.esriFieldTypeDate:
                                    formats.Add("d");
                                    break;
                                default:
                                    formats.Add(null);
                                    break;
                            }
                        }
                       
                    }
                    fieldIndices = indices.ToArray();
                    fieldFormats = formats.ToArray();
                }
                else
                {
                    fieldIndices = null;
                    fieldFormats = null;
                }

                // LoadData resets the pager and grid rows first. The filter tree, sort glyphs and
                // suggested layer name are then rebuilt from the new result, and the "remove
                // filters" link is hidden because no filter is active yet.
                LoadData();
                UpdateFilters();
                UpdateSorting();
                UpdateLayerName();
                removeFiltersLinkLabel.Visible = false;
                var selectedSearch = SearchFactory.SelectedSearch;
                if (selectedSearch.HasValue)
                {
                    // Records the query, search type and options that produced the rows now shown.
                    searchParamsOfDisplayedResults = new SearchParams(SearchQuery, selectedSearch.Value.Type, SearchOptions);
                }

            }
        }

        /// <summary>
        /// Assigned choice of provider
        /// </summary>
        public Search Search
        {
            get { return search; }
            set
            {
                // Disposes the previous search when the provider changes or the search is reset.
                if (search != null)
                    search.Dispose();

                search = value;

                // Removed OIDs refer to rows of the previous search, so both sets are emptied.
                RemovedTemporary.Clear();
                RemovedPermanently.Clear();
            }
        }

        /// <summary>
        /// Search options chosen by user
        /// </summary>
        public SearchOptions SearchOptions
        {
            get
            {
                // The options control does not hold the grid's sort order, so the current sorting
                // is added to the options before returning them.
                var options = searchOptionsControl.SearchOptions;
                options.InitialSorting = sorting;
                return options;
            }
            set
            {
                searchOptionsControl.SearchOptions = value;
                // Takes the sort order from the supplied options, so a restored session starts
                // with the same column sort.
                sorting = value.InitialSorting;
            }
        }

        public string SearchQuery
        {
            get { return searchOptionsControl.SearchQuery; }
            set { searchOptionsControl.SearchQuery = value; }
        }

        public void SetView(bool advanced)
        {
            // Switches the options control between its simple and advanced layouts.
            searchOptionsControl.AdvancedView = advanced;
        }

        private void searchOptionsControl_Go(object sender, EventArgs e)
        {
            // Raised by the options control when the user starts a search.
            InvokeSearch();
        }

        private void InvokeSearch()
        {
            // Make sure search with right provider has been created
            var selectedProvider = SearchFactory.SelectedSearch.Value;
            // An existing search is kept only while its provider still matches the selection.
            // Otherwise it is disposed through the setter and recreated with a progressor tied to
            // this window's handle.
            if (Search != null && selectedProvider != Search.Provider)
                Search = null;
            if (Search == null)
            {
                Search = SearchFactory.CreateSearch();
                Search.Progressor = new SearchProgressorImpl(Handle);
            }

            // Only CancelException is handled here and shown as "aborted". Any other exception
            // from Invoke goes to the caller of the Go handler.
            try
            {
                // Invoke search
                Result = Search.Invoke(SearchQuery, SearchOptions);

                if (Result.RowCount == 0)
                {
                    // No records found
                    MessageBox.Show(this, res.localization.IDS_NO_RECORDS_FOUND, res.localization.IDS_BA, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (CancelException)
            {
                // Show modal messagebox
                MessageBox.Show(this, res.localization.IDS_ABORTED, res.localization.IDS_BA, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Virtual-mode value source. A request for an unfetched row loads all visible unfetched
        /// rows in one GetRows call, not just the one row.
        /// </summary>
        private void dataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (Result == null)
                return;

            var rowIndex = e.RowIndex;
            if (rowIndex < 0 || rowIndex >= page.Length)
                return;

            var row = page[rowIndex];
            if (page[rowIndex] == null)
            {
                // Shrinks the visible range to its first and last unfetched rows. With rows 10 to
                // 30 visible and 10 to 14 and 28 to 30 already cached, it fetches 13 rows (15 to
                // 27) from result index pageIndex*100+15 into page[15].
                int first = dataGridView.FirstDisplayedScrollingRowIndex;
                int last = first + dataGridView.DisplayedRowCount(true) - 1;
                while (first <= last && page[first] != null)
                    ++first;
                while (first <= last && page[last] != null)
                    --last;
                if (last >= first)
                    Result.GetRows(pageIndex * PageSize + first, last - first + 1, page, first);

                row = page[rowIndex];
            }

            if (row != null)
            {
                int colIndex = e.ColumnIndex;
                // Date values are formatted with "d" in the current culture, and every other value
                // is passed to the grid as is.
                string format = fieldFormats[colIndex];
                object val = row.GetValue(fieldIndices[colIndex]);
                if (format != null && val is IFormattable)
                    e.Value = ((IFormattable)val).ToString(format, CultureInfo.CurrentCulture);
                else
                    e.Value = val;
            }
        }

        private void dataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (Result == null)
                return;

            var column = dataGridView.Columns[e.ColumnIndex];

            // Clicking the sorted column again flips its direction. Clicking another column starts
            // a new sorting with only FieldName set.
            var sorting = Result.Sorting;
            if (column.Name == sorting.FieldName)
            {
                sorting.Descending = !sorting.Descending;
            }
            else
            {
                sorting = new SearchResultSorting { FieldName = column.Name };
            }

            Result.Sort(sorting);
            UpdateSorting();
            // The row order changes, so the page cache is discarded and the grid refetches. The
            // user stays on the same page index.
            InvalidateData();
        }

        private void dataGridView_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            var row = page[e.RowIndex];
            if (row == null)
                return;

            int oid = row.Oid;
            Brush brush = null;
            // A permanent removal takes precedence: an OID in both sets gets the cross hatch,
            // which is drawn over the already painted row.
            if (RemovedPermanently.Contains(oid))
            {
                brush = removedPermanentlyBrush
                    ?? (removedPermanentlyBrush = new HatchBrush(HatchStyle.DiagonalCross, Color.Gray, Color.Transparent));
            }
            else if (RemovedTemporary.Contains(oid))
            {
                brush = removedTemporaryBrush
                    ?? (removedTemporaryBrush = new HatchBrush(HatchStyle.ForwardDiagonal, Color.Gray, Color.Transparent));
            }

            if (brush != null)
                e.Graphics.FillRectangle(brush, e.RowBounds);
        }

        /// <summary>
        /// OIDs of selected rows, kept across page changes. The remove commands act on this set,
        /// not on the grid's current selection.
        /// </summary>
        private Set<int> selectedOids = new Set<int>();

        private void dataGridView_SelectionChanged(object sender, EventArgs e)
        {
            var rows = dataGridView.Rows;
            int n = rows.GetRowCount(DataGridViewElementStates.Selected);
            // No selection empties the tracked set.
            if (n == 0)
            {
                selectedOids.Clear();
            }
            else if (n == rows.Count)
            {
                // Fetch all rows
                int recordsPerPage = pageIndex * PageSize;
                // Every row on the page is selected, so the whole page is fetched to get OIDs for
                // rows never scrolled into view. On the last page of 250 rows (pageIndex 2) the
                // count is min(250-200, 100) = 50.
                int count = Math.Min(Result.RowCount - recordsPerPage, PageSize);
                var allPageRows = new SearchResultRow[count];
                Result.GetRows(pageIndex * PageSize, count, allPageRows, 0);
                foreach (var searchRow in allPageRows)
                    selectedOids.Add(searchRow.Oid);
            }
            else
            {
                // A single-row selection starts fresh, which drops OIDs kept from other pages.
                if (n <= 1)
                {
                    // Invalidate everything
                    selectedOids.Clear();
                }

                // Only cached rows can be checked: selected rows add their OID and unselected ones
                // remove it. Rows not yet fetched leave the set unchanged.
                for (int row = 0; row < dataGridView.RowCount; row++)
                {
                    var searchRow = page[row];
                    if (searchRow != null)
                        if ((rows.GetRowState(row) & DataGridViewElementStates.Selected) != 0)
                            selectedOids.Add(searchRow.Oid);
                        else
                            selectedOids.Remove(searchRow.Oid);
                }
            }
        }

        private void dataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var rowIndex = e.RowIndex;
            if (rowIndex < 0 || rowIndex >= page.Length)
                return;

            var row = page[rowIndex];
            if (row == null)
                return;

            // Rows with a negative OID are drawn in blue, using a copy of the grid's default
            // style.
            if (row.Oid < 0)
            {
                e.CellStyle = updatedItemStyle
                    ?? (updatedItemStyle = new DataGridViewCellStyle(dataGridView.DefaultCellStyle) { ForeColor = Color.Blue });
            }
        }

        /// <summary>
        /// Reopens the dataset's feature class through a new workspace with a USAGE_MODE property
        /// when the host workspace uses one of the two access-file factory types. The compressed
        /// type also requires IsCompressedFGDBDataset to be true. For any other workspace the input
        /// class is returned unchanged.
        /// </summary>
        public static Geodatabase.IFeatureClass GetSecretFC(Geodatabase.IFeatureClass dsFC)
        {
            BACommonInterfacesLib.IBAWorkspaceFactoryProvider wsfProvider = new BAWorkspaceFactoryProviderClass();

            // Builds the connection from the source workspace path and opens the class by the same
            // dataset name.
            Func<BACommonInterfacesLib.esriBAWorkspaceFactoryTypes, Geodatabase.IFeatureClass> GetSecretFcFromNewWorkspace = (wsType) => {
                ESRI.ArcGIS.esriSystem.IPropertySet secretFCPropertySet = new ESRI.ArcGIS.esriSystem.PropertySetClass();
                secretFCPropertySet.SetProperty("DATABASE", ((Geodatabase.IDataset)dsFC).Workspace.PathName);
                secretFCPropertySet.SetProperty("USAGE_MODE", "{338258BC-82A7-4939-8628-4C293D7DE372}");              
                var wsf = wsfProvider.GetWorkspaceFactory(wsType);
                var fWorkspace = (Geodatabase.IFeatureWorkspace)wsf.Open(secretFCPropertySet, 0);
                return fWorkspace.OpenFeatureClass(((Geodatabase.IDataset)dsFC).Name);
            };

            var hostWorkspaceClassID = ((Geodatabase.IDataset)dsFC).Workspace.WorkspaceFactory.GetClassID();
            var compressedWorkspaceClassID = wsfProvider.GetWorkspaceFactory(BACommonInterfacesLib.esriBAWorkspaceFactoryTypes.BACommonInterfacesLib_esriBAWorkspaceFactoryTypes_esriAccessFile_Compressed).GetClassID();
            var uncompressedWorkspaceClassID = wsfProvider.GetWorkspaceFactory(BACommonInterfacesLib.esriBAWorkspaceFactoryTypes.BACommonInterfacesLib_esriBAWorkspaceFactoryTypes_esriAccessFile_UnCompressed).GetClassID();

            Geodatabase.IFeatureClass fc;
            if (((ESRI.ArcGIS.esriSystem.IUID)hostWorkspaceClassID).Compare(compressedWorkspaceClassID) && dalraRa.Common.Utilities.IsCompressedFGDBDataset((Geodatabase.IDataset)dsFC))
            {
                fc = GetSecretFcFromNewWorkspace(BACommonInterfacesLib.esriBAWorkspaceFactoryTypes.BACommonInterfacesLib_esriBAWorkspaceFactoryTypes_esriAccessFile_Compressed);
            }
            else if (((ESRI.ArcGIS.esriSystem.IUID)hostWorkspaceClassID).Compare(uncompressedWorkspaceClassID))
            {
                fc = GetSecretFcFromNewWorkspace(BACommonInterfacesLib.esriBAWorkspaceFactoryTypes.BACommonInterfacesLib_esriBAWorkspaceFactoryTypes_esriAccessFile_UnCompressed);
            }
            else
            {
                fc = dsFC;
            }
            return fc;
        }


        /// <summary>
        /// Feature class read for address tooltips, with the index of its hidden address field, or
        /// -1 when no such field was found.
        /// </summary>
        private Geodatabase.IFeatureClass m_cachedSecretFC;
        int m_cachedSecretFCAddressFieldIndex;
        private Geodatabase.IFeatureClass BusFC
        {
            get
            {
                // Returns null without caching for non-BASearch or online engines. When no current
                // dataset exists or IdentifyTask.Init fails, nothing is cached either, so the next
                // tooltip request tries again.
                if(m_cachedSecretFC == null)
                {
                    var search = this.search as BASearch;
                    if(search == null)
                    {
                        return null;
                    }
                    if(search.Engine.EngineKind == EngineKind.Online)
                    {
                        return null;
                    }
                    m_cachedSecretFCAddressFieldIndex = -1;
                    if (DatasetUtilities.CurrentDataset != null)
                    {
                        using (new WaitCursor())
                        {
                            var identTask = new dalraRa.Common.Dataset.IdentifyTask();
                            if (identTask.Init(DatasetUtilities.CurrentDataset))
                            {
                                // The engine is cast to the local adapter only after the online
                                // case has returned, and the class is fetched through GetSecretFC.
                                var localEngine = (LocalABLEngineAdaptrer)search.Engine;
                                m_cachedSecretFC = GetSecretFC(localEngine.Engine.BusinessesFeatureClass);
                                m_cachedSecretFCAddressFieldIndex = GetHiddenAddressField(identTask, m_cachedSecretFC);
                            }
                        }
                    }
                }
                return m_cachedSecretFC;
            }
        }

        /// <summary>
        /// Returns the index of the first layer info's HiddenAddressField for which the class has
        /// both the ID and name fields and the address field itself, or -1 when none matches.
        /// </summary>
        private static int GetHiddenAddressField(dalraRa.Common.Dataset.IdentifyTask identTask, Geodatabase.IFeatureClass fc)
        {
            int fieldIdx = -1;
            foreach (var layerInfo in identTask.LayerInfoList)
            {
                var idIdx = fc.FindField(layerInfo.IDField);
                var nameIdx = fc.FindField(layerInfo.NameField);
                if(idIdx != -1 && nameIdx != -1)
                {
                    fieldIdx = fc.FindField(layerInfo.HiddenAddressField);
                    if(fieldIdx != -1)
                    {
                        break;
                    }
                }
            }
            return fieldIdx;
        }

        private void UpdateSorting()
        {
            if (Result == null)
                return;

            // Pulls the sort order from the result, so a column header shows a glyph only when its
            // name matches the sorted field.
            sorting = Result.Sorting;
            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                if (column.Name == sorting.FieldName)
                    column.HeaderCell.SortGlyphDirection = sorting.Descending ? SortOrder.Descending : SortOrder.Ascending;
                else
                    column.HeaderCell.SortGlyphDirection = SortOrder.None;
            }
        }

        private void LoadData()
        {
            // The "remove permanently" item is enabled only when the current provider supports
            // that option. This dereferences Search, so Search must have been set first.
            removePermanentlyToolStripMenuItem.Enabled = SearchFactory
                .GetSupportedOptions(Search.Provider)
                .HasFlag(SearchOptionFlags.RemovePermanently);

            pageIndex = 0;
            if (Result == null)
            {
                pageCount = 1;
                searchResultsLabel.Text = null;
            }
            else
            {
                int n = Result.RowCount;
                // Rounds up to whole pages, with a minimum of one. 250 rows give ceil(2.5) = 3
                // pages, and 0 rows give 1 page.
                pageCount = Math.Max(1, (int)Math.Ceiling(n / (double)PageSize));
                searchResultsLabel.Text = string.Format(res.localization.IDS_SEARCH_RESULTS_LABEL, Result.Query, n);
            }

            UpdatePage();
        }

        private bool CreditsConsumptionEnabled()
        {
            // Credits are relevant only for an online search whose portal setting says credits are
            // consumed.
            var selectedProvider = SearchFactory.SelectedSearch;
            if (selectedProvider.HasValue)
            {
                if (selectedProvider.Value.Type == SearchType.Online)
                    return dalraRa.Common.AGOUtilities.PortalConsumeCredits;
            }
            return false;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            if (CreditsConsumptionEnabled())
            {
                // Captures the UI thread's dispatcher now, because the continuation runs on a pool
                // thread. The Hide call is posted back to that dispatcher after 3000 ms.
                var dp = Dispatcher.CurrentDispatcher;
                Task.Delay(3000).ContinueWith((task) => dp.BeginInvoke(new Action(new CreditsWindow().Hide)));
            }
        }

        private void UpdatePage()
        {
            // The grid must get its new row count before auto-sizing, since sizing by displayed
            // cells pulls values through CellValueNeeded.
            InvalidateData();
            AutoSizeColumns();
            pageNumberLabel.Text = string.Format(res.localization.IDS_ABL_LABEL_TEXT_PAGE_NUMBER, pageIndex + 1, pageCount);
            // On page 1 of 3 only next and last are enabled. On page 3 of 3 only first and
            // previous are enabled.
            firstPageButton.Enabled = pageIndex > 0;
            previousPageButton.Enabled = pageIndex > 0;
            nextPageButton.Enabled = pageIndex < pageCount - 1;
            lastPageButton.Enabled = pageIndex < pageCount - 1;

            ShowCreditsConsumption();
        }

        private void ShowCreditsConsumption()
        {
            // Fetches every row of the result, across all pages, to count distinct OIDs that are
            // not temporarily removed. Permanently removed rows still count. With 250 rows and 20
            // removed temporarily the message shows 230 × 0.01 = 2.30.
            if (CreditsConsumptionEnabled() && result != null)
            {
                var window = new CreditsWindow();
                var costPerLookup = 0.01;
                var allPageRows = new SearchResultRow[result.RowCount];
                Result.GetRows(0, result.RowCount, allPageRows, 0);
                var allOids = new HashSet<int>(allPageRows.Select((x) => x.Oid));
                allOids.ExceptWith(RemovedTemporary);
                var numAGORecordsUsed = allOids.Count;
                var costStr = string.Format("{0:N2}", numAGORecordsUsed * costPerLookup);
                window.ShowMessageAsync(string.Format(
                    Common.RMW.GetStr("IDS_CREDITS_RESULT", typeof(CreditsWindow)),
                    costStr
                    ) + Environment.NewLine + string.Format(res.localization.IDS_NUM_BUISNESSES_DISPLAYED_IN_CREDITS_WIN, numAGORecordsUsed));
            }
        }

        private void InvalidateData()
        {
            int rowCount;
            // The current page's row count. The last page of 250 rows holds 50, and any full page
            // holds 100.
            if (Result != null)
                rowCount = Math.Min(Result.RowCount - pageIndex * PageSize, PageSize);
            else
                rowCount = 0;

            // A fresh all-null array drops every cached row. Each row is then refetched on demand
            // as it becomes visible.
            page = new SearchResultRow[rowCount];
            // Brackets the row-count change and the selection clear, so the selection-change logic
            // runs once for the new state.
            dataGridView.BeginUpdateSelection();
            dataGridView.RowCount = rowCount;
            dataGridView.ClearSelection();
            dataGridView.EndUpdateSelection();
            dataGridView.Invalidate();
        }

        private void firstPageButton_Click(object sender, EventArgs e)
        {
            pageIndex = 0;
            UpdatePage();
        }

        private void previousPageButton_Click(object sender, EventArgs e)
        {
            if (pageIndex > 0)
            {
                --pageIndex;
                UpdatePage();
            }
        }

        private void nextPageButton_Click(object sender, EventArgs e)
        {
            if (pageIndex < pageCount - 1)
            {
                ++pageIndex;
                UpdatePage();
            }
        }

        private void lastPageButton_Click(object sender, EventArgs e)
        {
            // Jumps to the last page. UpdatePage disables next and last there.
            pageIndex = pageCount - 1;
            UpdatePage();
        }

        private void AutoSizeColumns()
        {
            // Sizes columns only from rows currently on screen, so off-screen rows are never
            // fetched for sizing.
            dataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
        }

        private void UpdateFilters()
        {
            var filters = new List<FilterView>();
            // One tree node per field that has at least one filter item. An empty result or a
            // cleared search gives an empty tree.
            if (Result != null && Result.RowCount > 0)
            {
                var fields = Result.Fields;
                for (int n = fields.FieldCount, i = 0; i < n; ++i)
                {
                    var field = fields.get_Field(i);

                    // Disable location and address for online search.
                    // Don't even ask why, we want to avoid filtering by address field anyway.
                    var online = SearchFactory.IsOnlineSearchSelected && (field.Name == "LOCNUM" || field.Name == "ADDR");
                    if (!online)
                    {
                        var fieldFilters = Result.GetFilters(field.Name);
                        if (fieldFilters != null)
                        {
                            var filter = new FilterView { FieldName = field.Name, Header = Result.GetFieldAlias(i) };
                            foreach (var f in fieldFilters)
                            {
                                if (f is INumericFilter)
                                    filter.Items.Add(new NumericFilterItemView((INumericFilter)f));
                                else if (f is IStringFilter)
                                {
                                    var stringFilter = (IStringFilter)f;
                                    filter.Items.Add(new StringFilterItemView(stringFilter)
                                    {
                                        Label = string.Format("{0} ({1:N0})", stringFilter.Label, stringFilter.RowCount)
                                    });
                                }
                            }
                            if (filter.Items.Count > 0)
                                filters.Add(filter);
                        }
                    }
                }
            }
            filtersTreeView.ItemsSource = filters.ToArray();
        }

        private IEnumerable<FilterView> Filters
        {
            get
            {
                // The tree's source is always the array built by UpdateFilters, so this cast
                // matches it.
                return (FilterView[])filtersTreeView.ItemsSource;
            }
        }

        private void filtersTreeView_ItemPicked(object sender, FilterItemEventArgs e)
        {
            // If Ctrl is pressed add filter only to active filters and apply it on Ctrl release
            if (Control.ModifierKeys.HasFlag(Keys.Control))
            {
                // Uncheck all string filters
                foreach (var filter in Filters)
                {
                    if (filter.FieldName == e.Item.Filter.FieldName)
                    {
                        foreach (var stringItem in filter.Items.OfType<StringFilterItemView>())
                        {
                            // Disable filters take effect on Ctrl release
                            applyFiltersOnCtrlUp = true;

                            stringItem.IsChecked = stringItem == e.Item;
                        }
                    }
                }
            }
            else
            {
                // Store or clear
                bool anyFilters = false;
                // Without Ctrl, every other string item of the picked field is added to
                // stringFilters, and each numeric item of that field replaces the field's entry in
                // numericFilters.
                foreach (var filter in Filters)
                {
                    if (filter.FieldName == e.Item.Filter.FieldName)
                    {
                        for (int i = 0, n = filter.Items.Count; i < n; ++i)
                        {
                            var item = filter.Items[i];
                            var filterView = item.Filter;
                            if (filterView is IStringFilter)
                            {
                                if (item != e.Item)
                                {
                                    stringFilters.Add((IStringFilter)filterView);
                                    anyFilters = true;
                                }
                            }
                            else if (filterView is INumericFilter)
                            {
                                numericFilters[filterView.FieldName] = (INumericFilter)filterView;
                                anyFilters = true;
                            }
                        }
                        break;
                    }
                }

                // The result is refiltered with everything stored so far. Then the pager and tree
                // are rebuilt, because the row counts shown in the labels have changed.
                if (anyFilters)
                {
                    Result.Filter(stringFilters.Concat<ISearchResultFilter>(numericFilters.Values));
                    LoadData();
                    UpdateFilters();
                    removeFiltersLinkLabel.Visible = true;
                }
            }
        }

        private void filtersTreeView_ItemChanged(object sender, FilterItemEventArgs e)
        {
            // Quick fix: Numeric filters do not applied
            // one by one, but collected together from ActiveFilters
            if (Control.ModifierKeys.HasFlag(Keys.Control))
            {
                // A change made while Ctrl is held is only noted. PreviewKeyUp applies all active
                // filters together once Ctrl is released.
                applyFiltersOnCtrlUp = true;
                return;
            }

            ApplyActiveFilters();
        }

        /// <summary>
        /// Unlike ItemPicked, this does not rebuild the tree, so the check states and slider
        /// positions the user set stay in place.
        /// </summary>
        private void ApplyActiveFilters()
        {
            Result.Filter(ActiveFilters);
            LoadData();
            removeFiltersLinkLabel.Visible = true;
        }

        /// <summary>
        /// A lazy sequence, evaluated when Result.Filter enumerates it. It yields stored string
        /// filters, unchecked string items in the tree, stored numeric filters for fields whose
        /// tree slider is at full range, and tree numeric filters that are narrowed.
        /// </summary>
        private IEnumerable<ISearchResultFilter> ActiveFilters
        {
            get
            {
                // Store any string filters
                foreach (var stringFilter in stringFilters)
                    yield return stringFilter;

                // Get current values of all numeric filters
                var numericFilters = new Dictionary<string, INumericFilter>();
                foreach (var filter in Filters)
                {
                    foreach (var fieldItem in filter.Items)
                    {
                        // Don't forget about previously unchecked string fields
                        if (fieldItem as StringFilterItemView != null)
                        {
                            var item = fieldItem as StringFilterItemView;
                            if (item.IsChecked)
                                continue;
                            yield return item.Filter;
                        }

                        if (fieldItem as NumericFilterItemView != null)
                        {
                            var item = (NumericFilterItemView)fieldItem;
                            var f = item.Filter;
                            // A numeric item counts as active only when its range is narrowed.
                            // With Min 0, Max 500 and Lower 10 it is active, and with 0..500 it is
                            // not.
                            if (f.Lower > f.Min || f.Upper < f.Max)
                                numericFilters[f.FieldName] = f;
                        }
                    }
                }
                foreach (var filter in this.numericFilters.Values)
                {
                    // A stored numeric filter is yielded only when the tree has no narrowed item
                    // for the same field, so each field contributes one range.
                    if (!numericFilters.ContainsKey(filter.FieldName))
                        yield return filter;
                }
                foreach (var filter in numericFilters.Values)
                    yield return filter;
            }
        }

        private void removeFiltersLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            stringFilters.Clear();
            numericFilters.Clear();

            // A null filter brings back the unfiltered rows, and the tree is rebuilt with full
            // counts.
            Result.Filter(null);
            LoadData();
            UpdateFilters();

            removeFiltersLinkLabel.Visible = false;
        }

        private void filtersTreeView_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (applyFiltersOnCtrlUp)
            {
                // Either Ctrl key applies the pending changes, and the flag is cleared only after
                // that.
                if (e.Key == System.Windows.Input.Key.LeftCtrl ||
                    e.Key == System.Windows.Input.Key.RightCtrl)
                {
                    ApplyActiveFilters();
                    applyFiltersOnCtrlUp = false;
                }
            }
        }

        private void clearSearchLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Goes through the Result setter, which disposes the current result and leaves an
            // empty grid and tree.
            Result = null;
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            // F1 and the help button open the same page. Marking the event handled stops it from
            // reaching parent controls.
            Help();
            hevent.Handled = true;
        }

        private void helpButton_Click(object sender, EventArgs e)
        {
            Help();
        }

        private void Help()
        {
            ContextHelpUtilities.ShowPageHelp(this, this);

        }

        private string OutputDirectory
        {
            // Data frame's custom data folder
            get { return Utilities.GetActiveProject(ArcGIS.Application).CustomDataFolder.Path; }
        }

        private void UpdateLayerName()
        {
            string outputDirectory = OutputDirectory;

            // An empty query uses the localized "show all" name. The name is made folder-safe and
            // then changed, using a space separator, until no .lyr file of that name exists.
            string first = SearchQuery;
            if (string.IsNullOrWhiteSpace(first))
                first = res.localization.IDS_SHOW_ALL_LAYER_NAME;
            first = IOUtilities.MakeValidFolderName(first);
            string layerFile = IOUtilities.GetFreeFilenameNoExtension(outputDirectory, first, new[] { ".lyr" }, " ");
            // Only the file name part goes into the box, without the directory.
            layerTextBox.Text = System.IO.Path.GetFileName(layerFile);
        }

        /// <summary>
        /// Validate as we go along
        /// </summary>
        private void layerTextBox_TextChanged(object sender, EventArgs e)
        {
            // Checks are made in order: empty name first, then a file-name error, then an existing
            // .lyr file. Only the first error found is shown.
            string layerName = LayerName;

            string error;
            // The file-name check uses the untrimmed text, while the empty and existence checks
            // use the trimmed LayerName.
            string win32Error = IOUtilities.GetFileNameErrorProviderString(layerTextBox.Text);
            if (string.IsNullOrEmpty(layerName))
                error = res.localization.IDS_ERROR_MSG_LAYER_NAME_CANNOT_BE_EMPTY;
            else if (!string.IsNullOrEmpty(win32Error))
                error = win32Error;
            else if(File.Exists(Path.Combine(OutputDirectory, layerName + ".lyr")))
            {
                error = res.localization.IDS_ERROR_MSG_LAYER_ALREADY_EXISTS;
            }
            else
                error = "";

            // Finish is enabled only when no error was found, and the error icon is cleared in the
            // same step.
            if (error == "")
            {
                finishButton.Enabled = true;
                errorProvider.SetError(layerTextBox, "");
            }
            else
            {
                finishButton.Enabled = false;
                errorProvider.SetError(layerTextBox, error);
            }
        }

        /// <summary>
        /// Capture hitting the Return key
        /// </summary>
        private void layerTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Return acts as a Finish click, so the dialog closes with OK through the button's
                // DialogResult.
                finishButton.PerformClick();
            }
        }

        private void searchOptionsControl_SizeChanged(object sender, EventArgs e)
        {
            if (!afterInitializeComponent)
                return;

            var screenSize = Screen.PrimaryScreen.Bounds;

            // Shrinks the form height once by 160 at a screen height of 600 or less, and by 80
            // below 800.
            int dy = 0;
            // On a 700-pixel-high screen the form loses 80 pixels, at 600 or less it loses 160,
            // and from 800 up it loses nothing.
            if (screenSize.Height < 800)
            {
                if(screenSize.Height <= 600)
                    dy = 160;
                else
                    dy = 80;
            }

            if (dy > 0 && !formHeightReduced)
            {
                Size = new Size(Size.Width, Size.Height - dy);
                formHeightReduced = true;
            }

            // The results panel starts under the options control and fills the rest of the client
            // area. The options control is centered horizontally.
            SuspendLayout();
            resultsPanel.Top = searchOptionsControl.Height;
            var size = ClientSize;
            resultsPanel.Height = size.Height - searchOptionsControl.Height;
            searchOptionsControl.Left = (size.Width - searchOptionsControl.Width) / 2;
            ResumeLayout(true);
        }

        /// <summary>
        /// Indices of the selected grid rows on the current page, produced lazily by scanning each
        /// row's state.
        /// </summary>
        private IEnumerable<int> SelectedRows
        {
            get
            {
                int n = this.dataGridView.RowCount;
                var rows = this.dataGridView.Rows;
                for (int i = 0; i < n; i++)
                {
                    if ((rows.GetRowState(i) & DataGridViewElementStates.Selected) != 0)
                    {
                        yield return i;
                    }
                }
            }
        }

        private void resultContextMenu_Opening(object sender, CancelEventArgs e)
        {
            var removePermanentlyMenuItem = resultContextMenu.Items.Find(removePermanentlyToolStripMenuItem.Name, false).FirstOrDefault();
            // Permanent removal is never offered for online searches.
            removePermanentlyMenuItem.Enabled = !SearchFactory.IsOnlineSearchSelected;

            var temporary = false;
            var permanent = false;

            // Only cached rows are inspected. Each menu item is checked when any selected row is
            // in its set.
            foreach (var row in SelectedRows)
            {
                var searchRow = page[row];
                if(searchRow != null)
                {
                    var oid = searchRow.Oid;
                    if (RemovedTemporary.Contains(oid))
                        temporary = true;
                    if (RemovedPermanently.Contains(oid))
                        permanent = true;
                }
            }

            // Permanent wins, so the two items are never checked at the same time.
            if (permanent)
                temporary = false;

            removeTemporaryToolStripMenuItem.Checked = temporary;
            removePermanentlyToolStripMenuItem.Checked = permanent;
        }

        private void removeTemporaryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A checked item means "restore". Otherwise the tracked OIDs move from the permanent
            // set to the temporary set.
            if (removeTemporaryToolStripMenuItem.Checked)
            {
                // Restore 
                RemovedTemporary.ExceptWith(selectedOids);

            }
            else
            {
                RemovedPermanently.ExceptWith(selectedOids);
                RemovedTemporary.UnionWith(selectedOids);
                
            }
            dataGridView.Invalidate();
            // Temporary removals change the number of rows counted, so the credits estimate is
            // recomputed.
            ShowCreditsConsumption();
        }

        private void removePermanentlyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The same toggle for permanent removal. The credits message is not refreshed here,
            // because permanent removals do not change the count.
            if (removePermanentlyToolStripMenuItem.Checked)
            {
                // Restore 
                RemovedPermanently.ExceptWith(selectedOids);
            }
            else
            {
                RemovedTemporary.ExceptWith(selectedOids);
                RemovedPermanently.UnionWith(selectedOids);
            }
            dataGridView.Invalidate();
        }

        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Selecting every row triggers the SelectionChanged branch that fetches the whole
            // page.
            dataGridView.SelectAll();
        }

        private void restoreAllRemovedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Empties both sets, repaints without hatches and recomputes the credits estimate.
            RemovedTemporary.Clear();
            RemovedPermanently.Clear();
            dataGridView.Invalidate();
            ShowCreditsConsumption();
        }

        private void dataGridView_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            
            var rowIndex = e.RowIndex;
            if (rowIndex < 0 || rowIndex >= page.Length)
                return;

            var row = page[rowIndex];
            if (row == null)
                return;
            // Rows with a negative OID get no tooltip. A string Tag on the row is used as the
            // tooltip text before any feature lookup is tried.
            if(row.Oid < 0)
            {
                return;
            }
            if (row.Tag is string)
            {
                e.ToolTipText = (string)row.Tag;
                return;
            }

            // Otherwise the tooltip is the hidden address read from BusFC by OID. Any failure
            // during the lookup leaves an empty tooltip.
            if(BusFC != null && m_cachedSecretFCAddressFieldIndex != -1)
            {
                try
                {
                    var feature = BusFC.GetFeature(row.Oid);
                    var hiddenAddress = feature.get_Value(m_cachedSecretFCAddressFieldIndex) as string;
                    if(!string.IsNullOrEmpty(hiddenAddress))
                    {
                        e.ToolTipText = hiddenAddress;
                    }
                }
                catch
                {
                    e.ToolTipText = "";
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the error provider and the context menu, so disposing it releases
            // both.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree, applying layout and text from the form's resources. The grid
        /// runs in read-only virtual mode with full-row selection, so every cell value comes from
        /// CellValueNeeded.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(SearchResultsForm));
            var columnHeadersStyle = new DataGridViewCellStyle();
            clearSearchLinkLabel = new LinkLabel();
            searchResultsLabel = new Label();
            lastPageButton = new Button();
            firstPageButton = new Button();
            pageNumberLabel = new Label();
            nextPageButton = new Button();
            previousPageButton = new Button();
            removeFiltersLinkLabel = new LinkLabel();
            filerLabel = new Label();
            horizontalLine1 = new Panel();
            layerLabel = new Label();
            layerTextBox = new TextBox();
            finishButton = new Button();
            cacelButton = new Button();
            horizontalLine2 = new Panel();
            helpButton = new Button();
            errorProvider = new ErrorProvider(components);
            resultsPanel = new Panel();
            filtersElementHost = new System.Windows.Forms.Integration.ElementHost();
            filtersTreeView = new FiltersTreeView();
            dataGridView = new ResultDataGridView();
            resultContextMenu = new ContextMenuStrip(components);
            removeTemporaryToolStripMenuItem = new ToolStripMenuItem();
            removePermanentlyToolStripMenuItem = new ToolStripMenuItem();
            selectAllToolStripMenuItem = new ToolStripMenuItem();
            restoreAllRemovedToolStripMenuItem = new ToolStripMenuItem();
            searchOptionsControl = new SearchOptionsControlContainer();
            ((ISupportInitialize)errorProvider).BeginInit();
            resultsPanel.SuspendLayout();
            ((ISupportInitialize)dataGridView).BeginInit();
            resultContextMenu.SuspendLayout();
            SuspendLayout();

            // clearSearchLinkLabel
            resources.ApplyResources(clearSearchLinkLabel, "clearSearchLinkLabel");
            clearSearchLinkLabel.LinkBehavior = LinkBehavior.HoverUnderline;
            clearSearchLinkLabel.Name = "clearSearchLinkLabel";
            clearSearchLinkLabel.TabStop = true;
            clearSearchLinkLabel.LinkClicked += clearSearchLinkLabel_LinkClicked;

            // searchResultsLabel
            resources.ApplyResources(searchResultsLabel, "searchResultsLabel");
            searchResultsLabel.Name = "searchResultsLabel";

            // lastPageButton
            resources.ApplyResources(lastPageButton, "lastPageButton");
            lastPageButton.Name = "lastPageButton";
            lastPageButton.UseVisualStyleBackColor = true;
            lastPageButton.Click += lastPageButton_Click;

            // firstPageButton
            resources.ApplyResources(firstPageButton, "firstPageButton");
            firstPageButton.Name = "firstPageButton";
            firstPageButton.UseVisualStyleBackColor = true;
            firstPageButton.Click += firstPageButton_Click;

            // pageNumberLabel
            resources.ApplyResources(pageNumberLabel, "pageNumberLabel");
            pageNumberLabel.Name = "pageNumberLabel";

            // nextPageButton
            resources.ApplyResources(nextPageButton, "nextPageButton");
            nextPageButton.Name = "nextPageButton";
            nextPageButton.UseVisualStyleBackColor = true;
            nextPageButton.Click += nextPageButton_Click;

            // previousPageButton
            resources.ApplyResources(previousPageButton, "previousPageButton");
            previousPageButton.Name = "previousPageButton";
            previousPageButton.UseVisualStyleBackColor = true;
            previousPageButton.Click += previousPageButton_Click;

            // removeFiltersLinkLabel
            resources.ApplyResources(removeFiltersLinkLabel, "removeFiltersLinkLabel");
            removeFiltersLinkLabel.LinkBehavior = LinkBehavior.HoverUnderline;
            removeFiltersLinkLabel.Name = "removeFiltersLinkLabel";
            removeFiltersLinkLabel.TabStop = true;
            removeFiltersLinkLabel.LinkClicked += removeFiltersLinkLabel_LinkClicked;

            // filerLabel
            resources.ApplyResources(filerLabel, "filerLabel");
            filerLabel.Name = "filerLabel";

            // horizontalLine1
            resources.ApplyResources(horizontalLine1, "horizontalLine1");
            horizontalLine1.BackColor = SystemColors.ControlDark;
            horizontalLine1.Name = "horizontalLine1";

            // layerLabel
            resources.ApplyResources(layerLabel, "layerLabel");
            layerLabel.Name = "layerLabel";

            // layerTextBox
            resources.ApplyResources(layerTextBox, "layerTextBox");
            layerTextBox.Name = "layerTextBox";
            layerTextBox.TextChanged += layerTextBox_TextChanged;
            layerTextBox.KeyDown += layerTextBox_KeyDown;

            // finishButton
            resources.ApplyResources(finishButton, "finishButton");
            finishButton.DialogResult = DialogResult.OK;
            finishButton.Name = "finishButton";
            finishButton.UseVisualStyleBackColor = true;

            // cacelButton
            resources.ApplyResources(cacelButton, "cacelButton");
            cacelButton.DialogResult = DialogResult.Cancel;
            cacelButton.Name = "cacelButton";
            cacelButton.UseVisualStyleBackColor = true;

            // horizontalLine2
            resources.ApplyResources(horizontalLine2, "horizontalLine2");
            horizontalLine2.BackColor = SystemColors.ControlDark;
            horizontalLine2.Name = "horizontalLine2";

            // helpButton
            resources.ApplyResources(helpButton, "helpButton");
            helpButton.Name = "helpButton";
            helpButton.UseVisualStyleBackColor = true;
            helpButton.Click += helpButton_Click;

            // errorProvider
            errorProvider.ContainerControl = this;

            // resultsPanel
            resources.ApplyResources(resultsPanel, "resultsPanel");
            resultsPanel.Controls.Add(helpButton);
            resultsPanel.Controls.Add(horizontalLine2);
            resultsPanel.Controls.Add(cacelButton);
            resultsPanel.Controls.Add(finishButton);
            resultsPanel.Controls.Add(layerTextBox);
            resultsPanel.Controls.Add(layerLabel);
            resultsPanel.Controls.Add(horizontalLine1);
            resultsPanel.Controls.Add(filtersElementHost);
            resultsPanel.Controls.Add(lastPageButton);
            resultsPanel.Controls.Add(firstPageButton);
            resultsPanel.Controls.Add(pageNumberLabel);
            resultsPanel.Controls.Add(nextPageButton);
            resultsPanel.Controls.Add(previousPageButton);
            resultsPanel.Controls.Add(dataGridView);
            resultsPanel.Controls.Add(filerLabel);
            resultsPanel.Controls.Add(removeFiltersLinkLabel);
            resultsPanel.Controls.Add(searchResultsLabel);
            resultsPanel.Controls.Add(clearSearchLinkLabel);
            resultsPanel.Name = "resultsPanel";

            // filtersElementHost
            resources.ApplyResources(filtersElementHost, "filtersElementHost");
            filtersElementHost.Name = "filtersElementHost";
            filtersElementHost.Child = filtersTreeView;

            // dataGridView
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.AllowUserToResizeRows = false;
            resources.ApplyResources(dataGridView, "dataGridView");
            columnHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnHeadersStyle.BackColor = SystemColors.Control;
            columnHeadersStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 204);
            columnHeadersStyle.ForeColor = SystemColors.WindowText;
            columnHeadersStyle.SelectionBackColor = SystemColors.Highlight;
            columnHeadersStyle.SelectionForeColor = SystemColors.HighlightText;
            columnHeadersStyle.WrapMode = DataGridViewTriState.True;
            dataGridView.ColumnHeadersDefaultCellStyle = columnHeadersStyle;
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView.ContextMenuStrip = resultContextMenu;
            dataGridView.Name = "dataGridView";
            dataGridView.ReadOnly = true;
            dataGridView.RowHeadersVisible = false;
            dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView.VirtualMode = true;
            dataGridView.CellFormatting += dataGridView_CellFormatting;
            dataGridView.CellToolTipTextNeeded += dataGridView_CellToolTipTextNeeded;
            dataGridView.CellValueNeeded += dataGridView_CellValueNeeded;
            dataGridView.ColumnHeaderMouseClick += dataGridView_ColumnHeaderMouseClick;
            dataGridView.RowPostPaint += dataGridView_RowPostPaint;
            dataGridView.SelectionChanged += dataGridView_SelectionChanged;

            // resultContextMenu
            resultContextMenu.Items.AddRange(new ToolStripItem[]
            {
                removeTemporaryToolStripMenuItem,
                removePermanentlyToolStripMenuItem,
                selectAllToolStripMenuItem,
                restoreAllRemovedToolStripMenuItem
            });
            resultContextMenu.Name = "resultContextMenu";
            resources.ApplyResources(resultContextMenu, "resultContextMenu");
            resultContextMenu.Opening += resultContextMenu_Opening;

            // removeTemporaryToolStripMenuItem
            removeTemporaryToolStripMenuItem.Name = "removeTemporaryToolStripMenuItem";
            resources.ApplyResources(removeTemporaryToolStripMenuItem, "removeTemporaryToolStripMenuItem");
            removeTemporaryToolStripMenuItem.Click += removeTemporaryToolStripMenuItem_Click;

            // removePermanentlyToolStripMenuItem
            removePermanentlyToolStripMenuItem.Name = "removePermanentlyToolStripMenuItem";
            resources.ApplyResources(removePermanentlyToolStripMenuItem, "removePermanentlyToolStripMenuItem");
            removePermanentlyToolStripMenuItem.Click += removePermanentlyToolStripMenuItem_Click;

            // selectAllToolStripMenuItem
            selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            resources.ApplyResources(selectAllToolStripMenuItem, "selectAllToolStripMenuItem");
            selectAllToolStripMenuItem.Click += selectAllToolStripMenuItem_Click;

            // restoreAllRemovedToolStripMenuItem
            restoreAllRemovedToolStripMenuItem.Name = "restoreAllRemovedToolStripMenuItem";
            resources.ApplyResources(restoreAllRemovedToolStripMenuItem, "restoreAllRemovedToolStripMenuItem");
            restoreAllRemovedToolStripMenuItem.Click += restoreAllRemovedToolStripMenuItem_Click;

            // searchOptionsControl
            resources.ApplyResources(searchOptionsControl, "searchOptionsControl");
            searchOptionsControl.Name = "searchOptionsControl";
            searchOptionsControl.Go += searchOptionsControl_Go;
            searchOptionsControl.SizeChanged += searchOptionsControl_SizeChanged;

            // SearchResultsForm
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(resultsPanel);
            Controls.Add(searchOptionsControl);
            Name = "SearchResultsForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Show;
            ((ISupportInitialize)errorProvider).EndInit();
            resultsPanel.ResumeLayout(false);
            resultsPanel.PerformLayout();
            ((ISupportInitialize)dataGridView).EndInit();
            resultContextMenu.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}

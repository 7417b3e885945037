/*
 * Shows the rows of a summaries DataTable in a WPF list view with a simple or an advanced column
 * layout, built in code and cached on first use. Initialize fills the apportionment and weight
 * choice lists and wraps the table in a ViewItemCollection, which follows the table's add, change,
 * delete and clear events. Each ViewItem reads and writes its DataRow by column name and copies an
 * edit to the other selected items. Editable cells stack a text block and an editor in one Grid,
 * and EditMode with the matching Enabled flag picks which one shows. The context menu enables its
 * entries from the selection and raises events for the host.
 */
using dalraRa.Common;
using dalraRa.Runtime;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace dalraRa.BDSWizard
{
	public partial class CustomGrid : Controls.SingleChildElement
	{
		/// <summary>
		/// Stored in a row column to lock that cell: SetLocalValue never overwrites a column
		/// holding it, and the matching Enabled flag turns false so both the text and the editor of
		/// that cell are hidden.
		/// </summary>
		public const string DisableValue = "DISABLE";

		public CustomGrid()
		{
			InitializeComponent();
			// Keys are the strings stored in the row's SumType column; the localized text is only
			// the shown alias. Adding the same key twice would throw, because
			// AliasedValueCollection keys a Dictionary on Value.
			this.aggregationMethods.Add(new AliasedValue("SUM", BDSWizard.res.localization.IDS_SUM));
			this.aggregationMethods.Add(new AliasedValue("AVE", BDSWizard.res.localization.IDS_AVERAGE));
			this.aggregationMethods.Add(new AliasedValue("MIN", BDSWizard.res.localization.IDS_MIN));
			this.aggregationMethods.Add(new AliasedValue("MAX", BDSWizard.res.localization.IDS_MAX));
			this.aggregationMethods.Add(new AliasedValue("STD_DEV", BDSWizard.res.localization.IDS_STD_DEV));
			this.aggregationMethods.Add(new AliasedValue("VARIANCE", BDSWizard.res.localization.IDS_VARIANCE));
			this.aggregationMethods.Add(new AliasedValue("CALC", BDSWizard.res.localization.IDS_CALCULATION));
            this.aggregationMethods.Add(new AliasedValue("ACS_MOE", BDSWizard.res.localization.IDS_ACS_MOE));

            this.availableFormats.Add(new AliasedValue("COUNT", BDSWizard.res.localization.IDS_COUNT));
			this.availableFormats.Add(new AliasedValue("PCT", BDSWizard.res.localization.IDS_PERCENT));
			this.availableFormats.Add(new AliasedValue("CURRENCY", BDSWizard.res.localization.IDS_CURRENCY));

            // Builds the columns for the initial Mode; later switches go through the Mode setter.
            SetView();
		}

		private CustomGridMode mode;

		internal CustomGridMode Mode
		{
			get { return this.mode; }
			set
			{
				// Skips rebuilding the view and raising ModeChanged when the mode is unchanged.
				if (this.mode == value) return;
				this.mode = value;
				SetView();
				if (ModeChanged != null)
					ModeChanged(this, EventArgs.Empty);
			}
		}

		internal event EventHandler ModeChanged;

		/// <summary>
		/// Each layout's GridView is built once and kept in its field, so switching modes back and
		/// forth reuses the same columns. Both layouts get their own apportionment column instance.
		/// </summary>
		private void SetView()
		{
			switch (this.Mode)
			{
				case CustomGridMode.Simple:
					if (this.simpleView == null)
					{
						this.simpleView = CreateGridView();
						this.simpleView.Columns.Add(CreateAliasColumn());
						this.simpleView.Columns.Add(CreateApportionmentMethodColumn());
					}
					this.listView.View = this.simpleView;
					break;

				case CustomGridMode.Advanced:
					if (this.advancedView == null)
					{
						this.advancedView = CreateGridView();
						this.advancedView.Columns.Add(CreateFieldNameColumn());
						this.advancedView.Columns.Add(CreateEditableAliasColumn());
						this.advancedView.Columns.Add(CreateCategoryColumn());
						this.advancedView.Columns.Add(CreateAggregationMethodColumn());
						this.advancedView.Columns.Add(CreateApportionmentMethodColumn());
						this.advancedView.Columns.Add(CreateDecimalsColumn());
						this.advancedView.Columns.Add(CreateFormatColumn());
						this.advancedView.Columns.Add(CreateWeightColumn());
					}
					this.listView.View = this.advancedView;
					break;
			}
		}

		private GridView simpleView;
		private GridView advancedView;

		private GridView CreateGridView()
		{
			var view = new GridView();

			var headerTemplate = new DataTemplate();
			var headerTextBlock = new FrameworkElementFactory(typeof(SharedControls.TextBlockWithAutoToolTip));
			headerTextBlock.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
			headerTextBlock.SetValue(FrameworkElement.MarginProperty, new Thickness(2, 0, 0, 0));
			// An empty path binds Text to the header object itself, so each column's Header string
			// is shown in an auto-tooltip text block.
			headerTextBlock.SetBinding(TextBlock.TextProperty, new Binding());
			headerTemplate.VisualTree = headerTextBlock;
			view.ColumnHeaderTemplate = headerTemplate;

			var headerContainerStyle = new Style();
			headerContainerStyle.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Left));
			view.ColumnHeaderContainerStyle = headerContainerStyle;
			
			return view;
		}

		private GridViewColumn CreateFieldNameColumn()
		{
			DataTemplate cellTemplate = new DataTemplate();
			var textBlock = new FrameworkElementFactory(typeof(SharedControls.TextBlockWithAutoToolTip));
			textBlock.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
			// Read-only, since ViewItem.Name has no setter.
			textBlock.SetBinding(TextBlock.TextProperty, new Binding("Name"));
			cellTemplate.VisualTree = textBlock;

			return new GridViewColumn
			{
				Header = BDSWizard.res.localization.IDS_COL_TITLE_FIELD_NAME,
				CellTemplate = cellTemplate
			};

		}

		private GridViewColumn CreateAliasColumn()
		{
			DataTemplate cellTemplate = new DataTemplate();
			var textBlock = new FrameworkElementFactory(typeof(SharedControls.TextBlockWithAutoToolTip));
			textBlock.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
			// The simple view shows Variable as plain text with no editor, unlike the
			// TextCellTemplate used in the advanced view.
			textBlock.SetBinding(TextBlock.TextProperty, new Binding("Variable"));
			cellTemplate.VisualTree = textBlock;

			return new GridViewColumn
			{
				Header = BDSWizard.res.localization.IDS_COL_TITLE_VARIABLE,
				CellTemplate = cellTemplate
			};

		}

		private GridViewColumn CreateEditableAliasColumn()
		{
			return new GridViewColumn
			{
				Header = BDSWizard.res.localization.IDS_COL_TITLE_VARIABLE,
				CellTemplate = new TextCellTemplate("Variable")
			};
		}

		private GridViewColumn CreateApportionmentMethodColumn()
		{
			return new GridViewColumn
			{
				Header = RMW.GetStr("IDS_APPORTIONMENT_METHOD", this),
				CellTemplate = new ComboBoxCellTemplate("BaseType", this.apportionmentMethods)
			};
		}

		private GridViewColumn CreateAggregationMethodColumn()
		{
			return new GridViewColumn
			{
				Header = BDSWizard.res.localization.IDS_COL_TITLE_AGGREGATION,
				CellTemplate = new ComboBoxCellTemplate("SumType", this.aggregationMethods)
			};
		}

		private GridViewColumn CreateCategoryColumn()
		{
			return new GridViewColumn
			{
				Header = BDSWizard.res.localization.IDS_COL_TITLE_CATEGORY,
				CellTemplate = new TextCellTemplate("Category")
			};
		}

		private GridViewColumn CreateWeightColumn()
		{
			// Weight choices are the none item followed by every row of the grid, so one row can
			// name another row as its weight.
			return new GridViewColumn
			{
				Header = BDSWizard.res.localization.IDS_COL_TITLE_WEIGHT,
				CellTemplate = new ComboBoxCellTemplate("Weight", this.weightValues)
			};
		}

		private GridViewColumn CreateDecimalsColumn()
		{
			// The typed value is checked to be 0 to 10 before it reaches the row.
			return new GridViewColumn
			{
				Header = BDSWizard.res.localization.IDS_COL_TITLE_DECIMALS,
				CellTemplate = new DecimalsCellTemplate("Decimals")
			};
		}

		private GridViewColumn CreateFormatColumn()
		{
			return new GridViewColumn
			{
				Header = BDSWizard.res.localization.IDS_COL_TITLE_FORMAT,
				CellTemplate = new ComboBoxCellTemplate("Format", this.availableFormats)
			};
		}

		private void ContextMenu_Opened(object sender, RoutedEventArgs e)
		{
			// Starts from a default state in which only create-index is on; the branches below
			// switch entries on or off from the selection.
			this.editScriptMenuItem.IsEnabled = false;
			this.createIndexMenuItem.IsEnabled = true;
			this.editIndexMenuItem.IsEnabled = false;
			this.deleteIndexMenuItem.IsEnabled = false;

			// Create-PCT needs one or two selected rows: a count of 1 or 2 enables it, 0 or 3
			// disables it.
			this.createPCTMenuItem.IsEnabled = this.listView.SelectedItems.Count > 0 && !(this.listView.SelectedItems.Count > 2);
			this.editPCTMenuItem.IsEnabled = false;
			this.deletePCTMenuItem.IsEnabled = false;

			if (listView.SelectedItems.Count == 1)
			{
				// The row's own SumRecord wins; without one, the field's first summary is used
				// when the field has at least one.
				var row = this.SelectedRows.First();
				var fldRecord = (row["FieldRecord"] as FieldRecord);
				var sumRecord = (row["SumRecord"] as SumRecord);
				if ((sumRecord == null) && (fldRecord != null) && (fldRecord.Sums.Count >= 1))
				{
					sumRecord = fldRecord.Sums[0];
				}

				if (sumRecord != null)
				{
					// An INDEX summary can be edited or deleted but not created again; a PCT
					// summary can be edited or deleted, while create-PCT keeps its count-based
					// state.
					if (sumRecord.SummaryType == "INDEX")
					{
						this.createIndexMenuItem.IsEnabled = false;
						this.editIndexMenuItem.IsEnabled = true;
						this.deleteIndexMenuItem.IsEnabled = true;
					}
					else if (sumRecord.SummaryType == "PCT")
					{
						this.editPCTMenuItem.IsEnabled = true;
						this.deletePCTMenuItem.IsEnabled = true;
					}
				}
				// Script editing is offered only for fields whose table is named Calculated
				// Fields.
				if ((fldRecord != null) && (fldRecord.Table.Name == "Calculated Fields"))
				{
					this.editScriptMenuItem.IsEnabled = true;
				}
			}
			else
			{
				// With zero or several rows selected, index creation is off; with zero rows the
				// loop does nothing and every delete entry stays off.
				this.createIndexMenuItem.IsEnabled = false;

				foreach (var row in this.SelectedRows)
				{
					var fldRecord = (row["FieldRecord"] as FieldRecord);
					var sumRecord = (row["SumRecord"] as SumRecord);

					// Unlike the single-row branch, a field's summary is used here only when it
					// has exactly one, so a field with two summaries enables no delete entry.
					if ((sumRecord == null) && (fldRecord != null) && (fldRecord.Sums.Count == 1))
					{
						sumRecord = fldRecord.Sums[0];
					}

					// One INDEX or PCT row anywhere in the selection is enough to enable the
					// matching delete entry.
					if (sumRecord != null)
					{
						if (sumRecord.SummaryType == "INDEX")
						{
							this.deleteIndexMenuItem.IsEnabled = true;
						}
						else if (sumRecord.SummaryType == "PCT")
						{
							this.deletePCTMenuItem.IsEnabled = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Each menu handler only raises its event; the subscriber reads SelectedRows to find which
		/// rows to act on.
		/// </summary>
		private void editScriptMenuItem_Click(object sender, RoutedEventArgs e)
		{
			if (EditScript != null)
				EditScript(this, EventArgs.Empty);
		}

		private void createIndexMenuItem_Click(object sender, RoutedEventArgs e)
		{
			if (CreateIndex != null)
				CreateIndex(this, EventArgs.Empty);
		}

		private void editIndexMenuItem_Click(object sender, RoutedEventArgs e)
		{
			if (EditIndex != null)
				EditIndex(this, EventArgs.Empty);
		}

		private void deleteIndexMenuItem_Click(object sender, RoutedEventArgs e)
		{
			if (DeleteIndex != null)
				DeleteIndex(this, EventArgs.Empty);
		}

		private void createPCTMenuItem_Click(object sender, RoutedEventArgs e)
		{
			if (CreatePCT != null)
				CreatePCT(this, EventArgs.Empty);
		}

		private void editPCTMenuItem_Click(object sender, RoutedEventArgs e)
		{
			if (EditPCT != null)
				EditPCT(this, EventArgs.Empty);
		}

		private void deletePCTMenuItem_Click(object sender, RoutedEventArgs e)
		{
			if (DeletePCT != null)
				DeletePCT(this, EventArgs.Empty);
		}

		/// <summary>
		/// The advanced-mode menu item works as a toggle: checked selects Advanced, unchecked
		/// selects Simple.
		/// </summary>
		private void advancedModeMenuItem_Checked(object sender, RoutedEventArgs e)
		{
			this.Mode = CustomGridMode.Advanced;
		}

		private void advancedModeMenuItem_Unchecked(object sender, RoutedEventArgs e)
		{
			this.Mode = CustomGridMode.Simple;
		}

		/// <summary>
		/// These collections are created once and only cleared and refilled, never replaced,
		/// because the column templates hold these very instances.
		/// </summary>
		private AliasedValueCollection apportionmentMethods = new AliasedValueCollection();
		private AliasedValueCollection aggregationMethods = new AliasedValueCollection();
		private AliasedValueCollection availableFormats = new AliasedValueCollection();

		private CompositeCollection weightValues = new CompositeCollection();

		/// <summary>
		/// Gets the DataRows of the currently selected items in the grid
		/// </summary>
		public IEnumerable<DataRow> SelectedRows
		{
			// Evaluated afresh each time it is enumerated; every selected item is cast to ViewItem
			// and its DataRow returned.
			get { return this.listView.SelectedItems.Cast<ViewItem>().Select(viewItem => viewItem.Row); }
		}

		/// <summary>
		/// Notifies that the user has requested to edit the script of the selected row
		/// </summary>
		public event EventHandler EditScript;

		/// <summary>
		/// Notifies that the user has requested to create an Index type Summary
		/// </summary>
		public event EventHandler CreateIndex;

		/// <summary>
		/// Notifies that the user has requested to edit the list of fields of the selected Index type Summary
		/// </summary>
		public event EventHandler EditIndex;

		/// <summary>
		/// Notifies that the user has requested to delete the selected Index type Summary
		/// </summary>
		public event EventHandler DeleteIndex;

		/// <summary>
		/// Notifies that the user has requested to create a PCT type Summary
		/// </summary>
		public event EventHandler CreatePCT;

		/// <summary>
		/// Notifies that the user has requested to edit the selected PCT type Summary
		/// </summary>
		public event EventHandler EditPCT;

		/// <summary>
		/// Notifies that the user has requested to delete the selected PCT type Summary
		/// </summary>
		public event EventHandler DeletePCT;

		/// <summary>
		/// Makes Initialize run once; a second call, even with another table, returns without
		/// changes.
		/// </summary>
		private bool isInitialized;

		/// <summary>
		/// Initializes the collection of Summaries for a Table
		/// </summary>
		/// <param name="summsTable">A DataTable whose rows represent summaries. The columns should contain Summ record properties and FieldRecord and SumRecord objects.</param>
		public void Initialize(DataTable summsTable, bool legacyBaseTypes, BDSLib.IBDSHierarchy bdsHierarchy)
		{
			if (this.isInitialized)
				return;
			this.isInitialized = true;

			// The none item must exist before the weight list is built and before ViewItem.Weight
			// falls back to it.
			this.noneViewItem = new NoneViewItem();

			// Cleared and refilled rather than replaced so the apportionment columns, which
			// already hold this instance, see the new entries. The list starts with the none
			// entry, whose Value is the empty string.
			this.apportionmentMethods.Clear();
			this.apportionmentMethods.Add(AliasedValue.None);

			if (bdsHierarchy != null)
			{
				//Apportionment Method ListBox
				for (int i = 0; i < bdsHierarchy.BaseTypeCount; i++)
				{
					BDSLib.IBDSBaseType basetype = bdsHierarchy.get_BaseType(i);
					var basetype3 = basetype as BDSLib.IBDSBaseType3;
					// A base type is listed unless it is legacy and legacyBaseTypes is false, so
					// legacy types appear only when the caller asks for them.
					if (!basetype3.IsLegacy || legacyBaseTypes)
						this.apportionmentMethods.Add(
							new AliasedValue(basetype.Name, basetype.Alias));
				}
			}
			// Area is added under the key GEOM after the hierarchy's types; a base type whose Name
			// is also GEOM would make this Add throw.
			this.apportionmentMethods.Add(new AliasedValue("GEOM", "Area"));

			// The collection subscribes to the table's events in its constructor, so later row
			// changes reach the grid without further calls.
			this.allItems = new ViewItemCollection(this, summsTable);
			this.listView.ItemsSource = this.allItems;

			// The none item comes first, then every row as a possible weight; the container
			// follows allItems as rows are added or removed.
			this.weightValues.Clear();
			this.weightValues.Add(this.noneViewItem);
			this.weightValues.Add(
				new CollectionContainer
				{
					Collection = this.allItems
				});
		}

		private ViewItemCollection allItems;
		private NoneViewItem noneViewItem;

		public event SelectionChangedEventHandler SelectionChanged
		{
			// Handlers are attached straight to the inner list view, so the sender they receive is
			// that list view, not this control.
			add { this.listView.SelectionChanged += value; }
			remove { this.listView.SelectionChanged -= value; }
		}

		/// <summary>
		/// Binding source for one grid row: each property reads a column of its DataRow by name,
		/// and setters write through SetValue so an edit applies to the whole selection.
		/// </summary>
		internal class ViewItem : System.ComponentModel.INotifyPropertyChanged
		{
			public ViewItem(DataRow row, CustomGrid grid)
			{
				this.ReInit(row, grid);
			}

			/// <summary>
			/// Rebinds the item to a row without raising PropertyChanged.
			/// </summary>
			public void ReInit(DataRow row, CustomGrid grid)
			{
				this.Row = row;
				this.grid = grid;
			}

			public AliasedValue BaseType
			{
				get
				{
					// With CALC aggregation the apportionment reads as the lock value with an
					// empty alias, whatever the row stores; otherwise the row's value is looked
					// up, giving an empty alias when it is not a listed method.
					if ("CALC".Equals(this.SumType.Value))
						return new AliasedValue(CustomGrid.DisableValue, "");
					return this.grid.apportionmentMethods.GetValue(this.Row["BaseType"]);
				}
				set
				{
					// Stores only the Value; the alias is looked up again on each read.
					this.SetValue("BaseType", value.Value);
				}
			}

			public bool BaseTypeEnabled
			{
				get
				{
					// False when the row holds the lock value or the aggregation is CALC; this
					// drives the visibility of the apportionment cell.
					if ((string)this.Row["BaseType"] == CustomGrid.DisableValue)
						return false;
					return !"CALC".Equals(this.SumType.Value);
				}
			}

			public string Category
			{
				get
				{
					object value = this.Row["Category"];
					// A null Category comes back from the table as DBNull and is shown as an empty
					// string.
					if (value is DBNull)
						return "";
					return (string)value;
				}
				set
				{
					this.SetValue("Category", value);
				}
			}

			public string Decimals
			{
				get
				{
					return (string)this.Row["Decimals"];
				}
				set
				{
					this.SetValue("Decimals", value);
				}
			}

			public AliasedValue Format
			{
				get
				{
					return this.grid.availableFormats.GetValue(this.Row["Format"]);
				}
				set
				{
					this.SetValue("Format", value.Value);
				}
			}

			public const string EditModeProperty = "EditMode";

			/// <summary>
			/// Kept on the item, not in the row; raising PropertyChanged lets the cell visibility
			/// bindings swap between text and editor.
			/// </summary>
			public bool EditMode
			{
				get
				{
					return this.editMode;
				}
				set
				{
					if (this.editMode == value)
						return;
					this.editMode = value;
					this.OnPorpertyChanged(ViewItem.EditModeProperty);
				}
			}

			/// <summary>
			/// NoneViewItem overrides this because it has no row to read.
			/// </summary>
			public virtual string Name
			{
				get
				{
					return (string)this.Row["Name"];
				}
			}

			public DataRow Row
			{
				get;
				internal set;
			}

			public AliasedValue SumType
			{
				get
				{
					// The row's SumType string is matched against the aggregation list; an
					// unlisted value keeps the value with an empty alias.
					return this.grid.aggregationMethods.GetValue(this.Row["SumType"]);
				}
				set
				{
					this.SetValue("SumType", value.Value);
				}
			}

			public bool SumTypeEnabled
			{
				get
				{
					return (string)this.Row["SumType"] != CustomGrid.DisableValue;
				}
			}

			public virtual string Variable
			{
				get
				{
					return (string)this.Row["Variable"];
				}
				set
				{
					this.SetValue("Variable", value);
				}
			}

			public ViewItem Weight
			{
				get
				{
					// The row stores the weight as another row's Name; a null name or one matching
					// no item resolves to the none item. For example a Weight of POP finds the
					// item named POP, while an unknown name yields the none item.
					return (
						this.grid.allItems.GetItem((string)this.Row["Weight"])
                        ?? this.grid.noneViewItem);		//default to none if no weight is assigned
				}
				set
				{
					// Writes the chosen item's Name, so picking the none item writes its empty
					// Name.
					this.SetValue("Weight", value.Name);
				}
			}

			public bool WeightEnabled
			{
				get
				{
					return (string)this.Row["Weight"] != CustomGrid.DisableValue;
				}
			}

            /// <summary>
            /// Applies the value to this item, then to every other selected item, so choosing a
            /// value in one row's cell sets it on all selected rows. An item without a grid changes
            /// only itself.
            /// </summary>
            private void SetValue(string property, object value)
			{
				this.SetLocalValue(property, value);
				if (this.grid == null)
					return;
				foreach (var viewItem in this.grid.listView.SelectedItems)
				{
					if (viewItem != this)
						((ViewItem)viewItem).SetLocalValue(property, value);
				}
			}

			private void SetLocalValue(string property, object value)
			{
				object oldValue = this.Row[property];
				// A column holding the lock value is never overwritten, and an equal value is
				// skipped so no change event is raised.
				if (Object.Equals(oldValue, CustomGrid.DisableValue))
					return;
				if (Object.Equals(oldValue, value))
					return;
				// Writing the row raises the table's RowChanged, which ViewItemCollection handles
				// as a Change and rebinds this item to the same row.
				this.Row[property] = value;
				this.OnPorpertyChanged(property);
			}

			private System.ComponentModel.PropertyChangedEventHandler propertyChanged;

			/// <summary>
			/// Add and remove are lock-free: each reads the current delegate, builds the combined
			/// or reduced one and swaps it in with CompareExchange; if another thread changed the
			/// field in between, the returned value differs and the loop retries from it.
			/// </summary>
			public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
			{
				add
				{
					var previousHandler = this.propertyChanged;
					var assumedHandler = previousHandler;
					do
					{
						previousHandler = assumedHandler;
						var newHandler = (System.ComponentModel.PropertyChangedEventHandler)Delegate.Combine(previousHandler, value);
						assumedHandler = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, newHandler, previousHandler);
					}
					while (assumedHandler != previousHandler);
				}
				remove
				{
					var previousHandler = this.propertyChanged;
					var assumedHandler = previousHandler;
					do
					{
						previousHandler = assumedHandler;
						var newHandler = (System.ComponentModel.PropertyChangedEventHandler)Delegate.Remove(previousHandler, value);
						assumedHandler = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, newHandler, previousHandler);
					}
					while (assumedHandler != previousHandler);
				}
			}

			private void OnPorpertyChanged(string propertyName)
			{
				if (this.propertyChanged != null)
					this.propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}

			/// <summary>
			/// Text blocks bound to the item itself show this text, so the weight list displays
			/// each row's Variable.
			/// </summary>
			public override string ToString()
			{
				return this.Variable;
			}

			private CustomGrid grid;
			private bool editMode;
		}

		/// <summary>
		/// Represents no weight in the weight list; it has no row and no grid, so Name and Variable
		/// are overridden to avoid reading Row.
		/// </summary>
		private class NoneViewItem : ViewItem
		{
			public NoneViewItem()
				: base(null, null)
			{
				this.name = "";
				// Variable is a plain property here, so this sets the shown text without going
				// through SetValue.
				this.Variable = AliasedValue.None.Alias;
			}

			private string name;

			public override string Name
			{
				get { return this.name; }
			}

			public override string Variable
			{
				get;
				set;
			}
		}

		/// <summary>
		/// Keeps one ViewItem per table row at the row's index, plus a Name-to-item dictionary for
		/// weight lookups; the overrides below keep the two in step. A duplicate Name makes
		/// Dictionary.Add throw.
		/// </summary>
		private class ViewItemCollection : ObservableCollection<ViewItem>
		{
			public ViewItemCollection(CustomGrid grid, DataTable summsTable)
			{
				this.grid = grid;
				this.summsTable = summsTable;

				//connect events
				summsTable.TableCleared += summsTable_TableCleared;
				// RowChanged covers added and changed rows; RowDeleting fires while the row is
				// still in the table, so its index can still be found.
				summsTable.RowChanged += summsTable_RowsChanging;
				summsTable.RowDeleting += summsTable_RowsChanging;

				foreach (DataRow row in summsTable.Rows)
				{
					AddRow(row);
				}
			}

			private void summsTable_TableCleared(object sender, DataTableClearEventArgs e)
			{
				this.Clear();
			}

			private void summsTable_RowsChanging(object sender, DataRowChangeEventArgs e)
			{
				switch (e.Action)
				{
					// Added rows are inserted at their table index, keeping the collection in
					// table order.
					case DataRowAction.Add:
						AddRow(e.Row);
						break;
					case DataRowAction.Change:
						// A changed row keeps its position, and its item is rebound to the row.
						var viewItem = this[this.summsTable.Rows.IndexOf(e.Row)];
						if (viewItem == null)
							this[this.summsTable.Rows.IndexOf(e.Row)] = new ViewItem(e.Row, this.grid);
						else
							viewItem.ReInit(e.Row, this.grid);
						break;
					case DataRowAction.Delete:
						// Removed at the row's index, read while the row is still in the table.
						this.RemoveAt(this.summsTable.Rows.IndexOf(e.Row));
						break;
				}
			}

			private void AddRow(DataRow row)
			{
				var newItem = new ViewItem(row, this.grid);
				int index = this.summsTable.Rows.IndexOf(row);
				// Insert goes through InsertItem, which also registers the item's Name.
				this.Insert(index, newItem);
			}

			public ViewItem GetItem(string name)
			{
				// A null name, or one with no item, returns null; ViewItem.Weight then falls back
				// to the none item.
				if (name == null)
					return null;
				ViewItem item;
				this.items.TryGetValue(name, out item);
				return item;
			}

			protected override void ClearItems()
			{
				// The dictionary is cleared too, so a table Clear leaves no names behind.
				this.items.Clear();
				base.ClearItems();
			}

			protected override void InsertItem(int index, ViewItem item)
			{
				this.items.Add(item.Name, item);
				base.InsertItem(index, item);
			}

			protected override void RemoveItem(int index)
			{
				this.items.Remove(this[index].Name);
				base.RemoveItem(index);
			}

			protected override void SetItem(int index, ViewItem item)
			{
				// Replacing an item swaps its dictionary entry, so a row whose Name changed is
				// found under the new name.
				this.items.Remove(this[index].Name);
				this.items.Add(item.Name, item);
				base.SetItem(index, item);
			}

			private CustomGrid grid;
			private DataTable summsTable;

			private Dictionary<string, ViewItem> items = new Dictionary<string, ViewItem>();
		}

		/// <summary>
		/// Pairs a stored value with its shown text; ToString returns the alias, so combo boxes
		/// show the alias. Equals(AliasedValue) compares only Value.
		/// </summary>
		internal struct AliasedValue : IEquatable<AliasedValue>
		{
			public static AliasedValue None
			{
				get
				{
					// A new instance each time, with the empty string as Value and the localized
					// none text as alias.
					return new AliasedValue
					{
						Alias = RMW.GetStrAsIs("IDS_NONE", typeof(AliasedValue)),
						Value = ""
					};
				}

			}

			public AliasedValue(object value, string alias) : this()
			{
				this.Alias = alias;
				this.Value = value;
			}

			public string Alias { get; set; }

			public object Value { get; set; }

			public override string ToString()
			{
				return this.Alias;
			}

			public bool Equals(AliasedValue other)
			{
				return Object.Equals(this.Value, other.Value);
			}
		}

		/// <summary>
		/// Maps each Value to its alias. It raises no change notifications, so a combo box does not
		/// see entries added after it has read the list.
		/// </summary>
		private class AliasedValueCollection : System.Collections.IEnumerable
		{
			public void Add(AliasedValue item)
			{
				this.items.Add(item.Value, item.Alias);
			}

			public void Clear()
			{
				this.items.Clear();
			}

			/// <summary>
			/// Returns the given value with its alias, or with an empty alias when the value is
			/// null or unlisted; for example SUM gives the localized sum text, while XYZ gives
			/// Value XYZ and an empty alias.
			/// </summary>
			public AliasedValue GetValue(Object value)
			{
				String alias;
				if (value == null || !this.items.TryGetValue(value, out alias))
					alias = "";
				return new AliasedValue(value, alias);
			}

			public System.Collections.IEnumerator GetEnumerator()
			{
				foreach (var item in this.items)
				{
					yield return new AliasedValue(item.Key, item.Value);
				}
			}

			private Dictionary<object, string> items = new Dictionary<object, string>();
		}

		private class VisibilityConverter : IMultiValueConverter
		{
			private bool forEditMode;

			public VisibilityConverter(bool forEditMode)
			{
				this.forEditMode = forEditMode;
			}

			/// <summary>
			/// values[0] is EditMode and values[1] the member's Enabled flag. A false flag hides
			/// the element; a member with no Enabled property gives a non-bool value and does not
			/// hide it. Otherwise, for the editor, EditMode true gives true XOR true = false and
			/// Visible, while the text block gets true XOR false = true and Hidden; EditMode false
			/// reverses both.
			/// </summary>
			public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
			{
				if (values[1] is bool && !(bool)values[1])
					return Visibility.Hidden;

				bool editMode = (bool)values[0];
				bool isVisible = editMode ^ this.forEditMode;
				return isVisible ? Visibility.Hidden : Visibility.Visible;
			}

			public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
			{
				throw new NotSupportedException();
			}
		}

		private class CellTemplate : DataTemplate
		{
			public CellTemplate(string displayMember)
			{
				// The root Grid puts the text block and any editor added by subclasses in the same
				// place, and the converters keep one of them visible; Hidden, not Collapsed, keeps
				// the cell's size the same in both modes.
				this.VisualTree = new FrameworkElementFactory(typeof(Grid));
				var viewTextBlock = new FrameworkElementFactory(typeof(SharedControls.TextBlockWithAutoToolTip));
				viewTextBlock.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
				viewTextBlock.SetValue(FrameworkElement.MarginProperty, new Thickness(2, 0, 0, 0));
				viewTextBlock.SetBinding(TextBlock.TextProperty, new Binding(displayMember));
				this.SetVisibilityBinding(viewTextBlock, displayMember, false);
				this.VisualTree.AppendChild(viewTextBlock);
			}

			static readonly IMultiValueConverter EditModeConverter = new VisibilityConverter(true);
			static readonly IMultiValueConverter ViewModeConverter = new VisibilityConverter(false);

			protected void SetVisibilityBinding(FrameworkElementFactory element, string displayMember, bool forEditMode)
			{
				var visibilityBinding = new MultiBinding();
				visibilityBinding.Bindings.Add(new Binding("EditMode"));
				// The flag's path is the member name plus Enabled, so SumType binds SumTypeEnabled
				// and Weight binds WeightEnabled.
				visibilityBinding.Bindings.Add(new Binding(displayMember + "Enabled"));
				visibilityBinding.Converter = forEditMode ? EditModeConverter : ViewModeConverter;
				element.SetBinding(UIElement.VisibilityProperty, visibilityBinding);
			}

		}

		private class TextCellTemplate : CellTemplate
		{
			public TextCellTemplate(string displayMember)
				: base(displayMember)
			{
				var editTextBox = new FrameworkElementFactory(typeof(TextBox));
				editTextBox.SetValue(FrameworkElement.HeightProperty, 22d);
				editTextBox.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
				editTextBox.SetValue(FrameworkElement.MarginProperty, new Thickness(-3, 0, 0, 0));
				// Writes on each keystroke rather than on focus loss, so every keystroke goes
				// through SetValue to all selected rows.
				editTextBox.SetBinding(TextBox.TextProperty, new Binding(displayMember)
				{
					UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
				});
				this.SetVisibilityBinding(editTextBox, displayMember, true);
				this.VisualTree.AppendChild(editTextBox);
			}
		}

		private class DecimalsCellTemplate : CellTemplate
		{
			public DecimalsCellTemplate(string displayMember)
				: base(displayMember)
			{
				var editTextBox = new FrameworkElementFactory(typeof(TextBox));
				editTextBox.SetValue(FrameworkElement.HeightProperty, 22d);
				editTextBox.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
				editTextBox.SetValue(FrameworkElement.MarginProperty, new Thickness(-3, 0, 0, 0));
				var binding = new Binding(displayMember);
				// A failing value stays in the text box and is not written to Decimals, so the row
				// keeps its old value.
				binding.ValidationRules.Add(new DecimalsValidationRule());
				binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
				binding.Mode = BindingMode.TwoWay;
				editTextBox.SetBinding(TextBox.TextProperty, binding);

				this.SetVisibilityBinding(editTextBox, displayMember, true);
				this.VisualTree.AppendChild(editTextBox);
			}
		}

		private class DecimalsValidationRule : ValidationRule
		{
			public DecimalsValidationRule()
				: base()
			{
			}

			public override ValidationResult Validate(object value, CultureInfo cultureInfo)
			{
				// Starts at -1 so a value that fails to convert is rejected by the range check
				// below.
				int intValue = -1;
				try
				{
					intValue = Convert.ToInt32(value);
				}
				catch
				{
				}

				// Accepts 0 through 10 inclusive: 4 passes, 11 and -1 fail, and abc fails because
				// the conversion throws and -1 remains.
				if (intValue < 0)
					return new ValidationResult(false, "Must be a number between 0 and 10");
				if (intValue > 10)
					return new ValidationResult(false, "Must be a number between 0 and 10");
				return new ValidationResult(true, "");
			}
		}

		private class ComboBoxCellTemplate : CellTemplate
		{
			public ComboBoxCellTemplate(string displayMember, System.Collections.IEnumerable itemsSource)
				: base(displayMember)
			{
				var stackPanel = new FrameworkElementFactory(typeof(VirtualizingStackPanel));
				var editComboBox = new FrameworkElementFactory(typeof(ComboBox));
				// Every row's combo box in the column shares this one choice collection.
				editComboBox.SetValue(ItemsControl.ItemsSourceProperty, itemsSource);
				editComboBox.SetValue(ItemsControl.ItemsPanelProperty, new ItemsPanelTemplate(stackPanel));

				var itemText = new FrameworkElementFactory(typeof(TextBlock));
				itemText.SetValue(TextBlock.TextTrimmingProperty, System.Windows.TextTrimming.CharacterEllipsis);
				itemText.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
				itemText.SetValue(TextBlock.PaddingProperty, new Thickness(0, 2, 0, 2));
				// An empty path binds the text to the item itself, so an AliasedValue shows its
				// alias and a ViewItem its Variable.
				itemText.SetBinding(TextBlock.TextProperty, new Binding());

				editComboBox.SetValue(ItemsControl.ItemTemplateProperty, new DataTemplate()
				{
					VisualTree = itemText,
				});

				editComboBox.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
				editComboBox.SetValue(FrameworkElement.MarginProperty, new Thickness(-2, 0, 0, 0));
				// SelectedItem binds two-way by default, so a choice is written back through the
				// item's setter, such as SumType or Weight.
				editComboBox.SetBinding(Selector.SelectedItemProperty, new Binding(displayMember));
				this.SetVisibilityBinding(editComboBox, displayMember, true);
				this.VisualTree.AppendChild(editComboBox);
			}
		}
	}
}

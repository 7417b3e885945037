/*
 * Shows one editable row per importable attribute field of a feature class and lets the user set
 * import, search and filter flags for each field. Assigning FeatureClass builds a fresh row
 * collection and drops field types that cannot be imported. It then leaves AllowSearch on for one
 * chosen searchable field only, and after that hands the rows to the data grid. The context menu
 * handlers flip one flag across every row of that collection. Each row's own setters apply the
 * searchable check and copy the change to the other selected rows.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.BAAddBusinessListings
{
	/// <summary>
	/// Interaction logic for ABLCustomBusinessDatasetGrid.xaml
	/// </summary>
	public partial class ABLCustomBusinessDatasetGrid : UserControl
	{
		/// <summary>
		/// Field types that never get a grid row; the constructor fills this set before
		/// FeatureClass can be assigned.
		/// </summary>
		private HashSet<esriFieldType> illegalFieldTypes;
		private IFeatureClass featureClass;

		public ABLCustomBusinessDatasetGrid()
		{
			InitializeComponent();
			InitIllegalFieldTypes();
		}

		/// <summary>
		/// The collection the FeatureClass setter last gave to the grid; the page reads and
		/// restores row flags through it.
		/// </summary>
		public CustomDatasetGridRowCollection Rows
		{
			get
			{
				return (CustomDatasetGridRowCollection) CustomDataGrid.ItemsSource;
			}
		}

		public IFeatureClass FeatureClass
		{
			get
			{
				return this.featureClass;
			}
			// The value must not be null, since its Fields are read at once. Every assignment
			// replaces all rows, so earlier choices are lost unless they are restored afterwards.
			set
			{
				CustomDatasetGridRowGenerator generator = new CustomDatasetGridRowGenerator();
				featureClass = value;
				CustomDatasetGridRowCollection rows = new CustomDatasetGridRowCollection();

				for (int i = 0; i < featureClass.Fields.FieldCount; i++)
				{
					IField field = featureClass.Fields.get_Field(i);
					if (!this.illegalFieldTypes.Contains(field.Type))
					{
						CustomDatasetGridRow row = generator.GenRow(field);
						rows.Add(row);
					}
				}

				// Choose one searchable field to be the search name.
				// By default, it is the field named like the default company name field.
				// If no such field exists, the field named like the name field is chosen, then the first field that contains that name.
				// If no such field exists either, the last searchable field in the ordering of fields is chosen.
				CustomDatasetGridRow defaultRow = null;
				CustomDatasetGridRow nameRow = null;
				CustomDatasetGridRow firstNameRow = null;
				CustomDatasetGridRow firstSearchableRow = null;
				string iDS_CUSTOM_ABL_DEFAULT_COMPANY_NAME_FIELD = dalraRa.BAAddBusinessListings.res.localization.IDS_CUSTOM_ABL_DEFAULT_COMPANY_NAME_FIELD;
				string iDS_CUSTOM_ABL_NAME_FIELD = dalraRa.BAAddBusinessListings.res.localization.IDS_CUSTOM_ABL_NAME_FIELD;
				// Matching ignores case and looks only at searchable rows, and the else-if chain
				// puts each row in at most one bucket. For example, if the name-field text were
				// NAME and the fields were STORE_NAME then NAME, NAME fills nameRow and STORE_NAME
				// fills firstNameRow, and nameRow wins below.
				foreach (CustomDatasetGridRow row in rows)
				{
					if (row.Searchable)
					{
						firstSearchableRow = row;
						if (row.Name.ToLower() == iDS_CUSTOM_ABL_DEFAULT_COMPANY_NAME_FIELD.ToLower())
						{
							defaultRow = row;
						}
						else if (row.Name.ToLower() == iDS_CUSTOM_ABL_NAME_FIELD.ToLower())
						{
							nameRow = row;
						}
						else if (row.Name.ToLower().Contains(iDS_CUSTOM_ABL_NAME_FIELD.ToLower()) && firstNameRow == null)
						{
							firstNameRow = row;
						}
					}
				}
				// Turning AllowSearch off here does not spread to other rows, because new rows are
				// not selected. If no row is searchable, no branch runs and the flags stay as
				// GenRow set them.
				if (defaultRow != null)
				{
					foreach (CustomDatasetGridRow row in rows)
					{
						if (row != defaultRow)
						{
							row.AllowSearch = false;
						}
					}
				}
				else if (nameRow != null)
				{
					foreach (CustomDatasetGridRow row in rows)
					{
						if (row != nameRow)
						{
							row.AllowSearch = false;
						}
					}
				}
				else if (firstNameRow != null)
				{
					foreach (CustomDatasetGridRow row in rows)
					{
						if (row != firstNameRow)
						{
							row.AllowSearch = false;
						}
					}
				}
				else if (firstSearchableRow != null)
				{
					foreach (CustomDatasetGridRow row in rows)
					{
						if (row != firstSearchableRow)
						{
							row.AllowSearch = false;
						}
					}
				}

				CustomDataGrid.ItemsSource = rows;
			}
			
		}

		private void InitIllegalFieldTypes()
		{
			illegalFieldTypes = new HashSet<esriFieldType>();
			illegalFieldTypes.Add(esriFieldType.esriFieldTypeBlob);
			illegalFieldTypes.Add(esriFieldType.esriFieldTypeGeometry);
			illegalFieldTypes.Add(esriFieldType.esriFieldTypeOID);
			illegalFieldTypes.Add(esriFieldType.esriFieldTypeRaster);
			illegalFieldTypes.Add(esriFieldType.esriFieldTypeGUID);
			illegalFieldTypes.Add(esriFieldType.esriFieldTypeGlobalID);
			illegalFieldTypes.Add(esriFieldType.esriFieldTypeXML);
		}

		private void ContextMenu_Import_SelectAll_Click(object sender, RoutedEventArgs e)
		{
			foreach (CustomDatasetGridRow row in Rows)
			{
				row.Import = true;
			}
		}

		private void ContextMenu_Import_DeselectAll_Click(object sender, RoutedEventArgs e)
		{
			foreach (CustomDatasetGridRow row in Rows)
			{
				row.Import = false;
			}
		}

		private void ContextMenu_AllowSearch_SelectAll_Click(object sender, RoutedEventArgs e)
		{
			foreach (CustomDatasetGridRow row in Rows)
			{
				row.AllowSearch = true;
			}
		}

		private void ContextMenu_AllowSearch_DeselectAll_Click(object sender, RoutedEventArgs e)
		{
			foreach (CustomDatasetGridRow row in Rows)
			{
				row.AllowSearch = false;
			}
		}

		private void ContextMenu_AllowFilter_SelectAll_Click(object sender, RoutedEventArgs e)
		{
			foreach (CustomDatasetGridRow row in Rows)
			{
				row.AllowFilter = true;
			}
		}

		private void ContextMenu_AllowFilter_DeselectAll_Click(object sender, RoutedEventArgs e)
		{
			foreach (CustomDatasetGridRow row in Rows)
			{
				row.AllowFilter = false;
			}
		}
	}
}

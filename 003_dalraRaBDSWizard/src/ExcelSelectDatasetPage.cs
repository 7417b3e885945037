/*
 * Lets the user pick a spreadsheet file and one of its tables, and publishes the chosen dataset
 * helper, its name and the file path as wizard results. The path and dataset-name setters store
 * preset values that OnLoad uses to fill the page without the browse dialog. UpdateCombobox fills
 * the combo from the file's directory; each entry keeps its index into m_datasetNames, which
 * SelectedDataset and SelectedDatasetName use to look up the dataset.
 */
using System;
using System.Windows.Forms;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using System.Runtime.InteropServices;
using dalraRa.Common;
using BAInterfaces;
using System.IO;

namespace dalraRa.BDSWizard
{
	[Guid("A1794257-D321-4273-98C4-5554AE94DA83")]
	[ComVisible(true)]
	public partial class ExcelSelectDatasetPage : dalraRa.CommonPages.BaseStaticImagePage
	{
		/// <summary>
		/// All table datasets that the workspace helper lists for the file's directory; combo
		/// entries hold indexes into it.
		/// </summary>
		private IArray m_datasetNames;


		private string m_datasetToSelect = "";
		private string m_excelFilePathToSelect = "";

		#region constructors & destructors
		public ExcelSelectDatasetPage()
		{
			Utilities.InitUICulture();
			this.InitializeComponent();
		}

		#endregion constructors & destructors


		#region Overriden methods
		public override Boolean OnLoad() 
		{
			bool b = base.OnLoad();

			bool loadedViaXML = false;
			// Restores a preset only when both the dataset name and the file path were supplied
			// and the file exists.
			if (m_datasetToSelect != "" && !string.IsNullOrEmpty(m_excelFilePathToSelect)) {
				// check if the excel file exists to proceed with loading the functionalities
				FileInfo fInfo = new FileInfo(m_excelFilePathToSelect);
				if (fInfo.Exists) {
					this.excelFileTextBox.Text = m_excelFilePathToSelect;
					UpdateCombobox(m_excelFilePathToSelect);
					if (this.selectDatasetCombo.Items.Count > 0) {
						try {
							// If the preset name is not in the list, the exception is swallowed
							// and the first table set by UpdateCombobox remains selected.
							this.selectDatasetCombo.Text = m_datasetToSelect; ;
						} catch {}
						loadedViaXML = true;
					}
				}
			}

			// Without a restored preset, Next stays disabled until a file is browsed and loaded
			// successfully.
			if (!loadedViaXML) {
				this.errorProvider1.SetError(this.browseButton, Common.RMW.GetStr("IDS_ERR_SELECT_EXCEL_DS", this));
				this.Wizard.EnableNext(false);
			}
			return b;
		}

		#endregion Overriden methods
		#region public methods
		#region Result Properties
		[ResultProperty]
		public IPlugInDatasetHelper SelectedDataset
		{
			get
			{
				int pos = ((dalraRa.Common.ListItem)selectDatasetCombo.SelectedItem).Value;
				return m_datasetNames.get_Element(pos) as IPlugInDatasetHelper;
			}
		}

		[WizardParamProperty]
		[ResultProperty]
		public string SelectedDatasetName
		{
			set
			{
				m_datasetToSelect = value;
			}

			get
			{
				// first get item position
				int pos = -1;
				try
				{
					pos = ((dalraRa.Common.ListItem)selectDatasetCombo.SelectedItem).Value;
				}
				catch
				{
				}


				// No selection, or a selected item that is not a ListItem, returns "".
				if (pos < 0) {
					return "";
				}

				// now check for worksheet or named range
				IExcelDatasetHelper excelDataSetHelper = null;
				try
				{
					excelDataSetHelper = m_datasetNames.get_Element(pos) as IExcelDatasetHelper;
				}
				catch
				{ 
				}

				if (excelDataSetHelper == null)
				{
					return "";
				}

				// For a worksheet, a name such as "Sheet1$" is returned as "Sheet1"; named ranges
				// are returned unchanged.
				if (excelDataSetHelper.ExcelDatasetType == ExcelType.worksheet)
				{
					// remove the trailing $ in the worksheet name
					string ret = excelDataSetHelper.Name;
					if (ret.EndsWith("$"))
					{
						ret = ret.Substring(0, ret.Length - 1);
					}
					return ret;
				}
				else
				{
					return excelDataSetHelper.Name;
				}
			}
		}

		[WizardParamProperty]
		[ResultProperty]
		public string WorkspacePath
		{
			get
			{
				return this.excelFileTextBox.Text;
			}
            set
            {
                m_excelFilePathToSelect = value;
            }
		}
		#endregion Result Properties
		#endregion
		#region event handlers
		private void browseButton_Click(object sender, EventArgs e)
		{
			OpenFileDialog sqlfileBrowser = new OpenFileDialog();
			sqlfileBrowser.Filter = "Excel files (*.xls)|*.xls";
			sqlfileBrowser.FilterIndex = 1;
			sqlfileBrowser.RestoreDirectory = true;
			if (sqlfileBrowser.ShowDialog() == DialogResult.OK)
			{
				excelFileTextBox.Text = sqlfileBrowser.FileName;
                UpdateCombobox(sqlfileBrowser.FileName);

			}
		}
		#endregion event handlers
		#region private methods
        private void UpdateCombobox(string excelFile)
        {
            try
            {
                selectDatasetCombo.Items.Clear();

                Type factoryType = Type.GetTypeFromProgID("ExcelPDS.ExcelWorkspaceHelper");
				IPlugInWorkspaceHelper pluginHelper = Activator.CreateInstance(factoryType) as IPlugInWorkspaceHelper;

				IExcelWorkspaceHelper excelHelper = pluginHelper as IExcelWorkspaceHelper;


                // The helper is pointed at the folder, so it lists tables from every file there;
                // the file name plus "_" is used to filter them below.
                excelHelper.WorkspacePath = System.IO.Path.GetDirectoryName(excelFile);
				string fileName = System.IO.Path.GetFileName(excelFile) + "_";
				
				m_datasetNames = pluginHelper.get_DatasetNames(esriDatasetType.esriDTTable);
				for (int i = 0; i < m_datasetNames.Count; i++)
				{
					IPlugInDatasetHelper item = m_datasetNames.get_Element(i) as IPlugInDatasetHelper;
					string displayName = item.get_DatasetName(item.HelperContext.Connection, true);
					// Keeps only this file's tables and strips the prefix, so for "sales.xls" a
					// name such as "sales.xls_Sheet1$" is shown as "Sheet1$".
					if (displayName.StartsWith(fileName))
					{
						displayName = displayName.Substring(fileName.Length, displayName.Length - fileName.Length);
						selectDatasetCombo.Items.Add(new Common.ListItem(displayName, i));
					}
				}
				selectDatasetCombo.DisplayMember = "name";
				selectDatasetCombo.ValueMember = "value";
				// Next is enabled when the helper returned any tables for the folder.
				if (m_datasetNames.Count > 0)
				{
					selectDatasetCombo.SelectedIndex = 0;
					errorProvider1.SetError(browseButton, "");
					Wizard.EnableNext(true);
				}
				else
				{
					errorProvider1.SetError(browseButton, Common.RMW.GetStr("IDS_ERR_EXCEL_NOT_CONTAINS_TABLES_FOR_ARCGIS", this));
					Wizard.EnableNext(false);
				}
			}
            catch(Exception)
			{
				// Any failure while creating the helper or reading the tables disables Next and
				// marks the browse button with a read error.
				Wizard.EnableNext(false);
				errorProvider1.SetError(browseButton, Common.RMW.GetStr("IDS_ERR_READ_EXCEL_FILE", this));
			}
		}
		#endregion private methods
	}
}

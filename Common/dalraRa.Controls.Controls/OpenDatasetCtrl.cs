using System;
using System.IO;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;

namespace dalraRa.Controls.Controls
{
	/// <summary>
	/// Picks a dataset on disk: a path box and a Browse button. The chosen path is opened at once;
	/// SelectedDataset is then a feature layer over the feature class (DatasetType Feature or MultiLayer) or a
	/// map table over the table (a shapefile's .dbf, a dBASE file, a .csv/.txt text file, a table
	/// of a .gdb/.mdb geodatabase), and null when the path can't be opened.
	/// </summary>
	public class OpenDatasetCtrl : UserControl
	{
		public delegate void SelectedDatasetChanged(object sender, EventArgs e);

		public event SelectedDatasetChanged OnSelectedDatasetChanged;

		private readonly TextBox pathText;
		private readonly Button browseButton;
		private IDataset m_dataset;
		private DatasetTypes m_datasetType = DatasetTypes.Table;
		private bool m_settingPath;

		public OpenDatasetCtrl()
		{
			pathText = new TextBox { Left = 0, Top = 2, Width = 220, Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top };
			browseButton = new Button { Text = "Browse...", Top = 0, Width = 75, Anchor = AnchorStyles.Right | AnchorStyles.Top };
			browseButton.Left = 226;
			Width = 301;
			Height = 26;
			Controls.Add(pathText);
			Controls.Add(browseButton);
			pathText.Leave += (s, e) => OpenPath(pathText.Text);
			pathText.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) OpenPath(pathText.Text); };
			browseButton.Click += (s, e) => Browse();
		}

		/// <summary>What kind of dataset to open: feature classes (Feature, MultiLayer) or tables.</summary>
		public DatasetTypes DatasetType
		{
			get { return m_datasetType; }
			set { m_datasetType = value; }
		}

		/// <summary>Title of the browse dialog.</summary>
		public string BrowseDialogText { get; set; }

		public IDataset SelectedDataset
		{
			get { return m_dataset; }
			set
			{
				m_dataset = value;
				if (value != null && !m_settingPath)
				{
					string path = DatasetPath(value);
					if (path != null)
						pathText.Text = path;
				}
			}
		}

		public string SelectedDatasetPath
		{
			get { return pathText.Text; }
			set { pathText.Text = value ?? ""; }
		}

		private bool WantsFeatures
		{
			get { return (m_datasetType & (DatasetTypes.Feature | DatasetTypes.MultiLayer)) != 0 && (m_datasetType & DatasetTypes.Table) == 0; }
		}

		private void Browse()
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Title = string.IsNullOrEmpty(BrowseDialogText) ? "Open" : BrowseDialogText;
				dialog.Filter = WantsFeatures
					? "Shapefiles (*.shp)|*.shp|All files (*.*)|*.*"
					: "Tables (*.dbf;*.csv;*.txt)|*.dbf;*.csv;*.txt|All files (*.*)|*.*";
				if (dialog.ShowDialog(this) == DialogResult.OK)
					OpenPath(dialog.FileName);
			}
		}

		/// <summary>Opens the path and reports the change (a path that can't be opened selects nothing).</summary>
		public void OpenPath(string path)
		{
			IDataset dataset = null;
			try
			{
				dataset = Open(path, WantsFeatures);
			}
			catch (Exception e)
			{
				Logger.Trace("Can't open " + path + ": " + e.Message);
			}
			m_settingPath = true;
			try
			{
				pathText.Text = path ?? "";
				SelectedDataset = dataset;
			}
			finally
			{
				m_settingPath = false;
			}
			if (OnSelectedDatasetChanged != null)
				OnSelectedDatasetChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// The dataset at the path as a feature layer (features) or a map table; null when there is
		/// none.
		/// </summary>
		public static IDataset Open(string path, bool features)
		{
			IWorkspaceFactory factory;
			string workspacePath, name;
			if (string.IsNullOrEmpty(path) || !WorkspaceFactories.SplitDatasetPath(path, out factory, out workspacePath, out name))
				return null;
			IFeatureWorkspace workspace = factory.OpenFromFile(workspacePath, 0) as IFeatureWorkspace;
			if (workspace == null)
				return null;
			if (features)
			{
				IFeatureClass featureClass = workspace.OpenFeatureClass(name);
				if (featureClass == null)
					return null;
				IFeatureLayer layer = new FeatureLayerClass();
				layer.FeatureClass = featureClass;
				return (IDataset)layer;
			}
			ITable table = workspace.OpenTable(name);
			if (table == null)
				return null;
			IStandaloneTable standaloneTable = new StandaloneTableClass();
			standaloneTable.Table = table;
			return (IDataset)standaloneTable;
		}

		private static string DatasetPath(IDataset dataset)
		{
			try
			{
				IDataset data = dataset;
				if (dataset is IStandaloneTable && ((IStandaloneTable)dataset).Table is IDataset)
					data = (IDataset)((IStandaloneTable)dataset).Table;
				else if (dataset is IFeatureLayer && ((IFeatureLayer)dataset).FeatureClass is IDataset)
					data = (IDataset)((IFeatureLayer)dataset).FeatureClass;
				return data.Workspace == null ? data.Name : Path.Combine(data.Workspace.PathName, data.Name);
			}
			catch
			{
				return null;
			}
		}
	}
}

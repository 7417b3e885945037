/*
 * WPF view for the geography levels of a hierarchy model that keeps its own observable list of
 * free file paths for the combo box. Init binds the model and fills the list from
 * FreeBDSFilePaths, and the list is refilled whenever the model raises FreeBDSFilePathsChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace dalraRa.BDSWizard.BDSHierarchy
{
	/// <summary>
	/// Interaction logic for GeographyLevelInfosView.xaml
	/// </summary>
	public partial class GeographyLevelInfosView : UserControl
	{
		ObservableCollection<string> _freePaths = new ObservableCollection<string>();
		public GeographyLevelInfosView()
		{
			InitializeComponent();
			m_comboboxPossibleLevels.ItemsSource = FreePaths;
		}

		HierarchyInfoViewModel _model;
		public void Init(HierarchyInfoViewModel model)
		{
			_model = model;
			this.DataContext = _model;
			FreePaths.Clear();
			foreach (string s in _model.FreeBDSFilePaths())
				FreePaths.Add(s);
			_model.FreeBDSFilePathsChanged += new EventHandler(_model_FreeBDSFilePathsChanged);
			// Picks the first free path only when the model has no selection yet and at least one
			// path exists.
			if (string.IsNullOrEmpty(_model.SelectedBDS) && FreePaths.Count > 0)
				_model.SelectedBDS = FreePaths[0];
		}

		public ObservableCollection<string> FreePaths { get { return _freePaths; } }
		private void _model_FreeBDSFilePathsChanged(object sender, EventArgs e)
		{
			FreePaths.Clear();
			foreach(string s in _model.FreeBDSFilePaths())
				FreePaths.Add(s);
			// After a refill the combo box selects the first path, or null when the list is empty.
			m_comboboxPossibleLevels.SelectedItem = FreePaths.FirstOrDefault();
		}

		private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ListView listView = sender as ListView;
			if (listView.SelectedItem != null)
			{
				listView.ScrollIntoView(listView.SelectedItem);
				// ContainerFromItem returns null when no container exists for the item yet, so
				// focus moves only when one does.
				ListViewItem container = listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem) as ListViewItem;
				if (container != null)
					container.Focus();
			}
		}

	}
}

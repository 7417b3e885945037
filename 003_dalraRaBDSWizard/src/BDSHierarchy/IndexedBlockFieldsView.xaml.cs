using System.Windows;
using System.Windows.Controls;

namespace dalraRa.BDSWizard.BDSHierarchy
{
	/// <summary>
	/// Interaction logic for IndexedBlockFieldsView.xaml
	/// </summary>
	public partial class IndexedBlockFieldsView : UserControl
	{
		/// <summary>
		/// Its content binds to the DataContext that the hosting page sets.
		/// </summary>
		public IndexedBlockFieldsView()
		{
			this.InitializeComponent();
		}
	}
}

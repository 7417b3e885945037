using System.Windows;
using System.Windows.Controls;

namespace dalraRa.BDSWizard.BDSHierarchy
{
	/// <summary>
	/// Interaction logic for IndexedLevelsView.xaml
	/// </summary>
	public partial class IndexedLevelsView : UserControl
	{
		/// <summary>
		/// Its content binds to the hierarchy model that the hosting page sets as DataContext.
		/// </summary>
		public IndexedLevelsView()
		{
			this.InitializeComponent();
		}
	}
}

using System.Windows.Controls;
using System.Windows.Data;

namespace dalraRa.BDSWizard.BDSHierarchy
{
    /// <summary>
    /// The base types of the hierarchy (its DataContext, a HierarchyInfoViewModel) as a list; the chosen
    /// one is announced through SelectedItemChanged, and the page shows it in its property grid.
    /// </summary>
    public class BaseTypesView : UserControl
    {
        private readonly ListBox m_list = new ListBox();

        public event SelectedItemEventHandler SelectedItemChanged;

        public BaseTypesView()
        {
            m_list.DisplayMemberPath = "Name";
            m_list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("BaseTypes"));
            m_list.SelectionChanged += (sender, e) =>
            {
                if (SelectedItemChanged != null)
                    SelectedItemChanged(this, new SelectedItemEventArgs { NewItem = m_list.SelectedItem });
            };
            Content = m_list;
        }
    }
}

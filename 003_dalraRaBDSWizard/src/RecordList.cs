using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace dalraRa.BDSWizard
{
    /// <summary>
    /// The variables a BDS can summarize (FieldRecords), grouped by their Category, in a list (WPF). An item
    /// shows when both the text filter (Filter, from the fields filter box) and ExternalFilter (the page's
    /// own rule) pass it; ResetItemsVisibility applies them again. Double-clicking an item or a category
    /// header raises ItemDoubleClick or CategoryDoubleClick.
    /// </summary>
    public class RecordList : UserControl
    {
        private readonly ListBox m_list = new ListBox();
        private IEnumerable m_itemsSource;

        public event RoutedEventHandler ItemDoubleClick;
        public event RoutedEventHandler CategoryDoubleClick;
        public event EventHandler SelectionChanged;

        public RecordList()
        {
            m_list.SelectionMode = SelectionMode.Extended;
            m_list.DisplayMemberPath = "Alias";
            GroupStyle group = new GroupStyle();
            FrameworkElementFactory header = new FrameworkElementFactory(typeof(TextBlock));
            header.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            header.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
            header.AddHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler((s, e) =>
            {
                if (e.ClickCount == 2 && CategoryDoubleClick != null)
                    CategoryDoubleClick(s, e);
            }));
            group.HeaderTemplate = new DataTemplate { VisualTree = header };
            m_list.GroupStyle.Add(group);
            m_list.MouseDoubleClick += (s, e) =>
            {
                if (m_list.SelectedItem != null && ItemDoubleClick != null)
                    ItemDoubleClick(s, e);
            };
            m_list.SelectionChanged += (s, e) =>
            {
                if (SelectionChanged != null)
                    SelectionChanged(this, EventArgs.Empty);
            };
            Content = m_list;
        }

        /// <summary>The text filter of the fields filter box.</summary>
        public Predicate<object> Filter { get; set; }

        /// <summary>The page's rule for records that may be listed.</summary>
        public Func<FieldRecord, bool> ExternalFilter { get; set; }

        public IEnumerable ItemsSource
        {
            get { return m_itemsSource; }
            set
            {
                m_itemsSource = value;
                ICollectionView view = value == null ? null : new ListCollectionView(value.Cast<object>().ToList());
                if (view != null)
                {
                    view.GroupDescriptions.Add(new PropertyGroupDescription("Category"));
                    view.Filter = Passes;
                }
                m_list.ItemsSource = view;
            }
        }

        public IList SelectedItems
        {
            get { return m_list.SelectedItems; }
        }

        /// <summary>Selects the given records (none for null).</summary>
        public void SelectItems(IEnumerable items)
        {
            m_list.SelectedItems.Clear();
            if (items == null)
                return;
            foreach (object item in items)
                m_list.SelectedItems.Add(item);
        }

        /// <summary>Lists the records again with the filters as they are now (and the source's new records).</summary>
        public void ResetItemsVisibility()
        {
            ItemsSource = m_itemsSource;
        }

        private bool Passes(object item)
        {
            if (Filter != null && !Filter(item))
                return false;
            FieldRecord record = item as FieldRecord;
            return record == null || ExternalFilter == null || ExternalFilter(record);
        }
    }
}

/*
 * Builds in code a WPF DataGrid whose rows come from GridRows on the inherited DataContext. It
 * adds an Include check box column, a read-only variable column and an editable alias column.
 * Three drop-down columns take their choice lists from the same DataContext through the enclosing
 * UserControl.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace dalraRa.BDSWizard
{
    /// <summary>
    /// The variables of a statistical data collection as a grid (WPF), bound to its DataContext (the
    /// VariablesAdvancedPropertiesPage): GridRows, one per variable, with Include, name, alias, summary
    /// type (SummaryTypes), base type (BaseTypes) and weight variable (WeightVariables). Checking or
    /// unchecking Include raises OnChecked.
    /// </summary>
    public class VariablesAdvancedPropertiesGrid : UserControl
    {
        private readonly DataGrid m_grid = new DataGrid();

        public event RoutedEventHandler OnChecked;

        public VariablesAdvancedPropertiesGrid()
        {
            m_grid.AutoGenerateColumns = false;
            m_grid.CanUserAddRows = false;
            m_grid.CanUserDeleteRows = false;
            // The binding has no explicit source, so it resolves against the DataContext.
            // Replacing the DataContext rebinds the rows.
            m_grid.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("GridRows"));

            FrameworkElementFactory check = new FrameworkElementFactory(typeof(CheckBox));
            // With the PropertyChanged trigger, Include is written to the row on each click rather
            // than when the cell is left.
            check.SetBinding(CheckBox.IsCheckedProperty, new Binding("Include") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            // The handlers are attached to the check box in every cell. Both events go to one
            // method, and the sender is that cell's check box, whose DataContext is the row.
            check.AddHandler(CheckBox.CheckedEvent, new RoutedEventHandler(RaiseChecked));
            check.AddHandler(CheckBox.UncheckedEvent, new RoutedEventHandler(RaiseChecked));
            m_grid.Columns.Add(new DataGridTemplateColumn { Header = "Include", CellTemplate = new DataTemplate { VisualTree = check } });
            m_grid.Columns.Add(new DataGridTextColumn { Header = "Variable", Binding = new Binding("VariableName"), IsReadOnly = true });
            m_grid.Columns.Add(new DataGridTextColumn { Header = "Alias", Binding = new Binding("Alias") });
            m_grid.Columns.Add(Choice("Summary type", "SummaryType", "DataContext.SummaryTypes"));
            m_grid.Columns.Add(Choice("Base type", "BaseType", "DataContext.BaseTypes"));
            m_grid.Columns.Add(Choice("Weight variable", "WeightVariable", "DataContext.WeightVariables"));
            Content = m_grid;
        }

        private DataGridComboBoxColumn Choice(string header, string property, string choices)
        {
            // The list comes from the combo styles because DataGrid columns are not in the visual
            // tree and cannot bind to the DataContext themselves.
            DataGridComboBoxColumn column = new DataGridComboBoxColumn { Header = header, SelectedItemBinding = new Binding(property) };
            Style style = new Style(typeof(ComboBox));
            // FindAncestor finds the nearest UserControl above the combo, which is this control,
            // so the path reads the list from the page set as its DataContext.
            style.Setters.Add(new Setter(ItemsControl.ItemsSourceProperty,
                new Binding(choices) { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(UserControl), 1) }));
            // The same style is used for display and for editing, so the choice list is there in
            // both states.
            column.ElementStyle = style;
            column.EditingElementStyle = style;
            return column;
        }

        private void RaiseChecked(object sender, RoutedEventArgs e)
        {
            if (OnChecked != null)
                OnChecked(sender, e);
        }
    }
}

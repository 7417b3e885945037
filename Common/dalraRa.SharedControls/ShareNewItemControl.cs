/*
 * Builds the sharing form in code as one vertical stack whose controls bind by property path to
 * the DataContext, so the control keeps no state of its own. Labels, name box, organization box
 * and busy message go through Bound; the groups get one check box each from an item template.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace dalraRa.SharedControls
{
    /// <summary>
    /// Edits a ShareNewItemVM (its DataContext): the new item's name, sharing with the organization
    /// and with each group, and the busy message while the portal is asked (WPF).
    /// </summary>
    public class ShareNewItemControl : UserControl
    {
        public ShareNewItemControl()
        {
            StackPanel panel = new StackPanel { Margin = new Thickness(4) };

            panel.Children.Add(Bound(new TextBlock(), TextBlock.TextProperty, "NewItemNameLabel"));
            // Only the name box validates, so the ItemName error that the view model reports
            // through GetErrors shows on it.
            panel.Children.Add(Bound(new TextBox(), TextBox.TextProperty, "ItemName", true));
            panel.Children.Add(Bound(new TextBlock { Margin = new Thickness(0, 8, 0, 0) }, TextBlock.TextProperty, "SharingOptionsLabel"));
            panel.Children.Add(Bound(new CheckBox { Content = "Organization" }, CheckBox.IsCheckedProperty, "ShareWithOrganization"));

            ItemsControl groups = new ItemsControl();
            groups.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Groups"));
            FrameworkElementFactory check = new FrameworkElementFactory(typeof(CheckBox));
            check.SetBinding(ContentControl.ContentProperty, new Binding("Name"));
            // Each template instance's DataContext is one group, so Name and IsShared resolve
            // against that group and a tick writes IsShared back.
            check.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsShared") { Mode = BindingMode.TwoWay });
            groups.ItemTemplate = new DataTemplate { VisualTree = check };
            panel.Children.Add(groups);

            panel.Children.Add(Bound(new TextBlock(), TextBlock.TextProperty, "BusyMessage"));
            Content = panel;
        }

        private static FrameworkElement Bound(FrameworkElement element, DependencyProperty property, string path, bool validates = false)
        {
            // PropertyChanged pushes each keystroke to the source at once, so a taken name is
            // flagged while typing.
            element.SetBinding(property, new Binding(path)
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                ValidatesOnNotifyDataErrors = validates
            });
            return element;
        }
    }
}

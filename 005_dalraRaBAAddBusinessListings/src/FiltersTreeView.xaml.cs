/*
 * Turns mouse and check-box activity in a WPF tree of search-result filters into two events.
 * ItemPicked fires when an item's text is clicked, and ItemChanged fires when a check box or a
 * numeric range control changes. Each event carries the IFilterItemView bound as the source
 * element's DataContext, and events from other elements are dropped. FilterView groups item views
 * under a header and field name. StringFilterItemView wraps one string filter with a label and a
 * checked state that raise change notifications for binding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

using dalraRa.Common;
using dalraRa.Controls;
using dalraRa.Repository;

using BusinessListings.BusListLib.FullTextFiltering;
using LongPoint = ESRI.ArcGIS.Geometry.WKSPoint;
//using FullTextFieldName = BL.TextIndex.BuildingCommonTypes.FullTextIndexer.FieldNames;
using BAInterfaces;
using BAGpFunctions;


namespace dalraRa.BAAddBusinessListings
{
    public partial class FiltersTreeView : TreeView
    {
        public FiltersTreeView()
        {
            InitializeComponent();

        }

        private void itemTextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the click handled stops it bubbling up to OnMouseDown or selection handling
            // in the tree.
            RaiseItemEvent(ItemPicked, sender);
            e.Handled = true;
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            RaiseItemEvent(ItemChanged, sender);
        }

        /// <summary>
        /// Does nothing when no handler is attached or the sender's DataContext is not an
        /// IFilterItemView. The delegate is passed in as a value, so the list of handlers is fixed
        /// when the call is made.
        /// </summary>
        private void RaiseItemEvent(EventHandler<FilterItemEventArgs> handler, object sender)
        {
            if (handler == null)
                return;

            var element = (FrameworkElement)sender;
            var item = element.DataContext as IFilterItemView;
            if (item == null)
                return;

            handler(this, new FilterItemEventArgs(item));
        }

        internal event EventHandler<FilterItemEventArgs> ItemPicked;

        internal event EventHandler<FilterItemEventArgs> ItemChanged;

        private void NumericFilterControl_ValueChangingCompleted(object sender, EventArgs e)
        {
            var control = (NumericFilterControl)sender;

            // Pushes the lower and upper bounds to their bound sources first, so ItemChanged
            // handlers read the new range and not the old one.
            var exp = control.GetBindingExpression(NumericFilterControl.LowerValueProperty);
            if (exp != null)
                exp.UpdateSource();
            exp = control.GetBindingExpression(NumericFilterControl.UpperValueProperty);
            if (exp != null)
                exp.UpdateSource();

            RaiseItemEvent(ItemChanged, sender);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // Takes keyboard focus and marks the event handled before the base TreeView handles
            // it.
            Focus();
            e.Handled = true;

            base.OnMouseDown(e);
        }
    }

    class FilterItemEventArgs : EventArgs
    {
        public FilterItemEventArgs(IFilterItemView item)
        {
            Item = item;
        }

        public IFilterItemView Item
        {
            get;
            private set;
        }
    }

    class FilterView
    {
        public FilterView()
        {
            Items = new List<IFilterItemView>();
        }

        public string Header
        {
            get;
            set;
        }

        public IList<IFilterItemView> Items
        {
            get;
            private set;
        }

        public string FieldName
        {
            get;
            set;
        }
    }

    class StringFilterItemView : IFilterItemView, INotifyPropertyChanged
    {
        public StringFilterItemView(IStringFilter filter)
        {
            Filter = filter;
        }

        public string Label
        {
            get { return label; }
            set { label = value; NotifyPropertyChanged("Label"); }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            // Setting the same value again is ignored, so no notification fires and bound controls
            // do not update in a loop.
            set { 
                if (isChecked == value) return;
                isChecked = value; 
                NotifyPropertyChanged("IsChecked"); 
            }
        }
        
        public IStringFilter Filter
        {
            get;
            private set;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        private string label;
        /// <summary>
        /// New items start checked, so a new filter list includes every value until the user
        /// unchecks some.
        /// </summary>
        private bool isChecked = true;

        /// <summary>
        /// Exposes the same string filter through the general ISearchResultFilter type that
        /// IFilterItemView requires.
        /// </summary>
        ISearchResultFilter IFilterItemView.Filter
        {
            get { return Filter; }
        }
    }
}

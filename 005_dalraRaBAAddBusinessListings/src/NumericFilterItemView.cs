/*
 * View adapter that exposes a numeric filter's range and histogram for binding, and decides
 * whether a refine action should be visible. Setting Lower or Upper writes through to the filter
 * and then recomputes RefineVisibility. Only RefineVisibility raises PropertyChanged, and only
 * when its value actually changes.
 */
using System;
using System.Linq;
using System.Windows;
using System.ComponentModel;

namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// View adapter for NumericFilter.
    /// Keeps information about whether filter is required to be applied
    /// It may differe to that of Filter.Enabled: filter might be enabled (have a histogram),
    /// but we do not refine results if selection range equals full span of data.
    /// It also presents data in an easily bindable manner
    /// </summary>
    class NumericFilterItemView : IFilterItemView, INotifyPropertyChanged
    {
        public NumericFilterItemView(INumericFilter filter)
        {
            Filter = filter;
        }

        #region Fields

        /// <summary>
        /// Starts collapsed, so refining stays hidden until a bound changes.
        /// </summary>
        Visibility refineVisibility = Visibility.Collapsed;
        #endregion

        #region Properties

        public INumericFilter Filter
        {
            get;
            private set;
        }

        public int[] Histogram
        {
            get
            {
                return Filter.Histogam;
            }
        }

        public double Min
        {
            get
            {
                return Filter.Min;
            }
        }

        public double Lower
        {
            get
            {
                return Filter.Lower;
            }
            set
            {
                Filter.Lower = value;
                UpdateRefineVisibility();
            }
        }

        public double Upper
        {
            get
            {
                return Filter.Upper;
            }
            set
            {
                Filter.Upper = value;
                UpdateRefineVisibility();
            }
        }

        public double Max
        {
            get
            {
                return Filter.Max;
            }
        }

        #endregion

        #region IFilterItemView Members

        public Visibility RefineVisibility
        {
            get
            {
                return refineVisibility;
            }
            set
            {
                // Leaving early on an equal value keeps bindings from refreshing when nothing
                // changed.
                if (refineVisibility == value) return;
                refineVisibility = value;
                NotifyPropertyChanged("RefineVisibility");
            }
        }

        public bool Enabled
        {
            // Enabled needs a non-null histogram with at least one bin.
            get { return Histogram != null && Histogram.Any(); }
        }

        #endregion

        private void UpdateRefineVisibility()
        {
            // Any narrowing shows the refine action: with Min 0 and Max 100, Lower 10 makes it
            // Visible, while Lower 0 and Upper 100 collapse it again.
            if (Lower > Min || Upper < Max)
            {
                RefineVisibility = Visibility.Visible;
            }
            else
            {
                RefineVisibility = Visibility.Collapsed;
            }
        }


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;



        private void NotifyPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The interface view returns the same filter object, typed as the general search-result
        /// filter.
        /// </summary>
        ISearchResultFilter IFilterItemView.Filter
        {
            get { return this.Filter; }
        }

        #endregion
    }
}

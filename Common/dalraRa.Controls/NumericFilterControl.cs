using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;

namespace dalraRa.Controls
{
    /// <summary>
    /// Chooses a range (LowerValue .. UpperValue) within Minimum .. Maximum with two sliders over
    /// a histogram of the values (Histogram: counts of equal-width groups). ValueChangingCompleted
    /// is raised when the user lets go of a slider.
    /// </summary>
    public class NumericFilterControl : UserControl
    {
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(double), typeof(NumericFilterControl), new PropertyMetadata(0.0, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(double), typeof(NumericFilterControl), new PropertyMetadata(100.0, OnRangeChanged));

        public static readonly DependencyProperty LowerValueProperty = DependencyProperty.Register(
            "LowerValue", typeof(double), typeof(NumericFilterControl),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty UpperValueProperty = DependencyProperty.Register(
            "UpperValue", typeof(double), typeof(NumericFilterControl),
            new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        /// <summary>Raised when the user has finished moving a slider.</summary>
        public event EventHandler ValueChangingCompleted;

        private readonly Slider m_lower;
        private readonly Slider m_upper;
        private readonly Canvas m_histogramCanvas;
        private IList<int> m_histogram;
        private bool m_updating;

        public NumericFilterControl()
        {
            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            m_histogramCanvas = new Canvas { MinHeight = 30 };
            m_histogramCanvas.SizeChanged += delegate { DrawHistogram(); };
            m_lower = new Slider();
            m_upper = new Slider();
            Grid.SetRow(m_histogramCanvas, 0);
            Grid.SetRow(m_lower, 1);
            Grid.SetRow(m_upper, 2);
            grid.Children.Add(m_histogramCanvas);
            grid.Children.Add(m_lower);
            grid.Children.Add(m_upper);

            m_lower.ValueChanged += delegate
            {
                if (m_updating)
                    return;
                LowerValue = Math.Min(m_lower.Value, UpperValue);
            };
            m_upper.ValueChanged += delegate
            {
                if (m_updating)
                    return;
                UpperValue = Math.Max(m_upper.Value, LowerValue);
            };
            m_lower.AddHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler(OnDragCompleted));
            m_upper.AddHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler(OnDragCompleted));

            Content = grid;
            SyncSliders();
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double LowerValue
        {
            get { return (double)GetValue(LowerValueProperty); }
            set { SetValue(LowerValueProperty, value); }
        }

        public double UpperValue
        {
            get { return (double)GetValue(UpperValueProperty); }
            set { SetValue(UpperValueProperty, value); }
        }

        /// <summary>Counts of the values in equal-width groups from Minimum to Maximum.</summary>
        public IList<int> Histogram
        {
            get { return m_histogram; }
            set
            {
                m_histogram = value;
                DrawHistogram();
            }
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NumericFilterControl)d).SyncSliders();
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NumericFilterControl)d).SyncSliders();
        }

        private void SyncSliders()
        {
            if (m_lower == null)
                return;
            m_updating = true;
            try
            {
                foreach (Slider slider in new Slider[] { m_lower, m_upper })
                {
                    slider.Minimum = Minimum;
                    slider.Maximum = Math.Max(Minimum, Maximum);
                }
                m_lower.Value = LowerValue;
                m_upper.Value = UpperValue;
            }
            finally
            {
                m_updating = false;
            }
        }

        private void OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            EventHandler handler = ValueChangingCompleted;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private void DrawHistogram()
        {
            if (m_histogramCanvas == null)
                return;
            m_histogramCanvas.Children.Clear();
            if (m_histogram == null || m_histogram.Count == 0)
                return;
            int max = 0;
            foreach (int count in m_histogram)
                max = Math.Max(max, count);
            if (max == 0)
                return;
            double width = m_histogramCanvas.ActualWidth / m_histogram.Count;
            double height = m_histogramCanvas.ActualHeight;
            for (int i = 0; i < m_histogram.Count; i++)
            {
                double barHeight = height * m_histogram[i] / max;
                Rectangle bar = new Rectangle { Width = Math.Max(1, width - 1), Height = barHeight, Fill = Brushes.SteelBlue };
                Canvas.SetLeft(bar, i * width);
                Canvas.SetTop(bar, height - barHeight);
                m_histogramCanvas.Children.Add(bar);
            }
        }
    }
}

using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace dalraRa.Controls
{
    /// <summary>
    /// A light WPF element that shows one child (its content in XAML) filling its area.
    /// </summary>
    [ContentProperty("Child")]
    public class SingleChildElement : FrameworkElement
    {
        private UIElement m_child;

        public UIElement Child
        {
            get { return m_child; }
            set
            {
                // Setting the same child again does nothing, so it is not detached and reattached.
                if (m_child == value)
                    return;
                if (m_child != null)
                {
                    // The old child leaves both trees before the new one joins; a WPF visual can
                    // have only one parent, so it must be released before it is used elsewhere.
                    RemoveVisualChild(m_child);
                    RemoveLogicalChild(m_child);
                }
                m_child = value;
                if (m_child != null)
                {
                    AddLogicalChild(m_child);
                    AddVisualChild(m_child);
                }
                InvalidateMeasure();
            }
        }

        protected override int VisualChildrenCount
        {
            // This must agree with GetVisualChild: index 0 is valid only while a child is set.
            get { return m_child == null ? 0 : 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            if (m_child == null || index != 0)
                throw new ArgumentOutOfRangeException("index");
            return m_child;
        }

        protected override System.Collections.IEnumerator LogicalChildren
        {
            get
            {
                if (m_child != null)
                    yield return m_child;
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // With no child the element asks for no space (0 by 0).
            if (m_child == null)
                return new Size();
            m_child.Measure(availableSize);
            return m_child.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (m_child != null)
                m_child.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}

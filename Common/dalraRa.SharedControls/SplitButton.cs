/*
 * Builds a split button from a Button and a ToggleButton arrow in a DockPanel, with a Popup below
 * the panel for the drop-down part. The main button raises the bubbling Click routed event; the
 * arrow, IsOpen and the popup's own closing keep toggle and popup in step.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace dalraRa.SharedControls
{
    /// <summary>
    /// A button with a drop-down part: clicking the button raises Click; the arrow opens
    /// DropDownContent (raising Opened).
    /// </summary>
    [ContentProperty("ButtonContent")]
    public class SplitButton : UserControl
    {
        /// <summary>
        /// Bubbling, so ancestors can handle Click too; the Click accessors add and remove handlers
        /// on this event.
        /// </summary>
        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
            "Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SplitButton));

        /// <summary>Raised when the drop-down part opens.</summary>
        public event EventHandler Opened;

        private readonly Button m_button;
        private readonly ToggleButton m_arrow;
        private readonly Popup m_popup;

        public SplitButton()
        {
            DockPanel panel = new DockPanel();
            m_arrow = new ToggleButton { Content = "\u25BE", Width = 14 };
            // The button is added after the arrow, so as the last child it fills the rest of the
            // panel.
            DockPanel.SetDock(m_arrow, Dock.Right);
            m_button = new Button();
            m_popup = new Popup { PlacementTarget = panel, Placement = PlacementMode.Bottom, StaysOpen = false };
            m_button.Click += delegate { RaiseEvent(new RoutedEventArgs(ClickEvent, this)); };
            m_arrow.Checked += delegate { IsOpen = true; };
            m_arrow.Unchecked += delegate { IsOpen = false; };
            // A popup that closes by itself unchecks the arrow, whose Unchecked handler sets
            // IsOpen false and returns at once.
            m_popup.Closed += delegate { m_arrow.IsChecked = false; };
            panel.Children.Add(m_arrow);
            panel.Children.Add(m_button);
            panel.Children.Add(m_popup);
            Content = panel;
        }

        public event RoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        /// <summary>What the button shows.</summary>
        public object ButtonContent
        {
            get { return m_button.Content; }
            set { m_button.Content = value; }
        }

        /// <summary>What the drop-down part shows.</summary>
        public object DropDownContent
        {
            get { return m_popup.Child; }
            set { m_popup.Child = value as UIElement; }
        }

        public bool IsOpen
        {
            get { return m_popup.IsOpen; }
            set
            {
                // This guard ends the loop: setting IsChecked below fires Checked or Unchecked,
                // which sets IsOpen to the same value again.
                if (m_popup.IsOpen == value)
                    return;
                m_popup.IsOpen = value;
                m_arrow.IsChecked = value;
                EventHandler handler = Opened;
                // Opened is raised only when opening, once per change.
                if (value && handler != null)
                    handler(this, EventArgs.Empty);
            }
        }
    }
}

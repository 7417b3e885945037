/*
 * Wraps a drop-down list of profile bases and forwards every change of its selection as
 * ProfileBaseChanged, carrying the chosen text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace dalraRa.Controls.GPControls
{
    /// <summary>
    /// Chooses the base of a segmentation profile (the population counted: "Total Households",
    /// "Total Adult Population" ...). A base that is set and isn't listed yet is added.
    /// </summary>
    public class GPProfileBasesCtrl : UserControl
    {
        public class ProfileBaseChangedEventArgs : EventArgs
        {
            public ProfileBaseChangedEventArgs(string profileBase)
            {
                ProfileBase = profileBase;
            }

            public string ProfileBase { get; private set; }
        }

        public delegate void ProfileBaseChangedEventHandler(object sender, ProfileBaseChangedEventArgs args);

        public event ProfileBaseChangedEventHandler ProfileBaseChanged;

        private readonly ComboBox m_combo;

        public GPProfileBasesCtrl()
        {
            m_combo = new ComboBox();
            m_combo.DropDownStyle = ComboBoxStyle.DropDownList;
            m_combo.Dock = DockStyle.Fill;
            // Fires for changes made through SelectedProfileBase as well as by the user. Clearing
            // the choice passes "".
            m_combo.SelectedIndexChanged += delegate
            {
                ProfileBaseChangedEventHandler handler = ProfileBaseChanged;
                if (handler != null)
                    handler(this, new ProfileBaseChangedEventArgs(SelectedProfileBase));
            };
            this.Controls.Add(m_combo);
            this.Size = new Size(200, 21);
        }

        /// <summary>The chosen base ("" for none).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedProfileBase
        {
            get { return m_combo.SelectedItem == null ? "" : m_combo.SelectedItem.ToString(); }
            set
            {
                // Null or "" clears the choice rather than adding an empty entry.
                if (string.IsNullOrEmpty(value))
                {
                    m_combo.SelectedIndex = -1;
                    return;
                }
                int index = m_combo.Items.IndexOf(value);
                // An unlisted base is appended and then chosen. With the list empty, "Total
                // Households" becomes item 0 and is selected.
                if (index < 0)
                    index = m_combo.Items.Add(value);
                m_combo.SelectedIndex = index;
            }
        }
    }
}

using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace dalraRa.SharedControls
{
    /// <summary>
    /// A filter box above a list of names (fields, projects): the list shows only the names that
    /// contain the typed text (or match it when it holds the wildcards * and ?).
    /// </summary>
    public class FieldsFilterCtrl : UserControl
    {
        public delegate void OnFilterChanged(object sender, EventArgs e);

        /// <summary>Raised when the filter text or the match-case option changes.</summary>
        public event OnFilterChanged FilterChanged;

        private TextBox m_filterBox;
        private CheckBox m_matchCaseBox;
        private bool m_updating;

        public FieldsFilterCtrl()
        {
            m_filterBox = new TextBox();
            m_filterBox.Name = "filterTextBox";
            m_filterBox.Dock = DockStyle.Fill;
            m_filterBox.TextChanged += delegate { RaiseFilterChanged(); };

            m_matchCaseBox = new CheckBox();
            m_matchCaseBox.Name = "matchCaseCheckBox";
            m_matchCaseBox.Text = "Aa";
            m_matchCaseBox.Dock = DockStyle.Right;
            m_matchCaseBox.Width = 44;
            m_matchCaseBox.CheckedChanged += delegate { RaiseFilterChanged(); };

            this.Controls.Add(m_filterBox);
            this.Controls.Add(m_matchCaseBox);
            this.Size = new Size(200, 22);
        }

        /// <summary>The filter text.</summary>
        public string FilterString
        {
            get { return m_filterBox.Text; }
            set
            {
                m_updating = true;
                m_filterBox.Text = value ?? "";
                m_updating = false;
            }
        }

        public bool MatchCase
        {
            get { return m_matchCaseBox.Checked; }
            set
            {
                m_updating = true;
                m_matchCaseBox.Checked = value;
                m_updating = false;
            }
        }

        /// <summary>The filter as a predicate on list items (their text).</summary>
        public Predicate<object> Filter
        {
            get { return item => CheckString(item == null ? "" : item.ToString()); }
        }

        /// <summary>True when the name passes the filter; every name passes an empty filter.</summary>
        public bool CheckString(string text)
        {
            string filter = FilterString;
            if (string.IsNullOrEmpty(filter))
                return true;
            if (text == null)
                return false;
            if (filter.IndexOf('*') >= 0 || filter.IndexOf('?') >= 0)
            {
                string pattern = "^" + Regex.Escape(filter).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
                return Regex.IsMatch(text, pattern, MatchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
            }
            return text.IndexOf(filter, MatchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private void RaiseFilterChanged()
        {
            if (m_updating)
                return;
            OnFilterChanged handler = FilterChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}

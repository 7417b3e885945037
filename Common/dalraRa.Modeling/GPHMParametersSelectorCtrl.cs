/*
 * Lets the user take a Huff model's parameters either by hand or from a calibrated model picked in
 * a drop-down list, and raises OnStateChanged when that choice changes. Both radio buttons and the
 * list's selection route into Changed. Changed keeps the list enabled only while the calibrated
 * option is checked, picks the first model when none is selected, and raises the event unless
 * HuffModels is refilling the list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using dalraRa.Common;

namespace dalraRa.Modeling
{
    /// <summary>
    /// Chooses where a Huff model's parameters come from: entered by hand, or a calibrated model
    /// chosen in the list (HuffModels). OnStateChanged is raised when the choice changes.
    /// </summary>
    public class GPHMParametersSelectorCtrl : UserControl
    {
        public delegate void StateChanged();

        public event StateChanged OnStateChanged;

        private readonly RadioButton m_manually;
        private readonly RadioButton m_calibrated;
        private readonly ComboBox m_models;
        private readonly Button m_browse;
        /// <summary>
        /// Set while HuffModels refills the list, so the selection changes caused by clearing and
        /// refilling run Changed without raising OnStateChanged.
        /// </summary>
        private bool m_updating;

        public GPHMParametersSelectorCtrl()
        {
            m_manually = new RadioButton { Text = "Enter the parameters manually", Location = new Point(0, 0), Size = new Size(360, 22), Checked = true };
            m_calibrated = new RadioButton { Text = "Use the parameters of a calibrated Huff model", Location = new Point(0, 24), Size = new Size(360, 22) };
            m_models = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(18, 50), Size = new Size(260, 21), Enabled = false };
            m_browse = new Button { Text = "...", Location = new Point(284, 49), Size = new Size(30, 23), Visible = false };
            // CheckedChanged fires for the button being unchecked as well as the one being
            // checked; the Checked test makes each switch call Changed once.
            m_manually.CheckedChanged += delegate { if (m_manually.Checked) Changed(); };
            m_calibrated.CheckedChanged += delegate { if (m_calibrated.Checked) Changed(); };
            m_models.SelectedIndexChanged += delegate { Changed(); };
            this.Controls.AddRange(new Control[] { m_manually, m_calibrated, m_models, m_browse });
            this.Size = new Size(360, 76);
        }

        /// <summary>Whether a browse button is offered next to the models.</summary>
        public bool CanBrowse
        {
            get { return m_browse.Visible; }
            set { m_browse.Visible = value; }
        }

        /// <summary>Names of the calibrated models offered.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string[] HuffModels
        {
            get
            {
                string[] names = new string[m_models.Items.Count];
                m_models.Items.CopyTo(names, 0);
                return names;
            }
            set
            {
                // The selection is saved by name because clearing the items loses it; a name no
                // longer in the new list leaves nothing selected.
                string selected = SelectedHuffModel;
                m_updating = true;
                m_models.Items.Clear();
                if (value != null)
                    m_models.Items.AddRange(value);
                m_calibrated.Enabled = m_models.Items.Count > 0;
                m_updating = false;
                // Restored after m_updating is cleared, so a change here does raise
                // OnStateChanged.
                SelectedHuffModel = selected;
                // An empty list, e.g. from null or an empty array, falls back to manual entry.
                if (m_models.Items.Count == 0)
                    UseParametersFromCalibratedHM = false;
            }
        }

        public bool UseParametersFromCalibratedHM
        {
            get { return m_calibrated.Checked; }
            set
            {
                // Checking one radio button unchecks the other, so false is set by checking the
                // manual button.
                if (value)
                    m_calibrated.Checked = true;
                else
                    m_manually.Checked = true;
            }
        }

        /// <summary>Name of the chosen calibrated model ("" for none).</summary>
        public string SelectedHuffModel
        {
            get { return m_models.SelectedItem == null ? "" : m_models.SelectedItem.ToString(); }
            set
            {
                // Null or "" clears the selection; a name not in the list gives IndexOf -1, which
                // clears it too.
                m_models.SelectedIndex = string.IsNullOrEmpty(value) ? -1 : m_models.Items.IndexOf(value);
            }
        }

        /// <summary>The choice made.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public HMParamsSelectorModel Model
        {
            get
            {
                return new HMParamsSelectorModel
                {
                    UseParamsFromCalibratedModel = UseParametersFromCalibratedHM,
                    CalibratedHuffModel = SelectedHuffModel
                };
            }
        }

        private void Changed()
        {
            m_models.Enabled = m_calibrated.Checked;
            // That assignment re-enters Changed through SelectedIndexChanged.
            if (m_calibrated.Checked && m_models.SelectedIndex < 0 && m_models.Items.Count > 0)
                m_models.SelectedIndex = 0;
            // The enabling above still runs during a refill; only the event is held back.
            if (m_updating)
                return;
            // Copying the handler first means one removed between the null test and the call can't
            // leave a null invocation.
            StateChanged handler = OnStateChanged;
            if (handler != null)
                handler();
        }
    }
}

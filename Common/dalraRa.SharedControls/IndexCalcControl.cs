using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using dalraRa.Shared;

namespace dalraRa.SharedControls
{
    /// <summary>
    /// Sets what an index variable compares with: a base value typed in, or the variable that gives
    /// it (a percentage base: one of the chosen variables or of the standard data's). GoodToGo when a
    /// base variable is chosen or the value is above 0; ControlUpdated is raised on each change.
    /// </summary>
    public class IndexCalcControl : UserControl
    {
        public delegate void ControlUpdatedHandler();

        public event ControlUpdatedHandler ControlUpdated;

        private readonly Label m_variableLabel = new Label();
        private readonly ComboBox m_bases = new ComboBox();
        private readonly TextBox m_value = new TextBox();

        public IndexCalcControl()
        {
            m_variableLabel.SetBounds(0, 0, 300, 18);
            m_bases.SetBounds(0, 24, 300, 21);
            m_bases.DropDownStyle = ComboBoxStyle.DropDownList;
            m_value.SetBounds(0, 54, 120, 20);
            m_bases.SelectedIndexChanged += (s, e) => RaiseUpdated();
            m_value.TextChanged += (s, e) => RaiseUpdated();
            Controls.AddRange(new Control[] { m_variableLabel, m_bases, m_value });
            Size = new System.Drawing.Size(310, 80);
        }

        /// <summary>
        /// Shows the index variable; its base can be one of the variables (vars, then standard) or the
        /// base value given. percentageVariable, when set, is chosen.
        /// </summary>
        public void Init(BDSVariableCollection variables, IBDSVariable indexVariable, IBDSVariable percentageVariable,
            double indexBaseValue, IEnumerable<IBDSVariable> standardVariables)
        {
            m_variableLabel.Text = indexVariable == null ? "" : (string.IsNullOrEmpty(indexVariable.Alias) ? indexVariable.Name : indexVariable.Alias);
            m_bases.Items.Clear();
            m_bases.Items.Add(dalraRa.Common.WizardUtilities.NoneStringLowercased);
            foreach (IBDSVariable variable in variables.Concat(standardVariables ?? Enumerable.Empty<IBDSVariable>()))
                if (variable != null && !m_bases.Items.Contains(variable.Name))
                    m_bases.Items.Add(variable.Name);
            string baseName = percentageVariable != null ? percentageVariable.Name : (indexVariable == null ? null : indexVariable.IndexBaseValueName);
            m_bases.SelectedItem = !string.IsNullOrEmpty(baseName) && m_bases.Items.Contains(baseName) ? (object)baseName : m_bases.Items[0];
            m_value.Text = indexBaseValue.ToString(CultureInfo.CurrentCulture);
            RaiseUpdated();
        }

        /// <summary>The base value typed in (0 when it isn't a number).</summary>
        public double IndexBaseValue
        {
            get
            {
                double value;
                return double.TryParse(m_value.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) ? value : 0;
            }
        }

        /// <summary>The base variable's name, or "" for none.</summary>
        public string PercentageBaseName
        {
            get { return m_bases.SelectedIndex > 0 ? (string)m_bases.SelectedItem : ""; }
        }

        public bool GoodToGo
        {
            get { return PercentageBaseName.Length > 0 || IndexBaseValue > 0; }
        }

        private void RaiseUpdated()
        {
            if (ControlUpdated != null)
                ControlUpdated();
        }
    }
}

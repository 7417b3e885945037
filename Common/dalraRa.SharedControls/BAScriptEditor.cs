using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using dalraRa.CodeEditor.Controls;
using dalraRa.Shared;

namespace dalraRa.SharedControls
{
    /// <summary>
    /// Edits the script of a calculated field: the script text, and the variables it may use (a
    /// double-click puts one into the script: [NAME] in VBScript, !NAME! in Python). ValidateCode checks
    /// the script with the language's script service and shows what is wrong.
    /// </summary>
    public class BAScriptEditor : UserControl
    {
        private readonly TextBox m_script = new TextBox();
        private readonly ListBox m_variables = new ListBox();
        private readonly Collection<VariableListItem> m_variableItems = new ObservableCollection<VariableListItem>();
        private readonly Dictionary<ScriptLanguage, ScriptServiceDesktop> m_services = new Dictionary<ScriptLanguage, ScriptServiceDesktop>();

        public BAScriptEditor()
        {
            m_variables.Dock = DockStyle.Left;
            m_variables.Width = 180;
            m_variables.DoubleClick += (s, e) =>
            {
                VariableListItem item = m_variables.SelectedItem as VariableListItem;
                if (item != null)
                    m_script.SelectedText = ScriptLanguage == ScriptLanguage.Python ? "!" + item.Name + "!" : "[" + item.Name + "]";
            };
            ((ObservableCollection<VariableListItem>)m_variableItems).CollectionChanged += (s, e) =>
            {
                m_variables.Items.Clear();
                foreach (VariableListItem item in m_variableItems)
                    m_variables.Items.Add(item);
            };
            m_script.Multiline = true;
            m_script.ScrollBars = ScrollBars.Both;
            m_script.Dock = DockStyle.Fill;
            Controls.Add(m_script);
            Controls.Add(m_variables);
        }

        public Collection<VariableListItem> Variables
        {
            get { return m_variableItems; }
        }

        /// <summary>The field the script calculates.</summary>
        public string CalculatedFieldName { get; set; }

        public string Script
        {
            get { return m_script.Text; }
            set { m_script.Text = value ?? ""; }
        }

        public ScriptLanguage ScriptLanguage { get; set; }

        /// <summary>The type of the value the script gives.</summary>
        public dalraRa.ReportingCoreBase.DataType Type { get; set; }

        public List<string> FunctionsNames
        {
            get
            {
                ScriptServiceDesktop service;
                return m_services.TryGetValue(ScriptLanguage, out service) ? service.FunctionNames : new List<string>();
            }
        }

        public void InitScriptServiceForLanguage(ScriptLanguage language, ScriptServiceDesktop service)
        {
            m_services[language] = service;
        }

        /// <summary>Checks the script; shows the problem and returns false when there is one.</summary>
        public bool ValidateCode()
        {
            ScriptServiceDesktop service;
            if (!m_services.TryGetValue(ScriptLanguage, out service))
                return true;
            string message;
            if (service.Validate(Script, out message))
                return true;
            dalraRa.Common.MsgUtilities.ShowMessage(message);
            return false;
        }
    }
}

/*
 * A dialog for making one calculated variable. Init must run before OK is pressed: it loads the
 * selected and calculated fields into the script editor's variable list and keeps the caller's
 * calculated-field list. Accept checks that the name is non-empty and unique, asks the editor to
 * validate the script, builds a custom FieldRecord and appends it to that same list. The dialog
 * then closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Framework;
using dalraRa.Common;
using dalraRa.SharedControls;

namespace dalraRa.BDSWizard
{
    /// <summary>
    /// Makes a calculated variable of the analysis layer: its name, alias and script over the chosen
    /// variables. OK adds it to the calculated fields (a custom field record of the calculated fields'
    /// table); a name that is empty or taken is refused, and so is a script the editor finds wrong.
    /// </summary>
    public class CreateNewVariable : Form
    {
        private readonly TextBox m_name = new TextBox();
        private readonly TextBox m_alias = new TextBox();
        private readonly BAScriptEditor m_editor = new BAScriptEditor();
        private readonly ErrorProvider m_errors = new ErrorProvider();
        private List<FieldRecord> m_selectedFields;
        /// <summary>
        /// Holds the list object passed to Init, so the field Accept appends there also appears in
        /// the caller's list, unless Init was given null.
        /// </summary>
        private List<FieldRecord> m_calcFields;
        private TableRecord m_calcTable;
        private BACommonInterfacesLib.esriBAScriptLanguage m_language;

        public CreateNewVariable()
        {
            Text = RMW.GetStr("IDS_CREATE_NEW_VARIABLE", this);
            ClientSize = new System.Drawing.Size(520, 360);
            Label nameLabel = new Label { Text = "Name:", Left = 8, Top = 12, Width = 60 };
            m_name.SetBounds(70, 8, 180, 20);
            Label aliasLabel = new Label { Text = "Alias:", Left = 262, Top = 12, Width = 50 };
            m_alias.SetBounds(314, 8, 196, 20);
            m_editor.SetBounds(8, 36, 502, 280);
            Button ok = new Button { Text = "OK", Left = 354, Top = 326, Width = 75 };
            Button cancel = new Button { Text = "Cancel", Left = 435, Top = 326, Width = 75, DialogResult = DialogResult.Cancel };
            // OK has no DialogResult of its own, so the dialog closes only when Accept succeeds.
            // Cancel closes it through its DialogResult.
            ok.Click += (s, e) => Accept();
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { nameLabel, m_name, aliasLabel, m_alias, m_editor, ok, cancel });
        }

        public void Init(List<FieldRecord> selectedFields, List<FieldRecord> calcFields, List<SumRecord> selectedSums,
            TableRecord calcTable, BACommonInterfacesLib.esriBAScriptLanguage language, IApplication application)
        {
            m_selectedFields = selectedFields ?? new List<FieldRecord>();
            m_calcFields = calcFields ?? new List<FieldRecord>();
            m_calcTable = calcTable;
            m_language = language;
            // The editor works with its own reporting language, converted from the BA script
            // language. The BA language itself is kept for the new field.
            m_editor.ScriptLanguage = Utilities.BABOScriptLan2ReportingScriptLan(language);
            m_editor.InitScriptServiceForLanguage(m_editor.ScriptLanguage, new dalraRa.CodeEditor.Controls.ScriptServiceDesktop(language));
            // Repeated Init calls replace the variable list rather than add to it. Selected fields
            // come first, then calculated ones.
            m_editor.Variables.Clear();
            foreach (FieldRecord field in m_selectedFields.Concat(m_calcFields))
                m_editor.Variables.Add(new VariableListItem(field.Name, field.Alias, new string[0]));
        }

        /// <summary>The variable made, or null.</summary>
        public FieldRecord NewField { get; private set; }

        private void Accept()
        {
            // Surrounding spaces are dropped, so " Pop " is checked and saved as "Pop".
            string name = m_name.Text.Trim();
            m_errors.SetError(m_name, "");
            // Uniqueness is case-insensitive across both lists: for example, "pop" is refused when
            // "POP" exists.
            if (name.Length == 0 || m_selectedFields.Concat(m_calcFields).Any(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                m_errors.SetError(m_name, RMW.GetStr("IDS_ERR_UNIQUE_FIELD_NAME", this));
                return;
            }
            // The editor is given the name before it validates the script.
            m_editor.CalculatedFieldName = name;
            // A script that fails validation keeps the dialog open, and no FieldRecord is made.
            if (!m_editor.ValidateCode())
                return;
            // An alias that is blank after trimming falls back to the name. The used fields are
            // taken from the script text.
            NewField = new FieldRecord
            {
                Name = name,
                Alias = m_alias.Text.Trim().Length > 0 ? m_alias.Text.Trim() : name,
                Script = m_editor.Script,
                ScriptLanguage = m_language,
                Table = m_calcTable,
                Category = m_calcTable == null ? "" : m_calcTable.DisplayName,
                UsedFields = dalraRa.Shared.ScriptHelper.GetUsedFieldsAsString(m_editor.Script, m_editor.ScriptLanguage),
                FRType = esriBAFRType.esriBAFRCustom
            };
            m_calcFields.Add(NewField);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}

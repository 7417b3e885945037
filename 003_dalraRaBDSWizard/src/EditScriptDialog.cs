/*
 * A dialog that hosts a script editor for a calculated field and exposes the editor's name,
 * script, language, variables and function names as pass-through properties. ScriptLanguage
 * converts between the editor's language enum and the esriBAScriptLanguage enum through Utilities.
 * The constructor registers one desktop script service each for Python and VBScript. Clicking OK
 * validates the script unless SkipValidation is set, and a failed check keeps the dialog open.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using dalraRa.CodeEditor.Controls;
using dalraRa.Common;
using dalraRa.Shared;
using System.Collections.ObjectModel;
using dalraRa.SharedControls;

namespace dalraRa.BDSWizard
{
	/// <summary>
	/// Summary description for EditScriptDialog.
	/// </summary>
    public class EditScriptDialog : Form
	{
        /// <summary>
        /// When true, OK closes without calling the editor's validation.
        /// </summary>
        private bool m_skipValidation = false;
        private BAScriptEditor baScriptEditor;
        private Button btnCancel;
        private Button btnOK;
        private System.ComponentModel.Container components = null;

	    public Collection<VariableListItem> Variables
	    {
	        get
	        {
	            // Returns the editor's own collection, so callers adding items change what the
	            // editor offers.
	            return baScriptEditor.Variables;
	        }
        }

        public string CalculatedFieldName
        {
            get
            {
                return baScriptEditor.CalculatedFieldName;
            }
            set
            {
                baScriptEditor.CalculatedFieldName = value;
            }
        }

        public string Script
        {
            get
            {
                return baScriptEditor.Script;
            }
            set
            {
                baScriptEditor.Script = value;
            }
        }


        public BACommonInterfacesLib.esriBAScriptLanguage ScriptLanguage
        {
            get
            {
                // The getter and setter convert in opposite directions, so a value set here should
                // read back as the same enum member.
                return Utilities.ReportingScriptLan2BABOScriptLan(baScriptEditor.ScriptLanguage);
            }
            set
            {
                baScriptEditor.ScriptLanguage = Utilities.BABOScriptLan2ReportingScriptLan(value);
            }
        }

        public List<string> FunctionsNames
        {
            get
            {
                return baScriptEditor.FunctionsNames;
            }
        }

        public bool SkipValidation
        {
            get
            {
                return m_skipValidation;
            }
            set
            {
                m_skipValidation = value;
            }
        }

        public EditScriptDialog()
		{
            dalraRa.Common.Utilities.InitUICulture();

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // This is called after InitializeComponent because it works on the controls created
            // there.
            dalraRa.Common.WizardUtilities.SetGroupBoxStyleForControl(this);

            // Each language gets its own service, and both require the editor that
            // InitializeComponent creates.
            this.baScriptEditor.InitScriptServiceForLanguage(
                Shared.ScriptLanguage.Python, new ScriptServiceDesktop(BACommonInterfacesLib.esriBAScriptLanguage.esriBAScriptPython));
            this.baScriptEditor.InitScriptServiceForLanguage(
                Shared.ScriptLanguage.VbScript, new ScriptServiceDesktop(BACommonInterfacesLib.esriBAScriptLanguage.esriBAScriptVBScript));
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditScriptDialog));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.baScriptEditor = new dalraRa.SharedControls.BAScriptEditor();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // baScriptEditor
            // 
            resources.ApplyResources(this.baScriptEditor, "baScriptEditor");
            this.baScriptEditor.CalculatedFieldName = "";
            this.baScriptEditor.Name = "baScriptEditor";
            this.baScriptEditor.Script = "";
            this.baScriptEditor.ScriptLanguage = dalraRa.Shared.ScriptLanguage.Python;
            this.baScriptEditor.Type = dalraRa.ReportingCoreBase.DataType.Char;
            // 
            // EditScriptDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.baScriptEditor);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditScriptDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

		}
		#endregion

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (m_skipValidation)
                return;
            // Setting DialogResult to None inside the Click handler cancels the close that btnOK's
            // OK result would otherwise cause, leaving the user in the editor.
            if (!baScriptEditor.ValidateCode())
                this.DialogResult = DialogResult.None;
        }
    }
}

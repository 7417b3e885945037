/*
 * Edits a percentage calculation, defined as 100 * numerator / denominator, by letting the user
 * pick both fields from two trees built from the same variable collection. Every change of
 * selection, whether from a tree event or a name setter, runs DoValidation, which marks trees with
 * nothing selected and sets OK. It also runs UpdateFormula, which rewrites the formula label. The
 * constructor loads localized strings and falls back when a lookup throws. Init must run before
 * any selection change, because UpdateFormula reads the record stored there. The chosen fields are
 * exchanged as a two-element array or as a "numerator,denominator" string.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BDSLib;
using dalraRa.Common;
using dalraRa.Shared;
using System.Collections.Generic;

namespace dalraRa.BDSWizard
{
	/// <summary>
	/// Summary description for EditPCTDialog.
	/// </summary>
	public class EditPCTDialog : System.Windows.Forms.Form
	{
        private SumRecord m_summRecordToEdit = null;
        private IBDSReader m_bdsReader = null;
        private List<SumRecord> m_selectedSumRecords = null;
        /// <summary>
        /// Placeholder written in braces into the formula when no numerator is chosen; the next
        /// field does the same for the denominator.
        /// </summary>
        private string m_numeratorFieldTitleInExpr;
        private string m_denominatorFieldTitleInExpr;
        /// <summary>
        /// Remains the empty string if the resource lookup fails.
        /// </summary>
        private string m_errFieldIsNotSelected;
		private System.ComponentModel.IContainer components;
        private dalraRa.SharedControls.FieldsTreeView fieldsTreeViewDenominator;
        private Label lblNumeratorFieldTitle;
        private Label lblDenominatorFieldTitle;
        private Button btnOK;
        private Button btnCancel;
        private Label lblCalculationFormula;
        private Label label5;
        private dalraRa.SharedControls.FieldsTreeView fieldsTreeViewNumerator;
        private ErrorProvider errorProvider1;

        public EditPCTDialog()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //
            // Non Windows Designer stuff starts here
            //

            try
            {
                // If the lookup throws, TitleFormat stays null and Init leaves the window caption
                // unchanged.
                TitleFormat = RMW.GetStr("IDS_EDIT_PCT_DIALOG_TITLE_FORMAT", this);
            }
            catch { }

            try
            {
                m_numeratorFieldTitleInExpr = "{" + RMW.GetStr("IDS_EPD_NUMERATOR_FIELD_TITLE_IN_EXPR", this) + "}";
            }
            catch
            {
                // Falls back to the label's own text, for example "Numerator:" becomes
                // "{Numerator}".
                m_numeratorFieldTitleInExpr = GetTitleInExpression(this.lblNumeratorFieldTitle.Text);
            }

            try
            {
                m_denominatorFieldTitleInExpr = "{" + RMW.GetStr("IDS_EPD_DENOMINATOR_FIELD_TITLE_IN_EXPR", this) + "}";
            }
            catch
            {
                m_denominatorFieldTitleInExpr = GetTitleInExpression(this.lblDenominatorFieldTitle.Text);
            }


            m_errFieldIsNotSelected = "";

            try
            {
                m_errFieldIsNotSelected = RMW.GetStr("IDS_EDIT_PCT_ERR_FIELD_IS_NOT_SELECTED", this);
            }
            catch { }

        }

        public void Init(SumRecord summRecordToEdit, IBDSReader bdsReader, 
            List<SumRecord> selectedSumRecords)
        {
            if (summRecordToEdit == null)
                throw new Exception(RMW.GetStr("IDS_EDIT_PCT_ERR_SUMM_NOT_PROVIDED", this));
            // TitleFormat is a composite format string whose {0} receives the record name.
            if (!string.IsNullOrEmpty(TitleFormat))
                this.Text = string.Format(TitleFormat, summRecordToEdit.Name);
            m_summRecordToEdit = summRecordToEdit;
            m_bdsReader = bdsReader;
            m_selectedSumRecords = selectedSumRecords;

            //Init data tree views
            BDSVariableCollection vars = new BDSVariableCollection();
            foreach (SumRecord sr in selectedSumRecords)
            {
                // Each record is queried into a fresh variable; both trees receive this same
                // collection.
                IBDSVariable variable = new BDSVariable();
                sr.QuerySummarization(ref variable);
                vars.Add(variable);
            }
            
            fieldsTreeViewNumerator.UseNoneNode =
                fieldsTreeViewDenominator.UseNoneNode = false;
            fieldsTreeViewNumerator.HideSelection =
                fieldsTreeViewDenominator.HideSelection = false;
            fieldsTreeViewNumerator.BDSSummarizationsCollection = vars;
            fieldsTreeViewDenominator.BDSSummarizationsCollection = vars;

            // Handlers are attached here rather than in the designer, so each further call to Init
            // adds another pair and multiplies the validation runs per selection.
            fieldsTreeViewNumerator.AfterSelect += new TreeViewEventHandler(fieldsTreeViewNumerator_AfterSelect);
            fieldsTreeViewDenominator.AfterSelect += new TreeViewEventHandler(fieldsTreeViewDenominator_AfterSelect);
            // Restores the saved numerator and denominator through the name setters.
            this.UsedFieldsString = summRecordToEdit.UsedFields;

            // These calls are needed because the setters skip validation when a name is unchanged,
            // such as when the record has no used fields.
            DoValidation();
            UpdateFormula();
        }

        private void fieldsTreeViewDenominator_AfterSelect(object sender, TreeViewEventArgs e)
        {
            DoValidation();
            UpdateFormula();
        }

        private void fieldsTreeViewNumerator_AfterSelect(object sender, TreeViewEventArgs e)
        {
            DoValidation();
            UpdateFormula();
        }

        [Localizable(true), Browsable(true)]
        public string TitleFormat { get; set; }

        public string NumeratorSummName
        {
            get
            {
                return this.fieldsTreeViewNumerator.SelectedNodeName;
            }
            set
            {
                // Validation and formula refresh run only when the name actually changes.
                string oldValue = this.fieldsTreeViewNumerator.SelectedNodeName;
                this.fieldsTreeViewNumerator.SelectedNodeName = value;
                if (oldValue != value)
                {
                    DoValidation();
                    UpdateFormula();
                }
            }
        }

        public string DenominatorSummName
        {
            get
            {
                return this.fieldsTreeViewDenominator.SelectedNodeName;
            }
            set
            {
                string oldValue = this.fieldsTreeViewDenominator.SelectedNodeName;
                this.fieldsTreeViewDenominator.SelectedNodeName = value;
                if (oldValue != value)
                {
                    DoValidation();
                    UpdateFormula();
                }
            }

        }

        public string UsedFieldsString
        {
            get
            {
                // Joins as "numerator,denominator", for example "Sales,Total".
                return NumeratorSummName + "," + DenominatorSummName;
            }
            set
            {
                // Empty entries are dropped before UsedFields assigns positions, so "Sales,Total"
                // sets both names and "Sales" sets only the numerator.
                if (value != null)
                    UsedFields = value.Split(new string[]{","},
                        System.StringSplitOptions.RemoveEmptyEntries);
                else
                {
                    NumeratorSummName = null;
                    DenominatorSummName = null;
                }
            }
        }

        public string[] UsedFields
        {
            get
            {
                return new string[] { NumeratorSummName, DenominatorSummName };
            }
            set
            {
                if (value != null)
                {
                    // Fewer than two entries leave the missing side unchanged, and extra entries
                    // are ignored.
                    if (value.Length > 0)
                        NumeratorSummName = value[0];
                    if (value.Length > 1)
                        DenominatorSummName = value[1];
                }
                else
                {
                    NumeratorSummName = null;
                    DenominatorSummName = null;
                }
            }
        }

        private void DoValidation()
        {
            //Reset validation status
            errorProvider1.SetError(fieldsTreeViewNumerator, null);
            // Errors are cleared first so that a tree fixed since the last run loses its marker.
            errorProvider1.SetError(fieldsTreeViewDenominator, null);

            if (!this.fieldsTreeViewNumerator.IsNameNodeSelected)
                errorProvider1.SetError(fieldsTreeViewNumerator, m_errFieldIsNotSelected);
            if (!this.fieldsTreeViewDenominator.IsNameNodeSelected)
                errorProvider1.SetError(fieldsTreeViewDenominator, m_errFieldIsNotSelected);

            // OK is enabled exactly when neither tree carries error text.
            btnOK.Enabled = string.IsNullOrEmpty(this.errorProvider1.GetError(this.fieldsTreeViewNumerator))
                && string.IsNullOrEmpty(this.errorProvider1.GetError(this.fieldsTreeViewDenominator));    
        }

        private void UpdateFormula()
        {
            // An unchosen side shows its braced placeholder, so record "P1" with numerator "A" and
            // no denominator gives "P1 = 100 * A / " followed by the denominator placeholder.
            string theNumeratorFieldName = !string.IsNullOrEmpty(NumeratorSummName) ? NumeratorSummName : m_numeratorFieldTitleInExpr;
            string theDenominatorFieldName = !string.IsNullOrEmpty(DenominatorSummName) ? DenominatorSummName : m_denominatorFieldTitleInExpr;
            // A record with an empty name leaves the formula label blank.
            if (!string.IsNullOrEmpty(m_summRecordToEdit.Name))
                lblCalculationFormula.Text = m_summRecordToEdit.Name + " = 100 * "
                    + theNumeratorFieldName + " / " + theDenominatorFieldName;
            else
                lblCalculationFormula.Text = "";
        }

        public static string GetTitleInExpression(string titleOfField)
        {
            // Every character that is neither a word character nor whitespace becomes a space,
            // then the ends are trimmed, so "Base (%):" gives "{Base}" and inner runs of spaces
            // are kept.
            string bareTitle = Regex.Replace(titleOfField, @"[^\w\s\d]", " ");

            return "{" + bareTitle.Trim() + "}";
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditPCTDialog));
            this.lblNumeratorFieldTitle = new System.Windows.Forms.Label();
            this.lblDenominatorFieldTitle = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblCalculationFormula = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.fieldsTreeViewNumerator = new dalraRa.SharedControls.FieldsTreeView();
            this.fieldsTreeViewDenominator = new dalraRa.SharedControls.FieldsTreeView();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblNumeratorFieldTitle
            // 
            resources.ApplyResources(this.lblNumeratorFieldTitle, "lblNumeratorFieldTitle");
            this.lblNumeratorFieldTitle.Name = "lblNumeratorFieldTitle";
            // 
            // lblDenominatorFieldTitle
            // 
            resources.ApplyResources(this.lblDenominatorFieldTitle, "lblDenominatorFieldTitle");
            this.lblDenominatorFieldTitle.Name = "lblDenominatorFieldTitle";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // lblCalculationFormula
            // 
            resources.ApplyResources(this.lblCalculationFormula, "lblCalculationFormula");
            this.lblCalculationFormula.Name = "lblCalculationFormula";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // fieldsTreeViewNumerator
            // 
            resources.ApplyResources(this.fieldsTreeViewNumerator, "fieldsTreeViewNumerator");
            this.fieldsTreeViewNumerator.BDSSummarizationsCollection = null;
            this.fieldsTreeViewNumerator.HideSelection = false;
            this.fieldsTreeViewNumerator.Name = "fieldsTreeViewNumerator";
            this.fieldsTreeViewNumerator.SelectedNodeAliasName = "";
            this.fieldsTreeViewNumerator.SelectedNodeName = "";
            this.fieldsTreeViewNumerator.UseNoneNode = true;
            // 
            // fieldsTreeViewDenominator
            // 
            resources.ApplyResources(this.fieldsTreeViewDenominator, "fieldsTreeViewDenominator");
            this.fieldsTreeViewDenominator.BDSSummarizationsCollection = null;
            this.fieldsTreeViewDenominator.HideSelection = false;
            this.fieldsTreeViewDenominator.Name = "fieldsTreeViewDenominator";
            this.fieldsTreeViewDenominator.SelectedNodeAliasName = "";
            this.fieldsTreeViewDenominator.SelectedNodeName = "";
            this.fieldsTreeViewDenominator.UseNoneNode = true;
            // 
            // EditPCTDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fieldsTreeViewNumerator);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblCalculationFormula);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblDenominatorFieldTitle);
            this.Controls.Add(this.lblNumeratorFieldTitle);
            this.Controls.Add(this.fieldsTreeViewDenominator);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "EditPCTDialog";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}

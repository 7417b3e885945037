/*
 * Wraps an index calculation control in a dialog with OK and Cancel. Init turns every selected sum
 * record into a summarization variable and queries the index record. It looks up the percentage
 * base variable by name among those variables, fetches the default BDS summarizations, and hands
 * all of it to the control. The OK button follows the control's GoodToGo flag each time the
 * control reports an update. After the dialog closes, the results are read from IndexBaseValue and
 * PercentageBaseName.
 */
using System.Windows.Forms;
using System.Drawing;
using dalraRa.Common;
using dalraRa.Shared;
using System.Collections.Generic;
using dalraRa.SharedControls;

namespace dalraRa.BDSWizard
{
    /// <summary>
    /// Summary description for EditIndexDialog2.
    /// </summary>
    public class EditIndexDialog2 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Holds the same list instance that was passed to Init.
        /// </summary>
        private List<SumRecord> m_selectedSRs = null;

        private System.ComponentModel.IContainer components;
        private dalraRa.SharedControls.IndexCalcControl indexControl;
        private Button btnCancel;
        private Button btnOk;
        
        public EditIndexDialog2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This dialog summarize only a single variable (indexSR) although selectedSumRecords may
        /// contains more than one variable, because all the other variables are used as base variables
        /// for calculating the index values.
        /// </summary>
        /// <param name="selectedSumRecords"></param>
        /// <param name="indexSR"></param>
        public void Init(List<SumRecord> selectedSumRecords, SumRecord indexSR)
        {
            m_selectedSRs = selectedSumRecords;
            BDSVariableCollection vars = new BDSVariableCollection();
            foreach (SumRecord sr in m_selectedSRs)
            {
                    // Each record gets its own summarization object, which QuerySummarization
                    // fills through the ref parameter before it is added.
                    BDSLib.BDSSummarizationClass summ = new BDSLib.BDSSummarizationClass();
                    IBDSVariable variable = new BDSVariableSummarization(summ);
                    sr.QuerySummarization(ref variable);
                    vars.Add(variable);
            }
            {
                //Initialize index
                IBDSVariable var = new BDSVariable();
                indexSR.QuerySummarization(ref var);
                {
                    //Find percentage base
                    IBDSVariable percVar = null;
                    // percVar stays null when the index record names no percentage field;
                    // otherwise it is found by name in the collection built above.
                    if (!string.IsNullOrEmpty(indexSR.PercentageField))
                        percVar = vars[indexSR.PercentageField];
                    
                    var serviceEngine = new DesktopBdsService();
                    {
                        // Both service calls block on .Result, so the UI thread waits for them,
                        // and a failure surfaces as an AggregateException from Init.
                        IBdsReference reference = serviceEngine.GetDefaultBds().Result;
                        indexControl.Init(vars , var, percVar, indexSR.IndexBaseValue, serviceEngine.GetSummarizations(reference).Result);
                    }
                }
            }
        }

        public double IndexBaseValue
        {
            get
            {
                return this.indexControl.IndexBaseValue;
            }
        }

        public string PercentageBaseName
        {
            get
            {
                return indexControl.PercentageBaseName;
            }
        }

        private void indexControl_ControlUpdated()
        {
            // Runs on every ControlUpdated event, so OK is enabled only while the control reports
            // its inputs complete.
            this.btnOk.Enabled = indexControl.GoodToGo;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditIndexDialog2));
            this.indexControl = new dalraRa.SharedControls.IndexCalcControl();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // indexControl
            // 
            resources.ApplyResources(this.indexControl, "indexControl");
            this.indexControl.Name = "indexControl";
            this.indexControl.ControlUpdated += new dalraRa.SharedControls.IndexCalcControl.ControlUpdatedHandler(this.indexControl_ControlUpdated);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // EditIndexDialog2
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.indexControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditIndexDialog2";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }
    }
}

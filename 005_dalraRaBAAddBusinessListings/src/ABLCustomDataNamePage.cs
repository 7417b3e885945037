/*
 * Provides the naming step of the custom business-listing wizard. It finds the folder to name
 * items in from the wizard parameter "ABLCustomData_TargetFolder", set by the manage page. It
 * hides the base page's comments field. It shows an overwrite check box only when the target
 * folder is the standard-data-updates folder and the page is not in the manage branch. The state
 * of that check box is shared with later steps as "ABLCustomData_OverwriteStandardFeatures".
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using BAInterfaces;
using dalraRa.Common;

using dalraRa.Repository;
using dalraRa.CommonPages;

namespace dalraRa.BAAddBusinessListings
{ 
    [ClassInterface(ClassInterfaceType.None), Guid("0497A75E-728B-40B2-9570-F472D5EACE82")]
    public class ABLCustomDataNamePage : BaseNamePage
    {
        
        public ABLCustomDataNamePage()
            : base()
        {
            InitializeComponent();

            // The hint is set after InitializeComponent so that the resource loading cannot
            // replace it.
            Hint = RMW.GetStr("IDS_FINALIZE_CUSTOM_BUS_LISTINGS_HINT", this);
        }

        public bool OverwriteCheckBox
        {
            get { return this.chbOverwriteStandardFeatures.Checked; }
            set { this.chbOverwriteStandardFeatures.Checked = value; }
        }

        /// <summary>
        /// Visibility is decided before base.SpecializeDialog runs, and it depends on the wizard
        /// parameter already holding the target folder name.
        /// </summary>
        protected override void SpecializeDialog()
        {
            label2.Visible = false;
            tbComments.Visible = false;

            // Both conditions must hold: outside the manage branch, and folder equal to
            // StandardDataUpdatesFolder. For any other folder the check box stays hidden but keeps
            // its value.
            chbOverwriteStandardFeatures.Visible = 
                (!ManageBranch) && 
                (ItemsFolder(null) == BARepository.Default.ABLCustomDataFolder.StandardDataUpdatesFolder);

            base.SpecializeDialog();
        }

        /// <summary>
        /// The project argument is ignored; the folder comes only from the wizard parameter, cast
        /// to IBAFolder from the child of that name.
        /// </summary>
        protected override IBAFolder ItemsFolder(IBAProject project)
        {
            string targetFolder = (string)m_wizardParams.GetProperty("ABLCustomData_TargetFolder");
            return (IBAFolder)BARepository.Default.ABLCustomDataFolder.GetChild(targetFolder);
        }

        /// <summary>
        /// Reads and writes the same check box as OverwriteCheckBox, so the two properties always
        /// agree; the attributes expose the value to the wizard under the linked name.
        /// </summary>
        [SharedResultProperty(LinkedTo="ABLCustomData_OverwriteStandardFeatures")]
        [WizardParamProperty]
        public bool UseFeatureClassAsExclusionList
        {
            get { return chbOverwriteStandardFeatures.Checked; }
            set { chbOverwriteStandardFeatures.Checked = value; }
        }

        #region Windows Form Designer generated code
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

        /// <summary>
        /// Adds the check box in front of the inherited controls and fixes the page at 534 by 336
        /// pixels through equal minimum and maximum sizes.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ABLCustomDataNamePage ) );
            this.chbOverwriteStandardFeatures = new System.Windows.Forms.CheckBox();
            ( (System.ComponentModel.ISupportInitialize)( this.bitmapPicBox ) ).BeginInit();
            this.SuspendLayout();
            // 
            // chbOverwriteStandardFeatures
            // 
            resources.ApplyResources( this.chbOverwriteStandardFeatures, "chbOverwriteStandardFeatures" );
            this.chbOverwriteStandardFeatures.Name = "chbOverwriteStandardFeatures";
            this.chbOverwriteStandardFeatures.UseVisualStyleBackColor = true;
            // 
            // ABLCustomDataNamePage
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.chbOverwriteStandardFeatures );
            this.MaximumSize = new System.Drawing.Size( 534, 336 );
            this.MinimumSize = new System.Drawing.Size( 534, 336 );
            this.Name = "ABLCustomDataNamePage";
            this.Controls.SetChildIndex( this.chbOverwriteStandardFeatures, 0 );
            ( (System.ComponentModel.ISupportInitialize)( this.bitmapPicBox ) ).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();
        }
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox chbOverwriteStandardFeatures;
    }
}

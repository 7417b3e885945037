/*
 * Builds the first page of the segmentation study wizard, where four radio buttons choose between
 * creating a study, opening an existing one, or one of two management actions. Init loads
 * localized hints and resource bitmaps, indexed in the same order as the buttons' Tag values.
 * OnLoad fills the combo with valid studies from the studies folder. opt_CheckedChanged turns the
 * checked button into m_action, enables the combo and Finish only for Open, and swaps the hint and
 * picture. On Next the Open action loads the chosen study into the owning SegStudyComponent, and
 * WriteResults stores the action as the integer "MainWay".
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;
using dalraRa.ReportingRuntime;

namespace dalraRa.BA9Segmentation
{
	/// <summary>
	/// Wizard page with to select: create, open, manage study or manage templages
	/// </summary>
	[Guid("B990D602-706A-4583-841B-7555AA1598FB")]
	[ClassInterface(ClassInterfaceType.None)]
	public class StudyMainPage : BaseWizardPage
	{
		/// <summary>
		/// Current choice, kept in step with the radio buttons by opt_CheckedChanged and exposed as
		/// an integer through StudyWay and WriteResults.
		/// </summary>
		private SSActions m_action = SSActions.Create;
        protected Bitmap[] m_bitmaps;
        protected string[] m_hints;

		private RadioButton optManageCustom;
		private GroupBox groupBox;
		private PictureBox bitmapPicBox;
		private Label hintLabel;
		/// <summary>
		/// Index restored through SelectedStudyIndex; OnLoad applies it only when it is below the
		/// number of loaded studies.
		/// </summary>
		private int m_selectedStudyIndex;
		private Label topLabel;
		private RadioButton optNew;
		private RadioButton optManage;
		private RadioButton optOpen;
		private ComboBox cmbBooks;
		private Label qLabel;
		private System.ComponentModel.Container components;

		public StudyMainPage()
		{
		}
	
		public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
		{
			// Runs before InitializeComponent, so whatever culture it sets is in place when
			// ApplyResources reads the designer resources.
			Utilities.InitUICulture();
			this.InitializeComponent();

			base.Init (application, wizardParams, resultProperties);

			// Text labels per selected on one of four option groups (new segmentation, existing,
            // manage study templates, manage predefined templates)
            m_hints = new string[4] { 
				RMW.GetStr("IDS_SS_MAIN_PAGE_CREATE_HINT", this), 
				RMW.GetStr("IDS_SS_MAIN_PAGE_VIEW_HINT",this), 
				RMW.GetStr("IDS_SS_MAIN_PAGE_EDIT_HINT",this), 
				RMW.GetStr("IDS_SS_MAIN_PAGE_DEL_RENAME_HINT",this) };
			
            // Bitmaps per selected on one of four option groups (new segmentation, existing,
            // manage study templates, manage predefined templates)
			string[] bitmapNames = new string[]{
												   "dalraRa.BA9Segmentation.res.StudyCreateNewSmall.bmp",
												   "dalraRa.BA9Segmentation.res.StudyManageExistingSmall.bmp",
												   "dalraRa.BA9Segmentation.res.StudyManageTemplatesSmall.bmp",
												   "dalraRa.BA9Segmentation.res.StudyViewExistingSmall.bmp"};

			// One slot per resource name, so index i matches both m_hints[i] and the radio button
			// whose Tag is i.
			m_bitmaps = new Bitmap[bitmapNames.Length];
			for(int i=0; i<bitmapNames.Length; i++)
			{
				try
				{
					m_bitmaps[i] = new Bitmap(this.GetType().Assembly.GetManifestResourceStream(bitmapNames[i]));
				}
				catch
				{
					// A missing resource gives a null stream, which the Bitmap constructor
					// rejects; the blank 50x50 bitmap keeps the slot filled.
					m_bitmaps[i] = new Bitmap(50, 50);
				}
			}
		}

        public override bool OnLoad()
        {
            bool retVal = base.OnLoad();

            // populate combobox with segmentation studies found for selected segmentation dataset
            this.cmbBooks.Items.Clear();
            ESRI.ArcGIS.esriSystem.IArray arrStudies = null;
            BAInterfaces.IBAFolder baStudyFolder = null;
            try
            {
                baStudyFolder = (BAInterfaces.IBAFolder)SSUtilitiesDesktop.GetSegStudiesFolderObject();
                arrStudies = baStudyFolder.GetItemsNames("");
            }
            catch (System.Exception exc)
            {
                Utilities.ShowMessage(this.Handle, RMW.GetStr("IDS_ERR_GET_SS_FOLDER", this) + "\n" + UtilitiesDesktop.GetErrorMessage(exc));
                return false;
            }

            for (int i = 0; i < arrStudies.Count; i++)
            {
                try
                {
                    BAInterfaces.IBAFolderItem baItem = baStudyFolder.GetItem(arrStudies.get_Element(i).ToString(), "");
                    ESRI.ArcGIS.Catalog.IGxObject gxObj = baItem as ESRI.ArcGIS.Catalog.IGxObject;
                    // An item that is not an IGxObject leaves gxObj null and throws here, so the
                    // catch below skips it like an invalid name.
                    if (gxObj.IsValid)
                       this.cmbBooks.Items.Add(baItem);
                }
                catch
                {
                    // in case invalid name of study in tree (just skip it)
                }
            }

			// Only resets state from an earlier visit; opt_CheckedChanged at the end sets the
			// combo's Enabled again from the checked option.
			cmbBooks.Enabled = true;
			optOpen.Enabled  = true;

			if(cmbBooks.Items.Count == 0)
			{
				cmbBooks.Enabled = false;
				optOpen.Enabled  = false;
				// Open cannot stay selected with no studies, so the choice falls back to Create.
				if(optOpen.Checked)
					optNew.Checked = true;
			}
			else if(m_selectedStudyIndex < cmbBooks.Items.Count)
			{
				cmbBooks.SelectedIndex = m_selectedStudyIndex;
				// -1 means there is no stored selection, so the first study is picked.
				if(m_selectedStudyIndex == -1)
					cmbBooks.SelectedIndex = 0;
			}

			// Called with a null sender to bring m_action, the combo, Finish, hint and bitmap in
			// line with the restored state; the handler ignores its arguments.
			opt_CheckedChanged(null, new System.EventArgs());

            return retVal;
        }
		public override bool OnNext()
		{
			bool ret = base.OnNext ();

            if (m_action == SSActions.Open)
            {
                try
                {
					// take decomposition from database and load it into wizard parameters
					((SegStudyComponent)Owner).Load((BAInterfaces.IBASegStudyTemplateItem)cmbBooks.SelectedItem);
                }
                catch (Exception ex)
                {
                    Utilities.ShowMessage(this.Handle, UtilitiesDesktop.GetErrorMessage(ex));
                    // After showing the error, the Next result becomes false.
                    ret = false;
                }
			}

			return ret;
		}
    
		protected override void WriteResults(IPropertySet propertySet)
		{
			if(propertySet == null) return ;
			propertySet.SetProperty("MainWay", (int)m_action);
		}
    
		[WizardParamProperty]
		public int StudyWay
		{
			get
			{
				return (int)m_action;
			}
			set
			{
				// Checking a button below also raises CheckedChanged, which recomputes m_action
				// from the buttons.
				m_action = (SSActions)value;
				switch(m_action)
				{
					case SSActions.Create:
						optNew.Checked = true;
						break;
					case SSActions.Open:
						optOpen.Checked = true;
						break;
					case SSActions.Manage:
						optManage.Checked = true;
						break;
					case SSActions.ManageCustom:
						optManageCustom.Checked = true;
						break;
					default:
						optNew.Checked = true;
						// Unknown values fall back to Create, so m_action stays one of the four
						// handled options.
						m_action = SSActions.Create;
						break;
				}
			}
		}
		
		[WizardParamProperty]
		public int SelectedStudyIndex
		{
			get
			{
				// Reads the live combo selection, while the setter only stores a value for the
				// next OnLoad.
				return this.cmbBooks.SelectedIndex;
			}
			set
			{
				m_selectedStudyIndex = value;
			}
		}
		
		private void opt_CheckedChanged(object sender, System.EventArgs e)
		{
			// CheckedChanged fires for the button being unchecked too, so the handler ignores
			// sender and works from whichever button is now checked.
			bool bFinish = false;
			if(optNew.Checked)
				m_action = SSActions.Create;
			else if(optOpen.Checked)
			{
				m_action = SSActions.Open;
				bFinish = true;
			}
			else if(optManage.Checked)
				m_action = SSActions.Manage;
			else if(optManageCustom.Checked)
				m_action = SSActions.ManageCustom;
			this.cmbBooks.Enabled = bFinish;

			// Find selected radio button.
			int iSelectedButton = 0;
			for(int i=0; i<Controls.Count; i++)
			{
				RadioButton button = Controls[i] as RadioButton;
				if(button != null && button.Checked)
				{
					// Tags "0" to "3" come from InitializeComponent; the loop scans only direct
					// children, which is where the radio buttons sit.
					iSelectedButton = Int32.Parse(button.Tag.ToString());
				}
			}
			
			// Only Open can finish from this page; every other choice leaves Finish disabled.
			Wizard.EnableFinish(m_action == SSActions.Open);
			SetLabelAndBitmap(iSelectedButton);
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
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StudyMainPage));
			this.optNew = new System.Windows.Forms.RadioButton();
			this.optManage = new System.Windows.Forms.RadioButton();
			this.optOpen = new System.Windows.Forms.RadioButton();
			this.cmbBooks = new System.Windows.Forms.ComboBox();
			this.topLabel = new System.Windows.Forms.Label();
			this.qLabel = new System.Windows.Forms.Label();
			this.optManageCustom = new System.Windows.Forms.RadioButton();
			this.groupBox = new System.Windows.Forms.GroupBox();
			this.bitmapPicBox = new System.Windows.Forms.PictureBox();
			this.hintLabel = new System.Windows.Forms.Label();
			this.groupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
			this.SuspendLayout();
			// 
			// optNew
			// 
			this.optNew.Checked = true;
			resources.ApplyResources(this.optNew, "optNew");
			this.optNew.Name = "optNew";
			this.optNew.TabStop = true;
			this.optNew.Tag = "0";
			this.optNew.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
			// 
			// optManage
			// 
			resources.ApplyResources(this.optManage, "optManage");
			this.optManage.Name = "optManage";
			this.optManage.Tag = "2";
			this.optManage.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
			// 
			// optOpen
			// 
			resources.ApplyResources(this.optOpen, "optOpen");
			this.optOpen.Name = "optOpen";
			this.optOpen.Tag = "1";
			this.optOpen.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
			// 
			// cmbBooks
			// 
			this.cmbBooks.DisplayMember = "Name";
			this.cmbBooks.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbBooks, "cmbBooks");
			this.cmbBooks.Name = "cmbBooks";
			// 
			// topLabel
			// 
			resources.ApplyResources(this.topLabel, "topLabel");
			this.topLabel.Name = "topLabel";
			// 
			// qLabel
			// 
			resources.ApplyResources(this.qLabel, "qLabel");
			this.qLabel.Name = "qLabel";
			// 
			// optManageCustom
			// 
			resources.ApplyResources(this.optManageCustom, "optManageCustom");
			this.optManageCustom.Name = "optManageCustom";
			this.optManageCustom.Tag = "3";
			this.optManageCustom.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
			// 
			// groupBox
			// 
			this.groupBox.Controls.Add(this.bitmapPicBox);
			this.groupBox.Controls.Add(this.hintLabel);
			this.groupBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			resources.ApplyResources(this.groupBox, "groupBox");
			this.groupBox.Name = "groupBox";
			this.groupBox.TabStop = false;
			// 
			// bitmapPicBox
			// 
			resources.ApplyResources(this.bitmapPicBox, "bitmapPicBox");
			this.bitmapPicBox.Name = "bitmapPicBox";
			this.bitmapPicBox.TabStop = false;
			// 
			// hintLabel
			// 
			resources.ApplyResources(this.hintLabel, "hintLabel");
			this.hintLabel.Name = "hintLabel";
			// 
			// StudyMainPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox);
			this.Controls.Add(this.optManageCustom);
			this.Controls.Add(this.qLabel);
			this.Controls.Add(this.topLabel);
			this.Controls.Add(this.cmbBooks);
			this.Controls.Add(this.optOpen);
			this.Controls.Add(this.optManage);
			this.Controls.Add(this.optNew);
			this.Name = "StudyMainPage";
			this.groupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		protected void SetLabelAndBitmap(int index)
		{
            if ((m_bitmaps != null) && (m_bitmaps.Length >= index))
                bitmapPicBox.Image = m_bitmaps[index];
            if ((m_hints != null) && (m_hints.Length >= index))
                hintLabel.Text = m_hints[index];
		}
	}
}

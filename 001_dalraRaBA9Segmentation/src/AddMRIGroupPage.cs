/*
 * Wizard page where the user builds an ordered list of MRI group names for a segmentation report.
 * The names on offer are read from survey data in OnLoad and cached in m_addGroups. The Add button
 * opens SelectMRIGroupsDlg with only the names not yet listed, and Delete, Up and Down edit and
 * reorder the list box. Add and Delete end by calling SetAddDeleteEnabledState, which caps the
 * list at four entries and lets the wizard advance only with three or more. The list box is the
 * page's only store of the choice: SelectedGroupNames and WriteResults turn it into one string,
 * and the setter rebuilds it from a semicolon-separated string.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using dalraRa.ReportingRuntime;
using dalraRa.Common;


namespace dalraRa.BA9Segmentation 
{
	[Guid("9292DA7D-E94E-4aaa-8819-F33A6CDB89C9")]
	[ClassInterface(ClassInterfaceType.None)]
	public class AddMRIGroupPage : dalraRa.CommonPages.BaseStaticImagePage
    {
        public AddMRIGroupPage()
        {
            dalraRa.Common.Utilities.InitUICulture();
			// This call is required by the Windows Form Designer.
			InitializeComponent();
			
            // The prompt is a localized format string, and the segmentation provider title read
            // from the dataset is inserted into it.
            label1.Text = String.Format(dalraRa.Common.RMW.GetStr("IDS_CHOOSE_MRI_GROUPS_FOR_REPORT", this), DatasetUtilities.ReadSegmentationUIValue("IDS_SEGMENTATION_PROVIDER_TITLE"));
        }

        #region Class Constants

        /// <summary>
        /// Upper limit on listed groups. Add is disabled once the list holds four, and the dialog
        /// is told how many more fit, which is 4 minus the current count.
        /// </summary>
        private const int MaxProfilesNeeded = 4;
        /// <summary>
        /// Next is enabled only when at least three groups are listed, so a list of two keeps the
        /// wizard on this page.
        /// </summary>
        private const int MinProfilesNeeded = 3;
        public const string IN_ADD_GROUP = "AdditionalMRIGroup";

        #endregion

        #region Class Private Members

        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Cached names offered by the Add dialog. An empty array means they are not loaded yet or
        /// loading failed, and that makes OnLoad try again on the next visit.
        /// </summary>
        private string[] m_addGroups = new string[0];

		/// <summary>
		/// Value behind AdditionalGroup. It falls back to TargetCustomersControl.NO_GROUP in place
		/// of null or empty.
		/// </summary>
		private string  m_selectedGroup = TargetCustomersControl.NO_GROUP;
        
		#endregion

		#region Form Designer generated code


		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_btnDelete;
        private System.Windows.Forms.Button m_btnAdd;
        private System.Windows.Forms.ListBox lb_SelectedMRIGroups;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.Button btnDown;
		
		#endregion

		#region Class Override Members
        /// <summary>
        /// Reads the available group names only while the cache is empty, so the survey data is
        /// read once per successful load. A BAException leaves the cache empty, disables Next and
        /// shows the localized error with the exception text appended as the cause.
        /// </summary>
        public override bool OnLoad()
        {
            bool result = base.OnLoad();

            if (m_addGroups.Length == 0)
            {
                try
                {
                    IMRIDataProvider res = new MRISurveyData();
                    
                    m_addGroups = res.Groups;
                }
                catch (BAException exc)
                {
                    m_addGroups = new string[0];
                    Wizard.EnableNext(false);
                    string msg = RMW.GetStr("IDS_ERR_SURVEY_DB_NOT_FOUND", this) + "\r\n" + RMW.GetStr("IDS_CAUSE", this) + ": ";
                    Utilities.ShowErrorMessage(Handle, msg + exc.Message);
                }
            }

            // Each visit resets AdditionalGroup to the no-group value, whatever was assigned
            // before.
            m_selectedGroup = TargetCustomersControl.NO_GROUP;

            // Recomputes Add, Delete and Next from the current list count once the error handling
            // above is done.
            SetAddDeleteEnabledState();

            return result;
        }

        /// <summary>
        /// Stores the listed names under SSAdditionalGroup in list-box order, as the same string
        /// that SelectedGroupNames returns. A null property set writes nothing.
        /// </summary>
        protected override void WriteResults(ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
        {
            if (propertySet == null)
                return;

            propertySet.SetProperty("SSAdditionalGroup",
                Utilities.CollectionToString(GetSelectedGroupNames()));
        }

        [WizardParamProperty(DefaultValue = "")]
        [ResultProperty(LinkedTo = "SSAdditionalGroup")]
        public string SelectedGroupNames
        {
            //Note: ArrayList can't be used because it is IDispatchable

            get
            { 
                return Utilities.CollectionToString(GetSelectedGroupNames()); 
            }

            // Replaces the list with the names split from value on ';'. Each name goes through
            // AddMRIGroupToListBox, so duplicates are dropped and the first name is selected:
            // "A;B;A" yields A and B, with A selected. BeginUpdate and EndUpdate hold off
            // redrawing while the list is rebuilt. Button states are not recomputed here; OnLoad
            // does that.
            set
            {
                lb_SelectedMRIGroups.BeginUpdate();

                if (lb_SelectedMRIGroups.Items.Count != 0)
                    lb_SelectedMRIGroups.Items.Clear();

                foreach (string group in ArrayList.Adapter(Utilities.StringToCollection(value, ';')))
                {
                    AddMRIGroupToListBox(group);
                }

                lb_SelectedMRIGroups.EndUpdate();
            }
        }

        [WizardParamProperty]
        public string AdditionalGroup
        {
            get { return m_selectedGroup; }
            // Null or empty input is stored as TargetCustomersControl.NO_GROUP, so assigning null
            // and reading it back gives the no-group value.
            set
            {
                m_selectedGroup = value;

                if ((m_selectedGroup == null) || (m_selectedGroup == ""))
                    m_selectedGroup = TargetCustomersControl.NO_GROUP;
            }
        }

        #endregion

        #region Dynamic Event Handlers Management

        private void cmbAddGroups_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }

        #endregion

        #region Form Designer generated code

        #region Form Designer generated code

        /// <summary>
        /// Swaps the selected item with the one above it and keeps it selected. Nothing moves when
        /// there is no selection (index -1) or the top item is selected. Example: with index 2
        /// selected, items 1 and 2 swap and the selection becomes 1.
        /// </summary>
        private void btnUp_Click(object sender, System.EventArgs e)
        {
            int index = this.lb_SelectedMRIGroups.SelectedIndex;
            if (index > 0 && index < this.lb_SelectedMRIGroups.Items.Count)
            {
                object temp = this.lb_SelectedMRIGroups.Items[index];
                this.lb_SelectedMRIGroups.Items[index] = this.lb_SelectedMRIGroups.Items[index - 1];
                this.lb_SelectedMRIGroups.Items[index - 1] = temp;
                this.lb_SelectedMRIGroups.SelectedIndex = index - 1;
            }
        }

        /// <summary>
        /// Mirror of btnUp_Click that swaps with the item below, so the last item or no selection
        /// leaves the list unchanged.
        /// </summary>
        private void btnDown_Click(object sender, System.EventArgs e)
        {
            int index = this.lb_SelectedMRIGroups.SelectedIndex;
            if (index >= 0 && index < this.lb_SelectedMRIGroups.Items.Count - 1)
            {
                object temp = this.lb_SelectedMRIGroups.Items[index];
                this.lb_SelectedMRIGroups.Items[index] = this.lb_SelectedMRIGroups.Items[index + 1];
                this.lb_SelectedMRIGroups.Items[index + 1] = temp;
                this.lb_SelectedMRIGroups.SelectedIndex = index + 1;
            }
        }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddMRIGroupPage));
            this.label1 = new System.Windows.Forms.Label();
            this.m_btnDelete = new System.Windows.Forms.Button();
            this.m_btnAdd = new System.Windows.Forms.Button();
            this.lb_SelectedMRIGroups = new System.Windows.Forms.ListBox();
            this.btnUp = new System.Windows.Forms.Button();
            this.btnDown = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_btnDelete
            // 
            resources.ApplyResources(this.m_btnDelete, "m_btnDelete");
            this.m_btnDelete.Name = "m_btnDelete";
            this.m_btnDelete.Click += new System.EventHandler(this.m_btnDelete_Click);
            // 
            // m_btnAdd
            // 
            resources.ApplyResources(this.m_btnAdd, "m_btnAdd");
            this.m_btnAdd.Name = "m_btnAdd";
            this.m_btnAdd.Click += new System.EventHandler(this.m_btnAdd_Click);
            // 
            // lb_SelectedMRIGroups
            // 
            resources.ApplyResources(this.lb_SelectedMRIGroups, "lb_SelectedMRIGroups");
            this.lb_SelectedMRIGroups.Name = "lb_SelectedMRIGroups";
            // 
            // btnUp
            // 
            resources.ApplyResources(this.btnUp, "btnUp");
            this.btnUp.Name = "btnUp";
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnDown
            // 
            resources.ApplyResources(this.btnDown, "btnDown");
            this.btnDown.Name = "btnDown";
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // AddMRIGroupPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.lb_SelectedMRIGroups);
            this.Controls.Add(this.m_btnDelete);
            this.Controls.Add(this.m_btnAdd);
            this.Controls.Add(this.label1);
            this.Name = "AddMRIGroupPage";
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.m_btnAdd, 0);
            this.Controls.SetChildIndex(this.m_btnDelete, 0);
            this.Controls.SetChildIndex(this.lb_SelectedMRIGroups, 0);
            this.Controls.SetChildIndex(this.btnUp, 0);
            this.Controls.SetChildIndex(this.btnDown, 0);
            this.ResumeLayout(false);

        }

		#endregion

        #region Dynamic Event Handlers

        /// <summary>
        /// Offers only cached names that are not already listed, and limits the dialog to the free
        /// slots: with one name listed, MaxAllowedGroups is 4 - 1 = 3. Chosen names are appended
        /// through AddMRIGroupToListBox, which skips duplicates. Button states are refreshed
        /// whether or not the dialog was confirmed.
        /// </summary>
        private void m_btnAdd_Click(object sender, System.EventArgs e)
        {
            SelectMRIGroupsDlg dlg = new SelectMRIGroupsDlg();

            IArray groups = new ESRI.ArcGIS.esriSystem.ArrayClass();
            foreach (string item in m_addGroups)
            {
                if (!lb_SelectedMRIGroups.Items.Contains(item))
                    groups.Add(item);
            }
            dlg.GroupNames = groups;

            dlg.MaxAllowedGroups = MaxProfilesNeeded - lb_SelectedMRIGroups.Items.Count;

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                string[] nSelectGroup = dlg.SelectedGroups;

                foreach (string group in nSelectGroup)
                    AddMRIGroupToListBox(group);
            }
            dlg = null;
            SetAddDeleteEnabledState();
        }

        /// <summary>
        /// Removes the selected item and keeps a selection at the same position, or on the new last
        /// item when the last one was removed. Example: with three items, deleting index 2 leaves
        /// two and selects index 1, while deleting index 0 selects the new first item.
        /// </summary>
        private void m_btnDelete_Click(object sender, System.EventArgs e)
        {
            int idx = lb_SelectedMRIGroups.SelectedIndex;
            object item = lb_SelectedMRIGroups.SelectedItem;

            lb_SelectedMRIGroups.Items.Remove(item);

            if (lb_SelectedMRIGroups.Items.Count > 0)
                lb_SelectedMRIGroups.SelectedIndex = idx - 
                    ((idx == lb_SelectedMRIGroups.Items.Count) ? 1 : 0);

            SetAddDeleteEnabledState();
        }

        #endregion

        #region Private Helper Methods

        /// <summary>
        /// Add stays enabled below four items and Delete whenever any item exists. Next is then set
        /// from the minimum count.
        /// </summary>
        private void SetAddDeleteEnabledState()
        {
            int count = lb_SelectedMRIGroups.Items.Count;

            m_btnAdd.Enabled = (count < MaxProfilesNeeded);
            m_btnDelete.Enabled = (count > 0);
            SetNextEnabledState();
        }

        private void SetNextEnabledState()
        {
            Wizard.EnableNext(lb_SelectedMRIGroups.Items.Count >= MinProfilesNeeded);
        }

        /// <summary>
        /// Ignores a name that is already in the list. The first name added to an empty list
        /// becomes the selection, which gives Delete and the move buttons an item to act on.
        /// </summary>
        private void AddMRIGroupToListBox(string groupName)
        {
            if (lb_SelectedMRIGroups.Items.Contains(groupName))
                return;

            lb_SelectedMRIGroups.Items.Add(groupName);

            if (lb_SelectedMRIGroups.Items.Count == 1)
                lb_SelectedMRIGroups.SelectedItem = groupName;
        }

        /// <summary>
        /// Copies the list-box items as strings in display order. SelectedGroupNames and
        /// WriteResults emit this order.
        /// </summary>
        private ArrayList GetSelectedGroupNames()
        {
            ArrayList res = new ArrayList();

            for (int i = 0; i < lb_SelectedMRIGroups.Items.Count; i++)
                res.Add(lb_SelectedMRIGroups.Items[i].ToString());

            return res;
        }

        #endregion

        #endregion
    }
}

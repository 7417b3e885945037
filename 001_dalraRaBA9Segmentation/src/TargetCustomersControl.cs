/*
 * Keeps a list of 3 or 4 MRI survey group names on top of the CoreDevSegmentsControl page. OnLoad
 * fills an empty list from the segmentation task's predefined groups, or three fixed names, and
 * reads the available groups from MRISurveyData once. The Add button picks more groups in
 * SelectMRIGroupsDlg, limited by the room left, and Delete removes the highlighted one; both
 * refresh the ErrorProvider and button states. OnDeactivate writes the joined list under
 * "SSAdditionalGroup" and refuses to leave when the count is out of range. SelectedGroupNames
 * rebuilds the list from a ';'-separated string.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using dalraRa.Common;
using dalraRa.ReportingRuntime;
using BACommonInterfacesLib;

namespace dalraRa.BA9Segmentation
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("1E887B74-02DA-44c1-AFE0-C82FA85E9358")]
	public class TargetCustomersControl : dalraRa.BA9Segmentation.CoreDevSegmentsControl
	{
        public static readonly string NO_GROUP = WizardUtilities.NoneStringLowercased;
        public const string sPropAdditionalGroup = "SSAdditionalGroup";
		/// <summary>
		/// Together with MinProfilesNeeded this is the allowed range of 3 to 4 groups, checked on
		/// Add, Delete and OnDeactivate.
		/// </summary>
		private const int MaxProfilesNeeded = 4;
		private const int MinProfilesNeeded = 3;
		public const string IN_ADD_GROUP = "AdditionalMRIGroup";

		private ListBox lb_SelectedMRIGroups;
		private Button m_btnDelete;
		private Button m_btnAdd;
		private System.ComponentModel.IContainer components;
		private ErrorProvider EP;
		private Label label7;
		/// <summary>
		/// Starts empty so the first OnLoad reads the available groups; after a failed read it
		/// stays empty and the next OnLoad tries again.
		/// </summary>
		private string[] m_addGroups = new string[0];

		public TargetCustomersControl()
		{
			Utilities.InitUICulture();
			InitializeComponent();
		}

        public override bool OnLoad()
		{
            bool bRet = base.OnLoad();

			EP.SetIconAlignment(lb_SelectedMRIGroups, ErrorIconAlignment.TopLeft);
			// Fills defaults only when the list is still empty, so groups set earlier through
			// SelectedGroupNames are kept.
			FillMRIListbox();

			if (m_addGroups.Length == 0)
			{
				try
				{
					MRISurveyData tmpProvider = new MRISurveyData();
					m_addGroups = tmpProvider.Groups;
				}
				catch (BAException ex)
				{
					// Only BAException is handled here; other exception types leave OnLoad.
					m_addGroups = new string[0];
                    Utilities.ShowErrorMessage(Handle, RMW.GetStr("IDS_ERR_SURVEY_DB_NOT_FOUND", this) +"\r\n"+RMW.GetStr("IDS_CAUSE", this)+":"+ex.Message);
				}
			}
			
			string tmp = (string)GetProperty("SSAdditionalGroup");
			if (tmp == null)
				tmp = NO_GROUP;

            return bRet;
		}

        public override bool OnDeactivate()
        {
            bool bRet = base.OnDeactivate();

			// The same joined string goes to both the wizard parameters and the results under one
			// key.
			SetParameter("SSAdditionalGroup", Utilities.CollectionToString(GetSelectedGroupNames()));
			SetResult("SSAdditionalGroup", Utilities.CollectionToString(GetSelectedGroupNames()));

			// Leaving with fewer than 3 or more than 4 groups shows the error icon and returns
			// false.
			if (lb_SelectedMRIGroups.Items.Count < MinProfilesNeeded || lb_SelectedMRIGroups.Items.Count > MaxProfilesNeeded)
			{
				EP.SetError(lb_SelectedMRIGroups, "MRI groups count should be 3 or 4");
				bRet = false;
			}

            return bRet;
		}
#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TargetCustomersControl));
			this.lb_SelectedMRIGroups = new System.Windows.Forms.ListBox();
			this.m_btnDelete = new System.Windows.Forms.Button();
			this.m_btnAdd = new System.Windows.Forms.Button();
			this.label7 = new System.Windows.Forms.Label();
			this.EP = new System.Windows.Forms.ErrorProvider(this.components);
			this.panelProfiles.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.EP)).BeginInit();
			this.SuspendLayout();
			// 
			// panelThreshold
			// 
			resources.ApplyResources(this.panelThreshold, "panelThreshold");
			// 
			// lb_SelectedMRIGroups
			// 
			resources.ApplyResources(this.lb_SelectedMRIGroups, "lb_SelectedMRIGroups");
			this.lb_SelectedMRIGroups.Name = "lb_SelectedMRIGroups";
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
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// EP
			// 
			this.EP.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.EP.ContainerControl = this;
			resources.ApplyResources(this.EP, "EP");
			// 
			// TargetCustomersControl
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.lb_SelectedMRIGroups);
			this.Controls.Add(this.m_btnDelete);
			this.Controls.Add(this.m_btnAdd);
			this.Name = "TargetCustomersControl";
			this.Controls.SetChildIndex(this.panelThreshold, 0);
			this.Controls.SetChildIndex(this.panelProfiles, 0);
			this.Controls.SetChildIndex(this.m_btnAdd, 0);
			this.Controls.SetChildIndex(this.m_btnDelete, 0);
			this.Controls.SetChildIndex(this.lb_SelectedMRIGroups, 0);
			this.panelProfiles.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.EP)).EndInit();
			this.ResumeLayout(false);

		}
#endregion

		private void m_btnAdd_Click(object sender, System.EventArgs e)
		{
			SelectMRIGroupsDlg dlg = new SelectMRIGroupsDlg();
			ESRI.ArcGIS.esriSystem.IArray arrGroupNames = new ESRI.ArcGIS.esriSystem.ArrayClass();

			foreach (string groupName in m_addGroups)
				arrGroupNames.Add(groupName);

			dlg.GroupNames = arrGroupNames;
			// Room left in the list, e.g. with 3 groups listed the dialog may return at most 1.
			dlg.MaxAllowedGroups = MaxProfilesNeeded-lb_SelectedMRIGroups.Items.Count;

			if (DialogResult.OK == dlg.ShowDialog(this))
			{
				string[] selectedGroups = dlg.SelectedGroups;
				foreach (string groupName in selectedGroups)
					AddMRIGroupToListBox(groupName);
			}

			dlg = null;

			if (lb_SelectedMRIGroups.Items.Count < MinProfilesNeeded || lb_SelectedMRIGroups.Items.Count > MaxProfilesNeeded)
			{
				EP.SetError(lb_SelectedMRIGroups, "MRI groups count should be 3 or 4");
			}
			else
			{
				// Clears the error icon once the count is back in range.
				EP.SetError(lb_SelectedMRIGroups, "");
			}

			SetAddDeleteEnabledState();

		}

		private void m_btnDelete_Click(object sender, System.EventArgs e)
		{
			int nPos = lb_SelectedMRIGroups.SelectedIndex;
			object item = lb_SelectedMRIGroups.SelectedItem;
			lb_SelectedMRIGroups.Items.Remove(item);

			if (lb_SelectedMRIGroups.Items.Count > 0)
				lb_SelectedMRIGroups.SelectedIndex = nPos - ((nPos == lb_SelectedMRIGroups.Items.Count) ? 1 : 0);

			if (lb_SelectedMRIGroups.Items.Count < MinProfilesNeeded || lb_SelectedMRIGroups.Items.Count > MaxProfilesNeeded)
			{
				EP.SetError(lb_SelectedMRIGroups, "MRI groups count should be 3 or 4");
			}

			SetAddDeleteEnabledState();
		}

		private void SetAddDeleteEnabledState()
		{
			int count = lb_SelectedMRIGroups.Items.Count;
			// Add stays enabled while fewer than 4 groups are listed; Delete needs at least one.
			m_btnAdd.Enabled = count < MaxProfilesNeeded;
			m_btnDelete.Enabled =  count > 0;
		}

		private void AddMRIGroupToListBox(string groupName)
		{
			lb_SelectedMRIGroups.Items.Add(groupName);
			// Selecting the first item added gives Delete a target.
			if (lb_SelectedMRIGroups.Items.Count == 1)
				lb_SelectedMRIGroups.SelectedItem = groupName;
		}

		private ArrayList GetSelectedGroupNames()
		{
			// Collects every item in the list, not only the highlighted one.
			ArrayList groupNames = new ArrayList();
			for (int i = 0; i < lb_SelectedMRIGroups.Items.Count; i++)
				groupNames.Add(lb_SelectedMRIGroups.Items[i].ToString());

			return groupNames;
		}

		#region parameters
		[WizardParamProperty(DefaultValue="")]
		[ResultProperty(LinkedTo="SSAdditionalGroup")]
		public string SelectedGroupNames
		{
			get
			{
				return Utilities.CollectionToString(GetSelectedGroupNames());
			}
			set
			{
				lb_SelectedMRIGroups.BeginUpdate();

				if (lb_SelectedMRIGroups.Items.Count != 0)
				{
					lb_SelectedMRIGroups.Items.Clear();
				}

				// The list is rebuilt from scratch from the ';'-separated value; BeginUpdate and
				// EndUpdate avoid a redraw per item.
				ArrayList tmp = ArrayList.Adapter(Utilities.StringToCollection(value, ';'));
				foreach (string groupName in tmp)
					AddMRIGroupToListBox(groupName);

				lb_SelectedMRIGroups.EndUpdate();
			}
		}
		#endregion																				
																				 
		private void FillMRIListbox()
		{
			if (lb_SelectedMRIGroups.Items.Count != 0)
				return;

			// Sized for 3 values; a predefined set replaces it with an array sized to its entries.
			string [] mriGroups = new string[MinProfilesNeeded];

			bool bPredefinedGroupsFound = false;

			IDSTask segTask = SSUtilities.GetSegmentationStudyTask();
			IDSArrayProperty prop = segTask.ArrayProperties.GetPropertyByName("DevelopingMarketStrategies");
			if (prop != null)
			{
				IDSComplexProperty predefinedGroups = prop.GetPropertyByName("Predefined MRIGroups");
                int count = predefinedGroups.ComplexProperties.Count;
				if (count > 0)
				{
					// Only the first predefined entry is used; each of its simple property values
					// becomes one list item.
					IDSComplexProperty predefinedGroup = predefinedGroups.ComplexProperties.GetProperty(0);
					mriGroups = new string[predefinedGroup.SimpleProperties.Count];
					for (int j = 0; j < predefinedGroup.SimpleProperties.Count; j++)
						mriGroups[j] = predefinedGroup.SimpleProperties.get_PropertyValue(j);

					bPredefinedGroupsFound = true;
				}
			}

			if (!bPredefinedGroupsFound)
			{
				// Used when the task defines no predefined groups: three fixed names, the minimum
				// the page accepts.
				string[] tmpDefaultGroups = new string[3]{"Leisure Activities/Lifestyle", "Sports", "Travel"};
			mriGroups = tmpDefaultGroups;
			}
			
			lb_SelectedMRIGroups.BeginUpdate();
			lb_SelectedMRIGroups.Items.Clear();
			lb_SelectedMRIGroups.Items.AddRange(mriGroups);
			lb_SelectedMRIGroups.EndUpdate();
		}
    }
}

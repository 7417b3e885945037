/*
 * Runs a wizard page that manages existing projects in the repository, plus a maps menu and the
 * command and component that start a new-project wizard. OnLoad binds the default repository and
 * fills the name list through the filter control. Selection changes enable the radio buttons and
 * the Properties menu item, then EnableNextFinish sets the wizard buttons. The chosen action and
 * the selection are shared through m_selAction and the list box. WriteToPropertySet,
 * ReadFromPropertySet and WriteResults move that state in and out of property sets under
 * page-prefixed and plain keys.
 */
using System ; 
using System.Drawing ; 
using System.Runtime.InteropServices ;
using System.Collections;
using System.Reflection; 
using System.Windows.Forms;
using System.ComponentModel;

using ESRI.ArcGIS.Framework ;
using ESRI.ArcGIS.ArcMapUI ;
using ESRI.ArcGIS.Display ;
using ESRI.ArcGIS.Geometry ;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geodatabase ;
using ESRI.ArcGIS.Editor ;
using ESRI.ArcGIS.CatalogUI ;
using ESRI.ArcGIS.Carto ;
using ESRI.ArcGIS.Catalog ;
using ESRI.ArcGIS.Controls;

using dalraRa.Common;
using dalraRa.Repository ;
using dalraRa.ColorCodedMaps ;
using dalraRa.SharedControls ;
using dalraRa.BatchTool;
using dalraRa.BDSWizard ;
using b=dalraRa.BusinessObjects;
using dalraRa.BABDS ;
using dalraRa.Analysis;
using dalraRa.BAInterfaces;
using dalraRa.BACommonInterfaces;

using dalraRa.BAGpFunctions ;

namespace dalraRa.BAExtension
{
	/// <summary>
	/// The fixed GUID together with COM visibility gives the page a stable COM identity; changing
	/// the GUID changes the class identifier that COM clients use.
	/// </summary>
	[Guid("D8247E9E-CBC6-458b-91B2-5EAE64DCD767")]
	[ComVisible(true)]
		
	
	public class BAManageProjectsPage : BaseWizardPage
	{
        /// <summary>
        /// Null until OnLoad runs, so RefreshNameBox and the Delete button need OnLoad to have run
        /// first.
        /// </summary>
        private IBARepository m_repository ;
        /// <summary>
        /// Set by the radio handlers, restored by ReadFromPropertySet and written by both writer
        /// methods; any value other than Activate or Rename takes the multi-item branch of
        /// WriteToPropertySet.
        /// </summary>
        ProjectActions m_selAction = ProjectActions.Activate;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton m_rbMakeActive;
        private System.Windows.Forms.RadioButton m_rbRename;
        /// <summary>
        /// Uses MultiExtended selection, which is why most handlers branch on SelectedItems.Count
        /// rather than SelectedIndex.
        /// </summary>
        private System.Windows.Forms.ListBox m_prjNames;
        private System.Windows.Forms.ContextMenu m_menu;
        private System.Windows.Forms.MenuItem m_miDelete;
        private System.Windows.Forms.MenuItem m_miProperties ;
        private dalraRa.SharedControls.FieldsFilterCtrl fieldsFilterCtrl1;
        private System.Windows.Forms.Button deleteSelected;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Filled only by ReadFromPropertySet with restored project names; it is cleared before
        /// each restore and empty names are skipped.
        /// </summary>
        private System.Collections.ArrayList m_selectedItems = new System.Collections.ArrayList() ;
            
        public BAManageProjectsPage()
		{
            // Runs before InitializeComponent so any culture setup is in place when the designer
            // code applies resources.
            Utilities.InitUICulture();
			InitializeComponent();
            // Set after InitializeComponent, so this string-table text replaces whatever text the
            // resources gave the button.
            deleteSelected.Text = RMW.GetStr("IDS_DELETE_SELECTED", this);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BAManageProjectsPage));
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.fieldsFilterCtrl1 = new dalraRa.SharedControls.FieldsFilterCtrl();
            this.m_prjNames = new System.Windows.Forms.ListBox();
            this.m_menu = new System.Windows.Forms.ContextMenu();
            this.m_miDelete = new System.Windows.Forms.MenuItem();
            this.m_miProperties = new System.Windows.Forms.MenuItem();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_rbMakeActive = new System.Windows.Forms.RadioButton();
            this.m_rbRename = new System.Windows.Forms.RadioButton();
            this.deleteSelected = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.fieldsFilterCtrl1);
            this.groupBox1.Controls.Add(this.m_prjNames);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // fieldsFilterCtrl1
            // 
            this.fieldsFilterCtrl1.FilterString = "";
            resources.ApplyResources(this.fieldsFilterCtrl1, "fieldsFilterCtrl1");
            this.fieldsFilterCtrl1.MatchCase = false;
            this.fieldsFilterCtrl1.Name = "fieldsFilterCtrl1";
            this.fieldsFilterCtrl1.FilterChanged += new dalraRa.SharedControls.FieldsFilterCtrl.OnFilterChanged(this.fieldsFilterCtrl1_FilterChanged);
            // 
            // m_prjNames
            // 
            resources.ApplyResources(this.m_prjNames, "m_prjNames");
            this.m_prjNames.ContextMenu = this.m_menu;
            this.m_prjNames.Name = "m_prjNames";
            this.m_prjNames.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.m_prjNames.SelectedIndexChanged += new System.EventHandler(this.m_prjNames_SelectedIndexChanged);
            this.m_prjNames.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_prjNames_MouseDown);
            // 
            // m_menu
            // 
            this.m_menu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_miDelete,
            this.m_miProperties});
            // 
            // m_miDelete
            // 
            this.m_miDelete.Index = 0;
            resources.ApplyResources(this.m_miDelete, "m_miDelete");
            this.m_miDelete.Click += new System.EventHandler(this.m_miDelete_Click);
            // 
            // m_miProperties
            // 
            this.m_miProperties.Index = 1;
            resources.ApplyResources(this.m_miProperties, "m_miProperties");
            this.m_miProperties.Click += new System.EventHandler(this.m_miProperties_Click);
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.m_rbMakeActive);
            this.groupBox2.Controls.Add(this.m_rbRename);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // m_rbMakeActive
            // 
            resources.ApplyResources(this.m_rbMakeActive, "m_rbMakeActive");
            this.m_rbMakeActive.Name = "m_rbMakeActive";
            this.m_rbMakeActive.CheckedChanged += new System.EventHandler(this.m_rbMakeActive_CheckedChanged);
            // 
            // m_rbRename
            // 
            resources.ApplyResources(this.m_rbRename, "m_rbRename");
            this.m_rbRename.Name = "m_rbRename";
            this.m_rbRename.CheckedChanged += new System.EventHandler(this.m_rbRename_CheckedChanged);
            // 
            // deleteSelected
            // 
            resources.ApplyResources(this.deleteSelected, "deleteSelected");
            this.deleteSelected.Name = "deleteSelected";
            this.deleteSelected.Click += new System.EventHandler(this.deleteSelected_Click);
            // 
            // BAManageProjectsPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.deleteSelected);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.label1);
            this.Name = "BAManageProjectsPage";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion


        /// <summary>
        /// Calls the base first and passes its result through; the repository must be bound before
        /// RefreshNameBox reads project names from it.
        /// </summary>
        public override bool OnLoad()
        {
            bool ret = base.OnLoad();

            m_repository = dalraRa.Repository.BARepository.Default ; 
            RefreshNameBox();

            return ret;
        }

        public override bool OnActivate()
        {
            bool ret = base.OnActivate();

            // Re-checks the radio button that matches the stored action; a value that matches
            // neither case leaves both buttons as they are.
            switch (m_selAction)
            {
                case ProjectActions.Activate:
                    m_rbMakeActive.Checked = true;
                    break;

                case ProjectActions.Rename:
                    m_rbRename.Checked = true;
                    break;
            }
            
            // Wizard buttons are recomputed on every activation because the radio state may have
            // changed while the page was hidden.
            EnableNextFinish();

            return ret;
        }

        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
            try
            {
                if (propertySet == null)
                    return;

                // With no selection SelectedItem is null, so ToString throws; the empty catch
                // swallows it and the later keys, including selAction, are not written.
                if ( m_selAction == ProjectActions.Rename || m_selAction == ProjectActions.Activate)
                {
                    propertySet.SetProperty("ModifyExistingPrj", true);
                    propertySet.SetProperty("ExistingPrjName", m_prjNames.SelectedItem.ToString());
                }
                else
                {
					// Example: page name "P" with two selected names writes P.ItemsToManageCount =
					// 2, P.ItemToManage0 and P.ItemToManage1, the keys ReadFromPropertySet reads
					// back.
					propertySet.SetProperty(this.PageName + ".ItemsToManageCount", m_prjNames.SelectedItems.Count);
					System.Collections.IEnumerator it = m_prjNames.SelectedItems.GetEnumerator();
					int index = 0;
					while (it.MoveNext())
					{
						propertySet.SetProperty(PageName + ".ItemToManage" + index, it.Current.ToString());
						index++;
					}

					propertySet.SetProperty("ModifyExistingPrj", false);
				}
                // Stored as the enum itself under a page-prefixed key; ReadFromPropertySet casts
                // it straight back to ProjectActions.
                propertySet.SetProperty(this.PageName + ".selAction", m_selAction);
            }
            catch {}
        }
        
        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;

            // Each read has its own try, so a missing key falls back to a default: Activate for
            // the action and 0 for the count.
            try 
            {
                m_selAction = (ProjectActions)propertySet.GetProperty(this.PageName + ".selAction");
            }
            catch 
            {
                m_selAction = ProjectActions.Activate;
            }

            int itemsToManageCount = 0 ; 
			try
			{
				itemsToManageCount =(int)propertySet.GetProperty(this.PageName + ".ItemsToManageCount");

			}
			catch{}

			// Cleared before the loop so names from an earlier restore never remain alongside new
			// ones.
			m_selectedItems.Clear();
			if (itemsToManageCount > 0)
			{
                for (int i = 0; i < itemsToManageCount; i++)
                {
                    // A failing read for one index is skipped without stopping the loop, so later
                    // indices are still restored.
                    try
                    {
                        string prjName = (string)propertySet.GetProperty(PageName + ".ItemToManage" + i);
                        if (prjName != "")
                            m_selectedItems.Add(prjName);
                    }
                    catch
                    {
                    }
                }
            }

        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;

            // Unlike WriteToPropertySet, the action goes out as an int under the unprefixed key
            // selAction.
            propertySet.SetProperty("selAction", (int)m_selAction);
           
            if (m_prjNames.SelectedItems.Count > 0)
            {
                // ExistingItemName is written only when at least one item is selected and the
                // action is Activate or Rename.
                if (m_selAction == ProjectActions.Rename || m_selAction == ProjectActions.Activate)
                {
                    propertySet.SetProperty("ExistingItemName", m_prjNames.SelectedItem.ToString());
                }
            }
        }

        //-----------------------------------------------
        // RefreshNameBox
        //-----------------------------------------------
        void RefreshNameBox()
        {
            // Remembers the position of the first selected item, or 0, because Clear discards the
            // selection.
            int activeItemIndex = (m_prjNames.SelectedIndex >= 0 ? m_prjNames.SelectedIndex : 0);
            m_prjNames.Items.Clear();

            IArray prjNames = m_repository.GetProjectsNames();

            for (int k = 0; k < prjNames.Count; k++)
            {
                string prjName = (string)prjNames.get_Element(k);
                // Only names the filter control accepts are listed; an empty filter string is
                // passed to CheckString like any other.
                if (fieldsFilterCtrl1.CheckString(prjName))
                {
                    m_prjNames.Items.Add(prjNames.get_Element(k));
                }
            }

            // Selection is restored by position, not by name. Example: previous index 5 with 3
            // matching items selects index 0; with 0 matching items nothing is selected.
            if (m_prjNames.Items.Count <= activeItemIndex && m_prjNames.Items.Count > 0)
             		m_prjNames.SelectedIndex = 0;
            else
            {
                // Setting SelectedIndex raises SelectedIndexChanged, which updates the radio
                // buttons and menu before this method's own EnableNextFinish call.
                if (m_prjNames.Items.Count > 0)
                    m_prjNames.SelectedIndex = activeItemIndex;
            }


            EnableNextFinish();
        }

        

        
        /// <summary>
        /// Searches the children of a composite layer for an exact, case-sensitive name match. The
        /// first composite child met is recursed into and its result returned at once, even null,
        /// so siblings after it are not examined.
        /// </summary>
        ILayer GetLayerFromGroupLayer(ILayer pLayer, string layerName)
        {
            ICompositeLayer pLyr = pLayer as ICompositeLayer;

            for(int j=0 ; j<pLyr.Count ; j++)
            {
                ILayer sublayer = pLyr.get_Layer(j);
                if (sublayer is ICompositeLayer)
                {
                    return GetLayerFromGroupLayer(sublayer, layerName);
                }
                else
                {
                    if (sublayer.Name.Equals(layerName))
                        return sublayer;
                }
            }

            return null;
        }

          void EnableNextFinish()
        {
            // Recomputed from the current selection on every call rather than cached.
            bool prjNotPresent = DefaultProjectNotPresent();

            int numOfItemsSelected = m_prjNames.SelectedItems.Count;
          
            // Delete is enabled only when at least one item is selected and none of them is the
            // default project.
            deleteSelected.Enabled = (numOfItemsSelected > 0 ? prjNotPresent : false); 
            
            // Activate keeps Finish on and allows Next only for exactly one selected item while
            // its radio is enabled; Rename turns Finish off and needs exactly one non-default
            // item. With neither radio checked, the wizard buttons are left unchanged.
            if (m_rbMakeActive.Checked)
            {
                Wizard.EnableFinish(true);
                Wizard.EnableNext(m_rbMakeActive.Enabled && numOfItemsSelected == 1);
            }
            else if (m_rbRename.Checked)
            {
                Wizard.EnableFinish(false);
                Wizard.EnableNext(numOfItemsSelected == 1 ? prjNotPresent : false);
            }                

        }

        /// <summary>
        /// Shows proerties form for chosen project,
        /// </summary>
        private void ShowPropertiesPrj(string prjName, bool isRename)
        {
            // Looks the project up in BARepository.Default rather than m_repository. Only an OK
            // result reloads the list, and any exception is swallowed.
            try
            {
                IBARepository repository = dalraRa.Repository.BARepository.Default; 
                IBAProject tmpPrj=repository.GetProject(prjName); 
                if (tmpPrj!=null)
                {
                    ProjectPropertiesForm propFrm=new ProjectPropertiesForm();
                    propFrm.Project=tmpPrj;
                    DialogResult dlgResult=propFrm.ShowDialog();
                    if (dlgResult==DialogResult.OK)
                        RefreshNameBox();
                }
            }
            catch
            {
            }
        }
        
        public override bool OnBack()
        {
            return base.OnBack();
        }

        public override bool OnNext()
        {
            // Blocks Next when nothing is selected, whatever state the wizard buttons are in.
            if (m_prjNames.SelectedItems.Count == 0)
                return false;

            return base.OnNext();
        }

        private void m_rbMakeActive_CheckedChanged(object sender, System.EventArgs e)
        {
            // Sets the action without testing Checked, then recomputes the wizard buttons.
            m_selAction = ProjectActions.Activate;
            EnableNextFinish();        
        }

        private void m_rbRename_CheckedChanged(object sender, System.EventArgs e)
        {
            m_selAction = ProjectActions.Rename;
            EnableNextFinish();        
        }

        /// <summary>
        /// Returns true when no selected name equals the default project name, including when the
        /// selection is empty.
        /// </summary>
        bool DefaultProjectNotPresent()
        {
            System.Collections.IEnumerator it = m_prjNames.SelectedItems.GetEnumerator();
            it.Reset();
            while (it.MoveNext())
            {
                if (it.Current.ToString().Equals(dalraRa.Repository.BARepository.DefaultProjectName))
                    return false;
            } 

            return true;
        }

        private void m_prjNames_SelectedIndexChanged(object sender, System.EventArgs e)
        {

            // Index 1 is the Properties item, added second in InitializeComponent.
            MenuItem mnProp = m_menu.MenuItems[1];

            if (m_prjNames.SelectedItems.Count <= 0)
            {
                m_rbMakeActive.Enabled = false;
                m_rbRename.Enabled = false;
                mnProp.Enabled = false;
            }
            else if (m_prjNames.SelectedItems.Count == 1)
            {
                // For one selected item, Activate is offered only if it differs from the current
                // project name read from the application, and Rename only if it is not the default
                // project.
                string prjName = Utilities.GetProjectProperty(m_application);
                m_rbMakeActive.Enabled = (m_prjNames.SelectedItem.ToString() != prjName);
                m_rbRename.Enabled = DefaultProjectNotPresent();
                mnProp.Enabled = true;
            }
            else
            {
                // With several items selected, both actions and Properties are disabled; only the
                // Delete button can still act on them.
                m_rbMakeActive.Enabled = false;
                m_rbRename.Enabled = false;
                mnProp.Enabled = false;
            }

            EnableNextFinish();
        }

        private void m_prjNames_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (MouseButtons.Right == e.Button)
            {
                // Converts the screen mouse position into list coordinates instead of using
                // e.Location.
                var pnt = m_prjNames.PointToClient( Control.MousePosition );
                // Right-click leaves only the item under the cursor selected, so the context menu
                // acts on that one item; IndexFromPoint gives a negative value over empty space,
                // which leaves nothing selected.
                m_prjNames.ClearSelected();
                int index = m_prjNames.IndexFromPoint(pnt);

                if (index >= 0)
                {
                    m_prjNames.SetSelected(index, true);
                }
            }
        }

        private void deleteSelected_Click(object sender, System.EventArgs e)
        {
            if (!DefaultProjectNotPresent())
            {
                MsgUtilities.ShowMessage(this.Handle, 
                    RMW.GetStr("IDS_DEFAULT_PROJECT_CANT", this),
                    RMW.GetStr("IDS_WARNING", this),
                    (int)System.Windows.Forms.MessageBoxButtons.OK | (int)System.Windows.Forms.MessageBoxIcon.Warning);
            }
            else
            {
                if (MsgUtilities.ShowMessage(this.Handle,
                    RMW.GetStr("IDS_SPECIFIED_PROJECT_WILL", this),
                    RMW.GetStr("IDS_WARNING", this),
                    (int)System.Windows.Forms.MessageBoxButtons.YesNo | (int)System.Windows.Forms.MessageBoxIcon.Warning) == (int)System.Windows.Forms.DialogResult.No) return;

                // Names are copied into a separate list before deleting because refreshing the
                // list box changes SelectedItems.
                System.Collections.ArrayList itemsToRemove = new System.Collections.ArrayList();

                System.Collections.IEnumerator it = m_prjNames.SelectedItems.GetEnumerator();
                while (it.MoveNext())
                {
                    itemsToRemove.Add(it.Current.ToString());
                }
                System.Collections.IEnumerator enumObj = itemsToRemove.GetEnumerator(); 

                UtilitiesDesktop.DeletePrj(m_repository, m_application.Document as IMxDocument, enumObj, true);

                // Rename the project 
                string curProjectName=dalraRa.Common.Utilities.GetProjectProperty(m_application);
                it = itemsToRemove.GetEnumerator(); 
                it.Reset();
                while (it.MoveNext())
                {
                    // If the current project was among those deleted, the project group layer and
                    // the project property are switched to the default project name.
                    if (it.Current.ToString().Equals(curProjectName))
                    {
                        Utilities.RenameProjectGroupLayer( m_application, dalraRa.Repository.BARepository.DefaultProjectName );
                        UtilitiesDesktop.SetProjectProperty(m_application, dalraRa.Repository.BARepository.DefaultProjectName);
                        break;
                    }
                }

                // The repository is refreshed before RefreshNameBox so that the reload no longer
                // lists the deleted projects.
                m_repository.Refresh();
                RefreshNameBox();

                // Clears the position-based selection that RefreshNameBox restored.
                m_prjNames.SelectedItems.Clear();
                
                try
                {
                    // If the default name is missing, IndexOf returns -1 and SetSelected throws;
                    // the fallback selects index 0, and on an empty list that also throws and is
                    // ignored.
                    m_prjNames.SetSelected( m_prjNames.Items.IndexOf(dalraRa.Repository.BARepository.DefaultProjectName),true);
                }
                catch
                {
                    try
                    {
                        m_prjNames.SetSelected( 0, true);
                    }
                    catch
                    {
                    }
                }

            }
        }

        private void m_miDelete_Click(object sender, System.EventArgs e)
        {
            // Acts only on a single selected item, which the right-click handler normally ensures.
            if (m_prjNames.SelectedItems.Count != 1)
                return;

            if (m_prjNames.SelectedItem.ToString().Equals(dalraRa.Repository.BARepository.DefaultProjectName))
            {
                MsgUtilities.ShowMessage(this.Handle, 
                    RMW.GetStr("IDS_DEFAULT_PROJECT_CANT", this),
                    RMW.GetStr("IDS_WARNING", this),
                    (int)System.Windows.Forms.MessageBoxButtons.OK | (int)System.Windows.Forms.MessageBoxIcon.Warning);
            }
            else
            {
                if (MsgUtilities.ShowMessage(this.Handle,
                    RMW.GetStr("IDS_SPECIFIED_PROJECT_WILL", this),
                    RMW.GetStr("IDS_WARNING", this),
                    (int)System.Windows.Forms.MessageBoxButtons.YesNo | (int)System.Windows.Forms.MessageBoxIcon.Warning) == (int)System.Windows.Forms.DialogResult.No) return;
            
                // The same enumerator is passed to DeletePrj and then reset so that it can be
                // walked again below.
                System.Collections.IEnumerator it = m_prjNames.SelectedItems.GetEnumerator();

                UtilitiesDesktop.DeletePrj(BARepository.Default as IBARepository, m_application.Document as IMxDocument, it, true);

                it.Reset();
                while (it.MoveNext())
                {
                    string prjToRemove = it.Current.ToString();
                    string curProjectName=dalraRa.Common.Utilities.GetProjectProperty(m_application);
                    if (prjToRemove.Equals(curProjectName))
                    {
                        Utilities.RenameProjectGroupLayer( m_application, dalraRa.Repository.BARepository.DefaultProjectName ); 
                        UtilitiesDesktop.SetProjectProperty(m_application, dalraRa.Repository.BARepository.DefaultProjectName);
                    }

                }
                // Removes only the list entry; unlike deleteSelected, neither the repository nor
                // the list is reloaded here.
                m_prjNames.Items.RemoveAt(m_prjNames.SelectedIndex);
                try
                {
                    m_prjNames.SetSelected( m_prjNames.Items.IndexOf(dalraRa.Repository.BARepository.DefaultProjectName),true);
                }
                catch
                {
                    try
                    {
                        m_prjNames.SetSelected( 0, true);
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void m_miProperties_Click(object sender, System.EventArgs e)
        {
            if (m_prjNames.SelectedItems.Count !=1)
                return;

            // The default project's properties cannot be opened from this menu; a warning is shown
            // instead.
            if (m_prjNames.SelectedItem.ToString().Equals(dalraRa.Repository.BARepository.DefaultProjectName))
            {
                MsgUtilities.ShowMessage(this.Handle, 
                    RMW.GetStr("IDS_DEFAULT_PROJECT_CANT2", this),
                    RMW.GetStr("IDS_WARNING", this),
                    (int)System.Windows.Forms.MessageBoxButtons.OK | (int)System.Windows.Forms.MessageBoxIcon.Warning);
            }
            else
            {
                ShowPropertiesPrj(m_prjNames.SelectedItem.ToString(),true);
            }

        }

        private void fieldsFilterCtrl1_FilterChanged(object sender, System.EventArgs e)
        {
            // Every filter change rebuilds the list, and the selection is restored by position.
            RefreshNameBox();
        }
    }
	

	
    //-----------------------------------------------------------
    // Maps Menu       
    //------------------------------------------------------------
    [Guid("7E5A826E-AB45-45c3-876A-4C7411373A85"), ComVisible(true)]
    public class BAMapsMenu : BABaseMenu
    {
        public BAMapsMenu()
        {
            // Only the caption and the name are set; each item is given by a class-name string and
            // passed false.
            m_caption = RMW.GetStr("IDS_MAPS_MENU", this);
            m_name = "BAMENUFAVORITES";

            AddItem("dalraRa.ColorCodedMaps.ShowColorCodedMapsToolbarCommand", false);
            AddItem("dalraRa.BAExtension.ThematicMappingCommand", false);
            AddItem("dalraRa.BAExtension.BAPrintMapCommand", false);

            AddItem("dalraRa.Repository.BAMapBooksFolderContextMenu" , false); 

            AddItem("dalraRa.BAExtension.BAAGOLMapsMenu" , false); 
        }
    }


	//-----------------------------------------------------------
	//                       BANewProjectCommand
	//-----------------------------------------------------------
    [Guid("43BD48BF-C737-4584-810B-1064EA72D0AE"), ComVisible(true)]
	public class BANewProjectCommand : dalraRa.Common.BaseCommand
	{
		public BANewProjectCommand():base()
		{
			// The resource names must match the embedded PNGs exactly; GetHbitmap creates a GDI
			// bitmap handle from each image.
			Bitmap bmp16=new Bitmap( this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessProjectsNew16.png")); 
			m_bitmap=bmp16.GetHbitmap();

			Bitmap bmp32=new Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessProjectsNew32.png")); 
			m_largeBitmap=bmp32.GetHbitmap();

			m_caption = RMW.GetStr("IDS_CREATE_NEW" , this);
			m_message = RMW.GetStr("IDS_CREATE_NEW2" , this);
			m_name = "BACreateNewProject";  
			m_tooltip = RMW.GetStr("IDS_CREATE_NEW3" , this); 
		}

        public override bool Enabled
        {
            get
            {
                // Checked on every query, so the command follows the license state as it changes.
                return Utilities.IsBAExtensionLicenseCheckedOut();
            }
        }


		protected override BAInterfaces.IBA9Component MainComponent
		{
			get 
			{
				// A new component is returned on every read of the property.
				return new BANewProjectComponent();
			}
		}

	}

    /// <summary>
    /// Builds the new-project wizard from a single name page and creates the named project when the
    /// wizard finishes.
    /// </summary>
    [Guid("C81159AB-D7A3-43ba-85D8-E3875D36FC25"), ComVisible(true)]
	public class BANewProjectComponent : dalraRa.Common.BaseComponent
	{
		/// <summary>
		/// Override base class method.
		/// </summary>
		public override int Init(object Application, ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
		{
			// The base runs first, and only then is the first page built; Init always returns 0.
			base.Init(Application,propertySet) ; 
		
			//first Wizard Page 
			m_firstWizardPage=new BAProjectNamePage(); 
			m_firstWizardPage.Caption=RMW.GetStr("IDS_CREATE_NEW_PROJECT",this); 
			// The page name serves as the prefix that the page's own property keys use.
			m_firstWizardPage.PageName="BANewProjectComponent.BAProjectNamePage"; 
			m_firstWizardPage.Owner=this ;
			return 0 ;
		}
		
        /// <summary>
		/// Executes the wizard. This method is called only if the wizard has finished.
		/// </summary>
		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{	
			// Creates the project named by PrjName, makes it the current project and saves a
			// document under its name; any exception is shown in an error message box.
			try
			{
				IBARepository repository = BARepository.Default; 
				IBAProject curProject = repository.CreateProject(GetProperty("PrjName", resultProperties) as string );
				dalraRa.Common.UtilitiesDesktop.SetProjectProperty(m_application, curProject.ProjectName);
				UtilitiesDesktop.SaveProjectMXD(curProject.ProjectName);
			}
			catch(Exception exc)
			{
				string message=exc.Message ; 
				MessageBox.Show(message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		public override int LoadBitmap
		{
			get 
			{
				// Always returns 0.
				return 0;
			}
		}

		public override string DefaultItemName
		{
			get
			{
				// Always returns null.
				return null ; 
			}
		}

	}

}

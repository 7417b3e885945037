using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using dalraRa.Common;
using dalraRa.Common.DataAccess;
using dalraRa.Common.UI;
using dalraRa.Management;
using dalraRa.Preferences;
using dalraRa.Repository;
using dalraRa.BAExtension;
using dalraRa;
using ESRI.ArcGIS.GISClient;



namespace dalraRa.BAExtension.ProjectExplorer
{
	/// <summary>
	/// A modal dialog that manages saved views, stored as XML files in a Views folder next to the
	/// project's StoreLayers folder. The constructor that takes a project and an XmlDocument loads
	/// the list of views. New saves that document under a name the user types, Rename renames the
	/// file, and Remove and Remove All delete files. After each action the list is reloaded from
	/// disk and the button states are updated. Apply and Close end the dialog with OK or Cancel,
	/// and the caller then reads ViewName.
	/// </summary>
	public class manageDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btRename;
		private System.Windows.Forms.Button btRemove;
		private System.Windows.Forms.Button btRemoveAll;
		private System.Windows.Forms.Button btApply;
        private System.Windows.Forms.Button btClose;
		private System.Windows.Forms.ListBox viewListBox;
		private System.Windows.Forms.Button btNew;

        /// <summary>
        /// The project whose store layers folder is used to find the Views folder.
        /// </summary>
        private string projectName;
        /// <summary>
        /// Set by UpdateViewListBox. The button handlers use it, so the list must be loaded first,
        /// as the two-argument constructor does. The parameterless constructor leaves it null.
        /// </summary>
        private BAInterfaces.IBARepository m_repository;
        /// <summary>
        /// The XML document that the New button saves as a view.
        /// </summary>
        private System.Xml.XmlDocument m_currState;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;

        public string ViewName
        {
            get
            {
            // Throws when nothing is selected. Apply is disabled in that case, so an OK result
            // normally comes with a selection.
            return viewListBox.SelectedItem.ToString();
            }
        }

		public manageDialog()
		{
            InitializeComponent();
                       
		}

        public manageDialog(string project, System.Xml.XmlDocument tmp)
        {
            projectName = project;
            m_currState = tmp;
            InitializeComponent();
            // Fills the list and selects the first view if any exist.
            UpdateViewListBox(0, "", false);
            UpdateControlsEnable();
        }



        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void UpdateViewListBox(int selIndex, string viewName, bool useViewName)
        {
            // The repository is created again through its ProgID factory on every refresh.
            Type repFactType = Type.GetTypeFromProgID("dalraRa.Repository.BARepositoryFactory");
            BAInterfaces.IBARepositoryFactory barepFactory = (BAInterfaces.IBARepositoryFactory)(Activator.CreateInstance(repFactType));
            m_repository = barepFactory.Repository;
            BAInterfaces.IBAProject project = (BAInterfaces.IBAProject)m_repository.GetProject(projectName);

            string storeLayerFolder = project.StoresFolder.Path;
            // Removes the trailing 11 characters, the length of "StoreLayers", and appends
            // "Views\". For example, D:\Proj\StoreLayers becomes D:\Proj\Views\. This assumes the
            // store path ends in exactly that folder name with no trailing separator.
            int indexStr = storeLayerFolder.Length - "StoreLayers".Length;
            string viewFolder = storeLayerFolder.Substring(0, indexStr) + "Views\\";

            // Creates the folder when it is missing, so listing a new project's views finds
            // nothing instead of failing.
            if (!Directory.Exists(viewFolder))
            {
                Directory.CreateDirectory(viewFolder);
            }

            // Only .xml files are listed, and each is shown by its file name without the
            // extension.
            string[] files = Directory.GetFiles(viewFolder, "*.xml");

            viewListBox.Items.Clear();
            for (int i = 0; i < files.Length; i++)
            {
                string addedItem = Path.GetFileNameWithoutExtension(files[i]);
                viewListBox.Items.Add(addedItem);

                // When useViewName is set and a file name matches viewName, that file's index
                // replaces selIndex.
                if (useViewName && viewName.Equals(addedItem))
                {
                    selIndex = i;
                }
            }

            // An empty folder leaves the list with no selection.
            if (files.Length > 0)
            {
                viewListBox.SelectedIndex = selIndex;
            }
        }

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(manageDialog));
			this.label1 = new System.Windows.Forms.Label();
			this.btRename = new System.Windows.Forms.Button();
			this.btRemove = new System.Windows.Forms.Button();
			this.btRemoveAll = new System.Windows.Forms.Button();
			this.btApply = new System.Windows.Forms.Button();
			this.btClose = new System.Windows.Forms.Button();
			this.viewListBox = new System.Windows.Forms.ListBox();
			this.btNew = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// btRename
			// 
			resources.ApplyResources(this.btRename, "btRename");
			this.btRename.Name = "btRename";
			this.btRename.Click += new System.EventHandler(this.btRename_Click);
			// 
			// btRemove
			// 
			resources.ApplyResources(this.btRemove, "btRemove");
			this.btRemove.Name = "btRemove";
			this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
			// 
			// btRemoveAll
			// 
			resources.ApplyResources(this.btRemoveAll, "btRemoveAll");
			this.btRemoveAll.Name = "btRemoveAll";
			this.btRemoveAll.Click += new System.EventHandler(this.btRemoveAll_Click);
			// 
			// btApply
			// 
			this.btApply.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.btApply, "btApply");
			this.btApply.Name = "btApply";
			// 
			// btClose
			// 
			this.btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btClose, "btClose");
			this.btClose.Name = "btClose";
			// 
			// viewListBox
			// 
			resources.ApplyResources(this.viewListBox, "viewListBox");
			this.viewListBox.Name = "viewListBox";
			// 
			// btNew
			// 
			resources.ApplyResources(this.btNew, "btNew");
			this.btNew.Name = "btNew";
			this.btNew.Click += new System.EventHandler(this.btNew_Click);
			// 
			// manageDialog
			// 
			this.AcceptButton = this.btApply;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.btClose;
			this.Controls.Add(this.btNew);
            this.Controls.Add(this.viewListBox);
			this.Controls.Add(this.btClose);
			this.Controls.Add(this.btApply);
			this.Controls.Add(this.btRemoveAll);
			this.Controls.Add(this.btRemove);
			this.Controls.Add(this.btRename);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "manageDialog";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);


        }

        // New button,生成一个xml文件
        private void btNew_Click(object sender, EventArgs e)
        {
            string viewName = "";
            ViewNameDialog viewDialog = new ViewNameDialog();
            if (DialogResult.OK == viewDialog.ShowDialog())
            {
                viewName = viewDialog.ViewName;
                // An empty name from the dialog cancels the action without saving anything.
                if (viewName.Equals(string.Empty) || viewName.Equals(""))
                    return;
            }
            else
            {
                return;
            }

            BAInterfaces.IBAProject project = (BAInterfaces.IBAProject)m_repository.GetProject(projectName);
            string storeLayerFolder = project.StoresFolder.Path;
            int indexStr = storeLayerFolder.Length - "StoreLayers".Length;
            string viewFolder = storeLayerFolder.Substring(0, indexStr) + "Views\\";
            // The file is Views\<name>.xml. XmlDocument.Save overwrites an existing file with the
            // same name.
            string downloadViewLocation = viewFolder + viewName + ".xml";
            m_currState.Save(downloadViewLocation);

            // Reloads the list and selects the view that was just saved.
            UpdateViewListBox(0, viewName, true);
            UpdateControlsEnable();
        }

        // rename button,改变.xml文件名字
        private void btRename_Click(object sender, EventArgs e)
        {
            // The old name is read before the name dialog opens, so the selection cannot change in
            // between.
            string selectedViewName = viewListBox.SelectedItem.ToString();
            string newViewName = "";

            ViewNameDialog viewDialog = new ViewNameDialog();
            if (DialogResult.OK == viewDialog.ShowDialog())
            {
                newViewName = viewDialog.ViewName;
            }
            else
            {
                return;
            }

            BAInterfaces.IBAProject project = (BAInterfaces.IBAProject)m_repository.GetProject(projectName);
            string storeLayerFolder = project.StoresFolder.Path;
            int indexStr = storeLayerFolder.Length - "StoreLayers".Length;
            string viewFolder = storeLayerFolder.Substring(0, indexStr) + "Views\\";
            string newViewLocation = viewFolder + newViewName + ".xml";
            string oldViewLocation = viewFolder + selectedViewName + ".xml";

            // File.Move throws if a view with the new name already exists.
            File.Move(oldViewLocation, newViewLocation);

            // Reloads the list and selects the renamed view.
            UpdateViewListBox(0, newViewName, true);

        }

        // Remove button,remove选中的view
        private void btRemove_Click(object sender, EventArgs e)
        {
            string viewName = viewListBox.SelectedItem.ToString();

            BAInterfaces.IBAProject project = (BAInterfaces.IBAProject)m_repository.GetProject(projectName);
            string storeLayerFolder = project.StoresFolder.Path;
            int indexStr = storeLayerFolder.Length - "StoreLayers".Length;
            string viewFolder = storeLayerFolder.Substring(0, indexStr) + "Views\\";           
            string downloadViewLocation = viewFolder + viewName + ".xml";

            // Deletes the selected view's file, then reloads the list with the first item
            // selected.
            File.Delete(downloadViewLocation);
            UpdateViewListBox(0, "", false);
            UpdateControlsEnable();
        }

        // RemoveAll button,remove所有view
        private void btRemoveAll_Click(object sender, EventArgs e)
        {
            BAInterfaces.IBAProject project = (BAInterfaces.IBAProject)m_repository.GetProject(projectName);
            string storeLayerFolder = project.StoresFolder.Path;
            int indexStr = storeLayerFolder.Length - "StoreLayers".Length;
            string viewFolder = storeLayerFolder.Substring(0, indexStr) + "Views\\";

            // The count is taken once. Each pass deletes the file shown at index 0 and reloads the
            // list from disk, so the next view moves to index 0. For example, views a, b and c are
            // deleted in that order over three passes.
            int viewCount = viewListBox.Items.Count;
            for(int i = 0; i < viewCount; i ++)
            {
                string viewName = viewListBox.Items[0].ToString();
                string downloadViewLocation = viewFolder + viewName + ".xml";
                File.Delete(downloadViewLocation);
                UpdateViewListBox(0, "", false);
            }

            UpdateControlsEnable();

        }

        private void UpdateControlsEnable()
        {
            // With no views, only New and Close stay enabled.
            if (viewListBox.Items.Count == 0)
            {
                btRemove.Enabled = false;               
                btRemoveAll.Enabled = false;
                btRename.Enabled = false;
                btApply.Enabled = false;
            }
            else
            {
                btRemove.Enabled = true;
                btRemoveAll.Enabled = true;
                btRename.Enabled = true;
                btApply.Enabled = true;
            }

            // Without a selection, the actions on a single view are disabled, but Remove All stays
            // enabled while views exist.
            if (viewListBox.SelectedItems.Count == 0)
            {
                btRemove.Enabled = false;
                btApply.Enabled = false;
                btRename.Enabled = false;
            }

        }

	}
}

/*
 * Fills the action list from ItemsActions, the project list from the repository and the item list
 * from the chosen project's folders, then reselects the action, project and items that
 * ReadFromPropertySet restored. While the lists are filled, m_filling is set so their change
 * handlers do nothing; afterwards each selection change runs UpdateButtons, which enables Next and
 * Finish from the selected action and the number of items chosen. The chosen project name, action
 * and items are cached in fields that WriteToPropertySet keeps under names prefixed by PageName,
 * and the lists take precedence over the cache once they hold something. Delete and Rename find
 * items through GetFolders, call the overridable DeleteItems or RenameItem, and then refill the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using dalraRa.BAInterfaces;
using dalraRa.Common;
using dalraRa.Repository;

namespace dalraRa.CommonPages
{
    /// <summary>
    /// The manage page of a wizard: a project, the items of its folder (Folder / GetFolders), and
    /// the actions the page kind offers for them (ItemsActions). Delete and Rename act at once
    /// (DeleteItems, ShowRenameDialog + RenameItem); the other actions are carried out by the
    /// component or by the pages that follow. Results: ManageAction (int), ManageItems
    /// (string[]), ProjectName, Folder.
    /// </summary>
    [ComVisible(true)]
    public class BaseManagePage : BaseWizardPage
    {
        protected Label label1;
        protected GroupBox groupBox1;
        protected ComboBox cbProjects;
        protected ListBox lbItems;
        protected ListBox lbActions;
        protected Button btnDelete;
        protected Button btnRename;

        /// <summary>Question asked before the chosen items are deleted.</summary>
        protected string MSG_ALL_ITEMS_WILL_BE_DELETED = "The selected items will be deleted. Do you want to continue?";
        /// <summary>Told when the chosen items belong to a project that isn't the active one.</summary>
        protected string MSG_ACTIVE_PROJECT_WILL_BE_CHANGED = "The active project will be changed. Do you want to continue?";
        /// <summary>Whether the items can be shown (added to the map); pages of items that aren't layers switch it off.</summary>
        protected bool enableShowButton = true;

        /// <summary>
        /// Makes OnLoad call SpecializeDialog only on its first run.
        /// </summary>
        private bool m_specialized;
        /// <summary>
        /// The actions OnLoad put in lbActions, kept so the restored action's index can be found.
        /// </summary>
        private ManageActionClass[] m_actions = new ManageActionClass[0];
        /// <summary>
        /// Null until restored from the parameters, picked in the combo box, or filled in from the
        /// active project by SelectedProject.
        /// </summary>
        private string m_selectedProject;
        /// <summary>
        /// Action restored from the parameters, returned by ManageAction only while lbActions has
        /// no selection; -1 means none.
        /// </summary>
        private int m_manageAction = -1;
        /// <summary>
        /// Item names restored from the parameters; ManageItems returns them only while lbItems is
        /// empty, and OnLoad reselects them.
        /// </summary>
        private string[] m_manageItems = new string[0];
        /// <summary>
        /// Set while code fills or selects in the lists so the SelectedIndexChanged handlers skip
        /// their work; FillItems and OnLoad set it and clear it again.
        /// </summary>
        private bool m_filling;

        public BaseManagePage()
        {
            this.label1 = new Label();
            this.groupBox1 = new GroupBox();
            this.cbProjects = new ComboBox();
            this.lbItems = new ListBox();
            this.lbActions = new ListBox();
            this.btnDelete = new Button();
            this.btnRename = new Button();
            this.SuspendLayout();

            this.label1.Name = "label1";
            this.label1.Text = "Choose the items and what to do with them.";
            this.label1.Location = new Point(8, 6);
            this.label1.Size = new Size(500, 20);

            this.cbProjects.Name = "cbProjects";
            this.cbProjects.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbProjects.Location = new Point(8, 30);
            this.cbProjects.Size = new Size(300, 21);
            this.cbProjects.SelectedIndexChanged += delegate
            {
                // Changes made while filling are ignored, so loading the project list doesn't
                // overwrite m_selectedProject; a user's pick lists the items of the new project.
                if (m_filling)
                    return;
                m_selectedProject = cbProjects.SelectedItem as string;
                FillItems();
                UpdateButtons();
            };

            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Text = "Items";
            this.groupBox1.Location = new Point(8, 58);
            this.groupBox1.Size = new Size(300, 260);
            this.lbItems.Name = "lbItems";
            // Several items can be chosen; UpdateButtons accepts that only for actions that allow
            // multiple items.
            this.lbItems.SelectionMode = SelectionMode.MultiExtended;
            this.lbItems.Dock = DockStyle.Fill;
            this.lbItems.SelectedIndexChanged += delegate { if (!m_filling) UpdateButtons(); };
            this.groupBox1.Controls.Add(this.lbItems);

            this.lbActions.Name = "lbActions";
            this.lbActions.Location = new Point(316, 64);
            this.lbActions.Size = new Size(196, 160);
            this.lbActions.SelectedIndexChanged += delegate { if (!m_filling) UpdateButtons(); };

            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Text = "Delete";
            this.btnDelete.Location = new Point(316, 232);
            this.btnDelete.Size = new Size(90, 24);
            this.btnDelete.Click += delegate { DeleteSelected(); };

            this.btnRename.Name = "btnRename";
            this.btnRename.Text = "Rename...";
            this.btnRename.Location = new Point(414, 232);
            this.btnRename.Size = new Size(90, 24);
            this.btnRename.Click += delegate { RenameSelected(); };

            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbProjects);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lbActions);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnRename);
            this.Size = new Size(520, 330);
            this.ResumeLayout(false);
        }

        #region What page kinds specialise

        /// <summary>Lets a page kind set its texts; called before the page is first shown.</summary>
        protected virtual void SpecializeDialog()
        {
        }

        /// <summary>The actions offered for the chosen items.</summary>
        protected virtual ManageActionClass[] ItemsActions
        {
            // The default offers a single Open action for DatasetActions.View; page kinds override
            // the list, and OnLoad treats null as no actions.
            get { return new ManageActionClass[] { new ManageActionClass("Open", DatasetActions.View, true, true) }; }
        }

        /// <summary>The folder of the project whose items are listed.</summary>
        protected virtual IBAFolder Folder(IBAProject project)
        {
            return null;
        }

        /// <summary>The folders whose items are listed; Folder(project) by default.</summary>
        protected virtual IEnumerable<IBAFolder> GetFolders(IBAProject project)
        {
            // Yields nothing when Folder returns null, so callers looping over the folders find no
            // items.
            IBAFolder folder = Folder(project);
            if (folder != null)
                yield return folder;
        }

        /// <summary>The folder of the chosen project.</summary>
        public virtual IBAFolder BAFolder
        {
            get
            {
                IBAProject project = Project;
                // Uses Folder(project) only, not GetFolders, so a page kind that lists several
                // folders reports just this one, and RenameSelected reads comments from it.
                return project == null ? null : Folder(project);
            }
        }

        /// <summary>Whether the item may be built again (the CreateNew action); true by default.</summary>
        protected virtual bool AllowModify(IGxObject gxObject)
        {
            return true;
        }

        /// <summary>Deletes the items of the chosen project's folders.</summary>
        protected virtual void DeleteItems(string[] names, string projectName)
        {
            // Each name is deleted from the first folder that holds it, and the break keeps it
            // from being looked for in later folders; names found in no folder are skipped.
            IBAProject project = BARepository.Default.GetProject(projectName);
            foreach (string name in names)
            {
                foreach (IBAFolder folder in GetFolders(project))
                {
                    if (folder.ItemExists(name, ""))
                    {
                        folder.DeleteItem(name, "");
                        break;
                    }
                }
            }
        }

        /// <summary>Deletes the items (by name, through DeleteItems(names, project)).</summary>
        protected virtual void DeleteItems(IEnumerable<BAFolderItem> items)
        {
            List<string> names = new List<string>();
            foreach (BAFolderItem item in items)
            {
                // Null entries, which DeleteSelected adds when an item isn't a BAFolderItem, are
                // skipped; the rest are deleted from SelectedProject by name.
                if (item != null)
                    names.Add(((IBAFolderItem)item).Name);
            }
            DeleteItems(names.ToArray(), SelectedProject);
        }

        /// <summary>Saves the item's new comments; page kinds rename the item's data first.</summary>
        protected virtual void RenameItem(string itemName, string newName, string newComments, string projectName)
        {
            IBAProject project = BARepository.Default.GetProject(projectName);
            foreach (IBAFolder folder in GetFolders(project))
            {
                // The item is looked up under the new name first, else the old one, so it is found
                // whether or not an override renamed it before calling this method; a folder
                // holding neither is passed over.
                string name = folder.ItemExists(newName, "") ? newName : itemName;
                if (!folder.ItemExists(name, ""))
                    continue;
                IBAFolderItem item = folder.GetItem(name, "");
                // Only the comments change here; the item is saved when it is an
                // IBAPersistentItem, and the loop stops at the first folder that holds it.
                item.Comments = newComments;
                IBAPersistentItem persistent = item as IBAPersistentItem;
                if (persistent != null)
                    persistent.Save();
                break;
            }
        }

        /// <summary>Asks for the item's new name and comments.</summary>
        protected virtual DialogResult ShowRenameDialog(string name, string comments, IBAFolder folder, out string newName, out string newComments)
        {
            using (Form dialog = new Form())
            {
                dialog.Text = WizardUtilities.BAMessageBoxTitle;
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.ClientSize = new Size(360, 200);
                dialog.MinimizeBox = false;
                dialog.MaximizeBox = false;
                TextBox nameBox = new TextBox { Text = name, Location = new Point(8, 28), Size = new Size(344, 20) };
                TextBox commentsBox = new TextBox { Text = comments, Multiline = true, Location = new Point(8, 76), Size = new Size(344, 80) };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(196, 166), Size = new Size(75, 24) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(277, 166), Size = new Size(75, 24) };
                dialog.Controls.AddRange(new Control[]
                {
                    new Label { Text = "Name:", Location = new Point(8, 8), Size = new Size(344, 18) }, nameBox,
                    new Label { Text = "Comments:", Location = new Point(8, 56), Size = new Size(344, 18) }, commentsBox, ok, cancel
                });
                // The OK and Cancel buttons are the dialog's accept and cancel buttons, so Enter
                // and Esc close it with those results.
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                DialogResult result = dialog.ShowDialog(this);
                // The outputs are set whatever the result; the name is trimmed, so a name of only
                // spaces comes back empty and RenameSelected then does nothing.
                newName = nameBox.Text.Trim();
                newComments = commentsBox.Text;
                return result;
            }
        }

        #endregion

        #region State

        /// <summary>Name of the chosen project.</summary>
        public string SelectedProject
        {
            get
            {
                // With no chosen project, the active project's name is read and cached; a failure
                // is only traced and leaves it empty, so Project is null and the next call tries
                // again.
                if (string.IsNullOrEmpty(m_selectedProject))
                {
                    try
                    {
                        m_selectedProject = Utilities.GetProjectProperty(m_application);
                    }
                    catch (Exception ex)
                    {
                        Logger.Trace("Manage page: " + ex.Message);
                    }
                }
                return m_selectedProject;
            }
        }

        protected IBAProject Project
        {
            get
            {
                string name = SelectedProject;
                // No project name gives no project, so FillItems lists nothing and SelectedItem is
                // null.
                return string.IsNullOrEmpty(name) ? null : BARepository.Default.GetProject(name);
            }
        }

        /// <summary>The chosen action (a DatasetActions value), -1 for none.</summary>
        public int ManageAction
        {
            get
            {
                ManageActionClass action = lbActions.SelectedItem as ManageActionClass;
                // The list's selection wins; the restored m_manageAction counts only while nothing
                // is selected, as before OnLoad fills lbActions.
                return action == null ? m_manageAction : (int)action.Action;
            }
        }

        /// <summary>Names of the chosen items.</summary>
        public string[] ManageItems
        {
            get
            {
                // An empty list means the page isn't filled yet or the project has no items, so
                // the restored names are returned; otherwise the selection is read, and no
                // selection gives an empty array.
                if (lbItems.Items.Count == 0)
                    return m_manageItems;
                List<string> names = new List<string>();
                foreach (object o in lbItems.SelectedItems)
                    names.Add(o.ToString());
                return names.ToArray();
            }
        }

        /// <summary>The first chosen item; null for none.</summary>
        public BAFolderItem SelectedItem
        {
            get
            {
                // Only the first chosen name is looked up, in the first folder that holds it; an
                // item that isn't a BAFolderItem also gives null.
                string[] items = ManageItems;
                IBAProject project = Project;
                if (items.Length == 0 || project == null)
                    return null;
                foreach (IBAFolder folder in GetFolders(project))
                {
                    if (folder.ItemExists(items[0], ""))
                        return folder.GetItem(items[0], "") as BAFolderItem;
                }
                return null;
            }
        }

        #endregion

        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            // Each value is read on its own: a missing action becomes -1 and missing items an
            // empty array, and a project name that isn't a string leaves the field null so
            // SelectedProject falls back to the active project.
            m_selectedProject = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".SelectedProject") as string;
            object action = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".ManageAction");
            m_manageAction = action == null ? -1 : Convert.ToInt32(action);
            m_manageItems = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".ManageItems") as string[] ?? new string[0];
        }

        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            // The caches are refreshed from the lists first, so the saved values match the current
            // selection and ManageItems still answers after the list is cleared.
            m_manageAction = ManageAction;
            m_manageItems = ManageItems;
            propertySet.SetProperty(PageName + ".SelectedProject", SelectedProject);
            propertySet.SetProperty(PageName + ".ManageAction", m_manageAction);
            propertySet.SetProperty(PageName + ".ManageItems", m_manageItems);
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            // ManageAction is written as an int and Folder as the IBAFolder from BAFolder, which
            // may be null.
            propertySet.SetProperty("ManageAction", ManageAction);
            propertySet.SetProperty("ManageItems", ManageItems);
            propertySet.SetProperty("ProjectName", SelectedProject);
            propertySet.SetProperty("Folder", BAFolder);
        }

        public override bool OnLoad()
        {
            bool result = base.OnLoad();
            if (!m_specialized)
            {
                m_specialized = true;
                SpecializeDialog();
            }
            // A null action list from a page kind is treated as empty.
            m_actions = ItemsActions ?? new ManageActionClass[0];
            m_filling = true;
            try
            {
                lbActions.Items.Clear();
                foreach (ManageActionClass action in m_actions)
                    lbActions.Items.Add(action);
                // Reselects the restored action by its number, else the first action, else
                // nothing; a restored action that is no longer offered selects the first one.
                int actionIndex = Array.FindIndex(m_actions, a => (int)a.Action == m_manageAction);
                lbActions.SelectedIndex = actionIndex >= 0 ? actionIndex : (m_actions.Length > 0 ? 0 : -1);

                cbProjects.Items.Clear();
                IArray names = BARepository.Default.GetProjectsNames();
                for (int i = 0; i < names.Count; i++)
                    cbProjects.Items.Add(names.get_Element(i));
                // Setting the index here doesn't reach the handler because m_filling is set, so
                // m_selectedProject keeps the restored or active name that SelectedProject
                // supplied.
                int projectIndex = cbProjects.Items.IndexOf(SelectedProject);
                if (projectIndex >= 0)
                    cbProjects.SelectedIndex = projectIndex;
            }
            catch (Exception ex)
            {
                // Any failure while filling is only traced, and the page loads with whatever was
                // listed.
                Logger.Trace("Manage page: " + ex.Message);
            }
            finally
            {
                m_filling = false;
            }
            // The restored names are taken before the item list is refilled and reselected
            // afterwards with m_filling set, so each SetSelected skips UpdateButtons; names no
            // longer listed are skipped.
            string[] chosen = m_manageItems;
            FillItems();
            m_filling = true;
            foreach (string name in chosen)
            {
                int index = lbItems.Items.IndexOf(name);
                if (index >= 0)
                    lbItems.SetSelected(index, true);
            }
            m_filling = false;
            return result;
        }

        public override bool OnActivate()
        {
            bool result = base.OnActivate();
            // Next and Finish are set here, since the list handlers are muted while OnLoad fills
            // the lists.
            UpdateButtons();
            return result;
        }

        /// <summary>Lists the items of the chosen project's folders.</summary>
        protected void FillItems()
        {
            // The finally clears m_filling even on the early return for no project and on an
            // exception.
            m_filling = true;
            try
            {
                lbItems.Items.Clear();
                IBAProject project = Project;
                if (project == null)
                    return;
                // Names from every folder go into one list, so a name held by two folders appears
                // twice, and later lookups take the first folder holding it.
                foreach (IBAFolder folder in GetFolders(project))
                {
                    IArray names = folder.GetItemsNames("");
                    for (int i = 0; i < names.Count; i++)
                        lbItems.Items.Add(names.get_Element(i));
                }
            }
            catch (Exception ex)
            {
                Logger.Trace("Manage page: " + ex.Message);
            }
            finally
            {
                m_filling = false;
            }
        }

        private void UpdateButtons()
        {
            int count = lbItems.SelectedItems.Count;
            ManageActionClass action = lbActions.SelectedItem as ManageActionClass;
            // An action is valid for exactly one item, or for several when it allows multiple
            // items; e.g. three items with an action whose AllowsMultipleItems is false disable
            // Next.
            bool valid = action != null && (count == 1 || (count > 1 && action.AllowsMultipleItems));
            // Building an item again (CreateNew) also needs AllowModify to agree for the first
            // chosen item.
            if (valid && action.Action == DatasetActions.CreateNew)
            {
                try
                {
                    valid = AllowModify(SelectedItem as IGxObject);
                }
                catch (Exception ex)
                {
                    Logger.Trace("Manage page: " + ex.Message);
                }
            }
            // Delete works for any number of chosen items and Rename for exactly one, whatever
            // action is chosen.
            btnDelete.Enabled = count > 0;
            btnRename.Enabled = count == 1;
            if (Wizard != null)
            {
                Wizard.EnableNext(valid);
                // Finish also needs an action that finishes the wizard; valid is true only with a
                // non-null action, so action is never read as null here.
                Wizard.EnableFinish(valid && action.FinishesWizard);
            }
        }

        private void DeleteSelected()
        {
            string[] names = ManageItems;
            if (names.Length == 0)
                return;
            // Only Yes goes on to delete.
            if (MessageBox.Show(this, MSG_ALL_ITEMS_WILL_BE_DELETED, WizardUtilities.BAMessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            try
            {
                List<BAFolderItem> items = new List<BAFolderItem>();
                IBAProject project = Project;
                // Each name is matched to the first folder holding it, as DeleteItems(names,
                // project) does, and the collected items go to the overridable DeleteItems(items).
                foreach (string name in names)
                {
                    foreach (IBAFolder folder in GetFolders(project))
                    {
                        if (folder.ItemExists(name, ""))
                        {
                            items.Add(folder.GetItem(name, "") as BAFolderItem);
                            break;
                        }
                    }
                }
                DeleteItems(items);
            }
            catch (Exception ex)
            {
                MsgUtilities.ShowErrorDlg(ex);
            }
            // The list is refilled even after a failure, so it shows what is left.
            FillItems();
            UpdateButtons();
        }

        private void RenameSelected()
        {
            string[] names = ManageItems;
            if (names.Length != 1)
                return;
            string name = names[0];
            string comments = "";
            IBAFolder folder = BAFolder;
            try
            {
                // Comments are read from BAFolder only; if the item isn't there or reading fails,
                // the dialog opens with empty comments.
                IBAFolderItem item = folder != null && folder.ItemExists(name, "") ? folder.GetItem(name, "") : null;
                if (item != null)
                    comments = item.Comments ?? "";
            }
            catch (Exception ex)
            {
                Logger.Trace("Manage page: " + ex.Message);
            }
            string newName;
            string newComments;
            if (ShowRenameDialog(name, comments, folder, out newName, out newComments) != DialogResult.OK)
                return;
            // A cancelled dialog or an empty trimmed name leaves the item untouched.
            if (string.IsNullOrEmpty(newName))
                return;
            try
            {
                RenameItem(name, newName, newComments, SelectedProject);
            }
            catch (Exception ex)
            {
                MsgUtilities.ShowErrorDlg(ex);
            }
            FillItems();
            // The new name is selected after refilling so the item stays chosen; if the rename
            // failed and the name isn't listed, nothing is selected.
            int index = lbItems.Items.IndexOf(newName);
            if (index >= 0)
                lbItems.SetSelected(index, true);
            UpdateButtons();
        }

        /// <summary>Asks before the items of a project other than the active one are opened.</summary>
        public override bool OnNext()
        {
            string active = null;
            try
            {
                active = Utilities.GetProjectProperty(m_application);
            }
            catch (Exception ex)
            {
                Logger.Trace("Manage page: " + ex.Message);
            }
            // The question is asked only when both project names are known and differ apart from
            // letter case, e.g. "Sales" and "sales" count as the same; Cancel returns false and
            // the wizard stays on this page.
            if (!string.IsNullOrEmpty(active) && !string.IsNullOrEmpty(SelectedProject) && !string.Equals(active, SelectedProject, StringComparison.OrdinalIgnoreCase))
            {
                if (MessageBox.Show(this, MSG_ACTIVE_PROJECT_WILL_BE_CHANGED, WizardUtilities.BAMessageBoxTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) != DialogResult.OK)
                    return false;
            }
            return base.OnNext();
        }
    }
}

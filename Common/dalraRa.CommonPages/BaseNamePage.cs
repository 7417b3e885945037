/*
 * A wizard page that collects the name and comments for the item a wizard creates, or for the item
 * it renames. OnLoad fills the two boxes from one of three sources: the item being renamed, a name
 * restored from the property set, or a free name from ProposeName. Every text change and every
 * OnActivate runs ValidateName, which turns Next on or off. OnNext repeats the check and asks
 * before an existing item of another name is replaced. Page state is saved under PageName-prefixed
 * keys, while WriteResults publishes unprefixed results for the component.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using dalraRa.BAInterfaces;
using dalraRa.Common;

namespace dalraRa.CommonPages
{
    /// <summary>
    /// The last page of a creating wizard: the name (and comments) of the item the component
    /// makes in a project folder (ItemsFolder). It proposes a free name built on
    /// DefaultItemNameBase, refuses an empty or invalid name, and asks before replacing an item of
    /// the same name. Reached to rename an item (manage branch), it shows that item's name and
    /// comments. Results: ItemName, ItemComments (and CreateReports, ReportName, ReportTitle when
    /// AllowCreatingReport).
    /// </summary>
    [ComVisible(true)]
    public class BaseNamePage : BaseStaticTextImagePage
    {
        protected Label label1;
        protected Label label2;
        protected TextBox tbName;
        protected TextBox tbComments;
        protected CheckBox chbCreateReport;
        protected ErrorProvider errorProvider;

        /// <summary>Question asked before an item of the same name is replaced ({0}: the name).</summary>
        protected string MSG_ITEM_ALLREADY_EXISTS = "An item named \"{0}\" already exists. Do you want to replace it?";
        /// <summary>
        /// Shown by ValidateName; these message fields are plain fields, so a SpecializeDialog
        /// override can replace them.
        /// </summary>
        protected string MSG_EMPTY_NAME = "Please enter a name.";
        protected string MSG_INVALID_NAME = "The name contains characters that can't be used in a file name.";

        /// <summary>
        /// Makes sure SpecializeDialog runs on the first OnLoad only, even though OnLoad runs each
        /// time the page is loaded.
        /// </summary>
        private bool m_specialized;
        /// <summary>
        /// Once this is true, OnLoad keeps m_itemName instead of proposing a name. It is set when
        /// ReadFromPropertySet finds a stored name, by the rename branch, or after a proposal.
        /// </summary>
        private bool m_nameLoaded;
        private string m_itemName = "";
        private string m_comments = "";
        /// <summary>
        /// The item last loaded for renaming. OnLoad compares against it so that item is read only
        /// once. OnNext uses it so that keeping that name does not prompt.
        /// </summary>
        private string m_originalName;
        private bool m_createReport;

        public BaseNamePage()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.tbName = new TextBox();
            this.tbComments = new TextBox();
            this.chbCreateReport = new CheckBox();
            this.errorProvider = new ErrorProvider();
            this.SuspendLayout();

            this.label1.Name = "label1";
            this.label1.Text = "What do you want to name the result?";
            this.label1.Location = new Point(130, 10);
            this.label1.Size = new Size(380, 20);

            this.tbName.Name = "tbName";
            this.tbName.Location = new Point(130, 34);
            this.tbName.Size = new Size(360, 20);
            // Validating on each keystroke keeps the Next button in step with the name.
            this.tbName.TextChanged += delegate { CheckName(); };

            this.label2.Name = "label2";
            this.label2.Text = "Comments:";
            this.label2.Location = new Point(130, 64);
            this.label2.Size = new Size(380, 20);

            this.tbComments.Name = "tbComments";
            this.tbComments.Multiline = true;
            this.tbComments.ScrollBars = ScrollBars.Vertical;
            this.tbComments.Location = new Point(130, 86);
            this.tbComments.Size = new Size(360, 120);
            // Next stops being the default button while the multiline comments box has focus, and
            // becomes the default again when focus leaves.
            this.tbComments.GotFocus += delegate { if (Wizard != null) Wizard.SetNextDefault(false); };
            this.tbComments.LostFocus += delegate { if (Wizard != null) Wizard.SetNextDefault(true); };

            this.chbCreateReport.Name = "chbCreateReport";
            this.chbCreateReport.Text = "Create a report";
            this.chbCreateReport.Location = new Point(130, 214);
            this.chbCreateReport.Size = new Size(360, 20);
            // Hidden here; OnLoad sets its visibility from AllowCreatingReport.
            this.chbCreateReport.Visible = false;

            this.errorProvider.ContainerControl = this;
            this.errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;

            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tbComments);
            this.Controls.Add(this.chbCreateReport);
            this.ResumeLayout(false);
        }

        /// <summary>Offers "create a report" (results CreateReports, ReportName, ReportTitle).</summary>
        public virtual bool AllowCreatingReport { get; set; }

        /// <summary>The name typed.</summary>
        public string ItemName
        {
            // Trimming means a name of only spaces is seen as empty by ValidateName.
            get { return tbName.Text.Trim(); }
        }

        /// <summary>Lets a page kind set its texts (label1, MSG_ITEM_ALLREADY_EXISTS ...); called before the page is first shown.</summary>
        protected virtual void SpecializeDialog()
        {
        }

        /// <summary>The folder the item is made in; the active project's folder of the owner's kind by default (null: no check).</summary>
        protected virtual IBAFolder ItemsFolder(IBAProject project)
        {
            BaseComponent owner = Owner as BaseComponent;
            // Gives null when the owner is not a BaseComponent or there is no project. Callers
            // then skip existence checks and proposals.
            return owner != null && project != null ? owner.ItemsFolder(project) : null;
        }

        /// <summary>Base of the proposed name: the owner component's DefaultItemName, else "item".</summary>
        protected virtual string DefaultItemNameBase
        {
            get
            {
                BaseComponent owner = Owner as BaseComponent;
                string name = owner != null ? owner.DefaultItemName : null;
                // Example: a DefaultItemName of null or "" gives "item".
                return string.IsNullOrEmpty(name) ? "item" : name;
            }
        }

        /// <summary>The project the item belongs to: the one the manage page chose, else the active one.</summary>
        protected IBAProject CurrentProject
        {
            get
            {
                try
                {
                    // ProjectName is a result set by an earlier page. Any exception while looking
                    // up the project yields null.
                    string projectName = GetResultProperty("ProjectName") as string;
                    if (!string.IsNullOrEmpty(projectName))
                        return dalraRa.Repository.BARepository.Default.GetProject(projectName);
                    return Utilities.GetActiveProject(m_application);
                }
                catch (Exception ex)
                {
                    Logger.Trace("Name page: no project: " + ex.Message);
                    return null;
                }
            }
        }

        private IBAFolder Folder
        {
            get
            {
                try
                {
                    // A failure in CurrentProject or in ItemsFolder gives null, which callers
                    // treat as "no folder to check".
                    return ItemsFolder(CurrentProject);
                }
                catch (Exception ex)
                {
                    Logger.Trace("Name page: no folder: " + ex.Message);
                    return null;
                }
            }
        }

        /// <summary>The item being renamed (manage branch), else null.</summary>
        private string RenamedItem
        {
            get
            {
                string[] items = GetResultProperty("ManageItems") as string[];
                object action = GetResultProperty("ManageAction");
                // Renaming holds either on the manage branch or when ManageAction matches Rename.
                // Only the first entry of ManageItems is used.
                bool renaming = ManageBranch || (action != null && BAManagedWizardImpl.ValuesMatch(action, DatasetActions.Rename));
                return renaming && items != null && items.Length > 0 ? items[0] : null;
            }
        }

        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            // The PageName prefix keeps this page's keys apart from those of other pages in the
            // same property set. A missing name leaves m_nameLoaded false, so a name is proposed.
            string name = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".ItemName") as string;
            if (name != null)
            {
                m_itemName = name;
                m_nameLoaded = true;
            }
            m_comments = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".ItemComments") as string ?? "";
            object createReport = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".CreateReport");
            // A missing value, or one that is not a boxed bool, counts as false.
            m_createReport = createReport is bool && (bool)createReport;
        }

        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            // Copies the controls into the fields first, so the values written match what OnLoad
            // puts back.
            m_itemName = ItemName;
            m_comments = tbComments.Text;
            // Stored as false whenever reports are not allowed, even if the box was checked.
            m_createReport = AllowCreatingReport && chbCreateReport.Checked;
            propertySet.SetProperty(PageName + ".ItemName", m_itemName);
            propertySet.SetProperty(PageName + ".ItemComments", m_comments);
            propertySet.SetProperty(PageName + ".CreateReport", m_createReport);
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            propertySet.SetProperty("ItemName", ItemName);
            propertySet.SetProperty("ItemComments", tbComments.Text);
            if (AllowCreatingReport)
            {
                propertySet.SetProperty("CreateReports", chbCreateReport.Checked);
                // The report name and title both repeat the item name.
                propertySet.SetProperty("ReportName", ItemName);
                propertySet.SetProperty("ReportTitle", ItemName);
            }
        }

        public override bool OnLoad()
        {
            bool result = base.OnLoad();
            if (!m_specialized)
            {
                m_specialized = true;
                SpecializeDialog();
            }
            // Visibility and check state are refreshed on every load, because AllowCreatingReport
            // can change between loads.
            chbCreateReport.Visible = AllowCreatingReport;
            chbCreateReport.Checked = m_createReport;

            string renamed = RenamedItem;
            // The rename branch runs only for a new item. A later load of the same item takes the
            // branches below, where m_nameLoaded is already true, so m_itemName is kept.
            if (renamed != null && renamed != m_originalName)
            {
                // Renaming: start from the item's own name and comments.
                m_originalName = renamed;
                m_itemName = renamed;
                m_comments = "";
                try
                {
                    IBAFolder folder = Folder;
                    // If there is no folder, no item, or an exception, the comments stay "".
                    IBAFolderItem item = folder != null ? folder.GetItem(renamed, "") : null;
                    if (item != null)
                        m_comments = item.Comments ?? "";
                }
                catch (Exception ex)
                {
                    Logger.Trace("Name page: " + ex.Message);
                }
                m_nameLoaded = true;
            }
            else if (!m_nameLoaded)
            {
                // Reached only when nothing was restored and nothing is being renamed.
                m_itemName = ProposeName();
                m_nameLoaded = true;
            }
            // Setting the text raises TextChanged, which validates the shown name.
            tbName.Text = m_itemName;
            tbComments.Text = m_comments;
            return result;
        }

        public override bool OnActivate()
        {
            bool result = base.OnActivate();
            // Checking again on entry sets Next for the name already in the box.
            CheckName();
            return result;
        }

        /// <summary>A name built on DefaultItemNameBase that no item of the folder has yet ("base", "base 1", "base 2" ...).</summary>
        protected string ProposeName()
        {
            string nameBase = DefaultItemNameBase;
            IBAFolder folder = Folder;
            // Without a folder, the base name is returned unchecked.
            if (folder == null)
                return nameBase;
            try
            {
                if (!folder.ItemExists(nameBase, ""))
                    return nameBase;
                // Example: with "item" and "item 1" taken, the loop returns "item 2". After 9999
                // tries, or on an exception, nameBase is returned even if it is taken, and OnNext
                // then asks before replacing.
                for (int i = 1; i < 10000; i++)
                {
                    string name = nameBase + " " + i.ToString();
                    if (!folder.ItemExists(name, ""))
                        return name;
                }
            }
            catch (Exception ex)
            {
                Logger.Trace("Name page: " + ex.Message);
            }
            return nameBase;
        }

        /// <summary>Why the name can't be used; null when it can.</summary>
        protected virtual string ValidateName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return MSG_EMPTY_NAME;
            // A character from either set rejects the name. For example, "a/b" gives
            // MSG_INVALID_NAME.
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.IndexOfAny(new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }) >= 0)
                return MSG_INVALID_NAME;
            return null;
        }

        private void CheckName()
        {
            string error = ValidateName(ItemName);
            // Passing "" clears the error icon.
            errorProvider.SetError(tbName, error ?? "");
            // Next is enabled only when ValidateName returns null.
            if (Wizard != null)
                Wizard.EnableNext(error == null);
        }

        /// <summary>
        /// Refuses an empty or invalid name and asks before an item of the same name is replaced
        /// (No keeps the page).
        /// </summary>
        public override bool OnNext()
        {
            string name = ItemName;
            string error = ValidateName(name);
            if (error != null)
            {
                errorProvider.SetError(tbName, error);
                // The error box keeps the wizard on this page.
                MessageBox.Show(this, error, WizardUtilities.BAMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // When renaming, a name that differs from the original only in letter case counts as
            // the same item, so no replace question is asked.
            bool sameItem = m_originalName != null && string.Equals(name, m_originalName, StringComparison.OrdinalIgnoreCase);
            IBAFolder folder = Folder;
            if (!sameItem && folder != null)
            {
                bool exists = false;
                try
                {
                    // If the check throws, the name is treated as free and no question is asked.
                    exists = folder.ItemExists(name, "");
                }
                catch (Exception ex)
                {
                    Logger.Trace("Name page: " + ex.Message);
                }
                if (exists)
                {
                    // The name is formatted in only when the message has a {0} placeholder. A
                    // specialized message without one is shown as it is.
                    string question = MSG_ITEM_ALLREADY_EXISTS.Contains("{0}") ? string.Format(MSG_ITEM_ALLREADY_EXISTS, name) : MSG_ITEM_ALLREADY_EXISTS;
                    if (MessageBox.Show(this, question, WizardUtilities.BAMessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        return false;
                }
            }
            // Reached only for a valid name that is free, the renamed item's own name, or a
            // replacement the user confirmed.
            return base.OnNext();
        }
    }
}

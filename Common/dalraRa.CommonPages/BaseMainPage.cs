/*
 * Keeps the chosen action in m_way, which each radio button's CheckedChanged handler sets and
 * which ReadFromPropertySet and WriteToPropertySet move to and from the wizard parameters. The
 * options live in m_choices, one Choice per ItemActions value, so the option properties, the
 * Submit methods and ShowChoice all find their button by action through ChoiceOf. OnLoad lists the
 * folder's item names, disables viewing and managing when there are none, and checks the button of
 * m_way, which raises that button's handler if it was unchecked. UpdateButtons then enables the
 * item list only for viewing and switches the wizard between Next and Finish.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using dalraRa.BAInterfaces;
using dalraRa.Common;

namespace dalraRa.CommonPages
{
    /// <summary>
    /// The first page of a setup wizard: create a new item, open an existing one (chosen in the
    /// list of ItemsFolder's items; Finish opens it), manage existing ones or, where offered,
    /// assign. Each choice shows its own picture and hint. Results: MainWay (ItemActions),
    /// ManageItems and ProjectName (for opening); wizard parameter "PageName.Way".
    /// </summary>
    [ComVisible(true)]
    public class BaseMainPage : BaseStaticTextImagePage
    {
        /// <summary>
        /// Ties one radio button to the action it stands for and to the hint and picture shown
        /// while it is checked; Hint starts empty so ShowChoice never sets a null hint.
        /// </summary>
        private class Choice
        {
            public RadioButton Button;
            public ItemActions Action;
            public string Hint = "";
            public Image Image;
        }

        private readonly Label m_label1;
        private readonly ListBox m_items;
        /// <summary>
        /// Holds the choices in the order they are added; ChoiceOf returns the first one with a
        /// given action, so each action is added once.
        /// </summary>
        private readonly List<Choice> m_choices = new List<Choice>();
        /// <summary>
        /// Starts at CreateNewItem, so a page with nothing saved and no click begins on Create.
        /// </summary>
        private ItemActions m_way = ItemActions.CreateNewItem;
        /// <summary>
        /// Makes OnLoad call SpecializeDialog only on its first run, even when the page is loaded
        /// again.
        /// </summary>
        private bool m_specialized;

        public BaseMainPage()
        {
            this.SuspendLayout();
            m_label1 = new Label { Name = "label1", Location = new Point(130, 8), Size = new Size(380, 34) };
            this.Controls.Add(m_label1);
            AddChoice("optCreate", "Create new", ItemActions.CreateNewItem, 46);
            AddChoice("optView", "Open existing", ItemActions.ViewExistingItem, 72);
            AddChoice("optManage", "Manage existing", ItemActions.ManageExistingItems, 98);
            // The Assign option is built hidden; OptAssignVisible shows it for page kinds that
            // offer it.
            AddChoice("optAssign", "Assign", ItemActions.Assign, 124).Button.Visible = false;
            m_items = new ListBox { Name = "lbItems", Location = new Point(150, 152), Size = new Size(340, 108) };
            // Selecting an item can make Finish available, since Finish needs a selected item
            // while Open is chosen.
            m_items.SelectedIndexChanged += delegate { UpdateButtons(); };
            this.Controls.Add(m_items);
            this.ResumeLayout(false);
        }

        private Choice AddChoice(string name, string text, ItemActions action, int top)
        {
            Choice choice = new Choice { Action = action };
            choice.Button = new RadioButton { Name = name, Text = text, Location = new Point(130, top), Size = new Size(380, 22) };
            // When one option replaces another, both buttons raise CheckedChanged; the unchecked
            // one returns early, so only the newly checked one sets m_way, the picture and the
            // hint.
            choice.Button.CheckedChanged += delegate
            {
                if (!choice.Button.Checked)
                    return;
                m_way = choice.Action;
                ShowChoice(choice);
                UpdateButtons();
            };
            this.Controls.Add(choice.Button);
            m_choices.Add(choice);
            return choice;
        }

        #region What page kinds specialise

        /// <summary>Lets a page kind set its texts; called before the page is first shown.</summary>
        protected virtual void SpecializeDialog()
        {
        }

        /// <summary>The folder whose items can be opened or managed.</summary>
        protected virtual IBAFolder ItemsFolder
        {
            get { return null; }
        }

        public string Label1
        {
            get { return m_label1.Text; }
            set { m_label1.Text = value; }
        }

        /// <summary>
        /// Each option property finds its button by action through ChoiceOf, which works because
        /// the constructor adds a choice for all four actions.
        /// </summary>
        public string OptCreate
        {
            get { return ChoiceOf(ItemActions.CreateNewItem).Button.Text; }
            set { ChoiceOf(ItemActions.CreateNewItem).Button.Text = value; }
        }

        public string OptView
        {
            get { return ChoiceOf(ItemActions.ViewExistingItem).Button.Text; }
            set { ChoiceOf(ItemActions.ViewExistingItem).Button.Text = value; }
        }

        public string OptManage
        {
            get { return ChoiceOf(ItemActions.ManageExistingItems).Button.Text; }
            set { ChoiceOf(ItemActions.ManageExistingItems).Button.Text = value; }
        }

        public bool OptAssignVisible
        {
            get { return ChoiceOf(ItemActions.Assign).Button.Visible; }
            set { ChoiceOf(ItemActions.Assign).Button.Visible = value; }
        }

        public void SubmitCreateRadioButtonToImage(string text, string hint, Image image)
        {
            Submit(ItemActions.CreateNewItem, text, hint, image);
        }

        public void SubmitViewRadioButtonToImage(string text, string hint, Image image)
        {
            Submit(ItemActions.ViewExistingItem, text, hint, image);
        }

        public void SubmitManageRadioButtonToImage(string text, string hint, Image image)
        {
            Submit(ItemActions.ManageExistingItems, text, hint, image);
        }

        public void SubmitAssignRadioButtonToImage(string text, string hint, Image image)
        {
            Submit(ItemActions.Assign, text, hint, image);
        }

        /// <summary>Gives a choice its hint and picture (and its text, when not empty).</summary>
        private void Submit(ItemActions action, string text, string hint, Image image)
        {
            Choice choice = ChoiceOf(action);
            if (!string.IsNullOrEmpty(text))
                choice.Button.Text = text;
            // A null hint is stored as empty text.
            choice.Hint = hint ?? "";
            choice.Image = image;
            // An option that is already checked shows its new hint and picture at once; otherwise
            // they appear when it becomes checked.
            if (choice.Button.Checked)
                ShowChoice(choice);
        }

        #endregion

        /// <summary>The choice made.</summary>
        public ItemActions Way
        {
            get { return m_way; }
        }

        private Choice ChoiceOf(ItemActions action)
        {
            // List.Find returns null when no choice has the action; OnLoad relies on that to fall
            // back to CreateNewItem.
            return m_choices.Find(c => c.Action == action);
        }

        private void ShowChoice(Choice choice)
        {
            // A choice without a picture leaves the previous picture in place rather than clearing
            // it.
            if (choice.Image != null)
                bitmapPicBox.Image = choice.Image;
            Hint = choice.Hint;
        }

        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            // The saved value goes through Convert.ToInt32 and is cast back to ItemActions; a
            // missing parameter keeps m_way as it is.
            object way = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".Way");
            if (way != null)
                m_way = (ItemActions)Convert.ToInt32(way);
        }

        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
            // Stores the enum value itself; ReadFromPropertySet turns it back through
            // Convert.ToInt32.
            if (propertySet != null)
                propertySet.SetProperty(PageName + ".Way", m_way);
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            propertySet.SetProperty("MainWay", m_way);
            // ManageItems and ProjectName are written only when opening with an item selected; the
            // item goes as a one-element array, the same string[] shape the manage page writes.
            if (m_way == ItemActions.ViewExistingItem && m_items.SelectedItem != null)
            {
                propertySet.SetProperty("ManageItems", new string[] { m_items.SelectedItem.ToString() });
                // A failure to read the active project is only traced, so MainWay and ManageItems
                // stay written.
                try
                {
                    propertySet.SetProperty("ProjectName", Utilities.GetProjectProperty(m_application));
                }
                catch (Exception ex)
                {
                    Logger.Trace("Main page: " + ex.Message);
                }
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
            // The list is rebuilt on each load, so items added or removed since the last visit
            // show up.
            m_items.Items.Clear();
            try
            {
                IBAFolder folder = ItemsFolder;
                if (folder != null)
                {
                    // Each element of the returned array is added as is; a failure is only traced
                    // and leaves the list empty, which then disables Open and Manage.
                    IArray names = folder.GetItemsNames("");
                    for (int i = 0; i < names.Count; i++)
                        m_items.Items.Add(names.get_Element(i));
                }
            }
            catch (Exception ex)
            {
                Logger.Trace("Main page: " + ex.Message);
            }
            bool anyItem = m_items.Items.Count > 0;
            ChoiceOf(ItemActions.ViewExistingItem).Button.Enabled = anyItem;
            ChoiceOf(ItemActions.ManageExistingItems).Button.Enabled = anyItem;
            // A way that needs an item falls back to Create when the list is empty, e.g. a saved
            // Way of ViewExistingItem with an empty folder becomes CreateNewItem.
            if (!anyItem && (m_way == ItemActions.ViewExistingItem || m_way == ItemActions.ManageExistingItems))
                m_way = ItemActions.CreateNewItem;
            // Selects the first item so Finish can be enabled at once while Open is chosen.
            if (m_items.Items.Count > 0)
                m_items.SelectedIndex = 0;

            // The fallback covers an m_way with no matching choice, such as an unexpected number
            // restored from the parameters; ShowChoice runs anyway because checking an already
            // checked button raises no handler.
            Choice current = ChoiceOf(m_way) ?? ChoiceOf(ItemActions.CreateNewItem);
            current.Button.Checked = true;
            ShowChoice(current);
            return result;
        }

        public override bool OnActivate()
        {
            bool result = base.OnActivate();
            // The handlers may have run while Wizard was still null, so Next and Finish are set
            // again each time the page becomes active.
            UpdateButtons();
            return result;
        }

        private void UpdateButtons()
        {
            // The item list is enabled or disabled even before the page has a wizard; only the
            // wizard buttons wait for one.
            bool viewing = m_way == ItemActions.ViewExistingItem;
            m_items.Enabled = viewing;
            if (Wizard == null)
                return;
            // Opening an item ends the wizard: Next is off and Finish needs a selected item, while
            // every other choice goes on with Next and keeps Finish off.
            if (viewing)
            {
                Wizard.EnableNext(false);
                Wizard.EnableFinish(m_items.SelectedItem != null);
            }
            else
            {
                Wizard.EnableNext(true);
                Wizard.EnableFinish(false);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using dalraRa.BAInterfaces;

namespace dalraRa.Common
{
    /// <summary>
    /// The wizard window: shows a component's pages one at a time with Back, Next, Finish and
    /// Cancel. Next asks the page (OnNext; a page shows its own message and answers false on a
    /// wrong value), saves the page's settings into the wizard parameters and its results into the
    /// result properties, then goes to the first child page whose condition holds. Back saves the
    /// page's settings and returns to the page shown before. Finish does what Next does for the
    /// current page and closes the wizard; Run then executes the component.
    /// </summary>
    public class BAManagedWizardImpl : Form, IBA9Wizard
    {
        private static BAManagedWizardImpl s_activeWizard;

        private readonly IBA9Component m_component;
        private readonly IApplication m_application;
        private readonly IPropertySet m_wizardParams;
        private readonly IPropertySet m_resultProperties;

        private readonly List<IBA9WizardPage> m_history = new List<IBA9WizardPage>();
        private readonly List<BaseWizardPage> m_shownPages = new List<BaseWizardPage>();
        private IBA9WizardPage m_currentPage;
        private IBA9WizardPage m_pageFrom;

        private bool m_nextAllowed = true;
        private bool? m_finishForced;
        private bool? m_pendingMove;
        private bool m_refreshing;
        private bool m_finished;

        private Label m_captionLabel;
        private Panel m_pagePanel;
        private Button m_backButton;
        private Button m_nextButton;
        private Button m_finishButton;
        private Button m_cancelButton;

        /// <summary>
        /// Shows the component's wizard modally and, when the user finishes it, executes the
        /// component with the collected properties. The component must have been initialised
        /// (IBA9Component.Init). A component without pages is executed at once. Returns false when
        /// the user cancels. Exceptions of the component's Execute reach the caller.
        /// </summary>
        public static bool Run(IBA9Component component, object application, IPropertySet wizardParams, IPropertySet resultProperties)
        {
            if (component == null)
                throw new ArgumentNullException("component");
            if (wizardParams == null)
                wizardParams = new PropertySetClass();
            if (resultProperties == null)
                resultProperties = new PropertySetClass();

            if (component.FirstWizardPage != null)
            {
                using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, application, wizardParams, resultProperties))
                {
                    if (!wizard.Start())
                        return false;
                    IWin32Window owner = null;
                    IApplication app = application as IApplication;
                    if (app != null && app.hWnd != 0)
                        owner = Control.FromHandle(new IntPtr(app.hWnd));
                    wizard.ShowDialog(owner);
                    if (!wizard.Finished)
                        return false;
                }
            }

            component.Execute(resultProperties, wizardParams);
            return true;
        }

        /// <summary>The wizard that is open now, if any.</summary>
        public static BAManagedWizardImpl ActiveWizard
        {
            get { return s_activeWizard; }
        }

        public BAManagedWizardImpl(IBA9Component component, object application, IPropertySet wizardParams, IPropertySet resultProperties)
        {
            m_component = component;
            m_application = application as IApplication;
            m_wizardParams = wizardParams ?? new PropertySetClass();
            m_resultProperties = resultProperties ?? new PropertySetClass();

            BaseComponent baseComponent = component as BaseComponent;
            if (baseComponent != null)
                baseComponent.ResultProperties = m_resultProperties;

            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();

            m_captionLabel = new Label();
            m_captionLabel.Dock = DockStyle.Top;
            m_captionLabel.Height = 28;
            m_captionLabel.Font = new Font(this.Font, FontStyle.Bold);
            m_captionLabel.TextAlign = ContentAlignment.MiddleLeft;
            m_captionLabel.Padding = new Padding(8, 0, 0, 0);

            m_pagePanel = new Panel();
            m_pagePanel.Dock = DockStyle.Fill;

            Panel buttonPanel = new Panel();
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Height = 40;

            m_backButton = MakeButton("< Back", 0);
            m_nextButton = MakeButton("Next >", 1);
            m_finishButton = MakeButton("Finish", 2);
            m_cancelButton = MakeButton("Cancel", 3);
            m_backButton.Click += delegate { Guarded(() => Back()); };
            m_nextButton.Click += delegate { Guarded(() => Next()); };
            m_finishButton.Click += delegate { Guarded(() => Finish()); };
            m_cancelButton.Click += delegate { Cancel(); };
            buttonPanel.Controls.AddRange(new Control[] { m_backButton, m_nextButton, m_finishButton, m_cancelButton });
            buttonPanel.Resize += delegate { LayoutButtons(buttonPanel); };

            this.Controls.Add(m_pagePanel);
            this.Controls.Add(m_captionLabel);
            this.Controls.Add(buttonPanel);
            this.AcceptButton = m_nextButton;
            this.CancelButton = m_cancelButton;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(560, 420);
            this.Name = "BAManagedWizardImpl";
            this.ResumeLayout(false);
        }

        /// <summary>Runs a button's action; a failure is shown to the user and the wizard stays open.</summary>
        private void Guarded(Func<bool> action)
        {
            try
            {
                action();
            }
            catch (CancelException)
            {
            }
            catch (BAUserInfoException ex)
            {
                MessageBox.Show(this, ex.Message, WizardUtilities.BAMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                Logger.Trace(ex.ToString());
                MessageBox.Show(this, ex.Message, WizardUtilities.BAMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static Button MakeButton(string text, int index)
        {
            Button button = new Button();
            button.Text = text;
            button.Size = new Size(80, 24);
            button.Tag = index;
            return button;
        }

        private static void LayoutButtons(Panel panel)
        {
            int x = panel.ClientSize.Width - 8;
            for (int i = panel.Controls.Count - 1; i >= 0; i--)
            {
                Control c = panel.Controls[i];
                x -= c.Width;
                c.Location = new Point(x, (panel.ClientSize.Height - c.Height) / 2);
                x -= 6;
            }
        }

        #region State

        public IBA9Component Component
        {
            get { return m_component; }
        }

        public IBA9WizardPage CurrentPage
        {
            get { return m_currentPage; }
        }

        /// <summary>The page shown before the current one.</summary>
        public IBA9WizardPage PageFrom
        {
            get { return m_pageFrom; }
        }

        public IPropertySet WizardParams
        {
            get { return m_wizardParams; }
        }

        public IPropertySet ResultProperties
        {
            get { return m_resultProperties; }
        }

        /// <summary>True once the user finished the wizard (not cancelled).</summary>
        public bool Finished
        {
            get { return m_finished; }
        }

        public bool CanGoBack
        {
            get { return m_history.Count > 0; }
        }

        public bool CanGoNext
        {
            get
            {
                BaseWizardPage page = Resolve(m_currentPage);
                return page != null && m_nextAllowed && HasNextPage(page);
            }
        }

        public bool CanFinish
        {
            get
            {
                BaseWizardPage page = Resolve(m_currentPage);
                if (page == null)
                    return false;
                if (m_finishForced.HasValue)
                    return m_finishForced.Value;
                return m_nextAllowed && !HasNextPage(page);
            }
        }

        #endregion

        #region IBA9Wizard

        public void EnableNext(bool enable)
        {
            m_nextAllowed = enable;
            RefreshButtons();
        }

        public void EnableFinish(bool enable)
        {
            m_finishForced = enable;
            RefreshButtons();
        }

        public void SetNextDefault(bool nextIsDefault)
        {
            this.AcceptButton = nextIsDefault ? (m_nextButton.Enabled ? m_nextButton : m_finishButton) : null;
        }

        #endregion

        #region Navigation

        /// <summary>Shows the component's first page; false when the component has none.</summary>
        public bool Start()
        {
            IBA9WizardPage first = m_component.FirstWizardPage;
            if (first == null)
                return false;
            s_activeWizard = this;
            return Enter(first, true);
        }

        /// <summary>Leaves the current page forward; false when the page or its conditions stop it.</summary>
        public bool Next()
        {
            BaseWizardPage page = Resolve(m_currentPage);
            if (page == null || !m_nextAllowed)
                return false;
            if (!page.OnNext())
                return false;
            page.SaveSettings(m_wizardParams);
            page.SaveResults();
            if (page.HasChildPages())
                page.LoadSubTree();

            IBA9WizardPage next = FindNextPage(page, m_wizardParams);
            if (next == null)
            {
                // Nothing follows with the values given: the page stays and Finish is offered.
                RefreshButtons();
                return false;
            }
            if (!page.OnDeactivate())
                return false;
            IBA9WizardPage current = m_currentPage;
            m_history.Add(current);
            try
            {
                return Enter(next, true);
            }
            catch
            {
                // The next page couldn't be shown: the page left stays current.
                m_history.Remove(current);
                m_currentPage = current;
                ShowPageControl(page);
                RefreshButtons();
                throw;
            }
        }

        /// <summary>Returns to the page shown before the current one.</summary>
        public bool Back()
        {
            BaseWizardPage page = Resolve(m_currentPage);
            if (page == null || m_history.Count == 0)
                return false;
            if (!page.OnBack())
                return false;
            page.SaveSettings(m_wizardParams);
            if (!page.OnDeactivate())
                return false;
            IBA9WizardPage previous = m_history[m_history.Count - 1];
            m_history.RemoveAt(m_history.Count - 1);
            return Enter(previous, false);
        }

        /// <summary>
        /// Completes the current page as Next does and closes the wizard; false when Finish isn't
        /// available or the page refuses its values.
        /// </summary>
        public bool Finish()
        {
            BaseWizardPage page = Resolve(m_currentPage);
            if (page == null || !CanFinish)
                return false;
            if (!page.OnNext())
                return false;
            page.SaveSettings(m_wizardParams);
            page.SaveResults();
            if (!page.OnDeactivate())
                return false;
            m_finished = true;
            Close(DialogResult.OK);
            return true;
        }

        /// <summary>Closes the wizard without running the component.</summary>
        public void Cancel()
        {
            m_finished = false;
            Close(DialogResult.Cancel);
        }

        private void Close(DialogResult result)
        {
            Unload();
            if (this.Modal)
                this.DialogResult = result;
            else if (this.Visible)
                this.Close();
        }

        /// <summary>Tells the shown pages that the wizard closes.</summary>
        private void Unload()
        {
            foreach (BaseWizardPage page in m_shownPages)
            {
                try
                {
                    page.OnUnload();
                }
                catch (Exception ex)
                {
                    Logger.Trace(ex.ToString());
                }
            }
            m_shownPages.Clear();
            if (s_activeWizard == this)
                s_activeWizard = null;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!e.Cancel && s_activeWizard == this)
            {
                // Closed with the window's close box.
                Unload();
            }
        }

        /// <summary>Asked by a page from OnActivate: move on past it in the given direction.</summary>
        internal void RequestMove(bool forward)
        {
            m_pendingMove = forward;
        }

        /// <summary>
        /// Makes the page current. A page that answers false to OnActivate, or asks to be passed
        /// over, is skipped in the direction of travel.
        /// </summary>
        private bool Enter(IBA9WizardPage pageRef, bool forward)
        {
            for (int guard = 0; pageRef != null && guard < 1000; guard++)
            {
                BaseWizardPage page = Resolve(pageRef);
                pageRef.Wizard = this;
                page.Wizard = this;
                if (page.Owner == null)
                    page.Owner = m_component;
                if (!m_shownPages.Contains(page))
                {
                    BaseComponent owner = page.Owner as BaseComponent;
                    if (owner != null && owner.ResultProperties == null)
                        owner.ResultProperties = m_resultProperties;
                    page.Init(m_application, m_wizardParams, m_resultProperties);
                    m_shownPages.Add(page);
                }

                m_pageFrom = m_currentPage;
                m_currentPage = pageRef;
                ShowPageControl(page);

                m_nextAllowed = true;
                m_finishForced = null;
                m_pendingMove = null;
                page.OnLoad();
                bool active = page.OnActivate();
                RefreshButtons();

                bool? move = active ? m_pendingMove : forward;
                m_pendingMove = null;
                if (!move.HasValue)
                    return true;

                // Pass over this page.
                if (move.Value)
                {
                    if (page.HasChildPages())
                        page.LoadSubTree();
                    IBA9WizardPage next = FindNextPage(page, m_wizardParams);
                    if (next == null)
                        return true;
                    pageRef = next;
                    forward = true;
                }
                else
                {
                    if (m_history.Count == 0)
                        return true;
                    pageRef = m_history[m_history.Count - 1];
                    m_history.RemoveAt(m_history.Count - 1);
                    forward = false;
                }
            }
            return m_currentPage != null;
        }

        private void ShowPageControl(BaseWizardPage page)
        {
            m_pagePanel.SuspendLayout();
            m_pagePanel.Controls.Clear();
            Size pageSize = page.Size;
            page.Dock = DockStyle.Fill;
            m_pagePanel.Controls.Add(page);
            m_pagePanel.ResumeLayout();

            string caption = page.Caption;
            if (string.IsNullOrEmpty(caption) && m_component is IBA9ComponentInfo)
                caption = ((IBA9ComponentInfo)m_component).Caption;
            this.Text = caption ?? "";
            m_captionLabel.Text = this.Text;

            // The window grows to the page's designed size.
            int width = Math.Max(this.ClientSize.Width, pageSize.Width);
            int height = Math.Max(this.ClientSize.Height, pageSize.Height + m_captionLabel.Height + 40);
            if (width != this.ClientSize.Width || height != this.ClientSize.Height)
                this.ClientSize = new Size(width, height);
        }

        private void RefreshButtons()
        {
            if (m_refreshing)
                return;
            m_refreshing = true;
            try
            {
                m_backButton.Enabled = CanGoBack;
                m_nextButton.Enabled = CanGoNext;
                m_finishButton.Enabled = CanFinish;
                if (this.AcceptButton != null)
                    this.AcceptButton = m_nextButton.Enabled ? m_nextButton : m_finishButton;
            }
            finally
            {
                m_refreshing = false;
            }
        }

        #endregion

        #region Page tree

        internal static BaseWizardPage Resolve(IBA9WizardPage page)
        {
            BaseWizardPage.LightWeightPageDelegate lightWeight = page as BaseWizardPage.LightWeightPageDelegate;
            if (lightWeight != null)
                return lightWeight.RealPageInstance;
            return page as BaseWizardPage;
        }

        /// <summary>
        /// Whether a page follows the given one with the values it holds now: its settings are
        /// written into a copy of the wizard parameters and the child conditions are checked
        /// against that copy.
        /// </summary>
        private bool HasNextPage(BaseWizardPage page)
        {
            if (page.HasChildPages() && !page.m_deferredLoaded)
                return true;
            bool anyConditional = false;
            bool anyChild = false;
            foreach (BaseWizardPage.PageLink link in page.AllChildPages)
            {
                anyChild = true;
                if (!string.IsNullOrEmpty(link.PropertyName))
                    anyConditional = true;
            }
            if (!anyConditional)
                return anyChild;
            PropertySetClass current = new PropertySetClass();
            object names, values;
            m_wizardParams.GetAllProperties(out names, out values);
            current.SetProperties(names, values);
            try
            {
                page.SaveSettings(current);
            }
            catch (Exception ex)
            {
                Logger.Trace(ex.ToString());
            }
            return FindNextPage(page, current) != null;
        }

        /// <summary>
        /// The child page that follows: the first one whose condition holds, or else the first one
        /// without a condition.
        /// </summary>
        internal static IBA9WizardPage FindNextPage(BaseWizardPage page, IPropertySet wizardParams)
        {
            IBA9WizardPage unconditional = null;
            foreach (BaseWizardPage.PageLink link in page.AllChildPages)
            {
                if (string.IsNullOrEmpty(link.PropertyName))
                {
                    if (unconditional == null)
                        unconditional = link.Page;
                    continue;
                }
                object actual = WizardUtilities.GetPropertyOrNull(wizardParams, link.PropertyName);
                if (ValuesMatch(actual, link.PropertyValue))
                    return link.Page;
            }
            return unconditional;
        }

        /// <summary>
        /// Compares a wizard parameter with a condition value: enums and integers by their number,
        /// anything else by equality or, failing that, by text.
        /// </summary>
        internal static bool ValuesMatch(object actual, object expected)
        {
            if (actual == null || expected == null)
                return actual == null && expected == null;
            if (object.Equals(actual, expected))
                return true;
            if (IsIntegral(actual) && IsIntegral(expected))
                return Convert.ToInt64(actual) == Convert.ToInt64(expected);
            if (actual is string || expected is string)
            {
                string a = Convert.ToString(actual, System.Globalization.CultureInfo.InvariantCulture);
                string e = Convert.ToString(expected, System.Globalization.CultureInfo.InvariantCulture);
                if (string.Equals(a, e, StringComparison.OrdinalIgnoreCase))
                    return true;
                if (actual is Enum && string.Equals(Convert.ToInt64(actual).ToString(), e))
                    return true;
                if (expected is Enum && string.Equals(Convert.ToInt64(expected).ToString(), a))
                    return true;
            }
            return false;
        }

        private static bool IsIntegral(object o)
        {
            return o is Enum || o is int || o is long || o is short || o is byte || o is uint || o is ulong || o is ushort || o is sbyte;
        }

        #endregion
    }
}

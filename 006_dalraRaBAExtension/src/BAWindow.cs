/*
 * Provides a dockable ArcMap panel built on a user control, plus the command that shows or hides
 * it. The panel holds three tabs: a project explorer, a search tab whose control is created on
 * first selection, and a batch tool page. A side panel holds expandable Tools and Favorites
 * sections. The command's OnCreate stores the application in a static field, which the panel's
 * constructor reads until the host's IDockableWindowDef.OnCreate replaces it with the hook. The
 * command and the DockableWindow property both find the panel through IDockableWindowManager by
 * the GUID in the class attribute, and the command shares the result through
 * UtilitiesDesktop.DockableBAWindow.
 */
using System;
using System.Runtime.InteropServices;
using System.Linq;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;
using dalraRa.Common;
using BAInterfaces;
using System.Windows.Forms;
using System.Diagnostics;
using ESRI.ArcGIS.ArcMapUI;
using static dalraRa.Common.Utilities;
using dalraRa.Batching;
using dalraRa.Common.BASharedControls;
using dalraRa.BAExtension.ProjectExplorer;
using dalraRa.BAExtension.ProjectExplorer.ViewMaps;
using dalraRa.Common.Logging;

namespace dalraRa.BAExtension
{
    [Guid("6775F593-8F98-4933-91D6-4569155EE9D8")]
    [ProgId("dalraRa.BAExtension.BAWindow")]
    [ComVisible(true)]
    public partial class BAWindow : System.Windows.Forms.UserControl, IBAWindow2, IDockableWindowDef, IDockableWindowImageDef, IDockableWindowInitialPlacement
    {
        #region Member variables

        /// <summary>
        /// Same value as the Guid attribute; the DockableWindow lookup and BAWindowCommand each
        /// build their UID from this string wrapped in braces.
        /// </summary>
        const string GUID = "6775F593-8F98-4933-91D6-4569155EE9D8";
        const string ProgID = "dalraRa.BAExtension.BAWindow";

        /// <summary>
        /// Holds the most recently constructed panel and is exposed by Instance; each construction
        /// overwrites it.
        /// </summary>
        static BAWindow m_instance;
        static IApplication m_application;
        /// <summary>
        /// Cached by the DockableWindow getter on the first successful lookup.
        /// </summary>
        IDockableWindow m_dockableWindow;

        /// <summary>
        /// Null until tabPage3 is first selected; after that the same control is reused and only
        /// started or stopped.
        /// </summary>
        dalraRa.BAExtension.SmartMapSearch.SmartMapSearchControl m_SMSearchControl;

        private System.ComponentModel.IContainer components;
        private BAWindowSplitContainer splitContainer1;
        private TabControl tabControl1;
        private ProjectExplorerPage tabPage1;
        private TabPage tabPage3;
        private BABatchToolPage tabPage4;
        private BAWindowExpandablesContainer baWindowExpandablesContainer1;
        private Shortcuts shortcuts1;
        private BAWindowTools baWindowTools1;
        private BAWindowExpandableControl baWindowExpandableControl1;
        private BAWindowExpandableControl baWindowExpandableControl2;

        /// <summary>
        /// GDI handle made in the constructor from an embedded PNG, returned by Bitmap and released
        /// by the finalizer.
        /// </summary>
        private IntPtr m_bitmap = IntPtr.Zero;

        /// <summary>
        /// GetHbitmap returns an unmanaged GDI handle that the garbage collector does not free, so
        /// it is released here.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        internal Shortcuts ShortcutsUserControl
        {
            get
            {
                return shortcuts1;
            }
        }

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Class constructor
        /// </summary>
        public BAWindow()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Replaces the designer's literal "Tools" caption with a localized string.
            baWindowExpandableControl1.CaptionText = RMW.GetStr("IDS_TOOLS_SECTION_CAPTION", this);

            m_instance = this;
            UtilitiesDesktop.ProjectExplorer = tabPage1;
            // Whatever application the command last received; OnCreate overwrites this with the
            // host's hook.
            m_application = BAWindowCommand.Application;

            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream(@"dalraRa.BAExtension.res.BusinessAnalystWindow16.png"));
            m_bitmap = bmp.GetHbitmap();

            shortcuts1.ModeSwitched += new EventHandler(shortcuts1_ModeSwitched);

            tabControl1.TabIndexChanged += new EventHandler(tabControl1_TabIndexChanged);
            // TabIndexChanged reports changes to the TabIndex property rather than tab switches,
            // so Selected is what forwards each tab switch to the same handler.
            tabControl1.Selected += new TabControlEventHandler(tabControl1_Selected);

            // The designer splitter distance is scaled from 96 DPI to the screen's DPI; at 144 DPI
            // the zoom is 1.5, so 200 becomes 300.
            using (var g = this.CreateGraphics())
            {
                float xDpi = g.DpiX;

                float zoom = xDpi / 96;

                float newWidth = splitContainer1.SplitterDistance * zoom;

                // The cast drops fractions: 201 at 1.25 zoom gives 251.25, stored as 251.
                splitContainer1.SplitterDistance = (int)newWidth;
            }
        }

        /// <summary>
        /// Runs only when a handle was created, so a zero handle is never passed to DeleteObject.
        /// </summary>
        ~BAWindow()
        {
            if (m_bitmap != System.IntPtr.Zero)
            {
                DeleteObject(m_bitmap);
            }
        }
        #endregion

        #region Symbol Editor

        /// <summary>
        /// Senders that are not Shortcuts are ignored; otherwise the Favorites caption follows the
        /// edit mode.
        /// </summary>
        private void shortcuts1_ModeSwitched(object sender, EventArgs e)
        {
            Shortcuts sh = sender as Shortcuts;
            if (sh == null)
            {
                return;
            }

            if (sh.IsEditingFavorites)
            {
                baWindowExpandableControl2.CaptionLabel.Text = RMW.GetStr("IDS_FAVORITES_SECTION_TITLE_IN_EDIT_MODE", this);
            }
            else
            {
                baWindowExpandableControl2.CaptionLabel.Text = RMW.GetStr("IDS_FAVORITES_SECTION_TITLE", this);
            }
        }

        #endregion

        /// <summary>
        /// The exception filter swallows a TypeLoadException only while another tab is selected; on
        /// tabPage3 it propagates to the caller.
        /// </summary>
        void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            // Under Mono the search control's WPF types can't load; the other tabs still switch.
            try { tabControl1_TabIndexChanged(sender, e); } catch (TypeLoadException) when (tabControl1.SelectedTab != tabPage3) { }
        }

        /// <summary>
        /// On the first selection of tabPage3 the search control is built, filled into the page and
        /// initialised with the application, and every selection of that tab calls Start. Selecting
        /// any other tab calls Stop, but only once the control exists.
        /// </summary>
        void tabControl1_TabIndexChanged(object sender, EventArgs e)
        {
            if (tabControl1.SelectedTab == tabPage3)
            {
                // do first-time init
                if (m_SMSearchControl == null)
                {
                    m_SMSearchControl = new dalraRa.BAExtension.SmartMapSearch.SmartMapSearchControl();
                    m_SMSearchControl.Dock = DockStyle.Fill;
                    m_SMSearchControl.Init(Common.UtilitiesDesktop.GetApplication());
                    tabPage3.Controls.Add(m_SMSearchControl);
                }
                // if we're this tab, tell the control to activate
                m_SMSearchControl.Start();
            }
            else
            {
                // if we're not this tab, tell it to stop
                if (m_SMSearchControl != null)
                {
                    m_SMSearchControl.Stop();
                }
            }
        }

        #region Component Category Registration
        /// <summary>
        /// Adds the class to the dockable windows component category under its CLSID when
        /// registered for COM; UnregisterFunction removes it.
        /// </summary>
        [ComRegisterFunction]
        [ComVisible(false)]
        static void RegisterFunction(Type t)
        {
            MxDockableWindows.Register(BACATIDs.GetCLSID(t));
        }

        [ComUnregisterFunction]
        [ComVisible(false)]
        static void UnregisterFunction(Type t)
        {
            MxDockableWindows.Unregister(BACATIDs.GetCLSID(t));
        }
        #endregion

        #region IDockableWindowDef Implementation
        string IDockableWindowDef.Caption
        {
            get { return RMW.GetStr("IDS_BAWINDOW_TITLE", this); }
        }

        /// <summary>
        /// Reading Handle creates the window handle if it does not exist yet, so the host always
        /// receives a usable HWND.
        /// </summary>
        int IDockableWindowDef.ChildHWND
        {
            get { return this.Handle.ToInt32(); }
        }

        string IDockableWindowDef.Name
        {
            get { return "BAWindow_BAWindow"; }
        }

        /// <summary>
        /// The host passes the application as hook. Document handlers are subscribed only when the
        /// application and its document are non-null. Any exception here is swallowed, leaving the
        /// panel without those subscriptions.
        /// </summary>
        void IDockableWindowDef.OnCreate(object hook)
        {
            m_application = hook as IApplication;
            ShortcutsUserControl.OnDockableBAWindowCreated(m_application);

            DesktopUtilities.BAWindowDefCreated();
            try
            {
                if (m_application != null)
                {
                    if (m_application.Document != null)
                    {
                        // Both handlers only re-run OnResize, each inside its own swallowed try
                        // block.
                        dalraRa.Common.MxDoc.NewDocument += new Action(documentEvents_NewDocument);
                        dalraRa.Common.MxDoc.OpenDocument += new Action(documentEvents_OpenDocument);
                    }
                }
            }
            catch
            { }
        }

        void IDockableWindowDef.OnDestroy()
        {
            base.Dispose();
        }
        #endregion

        #region IDockableWindowImageDef Implementation

        /// <summary>
        /// Returns the panel itself, so holders of the dockable window can cast UserData back to
        /// BAWindow.
        /// </summary>
        public object UserData
        {
            get { return this; }
        }

        /// <summary>
        /// Returns the GDI handle from the constructor as an int, for the window's 16-pixel image.
        /// </summary>
        public int Bitmap
        {
            get { return m_bitmap.ToInt32(); }
        }
        #endregion

        private void documentEvents_NewDocument()
        {
            try
            {
                OnResize(new EventArgs());
            }
            catch { }
        }

        private void documentEvents_OpenDocument()
        {
            try
            {
                OnResize(new EventArgs());
            }
            catch { }
        }

        /// <summary>
        /// Hidden pages are skipped, so the list is refreshed only while the batch page is showing.
        /// </summary>
        public void UpdateBatchToolPage()
        {
            if (tabPage4.Visible)
            {
                tabPage4.RefreshList();
            }
        }

        public void UpdateProjectExplorerPage()
        {
            // As with the batch page, the tree is reloaded only while the page is visible.
            if (tabPage1.Visible)
            {
                tabPage1.ReloadTree();
            }
        }

        public object ProjectExplorer { get { return (object)this.tabPage1; } }

        #region IDockableWindowInitialPlacement Members

        public esriDockFlags DockPosition
        {
            get { return esriDockFlags.esriDockRight; }
        }

        int IDockableWindowInitialPlacement.Height
        {
            get { return 635; }// what is the maximum value accepted?
        }

        public ESRI.ArcGIS.esriSystem.UID Neighbor
        {
            get
            {
                // default, dock under the table of contents 
                ESRI.ArcGIS.esriSystem.UID uidTOC = new ESRI.ArcGIS.esriSystem.UIDClass();
                uidTOC.Value = "{368131A0-F15F-11D3-A67E-0008C7DF97B9}";
                return uidTOC;
            }
        }

        /// <summary>
        /// The widest of the three tab pages plus 10; with widths 250, 300 and 280 it returns 310.
        /// Returns -1 if any page is null.
        /// </summary>
        int IDockableWindowInitialPlacement.Width
        {
            get
            {
                if ( tabPage1 != null && tabPage3 != null && tabPage4 != null )
                    return Math.Max(tabPage1.Width, Math.Max(tabPage3.Width, tabPage4.Width)) + 10;
                return -1;// what is the maximum value accepted?
            }
        }
        #endregion

        #region IBAWindow2 implementation

        /// <summary>
        /// A failed or exception-throwing lookup leaves the field null, so the lookup is retried on
        /// the next access.
        /// </summary>
        public IDockableWindow DockableWindow
        {
            get
            {
                try
                {
                    if (m_dockableWindow == null)
                    {
                        IDockableWindowManager dwManager = m_application as IDockableWindowManager;
                        if (dwManager != null)
                        {
                            ESRI.ArcGIS.esriSystem.UID dockWinID = new ESRI.ArcGIS.esriSystem.UIDClass();
                            dockWinID.Value = "{" + "6775F593-8F98-4933-91D6-4569155EE9D8" + "}";
                            m_dockableWindow = dwManager.GetDockableWindow(dockWinID);
                        }
                    }

                }
                catch { }
                return m_dockableWindow;
            }
        }


        /// <summary>
        /// Only ever widens the window. With a preferred tab width of 300 the target is 310; a
        /// window 290 wide becomes 310, while one 400 wide stays as it is.
        /// </summary>
        public void UpdateWidth()
        {
            // update fit-to-dockable-window width as needed, should be able to call this any time
            if (DockableWindow == null)
                return;
            DockableWindow.IsVisible();
            // Docks the window into its shown state before its position is read and changed.
            DockableWindow.Dock(esriDockFlags.esriDockShow); // need this?
            var wp = DockableWindow as IWindowPosition;
            var state = wp.State;

            int prefWidth = 10 + tabControl1.GetPreferredSize(tabControl1.Size).Width;
            if (wp.Width < prefWidth)
            {
                wp.Width = prefWidth;
            }
        }
        #endregion

        /// <summary>
        /// Null until the first panel is constructed.
        /// </summary>
        public static BAWindow Instance 
        {
            get { return m_instance; }
        }

        #region Overriden Class Methods
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
        }

        /// <summary>
        /// Called directly by the document handlers to re-run layout when a document is created or
        /// opened.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }

        #endregion
    }

    #region BAWindowCommand

    /// <summary>
    /// This command shows or hides the associated dockable window
    /// </summary>
    [Guid("3B1D4936-BEFF-4fc4-B55F-0BDE6C017017")]
    [ProgId("dalraRa.BAExtension.BAWindowCommand")]
    [ComVisible(true)]
    public class BAWindowCommand : dalraRa.Common.BaseCommand
    {
        /// <summary>
        /// The same GUID as BAWindow's Guid attribute, wrapped in braces as the UID lookup expects.
        /// </summary>
        private const string DockableWindowGuid = "{" + "6775F593-8F98-4933-91D6-4569155EE9D8" + "}";

        //constructor
        public BAWindowCommand()
        {
            m_caption = dalraRa.BAExtension.res.localization.IDS_BAWINDOW_COMMAND_CAPTION;
            m_message = dalraRa.BAExtension.res.localization.IDS_BAWINDOW_COMMAND_MESSAGE;
            m_tooltip = dalraRa.BAExtension.res.localization.IDS_BAWINDOW_COMMAND_TOOLTIP;	
            m_name = "BAWindow_BAWindowCommand";
            // A failed bitmap load is only traced, and the command keeps working without its
            // images.
            try
            {
                System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(GetType().Assembly.GetManifestResourceStream(@"dalraRa.BAExtension.res.BusinessAnalystWindow16.png"));
                m_bitmap = bmp.GetHbitmap();
                System.Drawing.Bitmap bmpBig = new System.Drawing.Bitmap(GetType().Assembly.GetManifestResourceStream(@"dalraRa.BAExtension.res.BusinessAnalystWindow32.png"));
               
                m_largeBitmap = bmpBig.GetHbitmap();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message, "Invalid Bitmap");
            }

        }

        public override void OnCreate(object hook)
        {
            // Stored statically so that BAWindow's constructor can read it through Application.
            m_application = hook as IApplication;
        }

        /// <summary>
        /// On the first click the window is found through the manager, or taken from the shared
        /// UtilitiesDesktop slot if another command already set it, and is then shown if hidden.
        /// Every later click toggles its visibility.
        /// </summary>
        public override void OnClick()
        {
            if (m_dockableWindow == null)
            {
                if (UtilitiesDesktop.DockableBAWindow == null)
                {
                    // This is a good place to create the dockable window - it is only
                    // created if the user actually clicks the menu item or the toolbar button
                    SetupDockableWindow();

                    UtilitiesDesktop.DockableBAWindow = m_dockableWindow;
                }
                else
                {
                    m_dockableWindow = UtilitiesDesktop.DockableBAWindow;
                }

                // If no window was obtained nothing is shown, and the next click retries because
                // the field is still null.
                if (m_dockableWindow == null)
                    return;//another attempt to fix QTS issue # 3112; we do not get a window, and could not find a case of a road map

                //Show dockable window
                if (!m_dockableWindow.IsVisible())
                    m_dockableWindow.Show(true);
            }
            else
            {
                //Show or hide dockable window
                m_dockableWindow.Show(!m_dockableWindow.IsVisible());
            }
        }

        /// <summary>
        /// Adopts a window shared by another command before answering; returns false while no
        /// window exists.
        /// </summary>
        public override bool Checked
        {
            get
            {
                if (m_dockableWindow == null)
                {
                    m_dockableWindow = UtilitiesDesktop.DockableBAWindow;
                }

                return (m_dockableWindow != null) ? m_dockableWindow.IsVisible() : false;
            }
        }


        static IApplication m_application;
        IDockableWindow m_dockableWindow;
        DateTime m_lastCheckedWindowVisibilityTime = DateTime.Now - TimeSpan.FromDays(1.0);

        public static IApplication Application
        {
            get { return m_application; }
        }

        /// <summary>
        /// A wait cursor covers the manager lookup, and a field that is already set is never looked
        /// up again.
        /// </summary>
        private void SetupDockableWindow()
        {
            if (m_dockableWindow == null)
            {
                IDockableWindowManager dwManager = m_application as IDockableWindowManager;
                if (dwManager != null)
                {
                    using (WaitCursor cursor = new WaitCursor())
                    {
                        ESRI.ArcGIS.esriSystem.UID dockWinID = new ESRI.ArcGIS.esriSystem.UIDClass();
                        dockWinID.Value = DockableWindowGuid;
                        m_dockableWindow = dwManager.GetDockableWindow(dockWinID);
                    }
                }
            }
        }

        /// <summary>
        /// Always enabled, whatever the application state.
        /// </summary>
        public override bool Enabled
        { get { return true; } }


        #region Service calls

        #region PreCommandExecute

        /// <summary>
        /// Returns null, so the command supplies no main component.
        /// </summary>
        protected override BAInterfaces.IBA9Component MainComponent
        {
            get { return null; }
        }
        #endregion

        #endregion

    }
    #endregion
}

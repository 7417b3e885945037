/*
 * Hosts a tool panel inside ArcMap that mirrors and drives several extension commands and
 * toolbars: swipe, color-coded maps, territory design, the BA toolbar, the address coder toolbar,
 * print, copy map and per-layer transparency. SetupTools finds each command through GetTool or the
 * document's command bars, copies its icon and checked state onto a toolstrip button, and
 * subscribes to its change events. A one-second timer also polls the same states, so buttons stay
 * in sync even when no event arrives. Document and map events re-read the focus map, move the item
 * added/deleted handlers onto it, and rerun SetupTools after a new or opened document.
 */
using System.Windows.Media;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using System.Reflection;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.SystemUI;
using System.Drawing.Drawing2D;
using WPFToolTip = System.Windows.Controls.ToolTip;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.GISClient;

using dalraRa.Controls.Controls;
using dalraRa.Common;
using dalraRa.Reports;
using dalraRa.Reports.Configuration;
using dalraRa.BABatchTool;
using dalraRa.BAModeling;
using dalraRa.Metadata;
using dalraRa.ColorCodedMaps;
using dalraRa.TradeArea;
using dalraRa.Segmentation;
using dalraRa.Segmentation.Commands;
using dalraRa.Common.Controls;
using dalraRa.CustomerStoreSetup;
using dalraRa.ReportsR;
using BAReportTemplates.Configuration;


namespace dalraRa.BAExtension
{
    public partial class BAWindowTools : UserControl
    {
        /// <summary>
        /// Application and document that every command lookup and refresh goes through; m_mxDoc is
        /// re-read from m_app on each document or map change.
        /// </summary>
        private IApplication m_app = null;
        private IMxDocument m_mxDoc = null;

        private PageLayout m_pageLayout = null;
        private CommandsEnvironmentClass m_CommandsEnvironment = null;
        /// <summary>
        /// Private shortcut menu that GetTool creates once and then reuses to host command items
        /// looked up by UID.
        /// </summary>
        private ICommandBar m_ctxMenu = null;

        private ICommandItem m_printCmdItem = null;
        private ICommandItem m_copyCmdItem = null;
        private ICommandBar m_addressCoderBar = null;
        private ShowColorCodedMapsToolbarCommand m_colorCodedCommand = null;
        private ShowTerritoryDesignCommand m_territoryDesignCommand = null;

        /// <summary>
        /// Focus map's view events; the item added/deleted handlers are attached here and must be
        /// detached before this reference is replaced.
        /// </summary>
        private IActiveViewEvents_Event m_mapEvent = null;
        /// <summary>
        /// Delegates are kept in fields so that the same instances can later be removed with -=,
        /// because unsubscribing only works with an equal delegate.
        /// </summary>
        private IActiveViewEvents_ItemAddedEventHandler m_ItemAddedHandler = null;
        private IActiveViewEvents_ItemDeletedEventHandler m_ItemDeletedHandler = null;

        private Action m_AVChangedHandler = null;
        private Action m_MapsChangedHandler = null;
        private Action m_NewDocHandler = null;
        private Action m_OpenDocHandler = null;
        private SwipeToolCheckedChanged m_swipeToolChecked = null;
        private ColorCodedCommandCheckedChanged m_colorCodedCommandChecked = null;
        private TerritoryDesignCheckedChanged m_territoryDesignCommandChecked = null;
        private BAToolbarVisibleChanged m_baToolbarVisibleChanged = null;

        /// <summary>
        /// True while the mouse button is held on the transparency bar, so dragging updates only
        /// the label and the layer is changed once, on release.
        /// </summary>
        private bool m_transpBarSuspend = false;

        //Constructor
        public BAWindowTools()
        {
            // Turns on buffered, user-drawn painting for the panel before the designer controls
            // are created.
            this.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer | System.Windows.Forms.ControlStyles.UserPaint, true);
           
            InitializeComponent();

            //Application ArcMap commands environment
            m_CommandsEnvironment = new CommandsEnvironmentClass();

            // Needs the type field in the legend group layer to determine whether it is a BAServerLayerFile
            layersComboboxCtrl1.Application = UtilitiesDesktop.GetApplication();

            //Enable the addressCoderBtn based on C.coder installed availability
            addrCoderBtn.Enabled = RunACoderComponent.IsCCoderInstalled;

            // Scales the designer minimum size from the 96 DPI baseline; at 144 DPI the factor is
            // 1.5, so a 200x100 minimum becomes 300x150.
            System.Drawing.Point dpi = Win32.GetSystemDpi();
            System.Drawing.PointF dpiSF = new System.Drawing.PointF((float)(dpi.X / 96.0), (float)(dpi.Y / 96.0));
            this.MinimumSize = new System.Drawing.Size((int)(this.MinimumSize.Width * dpiSF.X), (int)(this.MinimumSize.Height * dpiSF.Y));
        }

        private void BAWindowTools_Load(object sender, EventArgs e)
        {
            
        }

        private void printBtn_Click(object sender, EventArgs e)
        {
            // Sends the whole ArcMap document to print, not just this panel.
            m_app.PrintDocument();
        }

        private void copyMapBtn_Click(object sender, EventArgs e)
        {
            // m_copyCmdItem stays null when SetupTools found no copy command, and then the click
            // does nothing.
            if (m_copyCmdItem != null)
                m_copyCmdItem.Command.OnClick();
        }

        private void swipeToolBtn_Click(object sender, EventArgs e)
        {
            ICommandItem swipeTool = null;
            BASwipeTool baSwipeTool = null;

            // The UID matches the one SetupTools uses for the swipe tool, so GetTool returns the
            // same menu item that SetupTools already set up.
            UID toolId = new UIDClass();
            toolId.Value = "{0E682706-5432-4309-81E4-C82FA40B2C35}";
            swipeTool = GetTool(toolId);
            if (swipeTool == null)
                return;

            // The button has no CheckOnClick, so its Checked state only ever comes from the tool,
            // here or through the OnChecked callback.
            baSwipeTool = swipeTool.Command as BASwipeTool;
            baSwipeTool.OnChecked += m_swipeToolChecked;
            swipeToolBtn.Checked = baSwipeTool.Checked;
            // Makes the swipe tool the active ArcMap tool; the swipe layer is the one chosen in
            // the layers combo box.
            m_app.CurrentTool = swipeTool;
        }

        private void colorCodedBtn_Click(object sender, EventArgs e)
        {
             // The static visibility flag is flipped first, and the new value decides whether the
             // toolbar is shown or hidden by its registered name.
             ColorCodedMapsToolbar.IsVisible = !ColorCodedMapsToolbar.IsVisible;
             if (ColorCodedMapsToolbar.IsVisible)
                 BAExtension.ShowToolbar(m_app, "dalraRa.ColorCodedMaps.ColorCodedMapsToolbar", true);
             else
                 BAExtension.HideToolbar(m_app, "dalraRa.ColorCodedMaps.ColorCodedMapsToolbar", true);
        }

        private void terDesignBtn_Click(object sender, EventArgs e)
        {
            ICommandItem territoryDesignTool = null;
            // The command is looked up only when SetupTools did not already cache it; if the
            // lookup fails, the click is ignored.
            if (m_territoryDesignCommand == null)
            {
                UID toolId = new UIDClass();
                toolId.Value = "{38567f41-dca5-44a1-a4e4-b54a981b72d7}";
                territoryDesignTool = GetTool(toolId);
                if (territoryDesignTool == null)
                    return;
                m_territoryDesignCommand = territoryDesignTool.Command as ShowTerritoryDesignCommand;
            }
            if (m_territoryDesignCommand != null)
            {
                m_territoryDesignCommand.OnCheckedChanged += m_territoryDesignCommandChecked;
                // Running the command's own OnClick lets the command toggle itself, and its
                // OnCheckedChanged callback then updates terDesignBtn.
                m_territoryDesignCommand.OnClick();//To show the BusinessListTerritoryDesignTab
            }
        }

        private void baToolbarBtn_Click(object sender, EventArgs e)
        {
            // baToolbarBtn has CheckOnClick set, so by the time Click fires, Checked already holds
            // the new state the user asked for.
            if (baToolbarBtn.Checked)
                BAExtension.ShowToolbar(m_app, true);
            else
                BAExtension.HideToolbar(m_app, true);
        }

        /// <summary>
        /// Runs every 1000 ms after SetupTools starts the timer and copies the real toolbar and
        /// command states onto the buttons. Any exception ends the current tick early, so later
        /// buttons stay unchanged until the next tick.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                baToolbarBtn.Checked = BAExtension.IsToolbarVisible();
                if (m_colorCodedCommand != null)
                    colorCodedBtn.Checked = m_colorCodedCommand.Checked;
                if (m_territoryDesignCommand != null)
                    terDesignBtn.Checked = m_territoryDesignCommand.Checked;
                // The address coder button is shown checked only when the toolbar exists and is
                // visible; a missing toolbar counts as unchecked.
                if (m_addressCoderBar != null && m_addressCoderBar.IsVisible())
                    addrCoderBtn.Checked = true;
                else
                    addrCoderBtn.Checked = false;
            }
            catch { }
        }

        private void transparencyBar_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            m_transpBarSuspend = true;
        }

        private void transparencyBar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            m_transpBarSuspend = false;
            // Passing nulls reruns the value handler with the suspend flag now clear, so the final
            // drag position is applied to the layer once.
            transparencyBar_ValueChanged(null, null);
        }

        private void transparencyBar_ValueChanged(object sender, EventArgs e)
        {
            // The label shows the value as a whole percent, for example 35 gives "35%". A disabled
            // bar blanks the label instead.
            if (transparencyBar.Enabled && transparencyBar.Value >= 0)
            {
                labelTransp.Text = string.Format("{0:D}%", (short)transparencyBar.Value);

                // The layer is changed only when a transparency layer is chosen, no drag is in
                // progress, and the layer supports transparency.
                if (m_CommandsEnvironment.TransparencyLayer != null && (!m_transpBarSuspend))
                {
                    ILayerEffects layerEffects = m_CommandsEnvironment.TransparencyLayer as ILayerEffects;
                    if (layerEffects != null && layerEffects.SupportsTransparency)
                    {
                        layerEffects.Transparency = (short)transparencyBar.Value;
                        // The focus map is redrawn only when the layer is visible, since a hidden
                        // layer's transparency has no visible effect.
                        if (m_CommandsEnvironment.TransparencyLayer.Visible)
                        {
                            IActiveView activeView = m_mxDoc.FocusMap as IActiveView;
                            activeView.Refresh();
                        }
                        return;
                    }
                }
            }
            else
            {
                labelTransp.Text = " ";
            }
        }       

        private void layersComboboxCtrl1_OnSelectedDatasetChanged(object sender, EventArgs e)
        {
            // Set swipe and transparency layers to the selected layer
            if (layersComboboxCtrl1.SelectedLayer != null)
            {
                // One selected layer becomes both the swipe layer and the transparency layer, so
                // both tools always act on the same layer.
                m_CommandsEnvironment.SwipeLayer = layersComboboxCtrl1.SelectedLayer;
                m_CommandsEnvironment.TransparencyLayer = layersComboboxCtrl1.SelectedLayer;
                if (m_CommandsEnvironment.TransparencyLayer != null)
                {
                    ILayerEffects layerEffects = m_CommandsEnvironment.TransparencyLayer as ILayerEffects;
                    if (layerEffects != null && layerEffects.SupportsTransparency)
                    {
                        // The bar starts at the layer's current transparency, and the bar and its
                        // label are enabled only for layers that support transparency.
                        transparencyBar.Value = (int)layerEffects.Transparency;
                        transparencyBar.Enabled = true;
                        labelTransp.Enabled = true;
                    }
                }
                else
                {
                    transparencyBar.Enabled = false;
                    labelTransp.Text = " ";
                    labelTransp.Enabled = false;
                }
                swipeToolBtn.Enabled = true;
                label2.Enabled = true;
            }
            else
            {
                // With no layer selected, the swipe button, the bar and both labels are disabled,
                // and the percentage text is cleared.
                swipeToolBtn.Enabled = false;
                transparencyBar.Enabled = false;
                label2.Enabled = false;
                labelTransp.Text = " ";
                labelTransp.Enabled = false;
            }
        }

        /// <summary>
        /// Callbacks for command and toolbar state changes; each one only sets the matching
        /// button's Checked value.
        /// </summary>
        public void OnSwipeToolCheckedChanged(bool isChecked)
        {
            this.swipeToolBtn.Checked = isChecked;
        }

        public void OnColorCodedCheckedChanged(bool isChecked)
        {
            this.colorCodedBtn.Checked = isChecked;
        }

        public void OnTerritoryDesignCheckedChanged(bool isChecked)
        {
            this.terDesignBtn.Checked = isChecked;
        }

        public void OnBAToolbarVisibleChanged(bool isVisible)
        {
            this.baToolbarBtn.Checked = isVisible;
        }

        private void addrCoderBtn_Click(object sender, EventArgs e)
        {
            // The toolbar is looked up again when SetupTools did not find it, for example if the
            // address coder toolbar was registered later.
            if (m_addressCoderBar == null)
                m_addressCoderBar = GetAddressCoderToolbar();
            if (m_addressCoderBar == null)//we really tried, so sorry
                return;

            // Visibility is read from the toolbar itself rather than from the button, so the
            // button is corrected if the two had drifted apart.
            if (!m_addressCoderBar.IsVisible())
            {
                m_addressCoderBar.Dock(esriDockFlags.esriDockShow, null);
                addrCoderBtn.Checked = true;
            }
            else
            {
                m_addressCoderBar.Dock(esriDockFlags.esriDockHide, null);
                 addrCoderBtn.Checked = false;
            }
        }

        private void UnlinkDocEvents()
        {
            // Each subscription change has its own try, so a failure on one event does not keep
            // the others from being attached or detached.
            try { MxDoc.ActiveViewChanged -= m_AVChangedHandler; }
            catch { }
            try { MxDoc.MapsChanged -= m_MapsChangedHandler; }
            catch { }
            try { MxDoc.NewDocument -= m_NewDocHandler; }
            catch { }
            try { MxDoc.OpenDocument -= m_OpenDocHandler; }
            catch { }
        }

        private void LinkDocEvents()
        {
            try { MxDoc.ActiveViewChanged += m_AVChangedHandler; }
            catch { }
            try { MxDoc.MapsChanged += m_MapsChangedHandler; }
            catch { }
            try { MxDoc.NewDocument += m_NewDocHandler; }
            catch { }
            try { MxDoc.OpenDocument += m_OpenDocHandler; }
            catch { }
        }

        private void OnItemAdded(object o)
        {
            // Added or deleted map items reset the combo box's exclusion list to null.
            layersComboboxCtrl1.ExclusionItems = null;
        }

        private void OnItemDeleted(object o)
        {
            layersComboboxCtrl1.ExclusionItems = null;
        }

        private void LinkAVEvents()
        {
            try { if (m_mapEvent != null) m_mapEvent.ItemAdded += m_ItemAddedHandler; }
            catch { }
            try { if (m_mapEvent != null) m_mapEvent.ItemDeleted += m_ItemDeletedHandler; }
            catch { }
        }

        private void UnlinkAVEvents()
        {
            try { if (m_mapEvent != null) m_mapEvent.ItemAdded -= m_ItemAddedHandler; }
            catch { }
            try { if (m_mapEvent != null) m_mapEvent.ItemDeleted -= m_ItemDeletedHandler; }
            catch { }
        }

        private void OnActiveViewChanged()
        {
            // Handlers must come off the previous focus map before m_mapEvent is replaced;
            // otherwise they stay attached to a map the panel no longer tracks.
            UnlinkAVEvents();
            m_mxDoc = m_app.Document as IMxDocument;

            IMap activeMap = null;
            if (m_mxDoc != null)
            {
                activeMap = m_mxDoc.FocusMap;
            }
            // A null document or focus map leaves m_mapEvent null, and LinkAVEvents and
            // UnlinkAVEvents then skip it.
            m_mapEvent = activeMap as IActiveViewEvents_Event;
            LinkAVEvents();
            layersComboboxCtrl1.ExclusionItems = null;
        }

        private void OnMapsChanged()
        {
            UnlinkAVEvents();
            m_mxDoc = m_app.Document as IMxDocument;

            IMap activeMap = null;
            if (m_mxDoc != null)
            {
                activeMap = m_mxDoc.FocusMap;
            }
            m_mapEvent = activeMap as IActiveViewEvents_Event;
            LinkAVEvents();
        }

        /// <summary>
        /// A new document brings its own command bars, so after the map events are rewired,
        /// SetupTools looks up every command and icon again.
        /// </summary>
        private void OnNewDocument()
        {
            UnlinkAVEvents();
            m_mxDoc = m_app.Document as IMxDocument;

            IMap activeMap = null;
            if (m_mxDoc != null)
            {
                activeMap = m_mxDoc.FocusMap;
            }
            m_mapEvent = activeMap as IActiveViewEvents_Event;
            LinkAVEvents();

            SetupTools();
        }

        private void OnOpenDocument()
        {
            UnlinkAVEvents();
            m_mxDoc = m_app.Document as IMxDocument;

            IMap activeMap = null;
            if (m_mxDoc != null)
            {
                activeMap = m_mxDoc.FocusMap;
            }
            m_mapEvent = activeMap as IActiveViewEvents_Event;
            LinkAVEvents();
            SetupTools();
        }

        protected override void OnCreateControl()
        {
            // Setup runs when the control's window is first created, not in the constructor.
            Init();
        }
        private void SetupTools()
        {
            ICommandItem commandItem = null;
            BASwipeTool swipeTool = null;
            // Let's start the timer which runs once a second and changes the checked state on the toolstrip buttons.
            timer1.Start();

            UID uidCommand = new UIDClass();

            #region Setup the Print toolbar button and display the image from the print button in Drawing toolbar
            try
            {
                uidCommand.Value = "{119591DB-0255-11D2-8D20-080009EE4E51}"; //FileClass.FilePrintClientClass = "{119591DB-0255-11D2-8D20-080009EE4E51}"
                // SubType picks one command within the class that the UID names.
                uidCommand.SubType = 7;

                m_printCmdItem = m_app.Document.CommandBars.Find(uidCommand, false, false);  //get the print Tool from document
                if (m_printCmdItem != null)
                {
                    // The print icon comes from an embedded resource, and its top-left pixel
                    // colour is treated as the transparent background.
                    Bitmap bm = new Bitmap(GetType().Assembly.GetManifestResourceStream(
                    "dalraRa.BAExtension.res.GenericPrint_B_16.png"));
                    bm.MakeTransparent(bm.GetPixel(0, 0));
                    printBtn.Image = bm;
                }
            }
            catch { }
            #endregion

            #region Set the Copy toolbar button and get the C++ image
            try
            {
                uidCommand = new UIDClass();
                uidCommand.Value = "{57610896-4F78-11D2-AAAB-000000000000}"; //ControlsCopyCommandClass= "57610896-4F78-11D2-AAAB-000000000000"
                m_copyCmdItem = m_app.Document.CommandBars.Find(uidCommand, false, false);
                if (m_copyCmdItem != null)
                {
                    // The icon is built from the command's bitmap handle. A failure here is
                    // caught, leaving the button without an image.
                    var img = Image.FromHbitmap((IntPtr)m_copyCmdItem.Command.Bitmap);
                    // For this particular image, the background pixel is 0,15 instead of the typical 0,0
                    img.MakeTransparent(img.GetPixel(0, 15));
                    copyMapBtn.Image = img;
                }
            }
            catch { }
            #endregion

            baToolbarBtn.Checked = BAExtension.IsToolbarVisible();
            BAExtension.OnBAToolbarVisibleChanged += m_baToolbarVisibleChanged;

            // toolId is the same UID object as uidCommand; the copy lookup has already finished,
            // so reusing it by changing Value is harmless.
            UID toolId = uidCommand;
            toolId.Value = "{0E682706-5432-4309-81E4-C82FA40B2C35}";
            commandItem = GetTool(toolId);
            if (commandItem != null)
            {
                // SetupTools runs again on every new or opened document, and each run adds these
                // command and toolbar handlers once more.
                swipeTool = commandItem.Command as BASwipeTool;
                //connect to the button in this window
                swipeTool.OnChecked += m_swipeToolChecked;
                swipeToolBtn.Checked = swipeTool.Checked;
                // The button copies both Checked and Enabled from the tool; when the tool is not
                // found, the button is disabled instead.
                swipeToolBtn.Enabled = swipeTool.Enabled;
                var img = Image.FromHbitmap((IntPtr)swipeTool.Bitmap);
                img.MakeTransparent(img.GetPixel(0, 0));
                swipeToolBtn.Image = img;
            }
            else
            {
                swipeToolBtn.Enabled = false;
            }

            toolId.Value = "{D0722DC2-122F-41f6-A755-3EC08433555F}";
            commandItem = GetTool(toolId);
            if (commandItem != null)
            {
                m_colorCodedCommand = commandItem.Command as ShowColorCodedMapsToolbarCommand;
                m_colorCodedCommand.OnCheckedChanged += m_colorCodedCommandChecked;
                colorCodedBtn.Checked = m_colorCodedCommand.Checked;
                colorCodedBtn.Enabled = m_colorCodedCommand.Enabled;
                // LargeBitmap is used here, unlike the swipe tool, for the 32x32 image size set on
                // this toolstrip.
                var img = Image.FromHbitmap((IntPtr)m_colorCodedCommand.LargeBitmap);
                img.MakeTransparent(img.GetPixel(0, 0));
                colorCodedBtn.Image = img;
            }
            else
            {
                colorCodedBtn.Enabled = false;
            }
            toolId.Value = "{38567f41-dca5-44a1-a4e4-b54a981b72d7}";
            commandItem = GetTool(toolId);
            if (commandItem != null)
            {
                m_territoryDesignCommand = commandItem.Command as ShowTerritoryDesignCommand;
                m_territoryDesignCommand.OnCheckedChanged += m_territoryDesignCommandChecked;
                terDesignBtn.Checked = m_territoryDesignCommand.Checked;
                terDesignBtn.Enabled = m_territoryDesignCommand.Enabled;
                var img = Image.FromHbitmap((IntPtr)m_territoryDesignCommand.LargeBitmap);
                img.MakeTransparent(img.GetPixel(0, 0));
                terDesignBtn.Image = img;
            }
            else
            {
                terDesignBtn.Enabled = false;
            }
            #region Setup the AddressCoder toolbar button
            try
            {
                m_addressCoderBar = GetAddressCoderToolbar();
                // Only the checked state is cleared when the toolbar is missing; the button's
                // Enabled state depends on whether the coder is installed.
                if (m_addressCoderBar == null)
                    addrCoderBtn.Checked = false;
            }
            catch { }
            #endregion
        }
        private ICommandBar GetAddressCoderToolbar()
        {
            UID commandUID = new UIDClass();
            commandUID.Value = BAExtension.c_addressCoderToolbarId;
            // Returns null when the found item is not a command bar.
            return ((IDocument)m_mxDoc).CommandBars.Find(commandUID, true, true) as ICommandBar;
        }

        /// <summary>
        /// Returns the command item for the UID, or null on any failure.
        /// </summary>
        private ICommandItem GetTool(UID toolGUID)
        {
            ICommandItem item = null;
            // We first try to find it in the context menu in this class.  If not,
            // we'll construct the item, and add it to the context object.
            try
            {
                // The shortcut menu is created once and cached; if ArcMap returns null, the lookup
                // gives up.
                if (m_ctxMenu == null)
                {
                    m_ctxMenu = m_app.Document.CommandBars.Create("BAWindowToolsContextMenu", esriCmdBarType.esriCmdBarTypeShortcutMenu); 
                    if (m_ctxMenu == null)
                        return item;
                }
                // A command missing from the menu is added by UID and then looked up again. The
                // dummy object fills the by-reference argument that Add requires.
                item = m_ctxMenu.Find(toolGUID, false);
                if (item == null)
                {
                    object dummy = new object();
                    m_ctxMenu.Add(toolGUID, ref dummy);
                    item = m_ctxMenu.Find(toolGUID, false);
                }
            }
            catch { }

            return item;
        }

    }
}

/*
 * A Windows Forms user control that draws one shortcut tile: an icon, a caption, and a remove
 * cross that is shown only in edit mode. Its Tag holds either a CommandItemWrapper, which supplies
 * the caption and bitmaps, or the string that marks the "add new" tile. Mouse handlers on the tile
 * and its nested children update selection, start a drag of all selected tiles, and hand
 * execution, removal, context menus and adding to the Shortcuts control that is the parent's
 * parent. Static fields hold drag state shared by every tile. Two timers delay the tile and
 * close-cross tooltips.
 */
namespace dalraRa.BAExtension {
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Editor;
    using ESRI.ArcGIS.Catalog;
    using ESRI.ArcGIS.ArcMapUI;
    using System.Windows.Forms.Design;
    using ESRI.ArcGIS.esriSystem;
    using System.Globalization;

    public class ShortcutControl : System.Windows.Forms.UserControl {
        /// <summary>
        /// Selected's setter puts m_invertedRemoveShortcutIcon on the close cross of selected tiles
        /// and m_removeShortcutIcon on unselected ones.
        /// </summary>
        private Bitmap m_removeShortcutIcon = null;
        private Bitmap m_invertedRemoveShortcutIcon = null;

        /// <summary>
        /// m_backColor is the unselected background, captured at the end of construction. Selected
        /// restores it on deselect, and the Selected getter compares BackColor against the two
        /// mode-specific selection colors.
        /// </summary>
        private Color m_backColor;
        private Color m_selectionBackColorInEditMode;
        private Color m_selectionBackColorInUsageMode;

        private bool m_mouseOverChildControls;

        /// <summary>
        /// Assigned only in ShortcutControl_ParentChanged. EditMode reports false while this is
        /// null, but the mouse handlers dereference it directly.
        /// </summary>
        private Shortcuts m_shortcutsControl;
        private ToolTip m_tooltip, m_closeCrossTooltip;
        private Timer m_timerOfTooltip, m_timerOfCloseCrossTooltip;

        //dragDrop members:

        internal static Point m_screenMouseMovePoint = new Point(0, 0);
        /// <summary>
        /// These fields are static, so a press on one tile and a move over another share the same
        /// state. Point.Empty means no press is pending. m_isClickedItemdSelected keeps the tile's
        /// selection from before mouse-down so that MouseUp can decide whether to toggle it.
        /// </summary>
        internal static Point m_leftMouseDownPoint = Point.Empty;
        internal static bool m_isLeftMouseDown = false;
        internal static bool m_isLeftDrag = false;
        internal static bool m_isClickedItemdSelected = false;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBoxIcon;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Panel panelOfLabelCaption;
        internal System.Windows.Forms.Label labelCaption;
        private System.Windows.Forms.Panel panelOfCloseCrossPictureBox;
        private System.Windows.Forms.PictureBox pictureBoxCloseCross;
        internal System.Windows.Forms.Panel panelRightPadding;

        public ShortcutControl() {
            InitializeComponent();

            // The right padding strip starts in the tile's own colour, and its ForeColor matches
            // so nothing drawn on it shows.
            panelRightPadding.BackColor = BackColor;
            panelRightPadding.ForeColor = panelRightPadding.BackColor;

            m_removeShortcutIcon = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.RemoveShortcutIcon.png"));
            if (m_removeShortcutIcon != null) {
                m_removeShortcutIcon.GetPixel(0, 0);

                Bitmap invertedBitmap = m_removeShortcutIcon;
                m_invertedRemoveShortcutIcon = invertedBitmap;
            }
            pictureBoxCloseCross.Image = m_removeShortcutIcon;

            m_selectionBackColorInEditMode = SystemColors.MenuHighlight;
            m_selectionBackColorInUsageMode = SystemColors.ControlLightLight;

            // m_shortcutsControl is still null here, so the EditMode getter returns false and the
            // setter skips Selected. It only hides the close-cross panel.
            EditMode = false;
            SetEventHandlers();

            // Captured after EditMode and handler setup so that the stored colour is the designer
            // background before any selection is applied.
            m_backColor = BackColor;

            m_tooltip = new ToolTip();
            m_timerOfTooltip = new Timer();
            // Each timer waits the same delay its tooltip would use. The hover handlers start the
            // timers, and the Tick handlers show the tooltips.
            m_timerOfTooltip.Interval = m_tooltip.InitialDelay;
            m_timerOfTooltip.Tick += new EventHandler(m_timerOfTooltip_Tick);

            m_closeCrossTooltip = new ToolTip();
            m_timerOfCloseCrossTooltip = new Timer();
            m_timerOfCloseCrossTooltip.Interval = m_closeCrossTooltip.InitialDelay;
            m_timerOfCloseCrossTooltip.Tick += new EventHandler(m_timerOfCloseCrossTooltip_Tick);

            // Under a right-to-left UI culture, the caption panel and label are mirrored.
            if (CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft) {
                panelOfLabelCaption.RightToLeft = RightToLeft.Yes;
                labelCaption.RightToLeft = RightToLeft.Yes;
            }
        }

        public override string ToString() {
            return "[" + this.GetType().FullName + ": " + CommandItemCaption + "]";
        }

        /// <summary>
        /// Wires the tile, each direct child and each grandchild; deeper descendants and controls
        /// added later get no handlers. pictureBoxCloseCross is a grandchild, so it gets these
        /// handlers as well as its own handlers from InitializeComponent.
        /// </summary>
        private void SetEventHandlers() {
            SetEventHandlers(this);

            foreach (Control control in Controls) {
                SetEventHandlers(control);

                foreach (Control childControl in control.Controls) {
                    SetEventHandlers(childControl);
                }
            }
        }

        private void SetEventHandlers(Control control) {
            control.MouseEnter += new EventHandler(control_MouseEnter);
            control.MouseLeave += new EventHandler(control_MouseLeave);
            control.MouseClick += new MouseEventHandler(control_MouseClick);
            control.MouseDoubleClick += new MouseEventHandler(control_MouseDoubleClick);
            control.MouseDown += new MouseEventHandler(control_MouseDown);
            control.MouseMove += new MouseEventHandler(control_MouseMove);
            control.MouseUp += new MouseEventHandler(control_MouseUp);
            control.MouseHover += new EventHandler(control_MouseHover);

            control.KeyDown += new KeyEventHandler(control_KeyDown);
        }

        private void control_KeyDown(object sender, KeyEventArgs e) {
        }

        /// <summary>
        /// Clones the bitmap and replaces every pixel not equal to ignoreColor with its RGB
        /// complement, keeping alpha. For example, (200,10,0) becomes (55,245,255). If any step
        /// throws, the input bitmap is returned unchanged.
        /// </summary>
        private static Bitmap Invert(Bitmap bitmap, Color ignoreColor) {
            try {
                Bitmap invertedBitmap = (Bitmap)bitmap.Clone();

                for (int x = 0; x < bitmap.Width; x++) {
                    for (int y = 0; y < bitmap.Height; y++) {
                        Color pixel = bitmap.GetPixel(x, y);
                        if (pixel != ignoreColor) {
                            Color newPixel = Color.FromArgb(pixel.A, 255 - pixel.R, 255 - pixel.G, 255 - pixel.B);
                            invertedBitmap.SetPixel(x, y, newPixel);
                        }
                    }
                }

                return invertedBitmap;
            }
            catch {
                return bitmap;
            }
        }

        public Image Image {
            get { return pictureBoxIcon.Image; }
            set {
                // button1's height follows the image width, and the icon box takes the image's
                // exact size. A null image keeps the old sizes and only hides the box.
                if (value != null) {
                    button1.Height = value.Width;
                    pictureBoxIcon.Width = value.Width;
                    pictureBoxIcon.Height = value.Height;
                }

                pictureBoxIcon.Image = value;
                pictureBoxIcon.Visible = (value != null);
                // Reassigning Text reruns its setter, so the caption label is measured again after
                // the icon changes.
                Text = Text; 
            }
        }

        /// <summary>
        /// The label is sized to its preferred size for the new text and hidden when the text is
        /// null or empty.
        /// </summary>
        public override string Text {
            get { return labelCaption.Text; }
            set {
                labelCaption.Text = value;
                Size size = labelCaption.GetPreferredSize(labelCaption.Size);
                labelCaption.Size = size;

                labelCaption.Visible = !String.IsNullOrEmpty(value);
            }
        }

        /// <summary>
        /// True when there is no image or the image is exactly 32x32. A 16x16 or 32x24 image gives
        /// false.
        /// </summary>
        public bool LargeIcon {
            get {
                if (Image == null || (Image.Width == 32 && Image.Height == 32))
                    return true;
                else
                    return false;
            }
            // True loads the wrapper's LargeBitmap, falling back to Bitmap. False loads Bitmap,
            // falling back to LargeBitmap. Rescaling happens only when neither side matches the
            // target: a 16x16 image becomes 32x32, but a 32x24 image is kept. If Tag is not a
            // wrapper, the current image is rescaled.
            set {
                if (value == true) {//LargeIcon
                    if (Tag is CommandItemWrapper) {
                        Image = ((CommandItemWrapper)Tag).LargeBitmap;
                        if (Image == null) {
                            Image = ((CommandItemWrapper)Tag).Bitmap;
                        }
                    }

                    if (Image == null)
                        return;

                    if (!(Image.Width == 32 || Image.Height == 32)) {
                        Image = ShortcutControl.ResizeImage(Image, 32, 32);
                    }
                }
                else {//SmallIcon
                    if (Tag is CommandItemWrapper) {
                        Image = ((CommandItemWrapper)Tag).Bitmap;
                        if (Image == null) {
                            Image = ((CommandItemWrapper)Tag).LargeBitmap;
                        }
                    }

                    if (Image == null)
                        return;

                    if (!(Image.Width == 16 || Image.Height == 16)) {
                        Image = ShortcutControl.ResizeImage(Image, 16, 16);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the whole source into a new width-by-height bitmap and copies its property items.
        /// Nearest-neighbour interpolation keeps hard edges, so scaling 16x16 to 32x32 turns each
        /// pixel into a 2x2 block.
        /// </summary>
        public static Image ResizeImage(Image originalImage, int width, int height) {
            Bitmap resizedImage = new Bitmap(width, height);

            Graphics graphicImage = Graphics.FromImage(resizedImage);
            graphicImage.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            graphicImage.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            graphicImage.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

            Rectangle rectangle = new Rectangle(0, 0, resizedImage.Width, resizedImage.Height);

            graphicImage.DrawImage(originalImage, rectangle, 0, 0, originalImage.Width, originalImage.Height, GraphicsUnit.Pixel);

            foreach (System.Drawing.Imaging.PropertyItem property in originalImage.PropertyItems) {
                resizedImage.SetPropertyItem(property);
            }

            return resizedImage;
        }

        public bool IsAddNewShortcutControl {
            get {
                // The tile counts as "add new" only if its Tag string equals what RMW.GetStr
                // returns for this key at the time of the call.
                return (Tag is string && (string)Tag == dalraRa.Common.RMW.GetStr("IDS_TITLE_OF_ADD_NEW_SHORTCUT", this));
            }
        }

        /// <summary>
        /// There is no separate selection flag; selection is read back from BackColor. Any other
        /// code that changes BackColor therefore also changes what Selected reports.
        /// </summary>
        public bool Selected {
            get {
                return BackColor == (EditMode ? m_selectionBackColorInEditMode : m_selectionBackColorInUsageMode);
            }

            set {
                // In edit mode the padding strip takes the parent's colour, or
                // SystemColors.Control when there is no parent, so the highlight stops before the
                // padding. Outside edit mode it gets Color.Empty.
                panelRightPadding.BackColor = (EditMode ? (Parent != null ? Parent.BackColor : SystemColors.Control) : Color.Empty);

                BackColor = (value == true) ? (EditMode ? m_selectionBackColorInEditMode : m_selectionBackColorInUsageMode) : m_backColor;
                // The caption turns white only for a tile that is selected in edit mode.
                labelCaption.ForeColor = (value == true && EditMode ? Color.White : Color.Black);
                pictureBoxCloseCross.Image = (value == true ? m_invertedRemoveShortcutIcon : m_removeShortcutIcon);
            }
        }

        /// <summary>
        /// Without an owning Shortcuts control this is always false. With one, the "add new" tile
        /// always reports true, and other tiles report whether the close-cross panel is visible.
        /// </summary>
        public bool EditMode {
            get {
                if (m_shortcutsControl == null)
                    return false;

                return (IsAddNewShortcutControl || panelOfCloseCrossPictureBox.Visible);
            }
            set {
                // Selection colours differ by mode, so a tile highlighted in one mode would read
                // as unselected after a switch. Deselecting first keeps the colour and the
                // Selected getter consistent.
                if (EditMode != value)
                    Selected = false;

                panelOfCloseCrossPictureBox.Visible = value;
            }
        }

        /// <summary>
        /// Returns an empty string when Tag is not a CommandItemWrapper.
        /// </summary>
        public string CommandItemCaption  {
            get { 
                if (!(Tag is CommandItemWrapper))
                    return "";

                return ((CommandItemWrapper)Tag).Caption;
            }
        }

        internal int PadWidth {
            get { 
                return panelRightPadding.Width; 
            }
            set { 
                panelRightPadding.Width = value; 
            }
        }

        /// <summary>
        /// The tile's width minus the right padding strip, that is, the width of the visible
        /// content.
        /// </summary>
        internal int WidthWithoutPadding {
            get { return Width - PadWidth; }
        }

        /// <summary>
        /// The setter reaches three levels of nested controls. The getter reports only the first
        /// child's visibility, and true when there are no children.
        /// </summary>
        public bool ChildsVisible {
            set {
                foreach (Control control in Controls) {
                    control.Visible = value;

                    foreach (Control childControl in control.Controls) {
                        childControl.Visible = value;

                        foreach (Control childControl2 in childControl.Controls) {
                            childControl2.Visible = value;
                        }
                    }
                }
            }
            get {
                foreach (Control control in Controls)
                    return control.Visible;

                return true;
            }
        }

        public void HideToolTip() {
            m_tooltip.Hide(this);
            m_timerOfTooltip.Stop();
        }

        public void HideCloseCrossToolTip() {
            m_closeCrossTooltip.Hide(pictureBoxCloseCross);
            m_timerOfCloseCrossTooltip.Stop();
        }

        /// <summary>
        /// Sibling tiles in the same FlowLayoutPanel hide their tooltips first, so only one tile
        /// tooltip is shown at a time. The text is the "add new" prompt, else the caption text,
        /// else the wrapper's caption, else empty. It is shown just below the tile for
        /// AutoPopDelay.
        /// </summary>
        public void ShowTooltip() {
            Point toolTipShowLocation = new Point(0, Height);

            if (Parent is FlowLayoutPanel)
            {
                foreach (Control control in Parent.Controls)
                    if (control is ShortcutControl)
                        ((ShortcutControl)control).HideToolTip();
            }

            HideToolTip();

            string tooltipText = (IsAddNewShortcutControl ? dalraRa.Common.RMW.GetStr("IDS_TOOLTIP_TEXT_OF_ADD_NEW_SHORTCUTS_CONTROL", this) :
                (!string.IsNullOrEmpty(Text) ? Text : (Tag is CommandItemWrapper ? ((CommandItemWrapper)Tag).Caption : "")));

            m_tooltip.Show(tooltipText, this, toolTipShowLocation, m_tooltip.AutoPopDelay);
        }

        public void ShowCloseCrossTooltip() {
            // The tooltip is placed 5 pixels to the right of the cross. Other tiles' cross
            // tooltips are hidden first.
            Point toolTipShowLocation = new Point(pictureBoxCloseCross.Right + 5, 0);

            if (Parent is FlowLayoutPanel) {
                foreach (Control control in Parent.Controls)
                    if (control is ShortcutControl)
                        ((ShortcutControl)control).HideCloseCrossToolTip();
            }

            HideCloseCrossToolTip();

            m_closeCrossTooltip.Show(dalraRa.Common.RMW.GetStr("IDS_TOOLTIP_TEXT_OF_SHORTCUT_REMOVE_CROSS", this), pictureBoxCloseCross, toolTipShowLocation,
                                     m_closeCrossTooltip.AutoPopDelay);
        }

        private void control_MouseEnter(object sender, EventArgs e) {
        }

        private void control_MouseLeave(object sender, EventArgs e) {
            HideToolTip();
        }

        /// <summary>
        /// The move becomes a drag once the distance from the press point, truncated to an int,
        /// exceeds 2 pixels. A move of (2,2) gives sqrt(8) = 2.83, truncated to 2, so no drag; a
        /// move of (3,0) gives 3 and starts one.
        /// </summary>
        private void control_MouseMove(object sender, MouseEventArgs e) {
            if (m_isLeftMouseDown && !m_isLeftDrag && m_leftMouseDownPoint != Point.Empty) {
                Point newPoint = e.Location;
                int distanceFromDownPoint = (int)(Math.Sqrt(Math.Pow(newPoint.X - m_leftMouseDownPoint.X, 2) + Math.Pow(e.Location.Y - m_leftMouseDownPoint.Y, 2)));
                m_isLeftDrag = (distanceFromDownPoint > 2);
            }

            m_screenMouseMovePoint = ((Control)sender).PointToScreen(e.Location);
            // Every move is reported to the owner in screen coordinates, whether or not a drag is
            // running.
            m_shortcutsControl.OnMouseMoveInScreenCoordinates(m_screenMouseMovePoint);

            // A drag starts only in edit mode, from a tile that is not "add new" and sits in a
            // FlowLayoutPanel. The payload is the wrappers of all selected tiles.
            if (EditMode && m_isLeftDrag && !IsAddNewShortcutControl && Parent is FlowLayoutPanel) {
                Debug_.WriteLine("DoDragDrop");

                FlowLayoutPanel flowLayoutPanel = (FlowLayoutPanel)Parent;
                List<CommandItemWrapper> orderedListOfDraggedItems = new List<CommandItemWrapper>();
                foreach (ShortcutControl targetForDragDrop in m_shortcutsControl.SelectedShortcutControls) {
                    if (targetForDragDrop.Tag is CommandItemWrapper) {
                        CommandItemWrapper commandItemWrapper = (CommandItemWrapper)targetForDragDrop.Tag;
                        // Each wrapper's Tag is stamped with its tile's current index in the
                        // panel, so the drop side can tell where the dragged items came from.
                        commandItemWrapper.Tag = flowLayoutPanel.Controls.GetChildIndex(targetForDragDrop);
                        orderedListOfDraggedItems.Add(commandItemWrapper);
                    }
                }

                // DoDragDrop runs a modal loop until the drop ends. Clearing the press state
                // afterwards stops the next move from starting another drag.
                if (!m_shortcutsControl.m_dragCanceled) {
                    flowLayoutPanel.DoDragDrop(orderedListOfDraggedItems, DragDropEffects.Move);
                    m_isLeftMouseDown = false;
                    m_leftMouseDownPoint = Point.Empty;
                }
            }

            m_mouseOverChildControls = ClientRectangle.Contains(m_screenMouseMovePoint);
        }

        private void ShortcutControl_MouseLeave(object sender, EventArgs e) {
            Color defaultColor = SystemColors.Control;

            m_screenMouseMovePoint = Point.Empty;
        }

        /// <summary>
        /// The owner is captured only when the grandparent is a Shortcuts control. Moving the tile
        /// anywhere else keeps the old reference.
        /// </summary>
        private void ShortcutControl_ParentChanged(object sender, EventArgs e) {
            if (Parent != null && Parent.Parent is Shortcuts) {
                m_shortcutsControl = (Shortcuts)Parent.Parent;
            }
        }

        /// <summary>
        /// Outside edit mode, a left click executes the tile's command. In edit mode, only the "add
        /// new" tile reacts: it clears the selection and asks the owner to add shortcuts.
        /// </summary>
        private void control_MouseClick(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                //tuka shtjapa da se startira funkciata za komandata, ako Tag e komanda
                if (!EditMode) {
                    if (Tag is CommandItemWrapper) {
                        m_shortcutsControl.ExecuteShortcut((CommandItemWrapper)Tag);
                    }
                }
                else if (IsAddNewShortcutControl) {
                    m_shortcutsControl.ClearSelection();
                    m_shortcutsControl.AddNewShortcuts();
                }
            }
        }

        private void control_MouseDown(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                m_isLeftDrag = false;
                m_isLeftMouseDown = true;
                m_leftMouseDownPoint = e.Location;
                // Each new left press resets the owner's cancel flag, so a drag cancelled earlier
                // does not block this one.
                m_shortcutsControl.m_dragCanceled = false;
            }

            // Shift+left selects a contiguous range, from the first selected tile (index 0 if
            // none) to this tile, swapping the ends if needed. With the first selected tile at 5
            // and a click at 2, tiles 2 through 5 are selected after the selection is cleared.
            if ((Control.ModifierKeys & Keys.Shift) != Keys.None) {
                if (e.Button == MouseButtons.Left) {
                    int selectedFirstItemIndex = (m_shortcutsControl.SelectedShortcutControls.Count > 0 ?
                        Parent.Controls.GetChildIndex(m_shortcutsControl.SelectedShortcutControls[0]) : 0);

                    int selectedLastItemIndex = Parent.Controls.GetChildIndex(this);

                    int startSelectionItemIndex = 0;
                    if (selectedLastItemIndex >= selectedFirstItemIndex) {
                        startSelectionItemIndex = selectedFirstItemIndex;
                    }
                    else {
                        startSelectionItemIndex = selectedLastItemIndex;
                        selectedLastItemIndex = selectedFirstItemIndex;
                    }

                    m_shortcutsControl.ClearSelection();

                    for (int i = startSelectionItemIndex; i <= selectedLastItemIndex; i++) {
                        if (Parent.Controls[i] is ShortcutControl)
                        {
                            ((ShortcutControl)Parent.Controls[i]).Selected = true;
                        }
                    }

                }
                
            }
            else {
                // Without Ctrl, pressing on an unselected tile drops the other selections. The
                // earlier state is saved before the tile is selected, so MouseUp can toggle it.
                if ((Control.ModifierKeys & Keys.Control) == Keys.None && Selected == false) {
                    m_shortcutsControl.ClearSelection();
                }

                m_isClickedItemdSelected = Selected;

                if (m_isClickedItemdSelected == false)
                    Selected = true;
            }

            Refresh();

            // Focus goes to the parent, which receives keyboard input after a click.
            if (Parent != null)
                Parent.Focus();
        }

        /// <summary>
        /// Outside edit mode, a left release clears the selection, so the usage-mode highlight
        /// lasts only while the button is held.
        /// </summary>
        private void control_MouseUp(object sender, MouseEventArgs e) {
            if (!EditMode && e.Button == MouseButtons.Left)
            {
                m_shortcutsControl.ClearSelection();
            }

            if (e.Button == MouseButtons.Left) {
                m_isLeftMouseDown = false;
            }

            // Selection rules apply only when the press did not become a drag. A plain release
            // clears the selection, except a right release on a tile that was already selected,
            // which keeps a multi-selection for the context menu.
            if(!m_isLeftDrag)
            {
                bool preMouseDownSelected = Selected;

                if ((Control.ModifierKeys & Keys.Control) == Keys.None && (Control.ModifierKeys & Keys.Shift) == Keys.None)
                {
                    if (e.Button != MouseButtons.Right || !m_isClickedItemdSelected)
                    {
                        m_shortcutsControl.ClearSelection();
                    }
                }

                if (e.Button == MouseButtons.Left)
                {
                    if ((Control.ModifierKeys & Keys.Shift) != Keys.None)
                    {
                        //do nothing here
                    }
                    else
                    {
                        if ((Control.ModifierKeys & Keys.Control) == Keys.None)
                        {
                            // preMouseDownSelected is the state read before the clear above. A
                            // plain left release reselects this tile if it was selected at the
                            // press or just before the clear.
                            if (!Selected && (m_isClickedItemdSelected || preMouseDownSelected))
                                Selected = true;
                        }
                        else
                        {
                            // Ctrl toggles against the state saved at mouse-down: a tile that was
                            // selected becomes deselected, and any other tile becomes selected.
                            Selected = !m_isClickedItemdSelected;
                        }
                    }
                }
                else
                {
                    if (!Selected)
                    {
                        if (m_isClickedItemdSelected || preMouseDownSelected)
                            Selected = true;
                    }
                }
                
            }

            if (e.Button == MouseButtons.Right)
            {
                // The context menu is filled after the selection has settled, so it sees the final
                // selected tiles.
                m_shortcutsControl.FillContextMenu();                
            }

            if (e.Button == MouseButtons.Left) {
                m_isLeftMouseDown = false;
            }
            m_isLeftDrag = false;
            
            Refresh();
        }

        /// <summary>
        /// The tooltip timer starts only when the caption is empty, the tile is "add new", or the
        /// caption's rectangle, mapped into the parent, is not fully inside the parent's client
        /// area.
        /// </summary>
        private void control_MouseHover(object sender, EventArgs e) {
            if (Parent != null) {
                Point pontInParentCoords = Parent.PointToClient(PointToScreen(labelCaption.Location));
                Rectangle rect = new Rectangle(pontInParentCoords, labelCaption.Size);

                if (string.IsNullOrEmpty(Text) || IsAddNewShortcutControl || Parent.ClientRectangle.Contains(rect) == false) {
                    m_timerOfTooltip.Start();
                }
            }

        }

        private void control_MouseDoubleClick(object sender, MouseEventArgs e) {
        }

        /// <summary>
        /// When the tile is selected, the hovered cross gets a lighter version of the edit-mode
        /// selection colour; otherwise it gets ControlLightLight.
        /// </summary>
        private void pictureBoxCloseCross_MouseEnter(object sender, EventArgs e) {
            Color lightColor = MakeLightColor(m_selectionBackColorInEditMode);

            pictureBoxCloseCross.BackColor = (Selected == true ? lightColor : SystemColors.ControlLightLight);
        }

        private void pictureBoxCloseCross_MouseLeave(object sender, EventArgs e) {
            pictureBoxCloseCross.BackColor = Color.Empty;

            HideCloseCrossToolTip();
            m_timerOfCloseCrossTooltip.Stop();
        }

        private void pictureBoxCloseCross_MouseClick(object sender, MouseEventArgs e) {
            // Removal needs edit mode and the left button.
            if (EditMode == true && e.Button == MouseButtons.Left) {
                m_shortcutsControl.RemoveShortcutByUser(this);
            }
        }

        private void pictureBoxCloseCross_MouseHover(object sender, EventArgs e) {
            m_timerOfCloseCrossTooltip.Start();
        }

        /// <summary>
        /// The tile tooltip is skipped while the cross timer is running, so the two tooltips do not
        /// compete. The timer is stopped, so it fires only once per hover.
        /// </summary>
        private void m_timerOfTooltip_Tick(object sender, EventArgs e) {
            if (m_timerOfCloseCrossTooltip.Enabled == false)
            {
                ShowTooltip();
            }

            m_timerOfTooltip.Stop();
        }

        /// <summary>
        /// This timer keeps running after a tick, so the cross tooltip is shown again each interval
        /// until MouseLeave or HideCloseCrossToolTip stops it.
        /// </summary>
        private void m_timerOfCloseCrossTooltip_Tick(object sender, EventArgs e) {
            ShowCloseCrossTooltip();
        }

        /// <summary>
        /// Scales each RGB channel by 1.5 and clamps it at 255, keeping alpha. For example,
        /// (0,120,215) becomes (0,180,255), because 215 × 1.5 = 322 is clamped.
        /// </summary>
        private static Color MakeLightColor(Color color) {
            double lighteningFactor = 1.5;
            int newRedComponent = (int)(color.R * lighteningFactor);
            int newGreenComponent = (int)(color.G * lighteningFactor);
            int newBlueComponent = (int)(color.B * lighteningFactor);
            return Color.FromArgb(color.A, newRedComponent < 0xff ? newRedComponent : 0xff, newGreenComponent < 0xff ? newGreenComponent : 0xff, newBlueComponent < 0xff ? newBlueComponent : 0xff);
        }

        private void panelOfLabelCaption_SizeChanged(object sender, EventArgs e) {
            // Centres the label vertically in its panel. A panel 40 pixels high and a label 15
            // high give Top = (int)(20 - 7.5) = 12.
            labelCaption.Top = (int)(0.5 * panelOfLabelCaption.Height - 0.5 * labelCaption.Height);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            // The tooltips and timers are created in the constructor rather than in the components
            // container, so they are disposed here explicitly.
            if (disposing) {
                if (m_timerOfTooltip != null)
                    m_timerOfTooltip.Dispose();
                if (m_timerOfCloseCrossTooltip != null)
                    m_timerOfCloseCrossTooltip.Dispose();
                if (m_tooltip != null)
                    m_tooltip.Dispose();
                if (m_closeCrossTooltip != null)
                    m_closeCrossTooltip.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sizes and positions come from the resource file through ApplyResources. The order of
        /// Controls.Add sets the children's z-order, which affects docked layout.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShortcutControl));
            this.pictureBoxIcon = new System.Windows.Forms.PictureBox();
            this.button1 = new System.Windows.Forms.Button();
            this.panelOfLabelCaption = new System.Windows.Forms.Panel();
            this.labelCaption = new System.Windows.Forms.Label();
            this.panelOfCloseCrossPictureBox = new System.Windows.Forms.Panel();
            this.pictureBoxCloseCross = new System.Windows.Forms.PictureBox();
            this.panelRightPadding = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).BeginInit();
            this.panelOfLabelCaption.SuspendLayout();
            this.panelOfCloseCrossPictureBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCloseCross)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxIcon
            // 
            resources.ApplyResources(this.pictureBoxIcon, "pictureBoxIcon");
            this.pictureBoxIcon.Name = "pictureBoxIcon";
            this.pictureBoxIcon.TabStop = false;
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // panelOfLabelCaption
            // 
            resources.ApplyResources(this.panelOfLabelCaption, "panelOfLabelCaption");
            this.panelOfLabelCaption.Controls.Add(this.labelCaption);
            this.panelOfLabelCaption.Name = "panelOfLabelCaption";
            this.panelOfLabelCaption.SizeChanged += new System.EventHandler(this.panelOfLabelCaption_SizeChanged);
            // 
            // labelCaption
            // 
            resources.ApplyResources(this.labelCaption, "labelCaption");
            this.labelCaption.Name = "labelCaption";
            // 
            // panelOfCloseCrossPictureBox
            // 
            resources.ApplyResources(this.panelOfCloseCrossPictureBox, "panelOfCloseCrossPictureBox");
            this.panelOfCloseCrossPictureBox.Controls.Add(this.pictureBoxCloseCross);
            this.panelOfCloseCrossPictureBox.Name = "panelOfCloseCrossPictureBox";
            // 
            // pictureBoxCloseCross
            // 
            resources.ApplyResources(this.pictureBoxCloseCross, "pictureBoxCloseCross");
            this.pictureBoxCloseCross.Name = "pictureBoxCloseCross";
            this.pictureBoxCloseCross.TabStop = false;
            this.pictureBoxCloseCross.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBoxCloseCross_MouseClick);
            this.pictureBoxCloseCross.MouseEnter += new System.EventHandler(this.pictureBoxCloseCross_MouseEnter);
            this.pictureBoxCloseCross.MouseLeave += new System.EventHandler(this.pictureBoxCloseCross_MouseLeave);
            this.pictureBoxCloseCross.MouseHover += new System.EventHandler(this.pictureBoxCloseCross_MouseHover);
            // 
            // panelRightPadding
            // 
            resources.ApplyResources(this.panelRightPadding, "panelRightPadding");
            this.panelRightPadding.Name = "panelRightPadding";
            // 
            // ShortcutControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panelRightPadding);
            this.Controls.Add(this.panelOfCloseCrossPictureBox);
            this.Controls.Add(this.panelOfLabelCaption);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.pictureBoxIcon);
            this.Name = "ShortcutControl";
            this.MouseLeave += new System.EventHandler(this.ShortcutControl_MouseLeave);
            this.ParentChanged += new System.EventHandler(this.ShortcutControl_ParentChanged);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).EndInit();
            this.panelOfLabelCaption.ResumeLayout(false);
            this.panelOfLabelCaption.PerformLayout();
            this.panelOfCloseCrossPictureBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCloseCross)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

// Stand-in for the host GIS application: its main window. It shows the extension's root menus and toolbars, built
// from their item lists (each command made from its class or GUID by the command bars, which call OnCreate with the
// application; a click calls OnClick; a disabled command shows disabled), the document's map (empty) and the
// dockable windows that the extension shows (BAWindow) on the right.
using System;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;

namespace Host
{
    public class MainWindow : Form
    {
        private readonly HostSession m_session;
        private readonly MenuStrip m_menuStrip = new MenuStrip();
        private readonly Panel m_mapPanel = new Panel();
        private readonly Panel m_dockPanel = new Panel();
        private readonly Splitter m_splitter = new Splitter();
        private readonly StatusStrip m_statusStrip = new StatusStrip();
        private readonly ToolStripStatusLabel m_statusLabel = new ToolStripStatusLabel();
        private readonly Timer m_updateTimer = new Timer();
        private readonly System.Collections.Generic.List<DockableWindow> m_dockableWindows = new System.Collections.Generic.List<DockableWindow>();

        public MainWindow(HostSession session)
        {
            m_session = session;

            Text = "Host - " + session.Document.Title;
            Size = new Size(1280, 800);
            StartPosition = FormStartPosition.CenterScreen;

            m_mapPanel.Dock = DockStyle.Fill;
            m_mapPanel.BackColor = Color.White;
            m_mapPanel.BorderStyle = BorderStyle.Fixed3D;
            m_mapPanel.Paint += MapPanel_Paint;

            m_dockPanel.Dock = DockStyle.Right;
            m_dockPanel.Width = 340;
            m_dockPanel.Visible = false;
            m_splitter.Dock = DockStyle.Right;
            m_splitter.Visible = false;

            m_statusStrip.Items.Add(m_statusLabel);

            Controls.Add(m_mapPanel);
            Controls.Add(m_splitter);
            Controls.Add(m_dockPanel);
            Controls.Add(m_statusStrip);

            foreach (string id in HostSession.RootMenus)
            {
                CommandBar bar = session.CommandBars.Find(id) as CommandBar;
                if (bar != null)
                    m_menuStrip.Items.Add(BuildMenu(bar));
            }

            foreach (string id in HostSession.Toolbars)
            {
                CommandBar bar = session.CommandBars.Find(id) as CommandBar;
                if (bar != null)
                    AddToolbar(bar);
            }

            Controls.Add(m_menuStrip);
            MainMenuStrip = m_menuStrip;

            foreach (DockableWindow window in session.Application.DockableWindows)
                AddDockableWindow(window);

            // The host asks its commands and toolbar buttons for their state while it is idle.
            m_updateTimer.Interval = 500;
            m_updateTimer.Tick += (s, e) => UpdateToolbarStates();
            m_updateTimer.Start();

            // Shows the extension's window through its own command, as the Window menu would.
            ICommandItem windowCommand = session.CommandBars.Find(HostSession.WindowCommand);
            if (windowCommand != null)
                Run(windowCommand.Execute);
        }

        private void MapPanel_Paint(object sender, PaintEventArgs e)
        {
            ESRI.ArcGIS.Carto.IMap map = m_session.Document.FocusMap;
            string text = map.Name + " (" + map.LayerCount + " layers)";
            e.Graphics.DrawString(text, Font, SystemBrushes.GrayText, 8, 8);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            m_session.Application.hWnd = Handle.ToInt32();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            foreach (DockableWindow window in m_dockableWindows)
                RecreateWindows(window.Definition as Control);
            m_session.Application.SetInitialized();
        }

        /// <summary>Places a dockable window in the right-hand pane; it shows and hides as the window says.</summary>
        private void AddDockableWindow(DockableWindow window)
        {
            Control control = window.Definition as Control;
            if (control == null)
                return;
            control.Dock = DockStyle.Fill;
            m_dockPanel.Controls.Add(control);
            if (window.Width > m_dockPanel.Width)
                m_dockPanel.Width = Math.Min(window.Width, 600);
            m_dockableWindows.Add(window);
            window.VisibleChanged += (s, e) => ShowDockPanel(control, window.IsVisible());
            ShowDockPanel(control, window.IsVisible());
        }

        /// <summary>
        /// A control whose handle was made before it had a parent (a window that measures its text with CreateGraphics
        /// in its constructor, as the Project Explorer page does) keeps, under Mono, a window outside its parent's,
        /// so it never shows; the host docks the window's handle, as it would with ChildHWND, and makes it again in
        /// its place once the frame exists.
        /// </summary>
        private static void RecreateWindows(Control control)
        {
            if (control == null || !control.IsHandleCreated)
                return;
            typeof(Control).GetMethod("RecreateHandle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(control, null);
        }

        private void ShowDockPanel(Control control, bool visible)
        {
            // the pane itself hides a window shown alone; a window is hidden on its own only beside others
            if (visible || m_dockPanel.Controls.Count > 1)
                control.Visible = visible;
            bool any = m_dockableWindows.Exists(w => w.IsVisible());
            m_dockPanel.Visible = any;
            m_splitter.Visible = any;
        }

        #region Menus

        private ToolStripMenuItem BuildMenu(CommandBar bar)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem(bar.Caption);
            FillItems(menu.DropDownItems, bar);
            // States and multi-items are read each time the menu opens, as the host does.
            menu.DropDownOpening += (s, e) => FillItems(menu.DropDownItems, bar);
            return menu;
        }

        private void FillItems(ToolStripItemCollection items, CommandBar bar)
        {
            items.Clear();
            foreach (CommandItem item in bar.Items)
            {
                if (item.Group && items.Count > 0)
                    items.Add(new ToolStripSeparator());

                CommandBar subBar = item as CommandBar;
                if (subBar != null)
                    items.Add(BuildMenu(subBar));
                else if (item.MultiItem != null)
                    AddMultiItems(items, item.MultiItem);
                else if (item.Command != null)
                    items.Add(BuildCommandMenuItem(item));
            }
        }

        private void AddMultiItems(ToolStripItemCollection items, IMultiItem multiItem)
        {
            int count = Safe(() => multiItem.OnPopup(m_session.Application), 0);
            for (int i = 0; i < count; i++)
            {
                int index = i;
                ToolStripMenuItem menuItem = new ToolStripMenuItem(Safe(() => multiItem.get_ItemCaption(index), ""));
                menuItem.Enabled = Safe(() => multiItem.get_ItemEnabled(index), false);
                menuItem.Checked = Safe(() => multiItem.get_ItemChecked(index), false);
                menuItem.Click += (s, e) => Run(() => multiItem.OnItemClick(index));
                items.Add(menuItem);
            }
        }

        private ToolStripMenuItem BuildCommandMenuItem(CommandItem item)
        {
            ICommand command = item.Command;
            ToolStripMenuItem menuItem = new ToolStripMenuItem(Safe(() => command.Caption, item.Name));
            menuItem.Enabled = Safe(() => command.Enabled, false);
            menuItem.Checked = Safe(() => command.Checked, false);
            menuItem.ToolTipText = Safe(() => command.Tooltip, null);
            menuItem.Click += (s, e) => Run(item.Execute);
            menuItem.MouseEnter += (s, e) => m_statusLabel.Text = Safe(() => command.Message, "");
            return menuItem;
        }

        #endregion

        #region Toolbars

        private void AddToolbar(CommandBar bar)
        {
            ToolStrip toolStrip = new ToolStrip();
            toolStrip.Text = bar.Caption;
            foreach (CommandItem item in bar.Items)
            {
                if (item.Group && toolStrip.Items.Count > 0)
                    toolStrip.Items.Add(new ToolStripSeparator());

                CommandBar subBar = item as CommandBar;
                if (subBar != null)
                {
                    ToolStripDropDownButton button = new ToolStripDropDownButton(subBar.Caption);
                    FillItems(button.DropDownItems, subBar);
                    button.DropDownOpening += (s, e) => FillItems(button.DropDownItems, subBar);
                    toolStrip.Items.Add(button);
                }
                else if (item.MultiItem != null)
                {
                    IMultiItem multiItem = item.MultiItem;
                    ToolStripDropDownButton button = new ToolStripDropDownButton(multiItem.Caption);
                    button.DropDownOpening += (s, e) =>
                    {
                        button.DropDownItems.Clear();
                        AddMultiItems(button.DropDownItems, multiItem);
                    };
                    toolStrip.Items.Add(button);
                }
                else if (item.Command != null)
                {
                    CommandItem commandItem = item;
                    ToolStripButton button = new ToolStripButton(Safe(() => item.Command.Caption, item.Name));
                    button.Tag = commandItem;
                    button.Click += (s, e) => Run(commandItem.Execute);
                    toolStrip.Items.Add(button);
                }
            }
            toolStrip.Visible = bar.IsVisible();
            bar.VisibleChanged += (s, e) => toolStrip.Visible = bar.IsVisible();
            Controls.Add(toolStrip);
        }

        private void UpdateToolbarStates()
        {
            foreach (Control control in Controls)
            {
                ToolStrip toolStrip = control as ToolStrip;
                if (toolStrip == null || toolStrip is MenuStrip || toolStrip is StatusStrip || !toolStrip.Visible)
                    continue;
                foreach (ToolStripItem toolItem in toolStrip.Items)
                {
                    ToolStripButton button = toolItem as ToolStripButton;
                    CommandItem item = button == null ? null : button.Tag as CommandItem;
                    if (item == null)
                        continue;
                    button.Enabled = Safe(() => item.Command.Enabled, false);
                    button.Checked = Safe(() => item.Command.Checked, false);
                }
            }
        }

        #endregion

        private static T Safe<T>(Func<T> get, T fallback)
        {
            try
            {
                return get();
            }
            catch
            {
                return fallback;
            }
        }

        private void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}

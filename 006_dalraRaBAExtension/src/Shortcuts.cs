/*
 * Hosts a WinForms panel of command shortcuts inside ArcMap and keeps them per user in the
 * registry under HKEY_CURRENT_USER. On startup and on each new or opened document, InitShortcuts
 * seeds default registry values if they are missing. It then loads the recently used list and the
 * Current list and builds one ShortcutControl per stored command in flowLayoutPanel1. In usage
 * mode a click runs the command and records it in a bounded recently used list. In edit mode
 * (IsEditingFavorites) shortcuts can be added, removed, undone and reordered by drag and drop,
 * then saved or cancelled. Closing the document writes both lists back, and layout options live in
 * checkable menu items that are stored and applied to every child control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using dalraRa.Common;
using ESRI.ArcGIS.Framework;
using Microsoft.Win32;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Display;
using System.Xml.Serialization;
using Pair = System.Web.UI.Pair;

namespace dalraRa.BAExtension
{
  /// <summary>
  /// Every child of flowLayoutPanel1 is treated as a ShortcutControl: many loops here cast each
  /// child directly, so the panel must hold only ShortcutControl instances.
  /// </summary>
  public class Shortcuts : UserControl
  {
    #region Data
    // Recently Used Shortcuts are stored under registry subkey: "Software\ESRI\BusinessAnalyst\BAWindow\Shortcuts\Recently Used"
    private List<CommandItemWrapper> m_recentlyUsedShortcuts = new List<CommandItemWrapper>();

    /// <summary>
    /// Holds the panel's control instances as they were when editing started. Cancel puts back this
    /// membership and order, but properties changed on these same instances during the session stay
    /// as they are.
    /// </summary>
    private List<ShortcutControl> m_shortcutControlsBeforeEditing = new List<ShortcutControl>();

    /// <summary>
    /// Undo stack for removals. Each entry is one batch, holding each removed control and the panel
    /// index it had before removal. RestoreLastRemoved pops the newest batch. OnModeSwitched
    /// empties the stack, so undo lasts only within one mode.
    /// </summary>
    private List<List<KeyValuePair<ShortcutControl, int>>> m_removedInEditSessionControls = new List<List<KeyValuePair<ShortcutControl, int>>>();

    /// <summary>
    /// Upper bound for the recently used list. With 10 entries held, running an eleventh distinct
    /// command drops the oldest entry at index 0.
    /// </summary>
    private const int m_maxNumberOfRecentlyUsedShortcuts = 10;

    /// <summary>
    /// Base key under HKEY_CURRENT_USER. The Shortcuts child holds the option flags, and its
    /// Current and Recently Used children hold the lists.
    /// </summary>
    private const string m_registryKeyBaWindow = @"Software\ESRI\BusinessAnalyst\BAWindow";

    // Shortcuts are stored under registry subkey: @"Software\ESRI\BusinessAnalyst\BAWindow\Shortcuts"
    private const string m_registrySubkeyPath = m_registryKeyBaWindow + @"\Shortcuts";

    /// <summary>
    /// Name of the child key under Shortcuts that stores the recently used list, in the same value
    /// format as the Current key.
    /// </summary>
    private const string m_registrySubkeyNameRecentlyUsedShortcuts = "Recently Used";

    /// <summary>
    /// Window message numbers for vertical and horizontal scrolling, sent to the panel by
    /// GiveDragAndDropFeedback to scroll while a drag nears an edge.
    /// </summary>
    private const int WM_VSCROLL = 277;

    private const int WM_HSCROLL = 276;

    /// <summary>
    /// Values passed as the wParam scroll request in GiveDragAndDropFeedback: 0 and 1 for the top
    /// and bottom edges, 6 and 7 for the left and right edges.
    /// </summary>
    private const int SB_BOTTOM = 1;

    private const int SB_TOP = 0;

    private const int SB_LEFT = 6;

    private const int SB_RIGHT = 7;

    /// <summary>
    /// Static, so all instances share it. ArcMapApplication fills it on demand, and
    /// OnDockableBAWindowCreated and InitShortcuts(IApplication) overwrite it.
    /// </summary>
    private static IApplication m_application = null;

    /// <summary>
    /// Both bitmaps are read from manifest resources in the constructor, and only when an
    /// application reference was found; otherwise they stay null.
    /// </summary>
    private Bitmap m_showHiddenShortcutsBmp;

    private Bitmap m_addNewShortcutIcon;

    /// <summary>
    /// While true, flowLayoutPanel1_SizeChanged skips ShowOrHideShowHiddenShortcutsButton.
    /// </summary>
    private bool m_ignoreFlowLayoutPanelSizeChanged = false;

    /// <summary>
    /// Backing field for IsEditingFavorites. Write through the property so that OnModeSwitched runs
    /// and the UI follows.
    /// </summary>
    private bool m_isEditingFavorites;

    /// <summary>
    /// Raised at the end of each OnModeSwitched that completes. That covers real mode changes and
    /// also every LoadShortcuts and InitShortcuts.
    /// </summary>
    public event EventHandler ModeSwitched;

    /// <summary>
    /// user32 SendMessage binding, used in this class only to send scroll messages to
    /// flowLayoutPanel1 during drag feedback.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern IntPtr SendMessage(IntPtr hWnd, UInt32 msg, int wParam, IntPtr lParam);

    /// <summary>
    /// Two insertion markers drawn on flowLayoutPanel1. Marker 1 sits after the target control, or
    /// below it in one-column mode, and marker 2 sits before the following control. Both are
    /// cleared whenever the target changes or the drag leaves.
    /// </summary>
    private DropMarker m_dropMarker1;

    private DropMarker m_dropMarker2;

    /// <summary>
    /// Last target found by GiveDragAndDropFeedback. Markers are redrawn only when the new target
    /// differs, and DragEnter and DragLeave reset it to null so that re-entering redraws them.
    /// </summary>
    private ShortcutControl m_childBefore = null;

    /// <summary>
    /// Non-null while the modeless command picker is open. Its FormClosing handler resets it,
    /// leaving edit mode closes it, and a drop that added new commands clears its selection.
    /// </summary>
    private SelectCommandDialog m_selectCommandDialog;

    /// <summary>
    /// Control last seen under the pointer by OnMouseMoveInScreenCoordinates, so the selection
    /// changes only when the hover moves to another control.
    /// </summary>
    private ShortcutControl m_previousCurrentShortcutControl = null;

    /// <summary>
    /// Target from the latest GiveDragAndDropFeedback call. flowLayoutPanel1_DragDrop uses this
    /// rather than the drop point, and it is null when the pointer was outside the panel's client
    /// area.
    /// </summary>
    private ShortcutControl m_dragAndDropTargetControl = null;

    #endregion Data

    #region Initialization
    /// <summary>
    /// Builds the designer controls first and then resolves the application. Resource loading and
    /// marker creation happen only if it resolves, and any exception after InitializeComponent is
    /// swallowed.
    /// </summary>
    public Shortcuts()
    {
      InitializeComponent();
      try
      {
        // store reference to ArcMap
        m_application = ArcMapApplication;

        if (null != m_application)
        {
          // add new BA shortcut icon
          m_addNewShortcutIcon = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.AddNewShortcutIcon.bmp"));
          // The colour of the top-left pixel becomes the transparency key, so each bitmap's
          // background must match that corner.
          if (null != m_addNewShortcutIcon)
            m_addNewShortcutIcon.MakeTransparent(m_addNewShortcutIcon.GetPixel(0, 0));

          // show hidden shortcuts icon
          m_showHiddenShortcutsBmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.ShowHiddenShortcuts.bmp"));
          if (null != m_showHiddenShortcutsBmp)
          {
            m_showHiddenShortcutsBmp.MakeTransparent(m_showHiddenShortcutsBmp.GetPixel(0, 0));
            btnShowHiddenShortcuts.Image = m_showHiddenShortcutsBmp;
          }

          // The markers are created only in this branch, so the drag handlers that call Clear on
          // them depend on the application having resolved during construction.
          m_dropMarker1 = new DropMarker(flowLayoutPanel1);
          m_dropMarker2 = new DropMarker(flowLayoutPanel1);
        }
      }
      catch { }
    }

    // Called from the DockableBAWindow Application_ApplicationProperty (Startup) event.
    // At this point ArcMap may not yet be ready, thus InitShortcuts may fail here; the document events subscribed below handle that case.
    internal void OnDockableBAWindowCreated(ESRI.ArcGIS.Framework.IApplication application)
    {
      try
      {
        m_application = application;
        // The document events are subscribed only when a document exists. After that, each new or
        // opened document re-runs InitShortcuts and each close saves both lists.
        if (m_application != null && m_application.Document != null)
        {
          MxDoc.NewDocument += documentEvents_NewDocument;
          MxDoc.OpenDocument += documentEvents_OpenDocument;
          MxDoc.CloseDocument += documentEvents_CloseDocument;
        }

        try
        {
          // If reading CommandBars throws, InitShortcuts is skipped and the inner catch takes
          // over; the local value itself is not used.
          ICommandBars commandItems = m_application.Document.CommandBars as ICommandBars;
          InitShortcuts();
        }
        catch
        {
          // This is the case during application startup. The document open/new events subscribed above will initialize the shortcuts.
        }
      }
      catch { }
    }

    /// <summary>
    /// Replaces the shared static application reference before loading, so every instance sees the
    /// new one.
    /// </summary>
    public void InitShortcuts(IApplication application)
    {
      m_application = application;
      InitShortcuts();
    }

    /// <summary>
    /// InitDefaultShortcuts runs first so that on a first run the Shortcuts key exists and the
    /// check below passes. Loading is skipped when the key still cannot be opened or there is no
    /// document, and options are read from the registry.
    /// </summary>
    public void InitShortcuts()
    {
      try
      {
        InitDefaultShortcuts();
        RegistryKey RKSubKey = Registry.CurrentUser.OpenSubKey(m_registrySubkeyPath);

        if (RKSubKey != null && m_application != null && m_application.Document != null)
        {
          // The recently used list is loaded before the panel, so reopening a document replaces
          // the in-memory list with the stored one.
          LoadRecentlyUsedShortcuts();
          LoadShortcuts(false, true);
          OnModeSwitched();
        }
      }
      catch { }
    }

    /// <summary>
    /// Reloads from the registry, which replaces whatever the panel held, including unsaved edits.
    /// </summary>
    private void documentEvents_NewDocument()
    {
      try
      {
        InitShortcuts(m_application);
      }
      catch { }
    }

    /// <summary>
    /// Same reload as for a new document: the panel and the recently used list come back from the
    /// registry.
    /// </summary>
    private void documentEvents_OpenDocument()
    {
      try
      {
        InitShortcuts(m_application);
      }
      catch { }
    }

    /// <summary>
    /// Saves the current panel with the option flags, then the recently used list; both overloads
    /// overwrite every value in their target keys. If edit mode is active, the in-progress layout
    /// is what gets written.
    /// </summary>
    private void documentEvents_CloseDocument()
    {
      try
      {
        SaveShortcutsInRegistry();
        SaveShortcutsInRegistry(m_recentlyUsedShortcuts, m_registrySubkeyPath + @"\" + m_registrySubkeyNameRecentlyUsedShortcuts);
      }
      catch { }
    }

    /// <summary>
    /// Seeds the registry on first use. It creates the Shortcuts key with the three option flags, a
    /// Current key filled with the default commands, and an empty Recently Used key. Keys that
    /// already exist are left as they are.
    /// </summary>
    private void InitDefaultShortcuts()
    {
      try
      {
        // open RK subkey
        RegistryKey RKSubKey = Registry.CurrentUser.OpenSubKey(m_registrySubkeyPath);
        // The menu checks are set together with the stored flags because the later
        // SaveShortcutsInRegistry(commandItems) writes the flags again from these checks.
        if (RKSubKey == null)
        {
          // create RK subkey
          RKSubKey = Registry.CurrentUser.CreateSubKey(m_registrySubkeyPath);
          toolStripMenuItemLargeIcons.Checked = true;
          // SetValue with a bool stores the string "True" or "False". LoadShortcuts reads it back
          // as a string, lowercases it and compares it with "true".
          RKSubKey.SetValue("Large Icons", true);
          toolStripMenuItemScrollbarInUsageMode.Checked = false;
          RKSubKey.SetValue("Scrollbar In Usage Mode", false);
          toolStripMenuItemOneColumnMode.Checked = false;
          RKSubKey.SetValue("One Column Mode", false);
        }

        RegistryKey RKPath = null;
        RegistryKey RKSubKey2 = null;
        if (RKSubKey != null)
        {
          RKPath = RKSubKey.OpenSubKey("Current");
          if (RKPath == null)
          {
            // create path under RK subkey
            RKPath = RKSubKey.CreateSubKey("Current");
            if (RKPath != null)
            {
              // initalize path and values with default shortcuts
              List<CommandItemWrapper> commandItems = GetDefaultCommandItems();
              if (commandItems.Count > 0)
                SaveShortcutsInRegistry(commandItems);
            }
          }

          RKSubKey2 = RKSubKey.OpenSubKey(m_registrySubkeyNameRecentlyUsedShortcuts);
          if (RKSubKey2 == null)
            // create path under RK subkey
            RKSubKey2 = RKSubKey.CreateSubKey(m_registrySubkeyNameRecentlyUsedShortcuts);

          // close RK subkey
          RKSubKey.Close();
        }
        if (RKSubKey2 != null)
          RKSubKey2.Close();
        if (RKPath != null)
          RKPath.Close();
      }
      catch { }
    }

    /// <summary>
    /// Replaces the in-memory list only when the key exists. Null gaps produced by
    /// GetCommandItemsFromRegistry are kept, which is why ShowRecentlyUsedShortcuts skips null
    /// entries.
    /// </summary>
    private void LoadRecentlyUsedShortcuts()
    {
      string registrySubkeyPath = m_registrySubkeyPath + @"\" + m_registrySubkeyNameRecentlyUsedShortcuts;
      RegistryKey RKPath = Registry.CurrentUser.OpenSubKey(registrySubkeyPath);
      if (RKPath != null)
      {
        m_recentlyUsedShortcuts.Clear();
        List<CommandItemWrapper> commandItems = GetCommandItemsFromRegistry(registrySubkeyPath);
        foreach (CommandItemWrapper commandItem in commandItems)
          m_recentlyUsedShortcuts.Add(commandItem);
      }
    }

    /// <summary>
    /// Rewrites a key as one value per item. The value name is "&lt;position&gt;;&lt;caption&gt;",
    /// plus ";1" when the caption is shown, and the data is
    /// "&lt;id&gt;;&lt;subitem&gt;;&lt;category&gt;". For example, item 2 with caption Open shown,
    /// id X, subitem 0 and category Cat is stored as name "2;Open;1" and data "X;0;Cat". Reading
    /// back expects no ';' inside captions or categories. The key must already exist, otherwise
    /// nothing is written.
    /// </summary>
    public void SaveShortcutsInRegistry(List<CommandItemWrapper> commandItems, string registryKeyPath)
    {
      // open RK subkey
      RegistryKey RKSubKey = Registry.CurrentUser.OpenSubKey(registryKeyPath, true);

      if (RKSubKey != null)
      {
        // delete old content
        try
        {
          // Old values are deleted first so that a shorter list leaves no stale entries. A failed
          // deletion is ignored and writing continues.
          foreach (string name in RKSubKey.GetValueNames())
            RKSubKey.DeleteValue(name);
        }
        catch { }

        // save new content
        int i = 0;
        foreach (CommandItemWrapper commandItem in commandItems)
        {
          string key = (i++).ToString() + ";";
          string caption = (commandItem.ShowCaption) ? ";1" : "";
          RKSubKey.SetValue(key + commandItem.Caption + caption,
                            commandItem.ID.ID + ";" + commandItem.ID.SubItem + ";" + commandItem.Category);
        }
      }
    }

    /// <summary>
    /// Writes the three option flags from the menu checks, then the list itself to the Current key.
    /// </summary>
    public void SaveShortcutsInRegistry(List<CommandItemWrapper> commandItems)
    {
      // open RK subkey
      RegistryKey RKSubKey = Registry.CurrentUser.OpenSubKey(m_registrySubkeyPath, true);
      if (RKSubKey != null)
      {
        RKSubKey.SetValue("Large Icons", toolStripMenuItemLargeIcons.Checked);
        RKSubKey.SetValue("Scrollbar In Usage Mode", toolStripMenuItemScrollbarInUsageMode.Checked);
        RKSubKey.SetValue("One Column Mode", toolStripMenuItemOneColumnMode.Checked);
      }

      SaveShortcutsInRegistry(commandItems, m_registrySubkeyPath + @"\Current");
    }

    /// <summary>
    /// Saves what the panel holds now, including the ShowCaption flags that
    /// CurrentShortcutCommandItems derives from each control's text.
    /// </summary>
    public void SaveShortcutsInRegistry()
    {
      SaveShortcutsInRegistry(CurrentShortcutCommandItems);
    }

    /// <summary>
    /// Parses each value of the key into an item. The data must split into exactly three parts: id,
    /// integer subitem and category. The leading number of the value name gives the item's slot.
    /// The list grows with nulls up to that slot, so names "0;A" and "3;B" give [A, null, null, B]
    /// whatever order GetValueNames returns. A name with no ';' is dropped, and a non-numeric
    /// subitem or position throws to the caller.
    /// </summary>
    private List<CommandItemWrapper> GetCommandItemsFromRegistry(string registrySubkeyPath)
    {
      List<CommandItemWrapper> result = new List<CommandItemWrapper>();
      RegistryKey RKPath = Registry.CurrentUser.OpenSubKey(registrySubkeyPath);
      if (RKPath != null)
      {
        CommandItemWrapper commandItem;
        foreach (string name in RKPath.GetValueNames())
        {
          commandItem = null;
          object o = RKPath.GetValue(name);
          if (o is string)
          {
            string obj = (string)o;

            string[] ss = obj.Split(new string[] { ";" }, StringSplitOptions.None);
            if (ss.Length == 3)
            {
              string id = GetCompatibleCommand(ss[0]);
              int               s = int.Parse(ss[1]);
              string category = ss[2];
              commandItem = new CommandItemWrapper(new BAID(id, s), category);

              ss = name.Split(new string[] { ";" }, StringSplitOptions.None);
              if (ss.Length >= 2)
              {
                int index = Convert.ToInt32(ss[0]);
                if (index >= result.Count)
                {
                  for (int i = result.Count; i <= index; i++)
                    result.Add(null);
                }
                // The caption is marked as shown only when the name has a third, non-empty part,
                // which is the ";1" suffix written by SaveShortcutsInRegistry.
                commandItem.ShowCaption = (ss.Length == 3 && !String.IsNullOrEmpty(ss[2]));
                result[index] = commandItem;
              }
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Maps one stored id, compared without regard to case, to the id that replaces it; any other
    /// id passes through unchanged. It is applied to every id read from the registry, so lists
    /// stored with the old id load as the replacement command.
    /// </summary>
    private string GetCompatibleCommand(string id)
    {
      // earlier it was a simple button "Report", now it is a popup.
      if (string.Equals(id, "{754E0381-A775-43e6-ABF1-747A139DA1D7}", StringComparison.OrdinalIgnoreCase))
      {
        // replace with the new command
        return "{53228D9B-5DA5-47B5-9EF6-8A8A061528DB}";
      }
      else
        return id;
    }

    private List<CommandItemWrapper> GetCommandItemsFromRegistry()
    {
      return GetCommandItemsFromRegistry(m_registrySubkeyPath + @"\Current");
    }

    /// <summary>
    /// Builds one item per entry of BAFavoriveCommands, taking the Pair's First as the id, its
    /// Second as the category, and the dictionary value as Index, before the sort.
    /// </summary>
    private List<CommandItemWrapper> GetDefaultCommandItems()
    {
      List<CommandItemWrapper> result = new List<CommandItemWrapper>();
      foreach (Pair commandGUID in this.BAFavoriveCommands.Keys)
      {
        CommandItemWrapper commandItem = new CommandItemWrapper((BAID)commandGUID.First, (string)commandGUID.Second);
        commandItem.Index = BAFavoriveCommands[commandGUID];
        result.Add(commandItem);
      }
      result.Sort(CommandItemWrapper.Compare);  // sort because of dictionary style
      return result;
    }

    /// <summary>
    /// Getter that looks the value up on demand: with no stored reference it asks UtilitiesDesktop
    /// and caches the result in the static field. If the lookup returns null, the next call tries
    /// again.
    /// </summary>
    internal static IApplication ArcMapApplication
    {
      get
      {
        // get ArcMap's application
        if (m_application == null)
          m_application = UtilitiesDesktop.GetApplication();

        return m_application;
      }
    }

    /// <summary>
    /// Rebuilds the panel from the built-in defaults (loadDefault) or from the Current key, and
    /// takes the layout options either from the registry or from the current menu checks. Restore
    /// Defaults calls it with (true, false), so the user's current option checks are kept.
    /// </summary>
    private void LoadShortcuts(bool loadDefault, bool readOptionsFromRegistry)
    {
      try
      {
        // Controls.Clear removes the controls without disposing them, so instances held for Cancel
        // stay usable.
        flowLayoutPanel1.Controls.Clear();

        List<CommandItemWrapper> commandItems = (loadDefault) ? GetDefaultCommandItems() : GetCommandItemsFromRegistry();

        bool isLargeIcon = false;
        bool isScrollbarInUsageMode = false;
        bool isOneColumnMode = false;
        if (readOptionsFromRegistry)
        {
          RegistryKey RKSubKey = Registry.CurrentUser.OpenSubKey(m_registrySubkeyPath, true);
          if (RKSubKey != null)
          {
            // A missing value falls back to the default "false", so a fresh key reads every option
            // as off.
            isLargeIcon = ((string)RKSubKey.GetValue("Large Icons", "false")).ToLower() == "true";
            isScrollbarInUsageMode = ((string)RKSubKey.GetValue("Scrollbar In Usage Mode", "false")).ToLower() == "true";
            isOneColumnMode = ((string)RKSubKey.GetValue("One Column Mode", "false")).ToLower() == "true";
          }
          RKSubKey.Close();
        }
        else
        {
          isLargeIcon = toolStripMenuItemLargeIcons.Checked;
          isScrollbarInUsageMode = toolStripMenuItemScrollbarInUsageMode.Checked;
          isOneColumnMode = toolStripMenuItemOneColumnMode.Checked;
        }
        foreach (CommandItemWrapper commandItem in commandItems)
        {
          ShortcutControl newControl = AddShortcutControl(commandItem);
          // Only items with a bitmap become icon-only, and only outside one-column mode, so
          // text-only commands always keep their caption.
          if (commandItem.Bitmap != null && !isOneColumnMode)
          {
            newControl.Text = "";
          }
        }
        // The checks are set after the controls exist, so whenever a value changes, its
        // CheckedChanged handler applies it to the freshly loaded controls.
        if (readOptionsFromRegistry)
        {
          toolStripMenuItemLargeIcons.Checked = isLargeIcon;
          toolStripMenuItemScrollbarInUsageMode.Checked = isScrollbarInUsageMode;
          toolStripMenuItemOneColumnMode.Checked = isOneColumnMode;
        }

        // Re-evaluated here because the number of controls that overflow the panel may have
        // changed.
        ShowOrHideShowHiddenShortcutsButton();
        OnModeSwitched();
      }
      catch { }
    }

    /// <summary>
    /// A new control starts in the current mode, so items added during editing show edit state at
    /// once.
    /// </summary>
    public ShortcutControl CreateShortcutControl(string text, Image image)
    {
      return new ShortcutControl()
      {
        Image = image,
        Text = text,
        EditMode = this.IsEditingFavorites
      };
    }

    /// <summary>
    /// Stores the command item in Tag, which the rest of the class reads back as the control's
    /// command, and applies the current large-icon setting.
    /// </summary>
    public ShortcutControl CreateShortcutControl(CommandItemWrapper commandItem)
    {
      ShortcutControl result = (commandItem != null) ? CreateShortcutControl(commandItem.Caption, commandItem.Bitmap) : null;
      result.Tag = commandItem;
      result.LargeIcon = toolStripMenuItemLargeIcons.Checked;
      return result;
    }

    /// <summary>
    /// Appends at the end of the panel; InsertShortcutControl is the variant that places a control
    /// at a given position.
    /// </summary>
    public ShortcutControl AddShortcutControl(CommandItemWrapper commandItem)
    {
      ShortcutControl result = CreateShortcutControl(commandItem);
      flowLayoutPanel1.Controls.Add(result);
      return result;
    }
    #endregion Initialization

    #region Shortcut Handling
    /// <summary>
    /// Opens a new modeless command picker on each call, owned by the ArcMap main window when its
    /// handle is non-zero. The FormClosing handler attached after Show adds the chosen commands
    /// when the picker closes.
    /// </summary>
    public void AddNewShortcuts()
    {
      try
      {
        m_selectCommandDialog = new SelectCommandDialog();
        IntPtr pArcMap = System.IntPtr.Zero;
        pArcMap = (System.IntPtr)ArcMapApplication.hWnd;

        if (pArcMap != System.IntPtr.Zero)
        {
          m_selectCommandDialog.StartPosition = FormStartPosition.CenterScreen;

          // NativeWindow.FromHandle yields null when no NativeWindow wraps that handle, in which
          // case the dialog is shown without an owner.
          NativeWindow parent = NativeWindow.FromHandle(pArcMap);
          m_selectCommandDialog.Show(parent);
        }
        else
        {
          m_selectCommandDialog.StartPosition = FormStartPosition.CenterScreen;
          m_selectCommandDialog.Show();
        }
        m_selectCommandDialog.FormClosing += selectCommandDialog_FormClosing;
      }
      catch { }
    }

    /// <summary>
    /// Adds the chosen commands only when the close reason is UserClosing and the dialog's result
    /// is OK; in every case the field is reset.
    /// </summary>
    private void selectCommandDialog_FormClosing(object sender, FormClosingEventArgs e)
    {
      if (sender is SelectCommandDialog)
      {
        SelectCommandDialog dialog = (SelectCommandDialog)sender;
        if (e.CloseReason == CloseReason.UserClosing && dialog.DialogResult == DialogResult.OK)
        {
          foreach (CommandItemWrapper commandItem in dialog.SelectedCommandItems)
          {
            ShortcutControl newControl = AddShortcutControl(commandItem);
            // A new item goes icon-only when it has an image and strictly more panel controls are
            // icon-only. The new control is already counted, with its caption, so with 3 icon-only
            // and 2 captioned before it, the count is 3 against 3 and it keeps its caption.
            if (newControl.Image != null && IsMoreControlsWithoutText)
            {
              newControl.Text = "";
            }
          }
        }
      }
      m_selectCommandDialog = null;  // indictes that the dialog became invisible
    }

    /// <summary>
    /// Null is ignored. The command is recorded as recently used only after Execute returns, so an
    /// exception from Execute skips the record.
    /// </summary>
    public void ExecuteShortcut(CommandItemWrapper commandItem)
    {
      if (commandItem == null)
        return;

      commandItem.Execute();
      AddToRecentlyUsedShortcuts(commandItem);
    }

    /// <summary>
    /// Creates the control for the item and places it at index through the overload below.
    /// </summary>
    private void InsertShortcutControl(int index, CommandItemWrapper commandItem)
    {
      ShortcutControl newControl = CreateShortcutControl(commandItem);
      InsertShortcutControl(index, newControl);
    }

    /// <summary>
    /// Inserts by rebuilding the whole Controls collection in the new order. List.Insert accepts an
    /// index up to Count, which appends, and throws beyond that. Clearing and re-adding reorders
    /// the controls without disposing them.
    /// </summary>
    private void InsertShortcutControl(int index, ShortcutControl shortcutControl)
    {
      List<ShortcutControl> items = new List<ShortcutControl>();
      foreach (ShortcutControl item in flowLayoutPanel1.Controls)
        items.Add(item);

      items.Insert(index, shortcutControl);

      flowLayoutPanel1.Controls.Clear();
      foreach (ShortcutControl item in items)
        flowLayoutPanel1.Controls.Add(item);
    }

    /// <summary>
    /// An existing entry moves to the end instead of being duplicated, with equality as
    /// CommandItemWrapper defines it for Contains. Example with a full list A..J: running K appends
    /// it and drops A, while running C moves C to the end and the count stays 10.
    /// </summary>
    private void AddToRecentlyUsedShortcuts(CommandItemWrapper commandItem)
    {
      if (m_recentlyUsedShortcuts.Contains(commandItem))
        m_recentlyUsedShortcuts.Remove(commandItem);

      // just paste new recently used shortcut at the end removing the first shortcut if there are too many shortcuts
      m_recentlyUsedShortcuts.Add(commandItem);
      if (m_recentlyUsedShortcuts.Count > m_maxNumberOfRecentlyUsedShortcuts)
        m_recentlyUsedShortcuts.RemoveAt(0);
    }
    #endregion Shortcut Handling

    /// <summary>
    /// The snapshot is a new list of the same control instances, taken before switching so that
    /// Cancel can restore membership and order.
    /// </summary>
    private void btnEditFavorites_Click(object sender, EventArgs e)
    {
      m_shortcutControlsBeforeEditing = CurrentShortcutControls;  // save for Cancel
      IsEditingFavorites = true;
    }

    /// <summary>
    /// Returns a new list on each access, so callers may change the panel while looping over it.
    /// Code that reads it inside a loop rebuilds the list on every read.
    /// </summary>
    public List<ShortcutControl> CurrentShortcutControls
    {
      get
      {
        List<ShortcutControl> result = new List<ShortcutControl>(flowLayoutPanel1.Controls.Count);
        foreach (ShortcutControl shortcutControl in flowLayoutPanel1.Controls)
          result.Add(shortcutControl);
        return result;
      }
    }

    /// <summary>
    /// Filters CurrentShortcutControls by each control's Selected flag, keeping panel order.
    /// </summary>
    public List<ShortcutControl> SelectedShortcutControls
    {
      get
      {
        List<ShortcutControl> result = new List<ShortcutControl>();
        foreach (ShortcutControl shortcutControl in CurrentShortcutControls)
          if (shortcutControl.Selected)
            result.Add(shortcutControl);
        return result;
      }
    }

    /// <summary>
    /// Also writes ShowCaption on each item from whether its control currently shows text, so
    /// reading this property updates the shared items it returns. Controls whose Tag is not a
    /// command item are skipped.
    /// </summary>
    public List<CommandItemWrapper> CurrentShortcutCommandItems
    {
      get
      {
        List<CommandItemWrapper> result = new List<CommandItemWrapper>(CurrentShortcutControls.Count);
        foreach (ShortcutControl shortcutControl in CurrentShortcutControls)
          if (shortcutControl.Tag is CommandItemWrapper)
          {
            CommandItemWrapper commandItem = (CommandItemWrapper)shortcutControl.Tag;
            commandItem.ShowCaption = !String.IsNullOrEmpty(shortcutControl.Text);
            result.Add(commandItem);
          }
        return result;
      }
    }

    /// <summary>
    /// Needs strictly more controls without text: 2 without and 2 with gives false.
    /// </summary>
    public bool IsMoreControlsWithoutText
    {
      get
      {
        List<ShortcutControl> withText = new List<ShortcutControl>();
        List<ShortcutControl> withoutText = new List<ShortcutControl>();
        foreach (ShortcutControl control in CurrentShortcutControls)
        {
          if (!String.IsNullOrEmpty(control.Text))
            withText.Add(control);
          else
            withoutText.Add(control);
        }
        return withoutText.Count > withText.Count;
      }
    }

    /// <summary>
    /// Applies IsEditingFavorites to the whole UI. Scrolling is on while editing or when the
    /// usage-mode scrollbar option is checked, and the edit-only buttons swap visibility with the
    /// usage buttons. Every child control gets the mode and the removal undo stack is emptied.
    /// Leaving edit mode closes the picker, re-evaluates the hidden-shortcuts button and clears the
    /// selection, after which ModeSwitched is raised.
    /// </summary>
    private void OnModeSwitched()
    {
      try
      {
        flowLayoutPanel1.AutoScroll = IsEditingFavorites || toolStripMenuItemScrollbarInUsageMode.Checked;

        btnEditFavorites.Visible = !IsEditingFavorites;
        btnSaveEditing.Visible = IsEditingFavorites;
        btnCancelEditing.Visible = IsEditingFavorites;
        addButton.Visible = IsEditingFavorites;
        btnShowHiddenShortcuts.Visible = !IsEditingFavorites;
        linkLabelRecentlyUsedShortcut.Visible = !IsEditingFavorites;

        // Because LoadShortcuts also ends up here, Restore Defaults during editing likewise
        // empties the undo stack.
        m_removedInEditSessionControls.Clear();

        // using this to soft switch the mode, for example without deleting flags from ShortcutControl-s 
        foreach (ShortcutControl shortcutControl in CurrentShortcutControls)
          shortcutControl.EditMode = IsEditingFavorites;

        if (IsEditingFavorites)
        {
          // refresh
          flowLayoutPanel1.Size = flowLayoutPanel1.Size;
        }
        else
        {
          if (m_selectCommandDialog != null)
            m_selectCommandDialog.Close();

          ShowOrHideShowHiddenShortcutsButton();

          // clear selection after Save and Cancel
          ClearSelection();
        }

        // force redrawing
        if (IsEditingFavorites || toolStripMenuItemScrollbarInUsageMode.Checked)
        {
          // Turning AutoScroll off and back on makes the panel recompute its scroll range and
          // redraw.
          bool scroll = flowLayoutPanel1.AutoScroll;
          flowLayoutPanel1.AutoScroll = false;
          flowLayoutPanel1.AutoScroll = scroll;
        }

        if (ModeSwitched != null)
          ModeSwitched(this, new EventArgs());
      }
      catch { }
    }

    /// <summary>
    /// The setter calls OnModeSwitched even when the value does not change, so assigning the same
    /// value refreshes the UI.
    /// </summary>
    public bool IsEditingFavorites
    {
      get { return m_isEditingFavorites; }
      set
      {
        m_isEditingFavorites = value;
        OnModeSwitched();
      }
    }

    /// <summary>
    /// Restores the snapshot controls and leaves edit mode, without clearing their selection flags
    /// or the snapshot.
    /// </summary>
    private void btnCancelEditFavorites_Click(object sender, EventArgs e)
    {
      flowLayoutPanel1.Controls.Clear();
      flowLayoutPanel1.Controls.AddRange(m_shortcutControlsBeforeEditing.ToArray());
      IsEditingFavorites = false;
    }

    private void lvFavorites_MouseClick(object sender, MouseEventArgs e)
    {
    }

    /// <summary>
    /// Rebuilds the ListView's items with item placed at index, or appended when index is at or
    /// past the end; a null item changes nothing.
    /// </summary>
    private static void InsertItem(int index, ListViewItem item, ListView listView)
    {
      if (item == null)
        return;

      List<ListViewItem> items = new List<ListViewItem>();
      foreach (ListViewItem i in listView.Items)
        items.Add(i);

      listView.Items.Clear();
      if (index < items.Count)
        items.Insert(index, item);
      else
        items.Add(item);

      listView.Items.AddRange(items.ToArray());
    }

    // The main reason - view mode (icon, list) sets item.Index automatically after drop (DropEffect is Move)
    private static void SwapItems(ListViewItem item1, ListViewItem item2)
    {
      // Ignores nulls, identical items and items from different lists. Both indices are read from
      // the live items before the swap is applied to the copy. For items at 1 and 4, the rebuilt
      // list has item2 at 1 and item1 at 4.
      if (item1 == null || item2 == null || item1 == item2 || item1.ListView != item2.ListView)
        return;

      ListView listView = item1.ListView;
      List<ListViewItem> items = new List<ListViewItem>();
      foreach (ListViewItem i in listView.Items)
        items.Add(i);

      items[item1.Index] = item2;
      items[item2.Index] = item1;

      listView.Items.Clear();
      listView.Items.AddRange(items.ToArray());
    }

    #region Default: Business Analyst Toolbar Shortcuts
    /// <summary>
    /// Map from an (id, category) Pair to a default position, built on first access by
    /// BAFavoriveCommands.
    /// </summary>
    private Dictionary<Pair, int> m_commandGUIDToIndex = null;

    /// <summary>
    /// Nine entries with positions 0 to 8, which GetDefaultCommandItems turns into the default
    /// shortcut list.
    /// </summary>
    Dictionary<Pair, int> BAFavoriveCommands
    {
      get
      {
        if (m_commandGUIDToIndex == null)
        {
          m_commandGUIDToIndex = new Dictionary<Pair, int>();
          m_commandGUIDToIndex.Add(new Pair(new BAID("{5842CEA9-386F-4215-A369-1E330F524A3C}"), "Business Analyst"), 0);
          m_commandGUIDToIndex.Add(new Pair(new BAID("{6E2BD987-9823-44F8-9042-543E16961131}"), "Business Analyst"), 1);
          m_commandGUIDToIndex.Add(new Pair(new BAID("{BDD7B68F-D23C-455B-BEEB-439359E75687}"), "Business Analyst"), 2);
          m_commandGUIDToIndex.Add(new Pair(new BAID("{01F32B9A-7F7D-4BE4-9BE7-7CB8803B0DAB}"), "Business Analyst"), 3);
          m_commandGUIDToIndex.Add(new Pair(new BAID("Drivetime / Drive-distance"), "ba9CTTradeAreas"), 4);
          // BAID was earlier: BAID("{754E0381-A775-43e6-ABF1-747A139DA1D7}")
          m_commandGUIDToIndex.Add(new Pair(new BAID("{53228D9B-5DA5-47B5-9EF6-8A8A061528DB}"), "Business Analyst"), 5);
          m_commandGUIDToIndex.Add(new Pair(new BAID("{1F919331-AC81-43B5-B6A6-842F682C0BB8}"), "Business Analyst"), 6);
          m_commandGUIDToIndex.Add(new Pair(new BAID("{2B941328-832E-47F7-84CD-17056E121E1A}"), "Business Analyst"), 7);
          m_commandGUIDToIndex.Add(new Pair(new BAID("{3F139876-A2A6-4a96-AE8D-F11FD8496C86}"), "Business Analyst"), 8);
        }
        return m_commandGUIDToIndex;
      }
    }
    #endregion Default: Business Analyst Toolbar Shortcuts

    #region Context menu and related events

    private void linkLabelRecentlyUsedShortcut_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      ShowRecentlyUsedShortcuts();
    }

    /// <summary>
    /// Rebuilds the menu on each call. It holds the Clear item (enabled only when the list is not
    /// empty), a separator when there are entries, then one 22-pixel item per non-null entry,
    /// oldest first. The summed height places the menu's bottom edge at the link label's top. For
    /// instance, a 22-pixel Clear item, a 6-pixel separator, 2+2 padding and three entries open the
    /// menu 22+6+4+66 = 98 pixels above the label.
    /// </summary>
    private void ShowRecentlyUsedShortcuts()
    {
      contextMenuRecentlyUsedShortcuts.Items.Clear();

      int height = 0;
      contextMenuRecentlyUsedShortcuts.Items.Add(toolStripMenuItemClearRecentlyUsedShortcuts);
      height += toolStripMenuItemClearRecentlyUsedShortcuts.Height;
      toolStripMenuItemClearRecentlyUsedShortcuts.Enabled = (m_recentlyUsedShortcuts.Count > 0);
      if (m_recentlyUsedShortcuts.Count > 0)
      {
        ToolStripSeparator separator = new ToolStripSeparator();
        contextMenuRecentlyUsedShortcuts.Items.Add(separator);
        height += separator.Height;
      }
      height += contextMenuRecentlyUsedShortcuts.Padding.Top + contextMenuRecentlyUsedShortcuts.Padding.Bottom;
      foreach (CommandItemWrapper commandItem in m_recentlyUsedShortcuts)
        if (commandItem != null)
        {
          ToolStripItem item = contextMenuRecentlyUsedShortcuts.Items.Add(commandItem.Caption, commandItem.Bitmap);
          item.Tag = commandItem;
          item.Height = 22;
          height += item.Height;
        }

      Point pt = linkLabelRecentlyUsedShortcut.Parent.PointToScreen(linkLabelRecentlyUsedShortcut.Location);
      contextMenuRecentlyUsedShortcuts.Show(pt.X, pt.Y - height);
    }

    /// <summary>
    /// A command runs only outside edit mode; in edit mode a click on a command item just closes
    /// the menu.
    /// </summary>
    private void contextMenuRecentlyUsedShortcuts_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      // 1. Clear    Clears the Recently Used ToolStripItems
      // 2. Click    Executes the command
      contextMenuRecentlyUsedShortcuts.Hide();

      if (e.ClickedItem.Tag is CommandItemWrapper && !IsEditingFavorites)
      {
        CommandItemWrapper commandItem = (CommandItemWrapper)e.ClickedItem.Tag;
        commandItem.Execute();
        AddToRecentlyUsedShortcuts(commandItem);
      }
      else if (e.ClickedItem == toolStripMenuItemClearRecentlyUsedShortcuts)
      {
        // Clear empties the in-memory list and strips the shown entries, keeping the Clear item
        // and any separators.
        m_recentlyUsedShortcuts.Clear();
        List<ToolStripItem> removed = new List<ToolStripItem>();
        foreach (ToolStripItem currentItem in contextMenuRecentlyUsedShortcuts.Items)
          if (!(currentItem is ToolStripSeparator) && currentItem != toolStripMenuItemClearRecentlyUsedShortcuts)
            removed.Add(currentItem);

        foreach (ToolStripItem item in removed)
          contextMenuRecentlyUsedShortcuts.Items.Remove(item);
      }
    }

    private void contextMenuFavorites_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Restore Last Removed is enabled only while a removal batch is waiting on the undo stack.
      toolStripMenuItemRestoreLastRemovedShortcut.Enabled = m_removedInEditSessionControls.Count > 0;
    }

    // Shortcut controls that are not fully visible in the panel
    internal List<ShortcutControl> HiddenShortcutControls
    {
      get
      {
        // A control counts as hidden when its bounds, minus the width of its right padding panel,
        // do not fit inside the client rectangle. With a client area 220 wide, a control at x=180
        // that is 60 wide with 10 padding is tested as 180..230 and is hidden. With 20 padding it
        // is tested as 180..220 and fits.
        List<ShortcutControl> result = new List<ShortcutControl>();
        foreach (ShortcutControl shortcutControl in CurrentShortcutControls)
        {
          // ignore right padding to verify visibility
          Rectangle s = shortcutControl.Bounds;
          Rectangle rectangle = new Rectangle(s.Location, new Size(shortcutControl.Bounds.Width - shortcutControl.panelRightPadding.Width, shortcutControl.Bounds.Height));
          if (!flowLayoutPanel1.ClientRectangle.Contains(rectangle))
            result.Add(shortcutControl);
        }
        return result;
      }
    }

    /// <summary>
    /// Lists each hidden command as a 22-pixel item and opens the menu above the button, placed the
    /// same way as the recently used menu.
    /// </summary>
    private void btnShowHiddenShortcuts_Click(object sender, EventArgs e)
    {
      contextMenuHiddenShortcuts.Items.Clear();
      int height = 0;
      foreach (ShortcutControl shortcutControl in HiddenShortcutControls)
        if (shortcutControl.Tag is CommandItemWrapper)
        {
          CommandItemWrapper commandItem = (CommandItemWrapper)shortcutControl.Tag;
          ToolStripItem item = contextMenuHiddenShortcuts.Items.Add(commandItem.Caption, commandItem.Bitmap);
          item.Height = 22;
          height += item.Height;
          item.Tag = commandItem;
        }
      height += 2 * contextMenuHiddenShortcuts.Padding.Top + contextMenuHiddenShortcuts.Padding.Bottom;
      Point pt = btnShowHiddenShortcuts.Parent.PointToScreen(btnShowHiddenShortcuts.Location);
      contextMenuHiddenShortcuts.Show(pt.X, pt.Y - height);
    }

    /// <summary>
    /// The button is shown only in usage mode without the scrollbar option and only when some
    /// control overflows; in the other cases overflowing controls can be scrolled to.
    /// </summary>
    private void ShowOrHideShowHiddenShortcutsButton()
    {
      try
      {
        if (IsEditingFavorites || toolStripMenuItemScrollbarInUsageMode.Checked)
        {
          btnShowHiddenShortcuts.Visible = false;
        }
        else
        {
          btnShowHiddenShortcuts.Visible = HiddenShortcutControls.Count > 0;
          m_ignoreFlowLayoutPanelSizeChanged = true;
          m_ignoreFlowLayoutPanelSizeChanged = false;
        }
      }
      catch { }
    }

    /// <summary>
    /// Wraps a single control so that its removal is undone as its own batch.
    /// </summary>
    public void RemoveShortcutByUser(ShortcutControl shortcutControl)
    {
      if (shortcutControl != null)
      {
        List<ShortcutControl> items = new List<ShortcutControl>();
        items.Add(shortcutControl);
        RemoveShortcutsByUser(items);
      }
    }

    /// <summary>
    /// Records each removable control with its index before any removal, so the indices refer to
    /// the original order, then removes the controls and pushes the batch for undo. The Add New
    /// control is never removed. Example: removing B and D from [A,B,C,D] records (B,1) and (D,3).
    /// Restoring inserts B at 1, giving [A,B,C], then D at 3, giving [A,B,C,D].
    /// </summary>
    public void RemoveShortcutsByUser(List<ShortcutControl> shortcutControls)
    {
      List<KeyValuePair<ShortcutControl, int>> indexes = new List<KeyValuePair<ShortcutControl, int>>();
      foreach (ShortcutControl shortcutControl in shortcutControls)
        if (shortcutControl != null && !shortcutControl.IsAddNewShortcutControl)
        {
          int index = flowLayoutPanel1.Controls.GetChildIndex(shortcutControl);
          indexes.Add(new KeyValuePair<ShortcutControl, int>(shortcutControl, index));
        }

      foreach (ShortcutControl shortcutControl in shortcutControls)
        if (!shortcutControl.IsAddNewShortcutControl)
          flowLayoutPanel1.Controls.Remove(shortcutControl);

      m_removedInEditSessionControls.Add(indexes);
    }

    /// <summary>
    /// Same rule as the recently used menu: a command runs only outside edit mode and is then
    /// recorded as recently used.
    /// </summary>
    private void contextMenuHiddenShortcuts_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      contextMenuHiddenShortcuts.Hide();

      if (e.ClickedItem.Tag is CommandItemWrapper && !IsEditingFavorites)
      {
        CommandItemWrapper commandItem = (CommandItemWrapper)e.ClickedItem.Tag;
        commandItem.Execute();
        AddToRecentlyUsedShortcuts(commandItem);
      }
    }

    private void contextMenuFavorites_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      try
      {
        contextMenuFavorites.Hide();

        // Dispatches on the clicked item; the layout items only flip their check, and their
        // CheckedChanged handlers do the work.
        if (e.ClickedItem == toolStripMenuItemClearShortcuts)
          RemoveShortcutsByUser(CurrentShortcutControls);
        else if (e.ClickedItem == toolStripMenuItemRestoreDefaultShortcuts)
          LoadShortcuts(true, false);
        else if (e.ClickedItem == toolStripMenuItemExecuteShortcut)
        {
          // can only be one clicked item, this option is available only in Usage mode
          if (SelectedShortcutControls.Count > 0 && SelectedShortcutControls[0].Tag is CommandItemWrapper)
            ExecuteShortcut((CommandItemWrapper)SelectedShortcutControls[0].Tag);
        }
        else if (e.ClickedItem == toolStripMenuItemShowShortcutText)
        {
          // The title FillContextMenu gave the item decides the direction. When it reads as the
          // image-only title, selected controls that have an image lose their text; otherwise each
          // selected control gets its command caption back. && binds before ?:, so a control
          // without an image always gets its caption.
          foreach (ShortcutControl shortcutControl in SelectedShortcutControls)
            shortcutControl.Text = (toolStripMenuItemShowShortcutText.Text == RMW.GetStr("IDS_TITLE_OF_IMAGE_ONLY_MENU_ITEM", this)) 
                                   && shortcutControl.Image != null ? "" : ((CommandItemWrapper)shortcutControl.Tag).Caption;
        }
        else if (e.ClickedItem == toolStripMenuItemRemoveShortcut)
          RemoveShortcutsByUser(SelectedShortcutControls);
        else if (e.ClickedItem == toolStripMenuItemRestoreLastRemovedShortcut)
          RestoreLastRemoved();
        else if (e.ClickedItem == toolStripMenuItemImageOnlyForAll)
        {
          // Controls without an image keep their text, so no control becomes blank.
          foreach (ShortcutControl shortcutControl in CurrentShortcutControls)
            if (shortcutControl.Image != null)
              shortcutControl.Text = "";
        }
        else if (e.ClickedItem == toolStripMenuItemImageWithTextForAll)
        {
          // The Add New control keeps its label string in Tag, so its text comes from there rather
          // than from a command caption.
          foreach (ShortcutControl shortcutControl in CurrentShortcutControls)
            if (shortcutControl.IsAddNewShortcutControl)
              shortcutControl.Text = (string)shortcutControl.Tag;
            else if (shortcutControl.Tag != null)
              shortcutControl.Text = ((CommandItemWrapper)shortcutControl.Tag).Caption;
        }
        else if (e.ClickedItem == toolStripMenuItemLargeIcons)
          toolStripMenuItemLargeIcons.Checked = !toolStripMenuItemLargeIcons.Checked;
        else if (e.ClickedItem == toolStripMenuItemOneColumnMode)
          toolStripMenuItemOneColumnMode.Checked = !toolStripMenuItemOneColumnMode.Checked;
        else if (e.ClickedItem == toolStripMenuItemScrollbarInUsageMode)
          toolStripMenuItemScrollbarInUsageMode.Checked = !toolStripMenuItemScrollbarInUsageMode.Checked;

        // force redrawing
        if (IsEditingFavorites || toolStripMenuItemScrollbarInUsageMode.Checked)
        {
          // The same AutoScroll off/on refresh as in OnModeSwitched; here it runs after every menu
          // command, not only after the layout ones.
          bool scroll = flowLayoutPanel1.AutoScroll;
          flowLayoutPanel1.AutoScroll = false;
          flowLayoutPanel1.AutoScroll = scroll;
        }
        // re-show with adjusted height
        ShowOrHideShowHiddenShortcutsButton();

        // Clear Selection
        foreach (ShortcutControl shortcutControl in CurrentShortcutControls)
          shortcutControl.Selected = false;
      }
      catch { }
    }

    /// <summary>
    /// Pops the newest batch and puts each control back at its recorded index, deselected, in
    /// recorded order. That order is ascending when the batch came from a panel-ordered list, so
    /// later indices land correctly. If an index is past the end, the exception is caught here and
    /// the batch stays on the stack.
    /// </summary>
    private void RestoreLastRemoved()
    {
      try
      {
        if (m_removedInEditSessionControls.Count > 0)
        {
          List<KeyValuePair<ShortcutControl, int>> shortcutControlsToRestore = m_removedInEditSessionControls[m_removedInEditSessionControls.Count - 1];
          foreach (KeyValuePair<ShortcutControl, int> item in shortcutControlsToRestore)
          {
            ShortcutControl shortcutControl = item.Key;
            shortcutControl.Selected = false;
            InsertShortcutControl(item.Value, shortcutControl);
          }
          m_removedInEditSessionControls.Remove(shortcutControlsToRestore);
        }
      }
      catch { }
    }

    /// <summary>
    /// Deselects each selected control and repaints the whole control.
    /// </summary>
    public void ClearSelection()
    {
      foreach (ShortcutControl shortcutControl in SelectedShortcutControls)
        shortcutControl.Selected = false;
      Refresh();  // without this old frames remain
    }

    /// <summary>
    /// Writes the panel and the option flags, then leaves edit mode. The snapshot is emptied
    /// because nothing is left to cancel back to.
    /// </summary>
    private void btnSaveEditing_Click(object sender, EventArgs e)
    {
      SaveShortcutsInRegistry(CurrentShortcutCommandItems);
      IsEditingFavorites = false;
      m_shortcutControlsBeforeEditing.Clear();
    }

    /// <summary>
    /// Puts the snapshot instances back in their saved order after deselecting them, which drops
    /// controls added during the session and brings back removed ones. It then flips
    /// IsEditingFavorites; the button is visible only while editing, so the flip leaves edit mode.
    /// </summary>
    private void btnCancelEditing_Click(object sender, EventArgs e)
    {
      flowLayoutPanel1.Controls.Clear();
      foreach (ShortcutControl shortcutControl in m_shortcutControlsBeforeEditing)
        shortcutControl.Selected = false;
      flowLayoutPanel1.Controls.AddRange(m_shortcutControlsBeforeEditing.ToArray());
      m_shortcutControlsBeforeEditing.Clear();

      IsEditingFavorites = !IsEditingFavorites;
    }

    /// <summary>
    /// Rebuilt on each right mouse-up from the current selection and mode. With a selection it
    /// offers Execute (usage mode only), the text toggle, and Remove (edit mode, unless the only
    /// selected control is the Add New control). A separator follows, then the edit-only undo,
    /// defaults and clear items, and finally the layout options.
    /// </summary>
    public void FillContextMenu()
    {
      contextMenuFavorites.Items.Clear();
      List<ShortcutControl> items = SelectedShortcutControls;
      if (items.Count > 0)
      {
        // Execute (only while in Usage mode)
        if (!IsEditingFavorites)
          contextMenuFavorites.Items.Add(toolStripMenuItemExecuteShortcut);

        // Toggle ShowShortcutText
        toolStripMenuItemShowShortcutText.Text = RMW.GetStr("IDS_TITLE_OF_SHOW_SHORTCUT_TEXT_MENU_ITEM", this);
        toolStripMenuItemShowShortcutText.Enabled = true;

        // decide image or text only
        List<ShortcutControl> ctrlsWithText = new List<ShortcutControl>();
        List<ShortcutControl> ctrlsWithoutText = new List<ShortcutControl>();
        foreach (ShortcutControl control in items)
        {
          if (!String.IsNullOrEmpty(control.Text))
            ctrlsWithText.Add(control);
          else
            ctrlsWithoutText.Add(control);
        }
        // With 2 captioned and 2 icon-only controls selected, the >= makes the item offer the
        // image-only action, whose title contextMenuFavorites_ItemClicked compares against.
        if (ctrlsWithText.Count >= ctrlsWithoutText.Count)
        {
          toolStripMenuItemShowShortcutText.Text = RMW.GetStr("IDS_TITLE_OF_IMAGE_ONLY_MENU_ITEM", this);
          toolStripMenuItemShowShortcutText.Enabled = false;
          // if at least one has image
          foreach (ShortcutControl control in ctrlsWithText)
            if (control.Image != null)
            {
              toolStripMenuItemShowShortcutText.Enabled = true;
              break;
            }
        }

        // The toggle's enabled state ends up following only the one-column option, whatever the
        // checks above set.
        toolStripMenuItemShowShortcutText.Enabled = !toolStripMenuItemOneColumnMode.Checked;
        contextMenuFavorites.Items.Add(toolStripMenuItemShowShortcutText);
        
        // Remove (only while in Editor Mode)
        if (IsEditingFavorites)
          if (!(items.Count == 1 && items[0].IsAddNewShortcutControl))  // Add New shortcut cannot be removed
            contextMenuFavorites.Items.Add(toolStripMenuItemRemoveShortcut);
      }

      contextMenuFavorites.Items.Add(new ToolStripSeparator());

      if (IsEditingFavorites)
      {
        toolStripMenuItemRestoreLastRemovedShortcut.Enabled = m_removedInEditSessionControls.Count > 0;
        contextMenuFavorites.Items.Add(toolStripMenuItemRestoreLastRemovedShortcut);
        contextMenuFavorites.Items.Add(toolStripMenuItemRestoreDefaultShortcuts);
        contextMenuFavorites.Items.Add(toolStripMenuItemClearShortcuts);
      }

      toolStripMenuItemImageOnlyForAll.Enabled = !toolStripMenuItemOneColumnMode.Checked;
      contextMenuFavorites.Items.Add(toolStripMenuItemImageOnlyForAll);
      toolStripMenuItemImageWithTextForAll.Enabled = !toolStripMenuItemOneColumnMode.Checked;
      contextMenuFavorites.Items.Add(toolStripMenuItemImageWithTextForAll);
      contextMenuFavorites.Items.Add(toolStripMenuItemLargeIcons);
      contextMenuFavorites.Items.Add(toolStripMenuItemOneColumnMode);

      if (!IsEditingFavorites)
        contextMenuFavorites.Items.Add(toolStripMenuItemScrollbarInUsageMode);
    }
    #endregion Context menu and related events

    /// <summary>
    /// Hover selection for usage mode. When the pointer reaches a different ShortcutControl, the
    /// selection is replaced by that control. In edit mode only the tracked control updates, so
    /// selections made by clicking stay.
    /// </summary>
    public void OnMouseMoveInScreenCoordinates(Point pt)
    {
      Point pointClientCoord = flowLayoutPanel1.PointToClient(pt);
      Control childAtPoint = flowLayoutPanel1.GetChildAtPoint(pointClientCoord);

      if (childAtPoint is ShortcutControl)
      {
        ShortcutControl shortcutControl = (ShortcutControl)childAtPoint;
        if (shortcutControl != m_previousCurrentShortcutControl)
        {
          if (!IsEditingFavorites)
          {
            ClearSelection();
            shortcutControl.Selected = true;
          }
          m_previousCurrentShortcutControl = shortcutControl;
        }
      }
    }

    #region flowLayoutPanel1 Events and Members
    /// <summary>
    /// Resets the drag-cancel flag for a new gesture and takes focus so that PreviewKeyDown
    /// receives the keyboard shortcuts. A plain left click clears the selection, while Ctrl or
    /// Shift keeps it.
    /// </summary>
    private void flowLayoutPanel1_MouseDown(object sender, MouseEventArgs e)
    {
      m_dragCanceled = false;

      flowLayoutPanel1.Focus();
      if (e.Button == MouseButtons.Left && 
       (ModifierKeys & Keys.Control) != Keys.Control && (ModifierKeys & Keys.Shift) != Keys.Shift)
        ClearSelection();
    }
    private void flowLayoutPanel1_Click(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// In one-column mode each control is padded to the client width, allowing for the horizontal
    /// scroll offset. For example, a client width of 200, AutoScrollPosition.X of -30 and a content
    /// width of 120 give a PadWidth of 200+30-120 = 110.
    /// </summary>
    private void flowLayoutPanel1_SizeChanged(object sender, EventArgs e)
    {
      try
      {
        // Called not only when the FlowLayoutPanel interal_ is changed (by addition, resizing items by hover)
        // but also when it is shown the first time. However, we don't know the real height because auto size is not yet calculated in that moment. 
        // That's why we have to use m_ignoreFlowLayoutPanelSizeChanged to avoid unnecessary processing in the prepare state.
        if (!IsEditingFavorites && !m_ignoreFlowLayoutPanelSizeChanged)
          ShowOrHideShowHiddenShortcutsButton();

        // One-column mode: Fit all the items to the panel - making them always hoverable
        if (toolStripMenuItemOneColumnMode.Checked)
          foreach (ShortcutControl shortcutControl in CurrentShortcutControls)
            shortcutControl.PadWidth = flowLayoutPanel1.ClientRectangle.Width - flowLayoutPanel1.AutoScrollPosition.X - shortcutControl.WidthWithoutPadding;

        HidePartlyVisibleShortcuts();
      }
      catch { }
    }

    // Index of the first dragged shortcut control, or -1 if there is none
    public int FirstDraggedShortcutIndex
    {
      get
      { 
        // Returns the first index DragEnter stored. DragEnter records items from outside the panel
        // as 0, so once the list has entries this value is at least 0.
        if (DraggedShortcutControlIndices == null || DraggedShortcutControlIndices.Count <= 0)
          return -1;
        return DraggedShortcutControlIndices[0];
      }
    }

    /// <summary>
    /// Filled by DragEnter from each dragged item's Tag and emptied after each drop; null until the
    /// first DragEnter that carries command data.
    /// </summary>
    public List<int> DraggedShortcutControlIndices { get; set; }

    /// <summary>
    /// Set by DragLeave and reset by MouseDown and DragEnter. While it is set, DragDrop returns at
    /// once.
    /// </summary>
    internal bool m_dragCanceled;

    /// <summary>
    /// Moves or adds the dragged commands at the target found during feedback. The data must be a
    /// List&lt;CommandItemWrapper&gt; whose items' Tag marks their source: a non-negative int is
    /// the item's current panel index, a negative int marks a command from outside that is appended
    /// as new, and any other Tag is ignored.
    /// </summary>
    private void flowLayoutPanel1_DragDrop(object sender, DragEventArgs e)
    {
      try
      {
        if (m_dragCanceled)
        {
          // no drop allowed. example: drop one shortcutcontrol of the many dragged
          return;
        }

        FlowLayoutPanel flowLayoutPanel = (FlowLayoutPanel)sender;
        Point pt = flowLayoutPanel.PointToClient(new Point(e.X, e.Y));

        ShortcutControl targetControlForDrop = m_dragAndDropTargetControl;
        // The only supported case is when all the dragged shortcut controls are moved to the target control's position - others will be shifted
        // One reason is Index correction that cannot be done properly in this way.
        object dataDraggedCommmands = e.Data.GetData(typeof(List<CommandItemWrapper>));
        bool needSync = false;

        if (targetControlForDrop != null && dataDraggedCommmands is List<CommandItemWrapper>)
        {
          List<CommandItemWrapper> draggedItems = (List<CommandItemWrapper>)dataDraggedCommmands;

          // The drop position starts at the target's index; when the target is the Add New
          // control, the items go one past it.
          int droppedAfterIndex = flowLayoutPanel.Controls.GetChildIndex(targetControlForDrop, false);
          if (targetControlForDrop.IsAddNewShortcutControl)
            droppedAfterIndex++;

          // The shift spreads consecutive items. Dragging B and C (indices 1 and 2) from [A,B,C,D]
          // onto A at 0 maps B to 0, then shift becomes 1 and C maps to 1, giving [B,C,A,D].
          // Dragging B onto D at 3 keeps shift at 0 and maps B to 3, giving [A,C,D,B].
          int shift = 0;
          Dictionary<ShortcutControl, int> shortcutControls = new Dictionary<ShortcutControl, int>();
          
          foreach (CommandItemWrapper commandItem in draggedItems)
            if (commandItem.Tag is int)
            {
              ShortcutControl shortcutControl = null;
              if ((int)commandItem.Tag >= 0)
              {
                shortcutControl = flowLayoutPanel.Controls[(int)commandItem.Tag] as ShortcutControl;
              }
              else
              {
                shortcutControl = AddShortcutControl(commandItem);
                // automatically adjusting text
                if (commandItem.Bitmap != null && IsMoreControlsWithoutText)
                {
                  shortcutControl.Text = "";
                }
                needSync = true;
                // A new item increments shift before it is mapped, so one new item dropped on A at
                // 0 goes to 1, right after A.
                shift++;
              }

              if (shortcutControl != null && !shortcutControls.ContainsKey(shortcutControl))
                shortcutControls.Add(shortcutControl, droppedAfterIndex + shift);
                

              if ((int)commandItem.Tag >= 0 && droppedAfterIndex <= FirstDraggedShortcutIndex)
                shift++;
              // Tag is reset after use, so the same wrapper objects carry no stale index into a
              // later drag.
              commandItem.Tag = null;
            }


          // A mapped index outside 0..Count-1 is skipped and that control stays where it is; for a
          // new control that means the end of the panel.
          foreach (KeyValuePair<ShortcutControl, int> pair in shortcutControls)
            if (pair.Value >= 0 && pair.Value < flowLayoutPanel.Controls.Count)
              flowLayoutPanel.Controls.SetChildIndex(pair.Key, pair.Value);
          flowLayoutPanel.Invalidate();
        }

        // Clear drop markers
        m_dropMarker1.Clear();
        m_dropMarker2.Clear();

        // Clear dragged shortcut control indices
        if (DraggedShortcutControlIndices != null)
          DraggedShortcutControlIndices.Clear();

        // Reset the drag state of the shortcut controls
        ShortcutControl.m_isLeftDrag = false;
        ShortcutControl.m_isLeftMouseDown = false;

        // When new commands were added from the picker, its selection is cleared.
        if (needSync && m_selectCommandDialog != null)
          m_selectCommandDialog.ClearSelection();
      }
      catch { }
    }

    /// <summary>
    /// Prefers ImageKey when it is set and present in the list, then falls back to an in-range
    /// ImageIndex; otherwise null.
    /// </summary>
    static Image GetImage(ListViewItem item)
    {
      if (item.ImageList != null)
      {
        if (!String.IsNullOrEmpty(item.ImageKey) && item.ImageList.Images.ContainsKey(item.ImageKey))
          return item.ImageList.Images[item.ImageKey];
        if (item.ImageIndex >= 0 && item.ImageIndex < item.ImageList.Images.Count)
          return item.ImageList.Images[item.ImageIndex];
      }
      return null;
    } 

    /// <summary>
    /// Drops are accepted only in edit mode. For each dragged item the Tag index is recorded, with
    /// items from outside (a negative or non-int Tag) recorded as 0.
    /// </summary>
    private void flowLayoutPanel1_DragEnter(object sender, DragEventArgs e)
    {
      Debug_.WriteLine("flowLayoutPanel1_DragEnter");

      m_dragCanceled = false;
      m_childBefore = null;

      if (!IsEditingFavorites)
      {
        e.Effect = DragDropEffects.None;
        return;
      }
      else
        e.Effect = e.AllowedEffect; // not the best solution, but the simplest - someone may drop a shortcutControl with another effect and it would cause unexpected results

      object dataDraggedCommands = e.Data.GetData(typeof(List<CommandItemWrapper>));
      
      if (dataDraggedCommands is List<CommandItemWrapper>)
      {
        List<CommandItemWrapper> draggedItems = (List<CommandItemWrapper>)dataDraggedCommands;

        if (DraggedShortcutControlIndices == null)
          DraggedShortcutControlIndices = new List<int>();
        DraggedShortcutControlIndices.Clear(); // this member is not being cleared automatically


        int index;
        foreach (CommandItemWrapper commandItem in draggedItems)
        {
          index = -1;
          if (commandItem.Tag is int)
            index = (int)commandItem.Tag;
          if (index < 0)
            index = 0;

          DraggedShortcutControlIndices.Add(index);
        }
      }
      // Published in a static property, so other instances can see which panel the drag last
      // entered in edit mode.
      FlowLayoutPanelOfDragEnter = flowLayoutPanel1;
    }

    internal static FlowLayoutPanel FlowLayoutPanelOfDragEnter { get; set; }

    /// <summary>
    /// Clears the hover selection in usage mode when the pointer moves over the panel's own area.
    /// </summary>
    private void flowLayoutPanel1_MouseMove(object sender, MouseEventArgs e)
    {
      if (!IsEditingFavorites)
        ClearSelection();
    }

    private void flowLayoutPanel1_MouseUp(object sender, MouseEventArgs e)
    {
      // Fill the context menu items on right mouse button up
      if (e.Button == MouseButtons.Right)
        FillContextMenu();
    }

    private void flowLayoutPanel1_VisibleChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// GiveFeedback is raised on the control that started the drag, so this runs while a drag from
    /// this panel is in progress.
    /// </summary>
    private void flowLayoutPanel1_GiveFeedback(object sender, GiveFeedbackEventArgs e)
    {
      GiveDragAndDropFeedback();
    }

    /// <summary>
    /// Works in edit mode only. It scrolls the panel when the pointer is within 15 pixels of an
    /// edge, then takes as target the first control whose margin-grown rectangle holds the pointer,
    /// or else the last control. Markers are redrawn only when the target changes. A pointer
    /// outside the client area clears the target, so a drop there does nothing.
    /// </summary>
    internal void GiveDragAndDropFeedback()
    {
      if (!IsEditingFavorites)
        return;

      Point screenPoint = MousePosition;
      Point clientPoint = flowLayoutPanel1.PointToClient(screenPoint);

      if (clientPoint.Y < 15)
        SendMessage(flowLayoutPanel1.Handle, WM_VSCROLL, SB_TOP, new System.IntPtr(0)); // SB_LINEUP
      else if (clientPoint.Y > flowLayoutPanel1.Height - 15)
        SendMessage(flowLayoutPanel1.Handle, WM_VSCROLL, SB_BOTTOM, new System.IntPtr(0)); // SB_LINEDOWN

      if (clientPoint.X < 15)
        SendMessage(flowLayoutPanel1.Handle, WM_HSCROLL, SB_LEFT, new System.IntPtr(0));
      else if (clientPoint.X > flowLayoutPanel1.Width - 15)
        SendMessage(flowLayoutPanel1.Handle, WM_HSCROLL, SB_RIGHT, new System.IntPtr(0));

      // A new ShortcutControl supplies the default margin; Margin.All is -1 unless all four sides
      // are equal.
      ShortcutControl dummyShortcutControl = new ShortcutControl();
      int spacing = dummyShortcutControl.Margin.All;

      ShortcutControl childBefore = null;
      for (int i = 0; i < CurrentShortcutControls.Count; i++)
      {
        ShortcutControl shortcutControl = CurrentShortcutControls[i];
        // Increase width when
        //  1a. Next item on the same row (assuming elements are ordered properly and don't contain undesired space echause otherwise hard to say which has focus)
        //  1b. Parent - (flowLayoutPanel) - has free space on the right
        int k = shortcutControl.Width + 2 * spacing + 1;
        if ((i < CurrentShortcutControls.Count - 1 && shortcutControl.Bottom < CurrentShortcutControls[i + 1].Top)
          || i == CurrentShortcutControls.Count - 1)
          k = 2 * (flowLayoutPanel1.ClientRectangle.Right - (shortcutControl.Left - spacing));
        Rectangle rectangleOfMargin = new Rectangle(shortcutControl.Left - spacing, shortcutControl.Top - spacing, k, shortcutControl.Height + 2 * spacing + 1);

        if (rectangleOfMargin.Contains(clientPoint))
        {
          childBefore = shortcutControl;
          break;
        }
      }
      // still not found - mouse is on the right panel area
      if (childBefore == null && CurrentShortcutControls.Count > 0)
        childBefore = CurrentShortcutControls[CurrentShortcutControls.Count - 1];

      if (childBefore != null && childBefore != m_childBefore) // avoid flickering
      {
        m_dropMarker1.Clear();
        m_dropMarker2.Clear();

        int controlIndexOfTarget = flowLayoutPanel1.Controls.GetChildIndex(childBefore);

        // Determine markers, but only when dragged shortcuts are confirmed (see flowLayoutPanel1_DragEnter)
        if (FirstDraggedShortcutIndex >= 0)
        {
          int index1 = FirstDraggedShortcutIndex;
          // The marker index is the target's index when the dragged item is at or before it,
          // otherwise one less. Dragging from 1 over target 4 gives 4, a marker after the target;
          // dragging from 5 over target 2 gives 1, a marker after control 1. A target that is the
          // Add New control moves it one further.
          int index2 = index1 <= controlIndexOfTarget ? controlIndexOfTarget : controlIndexOfTarget - 1;
          if (childBefore.IsAddNewShortcutControl)
            index2++;

          SetDropMarkers(index2);
        }
      }

      if (childBefore != null && childBefore != m_childBefore) // avoid flickering
      {
        m_childBefore = childBefore;
      }
      if (!flowLayoutPanel1.ClientRectangle.Contains(clientPoint))
      {
        childBefore = null;
        m_childBefore = null;
        m_dropMarker1.Clear();
        m_dropMarker2.Clear();
      }

      m_dragAndDropTargetControl = childBefore;
    }

    /// <summary>
    /// Marker 1 is a spacing-wide bar just right of control index. In one-column mode it is instead
    /// a spacing-high bar under that control, as wide as the wider of it and the next control.
    /// Marker 2 is a bar just left of control index+1, in multi-column mode only, so index -1 draws
    /// only marker 2, before control 0.
    /// </summary>
    private void SetDropMarkers(int index)
    {
      try
      {
        // Before:   index == TargetedShortcutControl.index, when TargetedShortcutControl is before the DraggedShortcutControl
        // After:    index == TargetedShortcutControl.index - 1, when TargetedShortcutControl is after the DraggedShortcutControl

        int spacing = 0;
        if (flowLayoutPanel1.Controls.Count > 0)
          spacing = flowLayoutPanel1.Controls[0].Margin.All;

        ShortcutControl targetControl = null;
        if (index >= 0 && index < flowLayoutPanel1.Controls.Count)
          targetControl = flowLayoutPanel1.Controls[index] as ShortcutControl;

        ShortcutControl afterControl = null;
        if (index + 1 < flowLayoutPanel1.Controls.Count)
          afterControl = flowLayoutPanel1.Controls[index + 1] as ShortcutControl;

        if (targetControl != null)
        {
          if (!toolStripMenuItemOneColumnMode.Checked)
            m_dropMarker1.Rectangle = new Rectangle(targetControl.Right + spacing, targetControl.Top, spacing, targetControl.Height);
          else
          { 
            // marker below the target item
            int width = afterControl != null ? Math.Max(targetControl.WidthWithoutPadding, afterControl.WidthWithoutPadding) : targetControl.WidthWithoutPadding;
            m_dropMarker1.Rectangle = new Rectangle(targetControl.Left, targetControl.Bottom + spacing, width, spacing);
          }
        }

        if (afterControl != null && !toolStripMenuItemOneColumnMode.Checked)
          m_dropMarker2.Rectangle = new Rectangle(afterControl.Left - spacing, afterControl.Top, spacing, afterControl.Height);
      }
      catch { }
    }

    private void flowLayoutPanel1_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
    {
    }

    internal void ProcessKeyDown(KeyEventArgs e)
    {
    }

    private void flowLayoutPanel1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
      // ctrl is true only when Ctrl is held together with another key, so pressing Ctrl alone
      // matches none of the branches below. Most commands go through PerformClick, taking the same
      // path as a click on that button or menu item.
      bool ctrl = (e.Modifiers & Keys.Control) != 0 &&
                    (e.KeyCode != Keys.ControlKey);

      // Delete without Ctrl removes the selection; Ctrl+Delete skips this branch and reaches the
      // clear-all branch below.
      if (e.KeyCode == Keys.Delete && !ctrl)  // delete selected items
      {
        if (IsEditingFavorites)
          RemoveShortcutsByUser(SelectedShortcutControls);
      }
      else if (e.KeyCode == Keys.Z && ctrl) // undo delete - restore the last removed item/s into the position where it/they has/have been removed from
      {
        if (IsEditingFavorites)
          RestoreLastRemoved();
      }
      else if (e.KeyCode == Keys.S && ctrl) // save favorites (when editing)
      {
        if (IsEditingFavorites)
          btnSaveEditing.PerformClick();
      }
      else if (e.KeyCode == Keys.Escape && ctrl) // cancel editing favorites (when editing)
      {
        if (IsEditingFavorites)
          btnCancelEditing.PerformClick();
      }
      else if (e.KeyCode == Keys.E && ctrl) // start editing favorites
      {
        if (!IsEditingFavorites)
          btnEditFavorites.PerformClick();
      }
      else if (e.KeyCode == Keys.R && ctrl) // show recently used shortcuts
      {
        if (!IsEditingFavorites)
          ShowRecentlyUsedShortcuts();
      }
      else if (e.KeyCode == Keys.D && ctrl) // As "Reset to Default" on Toolbars -wise
      {
        if (IsEditingFavorites)
          toolStripMenuItemRestoreDefaultShortcuts.PerformClick();
      }
      else if (e.KeyCode == Keys.Delete && ctrl) // clear all shortcuts (when editing)
      {
        if (IsEditingFavorites)
          toolStripMenuItemClearShortcuts.PerformClick();
      }
      else if (e.KeyCode == Keys.L && ctrl) // toggle large icons
      {
        if (toolStripMenuItemLargeIcons.Enabled)
          toolStripMenuItemLargeIcons.PerformClick();
      }
      else if (e.KeyCode == Keys.T && ctrl) // toggle text on all shortcut controls
      {
        // if at least one shortcut control has no text show text on all, otherwise show images only

        bool hasAllTwoImageText = true;
        foreach (ShortcutControl shortcutControl in CurrentShortcutControls)
          if (String.IsNullOrEmpty(shortcutControl.Text))
          {
            hasAllTwoImageText = false;
            break;
          }

        if (!hasAllTwoImageText)
          toolStripMenuItemImageWithTextForAll.PerformClick();
        else
          toolStripMenuItemImageOnlyForAll.PerformClick();
      }
      else if (e.KeyCode == Keys.I && ctrl) // toggle images only on all shortcut controls
      {
        // If any control shows text, all become image-only; only when none does do all get their
        // text back.
        bool hasAnyTextOnlyImage = true;
        foreach (ShortcutControl shortcutControl in CurrentShortcutControls)
          if (!String.IsNullOrEmpty(shortcutControl.Text))
          {
            hasAnyTextOnlyImage = false; 
            break;
          }

        if (!hasAnyTextOnlyImage)
          toolStripMenuItemImageOnlyForAll.PerformClick();
        else
          toolStripMenuItemImageWithTextForAll.PerformClick();
      }
      else if (e.KeyCode == Keys.D1 || e.KeyCode == Keys.O) // hot key to toggle one of two columns mode
      {
        toolStripMenuItemOneColumnMode.PerformClick();
      }
    }
    #endregion flowLayoutPanel1 Events and Members

    private void flowLayoutPanel1_DragOver(object sender, DragEventArgs e)
    {
    }

    /// <summary>
    /// Marks the drag as cancelled and sets the static left-drag flag on ShortcutControl. A drop
    /// after the pointer comes back is accepted again, because DragEnter resets m_dragCanceled.
    /// </summary>
    private void flowLayoutPanel1_DragLeave(object sender, EventArgs e)
    {
      ShortcutControl.m_isLeftDrag = true;
      m_dragCanceled = true;
      m_childBefore = null;  // mouse can return to the previous entry
      m_dropMarker1.Clear();
      m_dropMarker2.Clear();
    }

    /// <summary>
    /// When turned on, each control shows its command caption, keeps that text in its right padding
    /// panel's Tag, and the padding is recomputed at once. When turned off, the padding goes back
    /// to 0 and the text held in Tag is written back.
    /// </summary>
    private void toolStripMenuItemOneColumnMode_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        foreach (ShortcutControl shortcutControl in CurrentShortcutControls)
        {
          if (toolStripMenuItemOneColumnMode.Checked)
          {
            shortcutControl.Text = shortcutControl.CommandItemCaption;
            shortcutControl.panelRightPadding.Tag = shortcutControl.Text;
            // Update width instantly (don't wait for an event)
            flowLayoutPanel1_SizeChanged(flowLayoutPanel1, new EventArgs());
          }
          else
          {
            shortcutControl.PadWidth = 0;
            if (shortcutControl.panelRightPadding.Tag != null)
              shortcutControl.Text = (string)shortcutControl.panelRightPadding.Tag;
          }
        }
      }
      catch { }
    }

    /// <summary>
    /// Applies the large-icon option to every control currently in the panel.
    /// </summary>
    private void toolStripMenuItemLargeIcons_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        foreach (ShortcutControl shortcutControl in CurrentShortcutControls)
          shortcutControl.LargeIcon = toolStripMenuItemLargeIcons.Checked;
      }
      catch { }
    }

    /// <summary>
    /// Sets scrolling straight from the option; OnModeSwitched separately keeps scrolling on during
    /// editing.
    /// </summary>
    private void toolStripMenuItemScrollbarInUsageMode_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        flowLayoutPanel1.AutoScroll = toolStripMenuItemScrollbarInUsageMode.Checked;
      }
      catch { }
    }

    private void flowLayoutPanel1_Scroll(object sender, ScrollEventArgs e)
    {
      HidePartlyVisibleShortcuts();
    }

    private void HidePartlyVisibleShortcuts()
    {
    }

    /// <summary>
    /// Clears the selection, then opens the command picker.
    /// </summary>
    private void addButton_Click(object sender, EventArgs e)
    {
      ClearSelection();
      AddNewShortcuts();
    }

    /// <summary>
    /// The help page is looked up by this control's full type name.
    /// </summary>
    private void helpButton_Click(object sender, EventArgs e)
    {
      ContextHelpUtilities.ShowPageHelp(this.GetType().ToString(), this);
    }

    /// <summary>
    /// Releases the designer's component container, which holds the menus and image list, before
    /// the base control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary>
    /// Designer layout. It creates the buttons, menus and panel, applies localized resources, and
    /// attaches the handlers above to the panel's mouse, key, drag, scroll and size events. The
    /// favorites menu becomes the panel's context menu, and AllowDrop lets the panel receive drags.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Shortcuts));
      this.btnShowHiddenShortcuts = new System.Windows.Forms.Button();
      this.contextMenuFavorites = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.toolStripMenuItemOneColumnMode = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemExecuteShortcut = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemRemoveShortcut = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemRestoreDefaultShortcuts = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemClearShortcuts = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemRestoreLastRemovedShortcut = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemShowShortcutText = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemImageOnlyForAll = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemImageWithTextForAll = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemLargeIcons = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemScrollbarInUsageMode = new System.Windows.Forms.ToolStripMenuItem();
      this.imageList1 = new System.Windows.Forms.ImageList(this.components);
      this.linkLabelRecentlyUsedShortcut = new System.Windows.Forms.LinkLabel();
      this.btnEditFavorites = new System.Windows.Forms.Button();
      this.btnCancelEditing = new System.Windows.Forms.Button();
      this.contextMenuHiddenShortcuts = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.contextMenuRecentlyUsedShortcuts = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.toolStripMenuItemClearRecentlyUsedShortcuts = new System.Windows.Forms.ToolStripMenuItem();
      this.btnSaveEditing = new System.Windows.Forms.Button();
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      this.addButton = new System.Windows.Forms.Button();
      this.helpButton = new System.Windows.Forms.Button();
      this.contextMenuFavorites.SuspendLayout();
      this.contextMenuRecentlyUsedShortcuts.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnShowHiddenShortcuts
      // 
      resources.ApplyResources(this.btnShowHiddenShortcuts, "btnShowHiddenShortcuts");
      this.btnShowHiddenShortcuts.Name = "btnShowHiddenShortcuts";
      this.btnShowHiddenShortcuts.UseVisualStyleBackColor = true;
      this.btnShowHiddenShortcuts.Click += new System.EventHandler(this.btnShowHiddenShortcuts_Click);
      // 
      // contextMenuFavorites
      // 
      this.contextMenuFavorites.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemOneColumnMode,
            this.toolStripMenuItemExecuteShortcut,
            this.toolStripMenuItemRemoveShortcut,
            this.toolStripMenuItemRestoreDefaultShortcuts,
            this.toolStripMenuItemClearShortcuts,
            this.toolStripMenuItemRestoreLastRemovedShortcut,
            this.toolStripMenuItemShowShortcutText,
            this.toolStripMenuItemImageOnlyForAll,
            this.toolStripMenuItemImageWithTextForAll,
            this.toolStripMenuItemLargeIcons,
            this.toolStripMenuItemScrollbarInUsageMode});
      this.contextMenuFavorites.Name = "contextMenuFavorites";
      resources.ApplyResources(this.contextMenuFavorites, "contextMenuFavorites");
      this.contextMenuFavorites.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuFavorites_ItemClicked);
      // 
      // toolStripMenuItemOneColumnMode
      // 
      this.toolStripMenuItemOneColumnMode.Name = "toolStripMenuItemOneColumnMode";
      resources.ApplyResources(this.toolStripMenuItemOneColumnMode, "toolStripMenuItemOneColumnMode");
      this.toolStripMenuItemOneColumnMode.CheckedChanged += new System.EventHandler(this.toolStripMenuItemOneColumnMode_CheckedChanged);
      // 
      // toolStripMenuItemExecuteShortcut
      // 
      this.toolStripMenuItemExecuteShortcut.Name = "toolStripMenuItemExecuteShortcut";
      resources.ApplyResources(this.toolStripMenuItemExecuteShortcut, "toolStripMenuItemExecuteShortcut");
      // 
      // toolStripMenuItemRemoveShortcut
      // 
      this.toolStripMenuItemRemoveShortcut.Name = "toolStripMenuItemRemoveShortcut";
      resources.ApplyResources(this.toolStripMenuItemRemoveShortcut, "toolStripMenuItemRemoveShortcut");
      // 
      // toolStripMenuItemRestoreDefaultShortcuts
      // 
      this.toolStripMenuItemRestoreDefaultShortcuts.Name = "toolStripMenuItemRestoreDefaultShortcuts";
      resources.ApplyResources(this.toolStripMenuItemRestoreDefaultShortcuts, "toolStripMenuItemRestoreDefaultShortcuts");
      // 
      // toolStripMenuItemClearShortcuts
      // 
      this.toolStripMenuItemClearShortcuts.Name = "toolStripMenuItemClearShortcuts";
      resources.ApplyResources(this.toolStripMenuItemClearShortcuts, "toolStripMenuItemClearShortcuts");
      // 
      // toolStripMenuItemRestoreLastRemovedShortcut
      // 
      this.toolStripMenuItemRestoreLastRemovedShortcut.Name = "toolStripMenuItemRestoreLastRemovedShortcut";
      resources.ApplyResources(this.toolStripMenuItemRestoreLastRemovedShortcut, "toolStripMenuItemRestoreLastRemovedShortcut");
      // 
      // toolStripMenuItemShowShortcutText
      // 
      this.toolStripMenuItemShowShortcutText.Name = "toolStripMenuItemShowShortcutText";
      resources.ApplyResources(this.toolStripMenuItemShowShortcutText, "toolStripMenuItemShowShortcutText");
      // 
      // toolStripMenuItemImageOnlyForAll
      // 
      this.toolStripMenuItemImageOnlyForAll.Name = "toolStripMenuItemImageOnlyForAll";
      resources.ApplyResources(this.toolStripMenuItemImageOnlyForAll, "toolStripMenuItemImageOnlyForAll");
      // 
      // toolStripMenuItemImageWithTextForAll
      // 
      this.toolStripMenuItemImageWithTextForAll.Name = "toolStripMenuItemImageWithTextForAll";
      resources.ApplyResources(this.toolStripMenuItemImageWithTextForAll, "toolStripMenuItemImageWithTextForAll");
      // 
      // toolStripMenuItemLargeIcons
      // 
      this.toolStripMenuItemLargeIcons.Name = "toolStripMenuItemLargeIcons";
      resources.ApplyResources(this.toolStripMenuItemLargeIcons, "toolStripMenuItemLargeIcons");
      this.toolStripMenuItemLargeIcons.CheckedChanged += new System.EventHandler(this.toolStripMenuItemLargeIcons_CheckedChanged);
      // 
      // toolStripMenuItemScrollbarInUsageMode
      // 
      this.toolStripMenuItemScrollbarInUsageMode.Name = "toolStripMenuItemScrollbarInUsageMode";
      resources.ApplyResources(this.toolStripMenuItemScrollbarInUsageMode, "toolStripMenuItemScrollbarInUsageMode");
      this.toolStripMenuItemScrollbarInUsageMode.CheckedChanged += new System.EventHandler(this.toolStripMenuItemScrollbarInUsageMode_CheckedChanged);
      // 
      // imageList1
      // 
      this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
      this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
      this.imageList1.Images.SetKeyName(0, "aaa");
      this.imageList1.Images.SetKeyName(1, "bbb");
      // 
      // linkLabelRecentlyUsedShortcut
      // 
      resources.ApplyResources(this.linkLabelRecentlyUsedShortcut, "linkLabelRecentlyUsedShortcut");
      this.linkLabelRecentlyUsedShortcut.Name = "linkLabelRecentlyUsedShortcut";
      this.linkLabelRecentlyUsedShortcut.TabStop = true;
      this.linkLabelRecentlyUsedShortcut.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRecentlyUsedShortcut_LinkClicked);
      // 
      // btnEditFavorites
      // 
      resources.ApplyResources(this.btnEditFavorites, "btnEditFavorites");
      this.btnEditFavorites.Name = "btnEditFavorites";
      this.btnEditFavorites.UseVisualStyleBackColor = true;
      this.btnEditFavorites.Click += new System.EventHandler(this.btnEditFavorites_Click);
      // 
      // btnCancelEditing
      // 
      resources.ApplyResources(this.btnCancelEditing, "btnCancelEditing");
      this.btnCancelEditing.Name = "btnCancelEditing";
      this.btnCancelEditing.UseVisualStyleBackColor = true;
      this.btnCancelEditing.Click += new System.EventHandler(this.btnCancelEditing_Click);
      // 
      // contextMenuHiddenShortcuts
      // 
      this.contextMenuHiddenShortcuts.Name = "contextMenuHiddenShortcuts";
      resources.ApplyResources(this.contextMenuHiddenShortcuts, "contextMenuHiddenShortcuts");
      this.contextMenuHiddenShortcuts.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuHiddenShortcuts_ItemClicked);
      // 
      // contextMenuRecentlyUsedShortcuts
      // 
      this.contextMenuRecentlyUsedShortcuts.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemClearRecentlyUsedShortcuts});
      this.contextMenuRecentlyUsedShortcuts.Name = "contextMenuRecentlyUsedShortcuts";
      resources.ApplyResources(this.contextMenuRecentlyUsedShortcuts, "contextMenuRecentlyUsedShortcuts");
      this.contextMenuRecentlyUsedShortcuts.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuRecentlyUsedShortcuts_ItemClicked);
      // 
      // toolStripMenuItemClearRecentlyUsedShortcuts
      // 
      this.toolStripMenuItemClearRecentlyUsedShortcuts.Name = "toolStripMenuItemClearRecentlyUsedShortcuts";
      resources.ApplyResources(this.toolStripMenuItemClearRecentlyUsedShortcuts, "toolStripMenuItemClearRecentlyUsedShortcuts");
      // 
      // btnSaveEditing
      // 
      resources.ApplyResources(this.btnSaveEditing, "btnSaveEditing");
      this.btnSaveEditing.Name = "btnSaveEditing";
      this.btnSaveEditing.UseVisualStyleBackColor = true;
      this.btnSaveEditing.Click += new System.EventHandler(this.btnSaveEditing_Click);
      // 
      // flowLayoutPanel1
      // 
      this.flowLayoutPanel1.AllowDrop = true;
      resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
      this.flowLayoutPanel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.flowLayoutPanel1.ContextMenuStrip = this.contextMenuFavorites;
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      this.flowLayoutPanel1.TabStop = true;
      this.flowLayoutPanel1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.flowLayoutPanel1_Scroll);
      this.flowLayoutPanel1.SizeChanged += new System.EventHandler(this.flowLayoutPanel1_SizeChanged);
      this.flowLayoutPanel1.VisibleChanged += new System.EventHandler(this.flowLayoutPanel1_VisibleChanged);
      this.flowLayoutPanel1.Click += new System.EventHandler(this.flowLayoutPanel1_Click);
      this.flowLayoutPanel1.DragDrop += new System.Windows.Forms.DragEventHandler(this.flowLayoutPanel1_DragDrop);
      this.flowLayoutPanel1.DragEnter += new System.Windows.Forms.DragEventHandler(this.flowLayoutPanel1_DragEnter);
      this.flowLayoutPanel1.DragOver += new System.Windows.Forms.DragEventHandler(this.flowLayoutPanel1_DragOver);
      this.flowLayoutPanel1.DragLeave += new System.EventHandler(this.flowLayoutPanel1_DragLeave);
      this.flowLayoutPanel1.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.flowLayoutPanel1_GiveFeedback);
      this.flowLayoutPanel1.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.flowLayoutPanel1_QueryContinueDrag);
      this.flowLayoutPanel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.flowLayoutPanel1_MouseDown);
      this.flowLayoutPanel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.flowLayoutPanel1_MouseMove);
      this.flowLayoutPanel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.flowLayoutPanel1_MouseUp);
      this.flowLayoutPanel1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.flowLayoutPanel1_PreviewKeyDown);
      // 
      // addButton
      // 
      resources.ApplyResources(this.addButton, "addButton");
      this.addButton.Name = "addButton";
      this.addButton.UseVisualStyleBackColor = true;
      this.addButton.Click += new System.EventHandler(this.addButton_Click);
      // 
      // helpButton
      // 
      resources.ApplyResources(this.helpButton, "helpButton");
      this.helpButton.Name = "helpButton";
      this.helpButton.UseVisualStyleBackColor = true;
      this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
      // 
      // Shortcuts
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.helpButton);
      this.Controls.Add(this.btnShowHiddenShortcuts);
      this.Controls.Add(this.btnCancelEditing);
      this.Controls.Add(this.flowLayoutPanel1);
      this.Controls.Add(this.btnEditFavorites);
      this.Controls.Add(this.addButton);
      this.Controls.Add(this.btnSaveEditing);
      this.Controls.Add(this.linkLabelRecentlyUsedShortcut);
      this.Name = "Shortcuts";
      this.contextMenuFavorites.ResumeLayout(false);
      this.contextMenuRecentlyUsedShortcuts.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion

    /// <summary>
    /// Container for the non-control components created in InitializeComponent; Dispose releases
    /// it.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button btnShowHiddenShortcuts;
    private System.Windows.Forms.LinkLabel linkLabelRecentlyUsedShortcut;
    private System.Windows.Forms.Button btnEditFavorites;
    private System.Windows.Forms.Button btnCancelEditing;
    private System.Windows.Forms.ContextMenuStrip contextMenuFavorites;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemRestoreDefaultShortcuts;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemClearShortcuts;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemRestoreLastRemovedShortcut;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemShowShortcutText;
    private System.Windows.Forms.ImageList imageList1;
    private System.Windows.Forms.ContextMenuStrip contextMenuHiddenShortcuts;
    private System.Windows.Forms.ContextMenuStrip contextMenuRecentlyUsedShortcuts;
    private System.Windows.Forms.Button btnSaveEditing;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemClearRecentlyUsedShortcuts;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemImageOnlyForAll;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemImageWithTextForAll;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemLargeIcons;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemOneColumnMode;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemExecuteShortcut;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemRemoveShortcut;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemScrollbarInUsageMode;
    private System.Windows.Forms.Button addButton;
    private System.Windows.Forms.Button helpButton;
  }
}

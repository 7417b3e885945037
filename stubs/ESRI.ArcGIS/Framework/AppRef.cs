// Stand-in for the host GIS application's API (Framework): the running application, in memory. The host creates
// one (new AppRef()); it holds the document (an ArcMapUI.MxDocument with one map), the command bars, the loaded
// extensions and the dockable windows. The code reaches it through the IApplication it is given, and casts it to AppRef.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Framework
{
    public class AppRef : IApplication, IApplicationStatus, IApplicationStatusEvents_Event, IDockableWindowManager
    {
        private readonly List<IExtension> m_extensions = new List<IExtension>();
        private readonly List<DockableWindow> m_dockableWindows = new List<DockableWindow>();
        private readonly List<string> m_templates = new List<string>();
        private bool m_initialized;

        public AppRef()
        {
            Name = "ArcMap";
            Caption = "Untitled - Host";
            Visible = true;
            CommandBars bars = new CommandBars(this);
            CommandBars = bars;
            // the application's own menus that extensions put their items into
            bars.AddBar("esriArcMapUI.MxWindowMenu", "Windows", esriCmdBarType.esriCmdBarTypeMenu);
            bars.AddBar("esriArcMapUI.FeatureLayerContextMenu", "Feature Layer", esriCmdBarType.esriCmdBarTypeShortcutMenu);
            bars.AddBar("esriArcMapUI.FeatureFindContextMenu", "Find Results", esriCmdBarType.esriCmdBarTypeShortcutMenu);
            bars.AddBar("{BD43551C-5313-11D2-87B8-0000F8751720}", "Graphic Element", esriCmdBarType.esriCmdBarTypeShortcutMenu);
            // the editor: always loaded, with its toolbar holding Start Editing
            AddExtension(new ESRI.ArcGIS.Editor.EditorClass());
            bars.Register(typeof(ESRI.ArcGIS.Editor.StartEditingCommand));
            UID startEditing = new UIDClass();
            startEditing.Value = "esriEditor.StartEditingCommand";
            object last = null;
            bars.AddBar("esriEditor.EditingToolbarNew", "Editor", esriCmdBarType.esriCmdBarTypeToolbar).Add(startEditing, ref last);
            // the list of address locators offered for finding places
            AddExtension(new ESRI.ArcGIS.LocationUI.LocatorExtension());
            // the application's Copy (the map's picture to the clipboard)
            bars.Register(typeof(ESRI.ArcGIS.Controls.ControlsCopyCommand));
            Document = new ESRI.ArcGIS.ArcMapUI.MxDocument(this);
            Running = this;
            s_applications.Add(this);
        }

        private static readonly List<AppRef> s_applications = new List<AppRef>();

        /// <summary>The application made last (the one the host runs).</summary>
        public static AppRef Running { get; private set; }

        /// <summary>Every application made in this process (what the running object table lists).</summary>
        public static IList<AppRef> Applications
        {
            get { return s_applications.AsReadOnly(); }
        }

        public string Name { get; private set; }
        public string Caption { get; set; }

        /// <summary>The main window's handle; the host sets it once its window exists.</summary>
        public int hWnd { get; set; }

        public bool Visible { get; set; }

        public IDocument Document { get; private set; }

        public CommandBars CommandBars { get; private set; }

        public ICommandItem CurrentTool { get; set; }

        /// <summary>The normal template first, the current document's path last.</summary>
        public ITemplates Templates
        {
            get
            {
                List<string> paths = new List<string>(m_templates);
                paths.Add(DocumentPath ?? "");
                return new TemplateList(paths);
            }
        }

        /// <summary>The path the document was opened from or saved to last (null for a new document).</summary>
        public string DocumentPath { get; private set; }

        /// <summary>The host adds the normal template's path (Templates then has it before the document's).</summary>
        public void AddTemplate(string path)
        {
            m_templates.Add(path);
        }

        #region Extensions

        /// <summary>Loads an extension (the host then calls its Startup with this application).</summary>
        public void AddExtension(IExtension extension)
        {
            m_extensions.Add(extension);
        }

        public IList<IExtension> Extensions
        {
            get { return m_extensions.AsReadOnly(); }
        }

        public IExtension FindExtensionByName(string extensionName)
        {
            foreach (IExtension e in m_extensions)
                if (string.Equals(e.Name, extensionName, StringComparison.OrdinalIgnoreCase))
                    return e;
            return null;
        }

        /// <summary>The loaded extension whose class has that GUID or ProgID (full class name or ProgId attribute); null if none.</summary>
        public IExtension FindExtensionByCLSID(UID extensionCLSID)
        {
            if (extensionCLSID == null)
                return null;
            string id = Convert.ToString(extensionCLSID.Value);
            foreach (IExtension e in m_extensions)
            {
                Type t = e.GetType();
                if (UID.Matches(t.GUID.ToString("B"), id) || UID.Matches(t.FullName, id))
                    return e;
                object[] progIds = t.GetCustomAttributes(typeof(System.Runtime.InteropServices.ProgIdAttribute), false);
                if (progIds.Length > 0 && UID.Matches(((System.Runtime.InteropServices.ProgIdAttribute)progIds[0]).Value, id))
                    return e;
            }
            return null;
        }

        #endregion

        #region Documents

        /// <summary>Opens a document: closes the current one (CloseDocument), empties the document (the maps live in memory
        /// only) and takes the path, then raises OpenDocument.</summary>
        public void OpenDocument(string path)
        {
            ESRI.ArcGIS.ArcMapUI.MxDocument doc = (ESRI.ArcGIS.ArcMapUI.MxDocument)Document;
            if (!doc.RaiseCloseDocument())
                return;
            doc.ResetContents();
            DocumentPath = path;
            Caption = System.IO.Path.GetFileName(path) + " - Host";
            doc.RaiseOpenDocument();
        }

        /// <summary>Saves the document's path (the maps live in memory only) and marks it clean.</summary>
        public void SaveDocument(string saveAsPath)
        {
            if (!string.IsNullOrEmpty(saveAsPath))
                DocumentPath = saveAsPath;
            IDocumentDirty2 dirty = Document as IDocumentDirty2;
            if (dirty != null)
                dirty.SetClean();
        }

        /// <summary>Prints the page layout on the default printer (raises Printing for the host).</summary>
        public void PrintDocument()
        {
            if (Printing != null)
                Printing(this, EventArgs.Empty);
        }

        public event EventHandler Printing;

        #endregion

        #region Status

        public bool Initialized
        {
            get { return m_initialized; }
        }

        private IApplicationStatusEvents_InitializedEventHandler m_initializedHandlers;

        event IApplicationStatusEvents_InitializedEventHandler IApplicationStatusEvents_Event.Initialized
        {
            add { m_initializedHandlers += value; }
            remove { m_initializedHandlers -= value; }
        }

        /// <summary>The host calls this once its window is up and the extensions are started.</summary>
        public void SetInitialized()
        {
            m_initialized = true;
            if (m_initializedHandlers != null)
                m_initializedHandlers();
        }

        #endregion

        #region Dockable windows

        /// <summary>Registers an extension's dockable window (the host does it for each IDockableWindowDef it loads):
        /// the definition gets OnCreate(application).</summary>
        public DockableWindow RegisterDockableWindow(IDockableWindowDef definition, string id)
        {
            UID uid = new UIDClass();
            uid.Value = id;
            DockableWindow window = new DockableWindow(uid, definition);
            m_dockableWindows.Add(window);
            definition.OnCreate(this);
            return window;
        }

        public IList<DockableWindow> DockableWindows
        {
            get { return m_dockableWindows.AsReadOnly(); }
        }

        public IDockableWindow GetDockableWindow(UID identifier)
        {
            string id = Convert.ToString(identifier.Value);
            foreach (DockableWindow w in m_dockableWindows)
                if (UID.Matches(Convert.ToString(w.ID.Value), id) || UID.Matches(w.Definition.GetType().FullName, id))
                    return w;
            return null;
        }

        #endregion

        private class TemplateList : ITemplates
        {
            private readonly List<string> m_paths;

            public TemplateList(List<string> paths)
            {
                m_paths = paths;
            }

            public int Count
            {
                get { return m_paths.Count; }
            }

            public string this[int index]
            {
                get { return m_paths[index]; }
            }
        }
    }
}

// Stand-in for the host GIS application's API (Editor): the application's editor, an extension that is always
// loaded, with its Start Editing command and its Editor toolbar. Starting an edit session on a workspace raises
// OnStartEditing; stopping it raises OnStopEditing.
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.Editor
{
    [ProgId("esriEditor.Editor")]
    public class EditorClass : IExtension, IEditEvents_Event
    {
        public string Name
        {
            get { return "Object Editor"; }
        }

        /// <summary>The workspace being edited, null when no edit session is open.</summary>
        public IWorkspace EditWorkspace { get; private set; }

        public event IEditEvents_OnStartEditingEventHandler OnStartEditing;
        public event IEditEvents_OnStopEditingEventHandler OnStopEditing;

        public void Startup(ref object initializationData)
        {
        }

        public void Shutdown()
        {
            if (EditWorkspace != null)
                StopEditing(false);
        }

        public void StartEditing(IWorkspace workspace)
        {
            if (EditWorkspace != null || workspace == null)
                return;
            EditWorkspace = workspace;
            if (OnStartEditing != null)
                OnStartEditing();
        }

        /// <summary>
        /// saveChanges only reaches the OnStopEditing handlers. Nothing is saved or discarded here,
        /// where the library's editor writes or drops the session's edits.
        /// </summary>
        public void StopEditing(bool saveChanges)
        {
            if (EditWorkspace == null)
                return;
            EditWorkspace = null;
            if (OnStopEditing != null)
                OnStopEditing(saveChanges);
        }
    }

    /// <summary>Starts an edit session on the workspace of the focus map's first feature layer.</summary>
    [ProgId("esriEditor.StartEditingCommand")]
    public class StartEditingCommand : ICommand
    {
        private IApplication m_application;

        public int Bitmap
        {
            get { return 0; }
        }

        public string Caption
        {
            get { return "Start Editing"; }
        }

        public string Category
        {
            get { return "Editor"; }
        }

        public bool Checked
        {
            get { return false; }
        }

        public bool Enabled
        {
            get
            {
                EditorClass editor = FindEditor();
                return editor != null && editor.EditWorkspace == null && FindWorkspace() != null;
            }
        }

        public int HelpContextID
        {
            get { return 0; }
        }

        public string HelpFile
        {
            get { return null; }
        }

        public string Message
        {
            get { return "Starts an edit session."; }
        }

        public string Name
        {
            get { return "Editor_StartEditing"; }
        }

        public string Tooltip
        {
            get { return Caption; }
        }

        public void OnCreate(object hook)
        {
            m_application = hook as IApplication;
        }

        /// <summary>
        /// This stub starts editing on the first workspace found in layer order, going into group
        /// layers, and does so without asking. The library's command asks which workspace to edit
        /// when the map holds more than one.
        /// </summary>
        public void OnClick()
        {
            EditorClass editor = FindEditor();
            IWorkspace workspace = FindWorkspace();
            if (editor != null && workspace != null)
                editor.StartEditing(workspace);
        }

        private EditorClass FindEditor()
        {
            if (m_application == null)
                return null;
            UID uid = new UIDClass();
            uid.Value = "esriEditor.Editor";
            return m_application.FindExtensionByCLSID(uid) as EditorClass;
        }

        private IWorkspace FindWorkspace()
        {
            IMxDocument document = m_application == null ? null : m_application.Document as IMxDocument;
            IMap map = document == null ? null : document.FocusMap;
            if (map == null)
                return null;
            for (int i = 0; i < map.LayerCount; i++)
            {
                IWorkspace workspace = FindWorkspace(map.get_Layer(i));
                if (workspace != null)
                    return workspace;
            }
            return null;
        }

        private static IWorkspace FindWorkspace(ILayer layer)
        {
            IFeatureLayer featureLayer = layer as IFeatureLayer;
            IDataset dataset = featureLayer == null ? null : featureLayer.FeatureClass as IDataset;
            if (dataset != null && dataset.Workspace != null)
                return dataset.Workspace;
            ICompositeLayer composite = layer as ICompositeLayer;
            if (composite != null)
                for (int i = 0; i < composite.Count; i++)
                {
                    IWorkspace workspace = FindWorkspace(composite.get_Layer(i));
                    if (workspace != null)
                        return workspace;
                }
            return null;
        }
    }
}

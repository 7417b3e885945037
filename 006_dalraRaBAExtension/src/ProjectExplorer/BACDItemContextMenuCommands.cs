/*
 * Provides the right-click commands for custom data items in the project explorer: copy, move,
 * zoom to and delete. The host reads GetCount, then calls SetSubType on the instance before it
 * reads Caption or calls OnClick, so one class can serve four menu entries. OnClick stores the
 * current selection, the project name and the project's custom data folder in inherited fields,
 * then passes each selected path to the matching base-class helper.
 */
using System;
using System.Runtime.InteropServices;
using dalraRa.BAExtension;
using dalraRa.Common;
using dalraRa.Common.DataAccess;
using dalraRa.Repository;


namespace dalraRa.BAExtension.ProjectExplorer
{
    [Guid("766E9BED-F25B-4730-8040-F470C0786171")]
    [ProgId("dalraRa.BAExtension.BACDItemContextMenuCommands")]
    [ComVisible(true)]
    public class BACDItemContextMenuCommands : SimpleFolderItemCommand, ESRI.ArcGIS.SystemUI.ICommandSubType
    {
        #region Enums

        /// <summary>
        /// The numeric values 0 to 3 index m_captions and are the subtype numbers the host passes
        /// to SetSubType, so reordering the members changes which caption and which action each
        /// menu entry gets.
        /// </summary>
        private enum CDIActions { riCopyTo, riMoveTo, riZoomTo, riDelete };

        #endregion

        #region Members

        /// <summary>
        /// Must equal the number of CDIActions members, because it sizes m_captions and is the
        /// count GetCount reports to the host.
        /// </summary>
        private const int c_numOfSubtypes = 4;
        /// <summary>
        /// Stays at riCopyTo (0) until SetSubType is called.
        /// </summary>
        private CDIActions m_subType;
        private readonly string[] m_captions;

        #endregion

        #region Construction

        public BACDItemContextMenuCommands()
        {
            m_captions = new string[c_numOfSubtypes];
            m_captions[(int)CDIActions.riCopyTo] = RMW.GetStr("IDS_CUSTOM_DATA_ITEM_CONTEXT_MENU_COPY", typeof(BACDItemContextMenuCommands));
            m_captions[(int)CDIActions.riMoveTo] = RMW.GetStr("IDS_CUSTOM_DATA_ITEM_CONTEXT_MENU_MOVE", typeof(BACDItemContextMenuCommands));
            m_captions[(int)CDIActions.riZoomTo] = RMW.GetStr("IDS_CUSTOM_DATA_ITEM_CONTEXT_MENU_ZOOM", typeof(BACDItemContextMenuCommands));
            m_captions[(int)CDIActions.riDelete] = RMW.GetStr("IDS_CUSTOM_DATA_ITEM_CONTEXT_MENU_DELETE", typeof(BACDItemContextMenuCommands));
        }

        #endregion

        #region SimpleFolderItemCommand implementation

        protected override BAInterfaces.IBA9Component MainComponent
        {
            get { return null; }
        }

        public override string Name
        {
            get { return "BACDICONTEXTMENUCOMMANDS"; }
        }

        public override string Caption
        {
            // Indexes the caption table directly, so the subtype must lie between 0 and 3.
            get { return m_captions[(int)m_subType]; }
        }

        public override void OnCreate(object hook)
        {
            base.OnCreate(hook);
        }

        #endregion

        public override void OnClick()
        {
            // If the project explorer is missing or is not a ProjectExplorerPage, the click does
            // nothing.
            ProjectExplorerPage pp = UtilitiesDesktop.ProjectExplorer as ProjectExplorerPage;
            if (pp == null)
            {
                return;
            }

            // The selection, project name and folder are read again on every click, so the action
            // always works on the explorer's state at that moment.
            m_selectedItems = pp.GetSelectesItemsPaths();
            m_curProjectName = pp.GetCurProjectName();
            BAInterfaces.IBARepository repository = BARepository.Default;
            m_curProjectDataFolder = repository.GetProject(m_curProjectName).CustomDataFolder.Path;

            // Zoom acts on the whole selection in a single call. The loop below still runs for it,
            // but riZoomTo reaches the default case and does nothing.
            if (m_subType == CDIActions.riZoomTo)
            {
                ZoomToItems(m_selectedItems);
            }

            // Delete, copy and move act on each selected path in turn, one call per path.
            foreach (string itemPath in m_selectedItems)
            {
                switch (m_subType)
                {
                    case CDIActions.riDelete:
                        DeleteItem(pp, itemPath, true);
                        break;

                    case CDIActions.riCopyTo:
                        CopyItemTo(pp, itemPath);
                        break;

                    case CDIActions.riMoveTo:
                        MoveItemTo(pp, itemPath);
                        break;

                    default:
                        break;
                }
            }
        }

        #region Abstract member implementation

        /// <summary>
        /// Resolves the same custom data folder that OnClick stores in m_curProjectDataFolder, but
        /// for the project name it is given.
        /// </summary>
        protected override string GetFolderPath(string projectName)
        {
            return BARepository.Default.GetProject(projectName).CustomDataFolder.Path;
        }

        #endregion

        #region ICommandSubType implementation

        /// <summary>
        /// The integer is cast without a range check, so valid values are 0 through GetCount() - 1.
        /// </summary>
        public void SetSubType(int SubType)
        {
            m_subType = (CDIActions)SubType;
        }

        public int GetCount()
        {
            return c_numOfSubtypes;
        }

        #endregion

        #region COM Registration Function(s)

        /// <summary>
        /// Both registration hooks are empty, so registering this class writes no component
        /// category keys.
        /// </summary>
        [ComRegisterFunction()]
        [ComVisible(false)]
        public static void RegisterFunction(Type t)
        {
        }

        [ComUnregisterFunction()]
        [ComVisible(false)]
        public static void UnregisterFunction(Type t)
        {
        }

        #endregion
    }
}

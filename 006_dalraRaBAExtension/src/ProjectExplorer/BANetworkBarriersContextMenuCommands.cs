/*
 * Implements the five network barrier menu commands: add a new barrier from a feature class or
 * layer, copy, move, zoom to and delete. The host sets the subtype with SetSubType, and the
 * Caption, Bitmap and Enabled properties then answer for that subtype. OnClick stores the project
 * name, the project's barriers workspace path and the current selection in inherited fields. It
 * then zooms once, adds a barrier once, or runs the per-item helper for each selected path. AddNew
 * shows a feature class or layer browser, creates the barrier while a progressor is displayed, and
 * refreshes the BA window if it is visible.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.esriSystem;
using dalraRa.BAExtension;
using dalraRa.Common;
using dalraRa.Common.DataAccess;
using dalraRa.Management;
using dalraRa.Repository;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Catalog;

namespace dalraRa.BAExtension.ProjectExplorer
{

    [Guid("7BBB86D8-BC43-421a-90C5-7DEF457BDBF4")]
    [ProgId("dalraRa.BAExtension.BANetworkBarriersContextMenuCommands")]
    [ComVisible(true)]
    public class BANetworkBarriersContextMenuCommands : SimpleFolderItemCommand, ESRI.ArcGIS.SystemUI.ICommandSubType
    {
        #region Enums

        /// <summary>
        /// The numeric values 0 to 4 must match the positions in BANetworkBarriersContextMenu and
        /// the indexes of m_captions.
        /// </summary>
        private enum NBIActions { riAddNew, riCopyTo, riMoveTo, riZoomTo, riDelete };

        #endregion

        #region Members

        /// <summary>
        /// Sizes the caption table and is the count GetCount reports, so it must equal the number
        /// of NBIActions members.
        /// </summary>
        private const int c_numOfSubtypes = 5;
        private readonly string[] m_captions;
        /// <summary>
        /// Kept as a plain int, so it is compared with cast enum values and used directly as the
        /// caption index.
        /// </summary>
        private int m_subType;

        #endregion

        #region Construction

        public BANetworkBarriersContextMenuCommands()
        {
            // captions
            m_captions = new string[c_numOfSubtypes];
            m_captions[(int)NBIActions.riAddNew] = RMW.GetStr("IDS_NETWORK_BARRIERS_CONTEXT_MENU_ADDNEW", typeof(BANetworkBarriersContextMenuCommands));
            m_captions[(int)NBIActions.riCopyTo] = RMW.GetStr("IDS_NETWORK_BARRIERS_CONTEXT_MENU_COPYTO", typeof(BANetworkBarriersContextMenuCommands));
            m_captions[(int)NBIActions.riMoveTo] = RMW.GetStr("IDS_NETWORK_BARRIERS_CONTEXT_MENU_MOVETO", typeof(BANetworkBarriersContextMenuCommands));
            m_captions[(int)NBIActions.riZoomTo] = RMW.GetStr("IDS_NETWORK_BARRIERS_CONTEXT_MENU_ZOOMTO", typeof(BANetworkBarriersContextMenuCommands));
            m_captions[(int)NBIActions.riDelete] = RMW.GetStr("IDS_NETWORK_BARRIERS_CONTEXT_MENU_DELETE", typeof(BANetworkBarriersContextMenuCommands));

            // Loads the Add New icon from an embedded resource. GetHbitmap creates a GDI bitmap
            // handle, which is kept in the inherited m_bitmap field.
            Bitmap bitmap = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.AddBarrierLayer.bmp"));
            m_bitmap = bitmap.GetHbitmap();
        }

        #endregion

        #region SimpleFolderItemCommand

        protected override BAInterfaces.IBA9Component MainComponent
        {
            get { return null; }
        }

        public override string Name
        {
            get { return "BANBTEXTMENUCOMMANDS"; }
        }

        public override string Caption
        {
            get { return m_captions[m_subType]; }
        }

        public override void OnCreate(object hook)
        {
            base.OnCreate(hook);
        }

        /// <summary>
        /// Returns 0 for every subtype except Add New, so only that menu entry shows an icon.
        /// </summary>
        public override int Bitmap
        {
            get
            {
                // only for add new need bitmap.
                return (m_subType == (int)NBIActions.riAddNew) ? base.Bitmap : 0;
            }
        }

        public override void OnClick()
        {
            // Nothing happens unless the current project explorer is a ProjectExplorerPage.
            if (ProjectExplorerPage == null)
            {
                return;
            }

            ProjectExplorerPage projExplorer = ProjectExplorerPage;
            m_curProjectName = projExplorer.GetCurProjectName();
            BAInterfaces.IBARepository repository = BARepository.Default;
            // For barriers, the working folder is the path of the barriers workspace, reached
            // through IBAProject2 rather than through a plain folder path.
            m_curProjectDataFolder = (repository.GetProject(m_curProjectName) as BAInterfaces.IBAProject2).BarriersFolder.BarriersWorkspace.PathName;
            m_selectedItems = projExplorer.GetSelectesItemsPaths();

            // Zoom and Add New each run once for the whole click. Only copy, move and delete run
            // per selected path.
            if (m_subType == (int)NBIActions.riZoomTo)
            {
                ZoomToItems(m_selectedItems);
            }
            else if (m_subType == (int)NBIActions.riAddNew)
            {
                AddNew(projExplorer);
            }
            else
            {
                foreach (string itemPath in m_selectedItems)
                {
                    switch ((NBIActions)m_subType)
                    {
                        // riAddNew never reaches this switch, because it is handled in the branch
                        // above.
                        case NBIActions.riAddNew: // to make Resharper happy
                            break;

                        case NBIActions.riDelete:
                            DeleteItem(projExplorer, itemPath, true);
                            break;

                        case NBIActions.riCopyTo:
                            CopyItemTo(projExplorer, itemPath);
                            break;

                        case NBIActions.riMoveTo:
                            MoveItemTo(projExplorer, itemPath);
                            break;

                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Add New uses the base rule only. Every other subtype also needs at least one selected
        /// item, and a null or empty selection disables it.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // menu item for add new must be always enabled.
                if (m_subType == (int)NBIActions.riAddNew)
                {
                    return base.Enabled;
                }

                // others are enabled only when there are selections.
                string[] items = ProjectExplorerPage.GetSelectesItemsPaths();
                return (items != null && items.Length > 0);
            }
        }

        #endregion

        #region Abstract member implementation

        /// <summary>
        /// Returns the same barriers workspace path that OnClick stores, but for the project name
        /// it is given.
        /// </summary>
        protected override string GetFolderPath(string projectName)
        {
            BAInterfaces.IBAProject2 proj = BARepository.Default.GetProject(projectName) as BAInterfaces.IBAProject2;
            return proj.BarriersFolder.BarriersWorkspace.PathName;
        }

        #endregion

        #region ICommandSubType implementation

        public int GetCount()
        {
            return c_numOfSubtypes;
        }

        public void SetSubType(int SubType)
        {
            // Stored without a range check. Caption indexes m_captions with it, so the value must
            // be 0 to 4.
            m_subType = SubType;
        }

        #endregion

        #region Private methods

        private void AddNew(ProjectExplorerPage pe)
        {
        	// AddNew is only called for the Add New subtype, so this check always passes in the
        	// current call path.
        	if (m_subType == (int)NBIActions.riAddNew)
        	{
        		IGxDialog browseDlg = new GxDialogClass
        		                      	{
        		                      		AllowMultiSelect = false,
        		                      		Title = RMW.GetStr("IDS_NETWORK_BARRIERS_BROWS_DLG_TITLE", this)
        		                      	};
        		// The dialog also serves as its own filter collection. The feature class filter is
        		// added first, and the layer filter is added with true so it becomes the default
        		// filter.
        		var filter = (IGxObjectFilterCollection)browseDlg;
        		filter.AddFilter(new GxFilterFeatureClassesClass(), false);
        		filter.AddFilter(new GxFilterLayersClass(), true);
        		IEnumGxObject objs;
        		// Cancelling the dialog or getting no objects back leaves the project unchanged.
        		if (browseDlg.DoModalOpen(m_App.hWnd, out objs) && (null != objs))
        		{
        			IDataset selectedDataset = null;
        			// Multi-select is off, so only the first object is read.
        			IGxObject selectedObj = objs.Next();
        			if (selectedObj is IGxDataset)
        			{
        				IGxDataset gxObj = selectedObj as IGxDataset;
        				selectedDataset = gxObj.Dataset;
        			}
        			else if (selectedObj is IGxLayer)
        			{
        				IGxLayer gxObj = selectedObj as IGxLayer;
        				// A layer that is not a feature layer leaves selectedDataset null, and
        				// then no barrier is created.
        				var fLayer = gxObj.Layer as IFeatureLayer;
        				if (fLayer != null)
        				{
        					selectedDataset = fLayer.FeatureClass as IDataset;
        				}
        			}

        			if (selectedDataset != null)
        			{
        				// The step progressor spans 0 to 1, so the whole creation counts as a
        				// single step.
        				ITrackCancel trackCancel = ProgressorUtilitiesDesktop.CreateStepProgressor( m_App,
        					RMW.GetStr("IDS_CREATING_BARRIER", this), 0, 1);
        				ProgressorUtilities.ShowProgressor(trackCancel);
        				try
        				{
        					try
        					{
        						IFeatureClass sourceFeatureClass = null;
        						// The default barrier name is the dataset's browse name. It is
        						// replaced by the layer name only when the dataset is a feature
        						// layer.
        						string name = selectedDataset.BrowseName;
        						if (selectedDataset is IFeatureClass)
        						{
        							sourceFeatureClass = selectedDataset as IFeatureClass;
        						}
        						else if (selectedDataset is IFeatureLayer)
        						{
        							var fl = selectedDataset as IFeatureLayer;
        							sourceFeatureClass = fl.FeatureClass;
        							name = fl.Name;
        						}

								// The trackCancel handle lets the writer report progress and stop
								// when the user cancels.
								BABarrierWriter.CreateBarrierFromFeatureClass(sourceFeatureClass, name, trackCancel);

        						// if BA window is open, update it.
        						IDockableWindow bawin = UtilitiesDesktop.DockableBAWindow;
        						// The BA window is refreshed only if it exists and is visible, so
        						// a hidden window shows the new barrier only after it refreshes
        						// itself.
        						if (bawin != null && bawin.IsVisible())
        						{
        							BAInterfaces.IBAWindow baWindow = bawin.UserData as BAInterfaces.IBAWindow;
        							if (baWindow != null)
        							{
        								baWindow.UpdateProjectExplorerPage();
        							}
        						}
        					}
        					catch (CancelException)
        					{
        						throw;
        					}
        					catch (OperationCanceledException)
        					{
        						throw new CancelException();
        					}
        					catch (BAException)
        					{
        						throw;
        					}
        					catch (Exception exc)
        					{
        						throw new BAException(string.Format(RMW.GetStr("IDS_FAILEDTOEXECUTE", this), Name), exc);
        					}
        				}
        				finally
        				{
        					// Runs on success, on cancel and on error, so the progressor is always
        					// removed.
        					ProgressorUtilities.HideProgressor(trackCancel);
        				}
        			}
        		}
        	}
        }

        #endregion

        #region Properties

        ProjectExplorerPage ProjectExplorerPage
        {
            // Resolved on every access. It is null whenever the explorer is absent or of another
            // type.
            get { return UtilitiesDesktop.ProjectExplorer as ProjectExplorerPage; }
        }

        #endregion
    }
}

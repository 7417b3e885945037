/*
 * Base for project explorer commands that act on items in a project's data folder: shapefiles,
 * standalone .dbf tables, layer files, and feature classes inside file or personal geodatabases.
 * Subclasses supply GetFolderPath, which maps a project name to its folder. Every operation
 * branches on the item's extension. Zooming unions the dataset extents. Copying lets the user pick
 * a destination project through a dialog whose validator reads the shared fields. Moving is a copy
 * followed by a delete without a prompt. Deleting removes the map layer, the data and any emptied
 * container, then reloads the tree.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using dalraRa.Common;
using dalraRa.Repository;
using BAInterfaces;
using System.Runtime.InteropServices;

namespace dalraRa.BAExtension.ProjectExplorer
{
    [ComVisible(false)]
    public abstract class SimpleFolderItemCommand : BaseCommand
    {
        /// <summary>
        /// Name of the source project. CopyItemTo sets it before the dialog opens, because
        /// ValidateProject compares each candidate project against it.
        /// </summary>
        protected string m_curProjectName;
        /// <summary>
        /// Folder prefix that ValidateProject replaces in each selected path to build the matching
        /// path in a candidate project.
        /// </summary>
        protected string m_curProjectDataFolder;
        /// <summary>
        /// Paths that ValidateProject checks for name clashes. Nothing here assigns it, so it must
        /// hold the selection before a copy's dialog validates a project.
        /// </summary>
        protected string[] m_selectedItems;
        protected abstract string GetFolderPath(string projectName);

        /// <summary>
        /// Zooms to the union of all item extents that can be found. Items with no extent are
        /// skipped; if none has one, the view is only refreshed. Union grows the first non-null
        /// envelope in place.
        /// </summary>
        protected void ZoomToItems(string[] itemPaths)
        {
            IMxDocument mxd = UtilitiesDesktop.GetApplication().Document as IMxDocument;
            if (mxd == null)
                return;

            IActiveView activeView = mxd.ActiveView;
            IEnvelope zoomExtent = null;

            foreach (string itemPath in itemPaths)
            {
                IEnvelope itemExtent = DatasetExtent(itemPath);
                if (itemExtent == null)
                    continue;

                if (zoomExtent == null)
                    zoomExtent = itemExtent;
                else
                    zoomExtent.Union(itemExtent);
            }

            if (zoomExtent != null)
                UtilitiesDesktop.ZoomToExtent(activeView, zoomExtent);

            activeView.Refresh();
        }

        /// <summary>
        /// Chooses how to open the item from its extension. A .shp opens from its folder as a
        /// shapefile. A .lyr opens through its layer; a non-feature layer gives null. Anything else
        /// is treated as a feature class inside the geodatabase named by its parent path. A .dbf
        /// returns null.
        /// </summary>
        private IEnvelope DatasetExtent(string itemPath)
        {
            IGeoDataset itemDs = null;

            // The extension is lowercased, so ".SHP" takes the same branch as ".shp".
            var ext = Path.GetExtension(itemPath).ToLower();
            if (ext == ".dbf")
                return null;

            else if (ext == ".shp")
            {
                string itemName = Path.GetFileNameWithoutExtension(itemPath);
                string folderPath = Path.GetDirectoryName(itemPath);
                IFeatureWorkspace itemWs = DBUtilities.OpenWorkspace(folderPath, DBUtilities.WorkspaceType.Shape) as IFeatureWorkspace;
                itemDs = itemWs.OpenFeatureClass(itemName) as IGeoDataset;
            }
            else if (ext == ".lyr")
            {
                ILayerFile layerFile = new LayerFileClass();
                layerFile.Open(itemPath);
                IFeatureLayer fl = layerFile.Layer as IFeatureLayer;
                if (fl != null)
                    itemDs = fl.FeatureClass as IGeoDataset;
                layerFile.Close();
            }
            else
            {
                // For example, "...\data.gdb\roads" gives folder "...\data.gdb" and name "roads".
                // A directory at that folder means a file geodatabase, an existing file means a
                // personal geodatabase, and anything else keeps the personal default.
                string itemName = Path.GetFileNameWithoutExtension(itemPath);
                string folderPath = Path.GetDirectoryName(itemPath);
                DBUtilities.WorkspaceType wsType = DBUtilities.WorkspaceType.PersonalGdb;

                if (Directory.Exists(folderPath))
                    wsType = DBUtilities.WorkspaceType.FileGdb;
                else if (File.Exists(folderPath))
                    wsType = DBUtilities.WorkspaceType.PersonalGdb;

                IFeatureWorkspace itemWs = DBUtilities.OpenWorkspace(folderPath, wsType) as IFeatureWorkspace;
                itemDs = itemWs.OpenFeatureClass(itemName) as IGeoDataset;
            }

            IEnvelope itemExtent = null;
            // The extent is read before the dataset's COM reference is released. A null dataset
            // gives a null extent, which ZoomToItems skips.
            if (itemDs != null)
            {
                itemExtent = itemDs.Extent;
                Marshal.ReleaseComObject(itemDs);
                itemDs = null;
            }

            return itemExtent;
        }

        /// <summary>
        /// The source is deleted, without a prompt, only when the user confirmed a destination with
        /// OK. If the copy throws, the source is kept.
        /// </summary>
        protected void MoveItemTo(ProjectExplorerPage pe, string itemPath)
        {
            if (this.CopyItemTo(pe, itemPath) == DialogResult.OK)
            {
                this.DeleteItem(pe, itemPath, false);
            }
        }

        protected DialogResult CopyItemTo(ProjectExplorerPage pe, string itemPath)
        {
            m_curProjectName = pe.GetCurProjectName();

            DestinationProjectForm projListForm = new DestinationProjectForm();
            var windowTitle = RMW.GetStr("IDS_CHOOSE_PROJECT_TO_MOVE_ITEMS", projListForm);

            IBARepository rep = BARepository.Default;
            projListForm.BARepository = rep;
            // The dialog calls ValidateProject for each chosen project. It rejects the current
            // project and asks before accepting a project that already holds a same-named item.
            projListForm.ProjectValidator = ValidateProject;

            DialogResult result = projListForm.ShowDialog(new WindowObject(m_App.hWnd));
            if (result == DialogResult.OK)
            {
                string itemName = Path.GetFileNameWithoutExtension(itemPath);
                // Source and destination folders both come from GetFolderPath, so shapefile copies
                // run between project data folders rather than the item's own directory.
                string srcFolderPath = GetFolderPath(m_curProjectName);
                string dstFolderPath = GetFolderPath(projListForm.SelectedProjectName);

                string ext = System.IO.Path.GetExtension(itemPath).ToLower();
                if (ext == ".shp")
                {
                    this.CopyShape(itemName, srcFolderPath, dstFolderPath, false);
                }
                else if (ext == ".dbf")
                {
                    string itemFile = Path.GetFileName(itemPath);
                    string srcfolder = Path.GetDirectoryName(itemPath);
                    // A .dbf with a matching .shp belongs to a shapefile, so the whole shapefile
                    // is copied. A standalone table is copied as one file, over the one there
                    // that the user agreed to overwrite.
                    string[] shpFiles = Directory.GetFiles(srcfolder, itemName + ".shp");
                    if (shpFiles.Length == 0)
                        File.Copy(itemPath, Path.Combine(dstFolderPath, itemFile), true);
                    else
                        this.CopyShape(itemName, srcFolderPath, dstFolderPath, false);
                }
                else if (ext == ".lyr")
                {
                    // A layer file is copied together with its data. The feature class is copied
                    // according to its workspace kind, the layer is pointed at the copy, and the
                    // .lyr is saved into the destination under its own name. Data in any other
                    // workspace kind is not copied, and the saved layer keeps its original source.
                    // A non-feature layer saves nothing.
                    ILayerFile layerFile = new LayerFileClass();
                    layerFile.Open(itemPath);
                    IFeatureLayer fl = layerFile.Layer as IFeatureLayer;
                    try
                    {
                        if (fl != null)
                        {
                            IDataset ds = fl.FeatureClass as IDataset;
                            if (ds.Workspace.Type == esriWorkspaceType.esriFileSystemWorkspace)
                                fl.FeatureClass = this.CopyShape(ds.Name, ds.Workspace.PathName, dstFolderPath, false);
                            else if (ds.Workspace.Type == esriWorkspaceType.esriLocalDatabaseWorkspace)
                                fl.FeatureClass = this.CopyMoveLocalWorkspaceDatasetAndOpenDest(ds, dstFolderPath, false);

                            layerFile.SaveAs(Path.Combine(dstFolderPath, Path.GetFileName(itemPath)));
                        }
                    }
                    finally
                    {
                        // Runs even when copying fails, so the layer file is always closed and its
                        // COM reference released.
                        layerFile.Close();
                        Marshal.ReleaseComObject(layerFile);
                        layerFile = null;
                    }
                }
                else
                {
                    // Any other extension is a feature class inside a geodatabase whose path is
                    // the item's parent. The whole geodatabase is copied, not only that class; for
                    // example, "...\data.gdb\roads" copies data.gdb into the destination folder.
                    string odName = Path.GetDirectoryName(itemPath);
                    CopyLocalWorkspaceDataset(odName, itemName, dstFolderPath, false);
                }
            }

            return result;
        }

        /// <summary>
        /// With askForDelete the user confirms through a dialog without Yes to All; otherwise Yes
        /// is assumed. Any failure is logged and rethrown as BAUserInfoException with the item path
        /// in its message, so callers see one exception type.
        /// </summary>
        protected void DeleteItem(ProjectExplorerPage pe, string itemPath, bool askForDelete)
        {
            try
            {
                string itemName = Path.GetFileNameWithoutExtension(itemPath);
                DialogResult result = DialogResult.Yes;

                if (askForDelete == true)
                {
                    DeleteConfirmationDialog dlg = new DeleteConfirmationDialog();
                    var fmt = RMW.GetStr("IDS_DELETE_CONFIRM", dlg);
                    string deleteConfirmMsg = string.Format(fmt, itemName);
                    dlg.Prompt = deleteConfirmMsg;
                    dlg.DisplayYesToAll = false;

                    result = dlg.ShowDialog();
                }

                if (result == DialogResult.Yes)
                {
                    // removeTheLayer first (if the layer is used).
                    pe.RemoveLayerFromMapByDataSourcePath(itemPath);

                    string folderPath = Path.GetDirectoryName(itemPath);
                    var ext = Path.GetExtension(itemPath).ToLower();
                    if (ext == ".shp" || ext == ".dbf")
                    {
                        // A .dbf with a matching .shp belongs to a shapefile and is left in place.
                        // Only a standalone table is deleted as a file.
                        if (ext == ".dbf")
                        {
                            string[] shpFile = Directory.GetFiles(folderPath, itemName + ".shp");
                            if (shpFile.Length == 0)
                                File.Delete(itemPath);
                        }
                        else
                        {
                            IFeatureWorkspace itemWs = DBUtilities.OpenWorkspace(folderPath, DBUtilities.WorkspaceType.Shape) as IFeatureWorkspace;
                            var dataset = itemWs.OpenFeatureClass(itemName) as IDataset;
                            dataset.Delete();
                            Marshal.ReleaseComObject(dataset);
                            dataset = null;
                            Marshal.ReleaseComObject(itemWs);
                            itemWs = null;
                        }
                    }
                    else if (ext == ".lyr")
                    {
                        ILayerFile layerFile = new LayerFileClass();
                        layerFile.Open(itemPath);
                        IFeatureLayer fl = layerFile.Layer as IFeatureLayer;
                        var ds = fl.FeatureClass as IDataset;
                        IWorkspace ws = ds.Workspace;
                        // The layer's data is deleted only when its workspace path starts with the
                        // item's folder, compared case-insensitively, so data kept elsewhere
                        // survives. A workspace left with no datasets is deleted as well. The .lyr
                        // file itself is always deleted.
                        if (ws.PathName.ToLower().StartsWith(folderPath.ToLower()))
                        {
                            ds.Delete();
                            if (ws.get_DatasetNames(esriDatasetType.esriDTAny).Next() == null)
                            {
                                var wsds = ws as IDataset;
                                wsds.Delete();
                            }
                            Marshal.ReleaseComObject(ds);
                            ds = null;
                            Marshal.ReleaseComObject(ws);
                            ws = null;
                        }
                        layerFile.Close();
                        Marshal.ReleaseComObject(fl);
                        fl = null;
                        File.Delete(itemPath);
                    }
                    else
                    {
                        string wsPath = Path.GetDirectoryName(itemPath);
                        // An existing file as the parent path means a personal geodatabase, and
                        // errors there are swallowed. Otherwise the parent is treated as a file
                        // geodatabase, and its errors reach the outer catch.
                        if (File.Exists(wsPath))
                        {
                            try
                            {
                                this.DeleteDataset(wsPath, itemName, DBUtilities.WorkspaceType.PersonalGdb);
                            }
                            catch (Exception e)
                            {
                                e.ToString();
                            }
                        }
                        else
                            this.DeleteDataset(wsPath, itemName, DBUtilities.WorkspaceType.FileGdb);
                    }
                    // The tree is reloaded only when the user agreed to the delete.
                    pe.ReloadTree();
                }
            }
            catch (Exception err)
            {
                Logger.Trace(err.ToString());
                string failedFmt = RMW.GetStr("IDS_FAILED_TO_DELETE", typeof(BARepositoryRoot));
                string failedMsg = string.Format(failedFmt, itemPath);
                throw new BAUserInfoException(failedMsg, err);
            }
        }

        private void CopyShapeDataset(IDataset ds, string dstFolderPath)
        {
            IWorkspace dstWs = DBUtilities.OpenWorkspace(dstFolderPath, DBUtilities.WorkspaceType.Shape);
            ds.Copy(ds.Name, dstWs);
        }

        /// <summary>
        /// Copies a shapefile between folders and returns the feature class opened at the
        /// destination. Any same-named destination shapefile is deleted first, and errors in that
        /// step are ignored, including when no such class exists. With deleteSource, the source is
        /// deleted after copying.
        /// </summary>
        private IFeatureClass CopyShape(string itemName, string srcFolderPath, string dstFolderPath, bool deleteSource)
        {
            try
            {
                IFeatureWorkspace dstwsfc = DBUtilities.OpenWorkspace(dstFolderPath, DBUtilities.WorkspaceType.Shape) as IFeatureWorkspace;
                IDataset existed = dstwsfc.OpenFeatureClass(itemName) as IDataset;
                if (existed != null)
                    existed.Delete();
            }
            catch { }

            IFeatureWorkspace wsfcSrc = DBUtilities.OpenWorkspace(srcFolderPath, DBUtilities.WorkspaceType.Shape) as IFeatureWorkspace;
            IDataset ds = wsfcSrc.OpenFeatureClass(itemName) as IDataset;
            this.CopyShapeDataset(ds, dstFolderPath);
            if (deleteSource)
                ds.Delete();
            return this.OpenShape(dstFolderPath, ds.Name);
        }

        private IFeatureClass OpenShape(string folderPath, string itemName)
        {
            IFeatureWorkspace itemWs = DBUtilities.OpenWorkspace(folderPath, DBUtilities.WorkspaceType.Shape) as IFeatureWorkspace;
            return itemWs.OpenFeatureClass(itemName);
        }

        private IFeatureClass OpenGdbOrMdb(string wsPath, string itemName, DBUtilities.WorkspaceType wsType)
        {
            IFeatureWorkspace fws = DBUtilities.OpenWorkspace(wsPath, wsType) as IFeatureWorkspace;
            return fws.OpenFeatureClass(itemName);
        }

        /// <summary>
        /// Copies recursively and overwrites files of the same name; target directories are created
        /// as needed.
        /// </summary>
        private void CopyDirectory(DirectoryInfo source, DirectoryInfo target)
        {
            if (!Directory.Exists(target.FullName))
                Directory.CreateDirectory(target.FullName);

            foreach (FileInfo fi in source.GetFiles())
            {
                fi.CopyTo(System.IO.Path.Combine(target.ToString(), fi.Name), true);
            }

            foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
            {
                DirectoryInfo nextTargetSubDir = target.CreateSubdirectory(diSourceSubDir.Name);
                this.CopyDirectory(diSourceSubDir, nextTargetSubDir);
            }
        }

        /// <summary>
        /// Copies the whole geodatabase that holds a dataset into dstFolderPath under the same name
        /// and reports its kind: a directory is a file geodatabase, a file is a personal one. If
        /// dsPath is neither, nothing is copied and PersonalGdb is returned. With deleteSource,
        /// only the named dataset is removed from the source afterwards.
        /// </summary>
        private DBUtilities.WorkspaceType CopyLocalWorkspaceDataset(string dsPath, string dsName, string dstFolderPath, bool deleteSource)
        {
            string target = System.IO.Path.Combine(dstFolderPath, Path.GetFileName(dsPath));
            DBUtilities.WorkspaceType wsType = DBUtilities.WorkspaceType.PersonalGdb;
            if (Directory.Exists(dsPath))
            {
                wsType = DBUtilities.WorkspaceType.FileGdb;
                this.CopyDirectory(new DirectoryInfo(dsPath), new DirectoryInfo(target));

                if (deleteSource)
                    this.DeleteDataset(dsPath, dsName, wsType);
            }
            else if (File.Exists(dsPath))
            {
                wsType = DBUtilities.WorkspaceType.PersonalGdb;
                File.Copy(dsPath, target, true);

                if (deleteSource)
                    this.DeleteDataset(dsPath, dsName, wsType);
            }

            return wsType;
        }

        /// <summary>
        /// Copies the dataset's workspace and reopens the same feature class from the copy; for
        /// example, "...\src\data.gdb" becomes "&lt;dst&gt;\data.gdb".
        /// </summary>
        private IFeatureClass CopyMoveLocalWorkspaceDatasetAndOpenDest(IDataset ds, string dstFolderPath, bool deleteSource)
        {
            IFeatureClass newfc = null;
            string dsPath = ds.Workspace.PathName;
            string dsName = ds.Name;
            DBUtilities.WorkspaceType wsType = this.CopyLocalWorkspaceDataset(dsPath, dsName, dstFolderPath, deleteSource);
            string wsPath = System.IO.Path.Combine(dstFolderPath, Path.GetFileName(dsPath));
            newfc = this.OpenGdbOrMdb(wsPath, ds.Name, wsType);
            return newfc;
        }

        /// <summary>
        /// Deletes one feature class. A personal geodatabase left with no datasets is deleted too.
        /// A file geodatabase left with no datasets has its folder removed with Directory.Delete.
        /// </summary>
        private void DeleteDataset(string wrkPath, string itemName, DBUtilities.WorkspaceType wsType)
        {
            var wrk = DBUtilities.OpenWorkspace(wrkPath, wsType);
            var fwrk = wrk as IFeatureWorkspace;
            var dataset = fwrk.OpenFeatureClass(itemName) as IDataset;
            dataset.Delete();
            Marshal.ReleaseComObject(dataset);
            dataset = null;

            if (wsType == DBUtilities.WorkspaceType.PersonalGdb)
            {
                var datasetsEnum = wrk.get_DatasetNames(esriDatasetType.esriDTAny);
                if (datasetsEnum.Next() == null)
                {
                    var ds = wrk as IDataset;
                    ds.Delete();
                    ds = null;
                }
                wrk = null;
                Marshal.ReleaseComObject(fwrk);
                fwrk = null;
            }
            else if (wsType == DBUtilities.WorkspaceType.FileGdb)
            {
                // Emptiness is checked while the workspace is still open, before its references
                // are dropped and the folder is removed recursively.
                bool isEmpty = wrk.get_DatasetNames(esriDatasetType.esriDTAny).Next() == null;
                wrk = null;
                Marshal.ReleaseComObject(fwrk);
                fwrk = null;
                if (isEmpty)
                    Directory.Delete(wrkPath, true);
            }
        }

        /// <summary>
        /// Rejects copying into the current project. Otherwise each selected path is mapped into
        /// the candidate's folder, for example "&lt;A folder&gt;\roads.shp" to "&lt;B
        /// folder&gt;\roads.shp". At the first clash the user is asked. Yes accepts the project at
        /// once, leaves the formatted message in errorMessage, and skips the remaining items. No
        /// rejects the project with a null message. When nothing clashes, the result is true with
        /// an empty message.
        /// </summary>
        private bool ValidateProject(IBAProject project, out string errorMessage)
        {
            if (m_curProjectName == project.ProjectName)
            {
                errorMessage = RMW.GetStr("IDS_CANNOT_COPY_ITEM_TO_ITSELF", project);
                return false;
            }
            else
            {
                foreach (string itemPath in m_selectedItems)
                {
                    string dstPath = itemPath.Replace(this.m_curProjectDataFolder, this.GetFolderPath(project.ProjectName));
                    if (Directory.Exists(dstPath) || File.Exists(dstPath))
                    {
                        errorMessage = RMW.GetStr("IDS_MULTI_ITEM_ALREADY_EXISTS", typeof(BARepositoryRoot));
                        errorMessage = string.Format(errorMessage, Path.GetFileNameWithoutExtension(itemPath), project.ProjectName);
                        if (Utilities.ShowMessage(m_App, errorMessage, (int)MessageBoxButtons.YesNo | (int)MessageBoxIcon.Exclamation) == (int)DialogResult.Yes)
                        {
                            return true;
                        }
                        else
                        {
                            errorMessage = null;
                            return false;
                        }
                    }
                }

                errorMessage = string.Empty;
                return true;
            }
        }

        /// <summary>
        /// Empty COM hooks: this class is not COM-visible and registers nothing.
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
    }
}

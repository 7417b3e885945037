/*
 * Repairs broken layer links in every map of the document in three ways. It rewrites VirtualStore
 * workspace paths to their real location, and relinks layers by matching layer names to the
 * current dataset's layer captions. It also swaps BDS layers between detailed and generalized
 * feature classes according to the UseGeneralizedData global property. When anything changed, the
 * view and contents are refreshed and the document is either saved to a writable non-template path
 * or marked dirty. License failures found along the way go into m_unlicensedLayers, other failures
 * set m_failedToRepairLayer, and both feed the warning dialogs.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;

using BACommonInterfacesLib;
using BADatasetsManagerLib;

using BDSLib;

using dalraRa.Common;

namespace dalraRa.BAExtension
{
	/// <summary>
	/// Partial class BAExtension
	/// </summary>
	public partial class BAExtension
	{
        /// <summary>
        /// Repairs BA layers after project was moved from VirtualStore folder
        /// </summary>
        public void RepairVirtualStoreLayers()
        {
            // Only feature layers whose FeatureClass is null are touched. Layers are enumerated by
            // UID with the recursive flag, so those inside group layers are included.
            Logger.Trace("Entering RepairVirtualStoreLayers", "dalraRa.BAExtension", TraceLevel.Error);
            Logger.Indent();

            try
            {
                IMxDocument mxDocument = (IMxDocument)m_App.Document;
                IMaps maps = mxDocument.Maps;
                // Returns at once when no map holds a layer.
                if (AreMapsEmpty(maps))
                {
                    Logger.Unindent();
                    Logger.Trace("All maps are empty - RepairVirtualStoreLayers exit", "dalraRa.BAExtension", TraceLevel.Error);
                    return;
                }

                bool wereSomeLayersRepaired = false;

                UID uiID2 = new UIDClass();
                uiID2.Value = "{6CA416B1-E160-11D2-9F4E-00C04F6BC78E}";

                for (int i = 0; i < maps.Count; i++)
                {
                    IMap pMap = maps[i];

                    Logger.Trace("Map `" + pMap.Name + "` [start]", "dalraRa.BAExtension", TraceLevel.Error);
                    Logger.Indent();

                    IEnumLayer pEnumLayer = null;
                    try
                    {
                        pEnumLayer = pMap.get_Layers(uiID2, true);
                    }
                    catch (Exception ex)
                    {
                        Logger.Trace(ex.ToString());
                    }
                    if (pEnumLayer != null)
                    {
                        Logger.Trace("Some layers were not found in the map", "dalraRa.BAExtension", TraceLevel.Error);

                        ILayer layer = pEnumLayer.Next();
                        while (layer != null)
                        {
                            Logger.Trace("Layer `" + layer.Name + "` [start]", "dalraRa.BAExtension", TraceLevel.Error);
                            Logger.Indent();

                            IFeatureLayer fl = layer as IFeatureLayer;
                            if (fl != null && fl.FeatureClass == null)
                            {
                                // The |= keeps the flag true once any layer has been repaired.
                                wereSomeLayersRepaired |= AttemptToRepairVirtualStoreLayer(fl);
                            }

                            Logger.Unindent();
                            Logger.Trace("Layer `" + layer.Name + "` [finish]", "dalraRa.BAExtension", TraceLevel.Error);

                            layer = pEnumLayer.Next();
                        }
                    }

                    Logger.Unindent();

                    Logger.Trace("Map `" + pMap.Name + "` [finish]", "dalraRa.BAExtension", TraceLevel.Error);
                }

                if (wereSomeLayersRepaired)
                {
                    Logger.Trace("Refresh view [start]", "dalraRa.BAExtension", TraceLevel.Error);
                    Logger.Indent();

                    mxDocument.ActiveView.Refresh();
                    mxDocument.CurrentContentsView.Refresh(null);

                    ITemplates templates = m_App.Templates;
                    // The save path is taken from the second-to-last entry of the application's
                    // Templates list.
                    string templatePath = templates[templates.Count - 2];

                    bool isSaved = false;
                    try
                    {
                        var attrs = System.IO.File.GetAttributes(templatePath);
                        var isReadOnlyNotSet = ((attrs & System.IO.FileAttributes.ReadOnly) != System.IO.FileAttributes.ReadOnly);
                        // The document is saved only when the file is writable and does not end in
                        // "mxt". Otherwise, or if reading attributes or saving throws, it is
                        // marked dirty so the repair is kept until the user saves.
                        if (isReadOnlyNotSet && !templatePath.EndsWith("mxt"))
                        {
                            m_App.SaveDocument(templatePath);
                            isSaved = true;
                            Logger.Trace("Document saved", "dalraRa.BAExtension", TraceLevel.Error);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Trace(ex.ToString());
                    }
                    if (!isSaved)
                    {
                        IDocumentDirty optionalIDD = mxDocument as IDocumentDirty;
                        optionalIDD.SetDirty();
                        Logger.Trace("Dirty flag set", "dalraRa.BAExtension", TraceLevel.Error);
                    }

                    Logger.Unindent();
                    Logger.Trace("Refresh view [finish]", "dalraRa.BAExtension", TraceLevel.Error);
                }
            }
            finally
            {
                Logger.Unindent();
                Logger.Trace("RepairVirtualStoreLayers exit", "dalraRa.BAExtension", TraceLevel.Error);
            }
        }

        /// <summary>
        /// Attemts to repair VirtualStore layer
        /// </summary>
        /// <param name="fl">FeatureLayer to repair</param>
        /// <returns>True if layer was repaired; otherwise false</returns>
        protected bool AttemptToRepairVirtualStoreLayer(IFeatureLayer fl)
        {
            // Rewrites a workspace path that passes through a VirtualStore folder to the same
            // relative path under the drive root. Example:
            // "C:\Users\U\AppData\Local\VirtualStore\Data\Proj.gdb" becomes "C:\Data\Proj.gdb".
            // The layer is relinked only when that path exists and opens as a feature class; every
            // other case returns false. The match on "VirtualStore" is case-sensitive and uses the
            // first occurrence.
            IDataLayer dl = fl as IDataLayer;
            if (dl == null)
                return false;

            IName name = dl.DataSourceName;
            IDatasetName dn = name as IDatasetName;
            if (dn == null)
                return false;

            IWorkspaceName wn = dn.WorkspaceName;
            if (wn == null)
                return false;

            string path = wn.PathName;
            if (path.Contains("VirtualStore"))
            {
                Logger.Trace("Found VirtualStore Layer: " + path, "dalraRa.BAExtension", TraceLevel.Error);

                int i = path.IndexOf("VirtualStore");
                string relativePath = path.Substring(i + "VirtualStore".Length);
                // Leading separators are trimmed because Path.Combine returns its second argument
                // unchanged when that argument is rooted. An untrimmed "\Data\Proj.gdb" would
                // therefore lose the drive root.
                relativePath = relativePath.Trim("/\\".ToCharArray());

                string rootPath = System.IO.Path.GetPathRoot(path);

                string newAbsPath = System.IO.Path.Combine(rootPath, relativePath);
                
                // Either a folder or a file at the new path counts.
                if (System.IO.Directory.Exists(newAbsPath) | System.IO.File.Exists(newAbsPath))
                {
                    // The workspace name is changed in place and reassigned, so name.Open resolves
                    // against the new path.
                    wn.PathName = newAbsPath;
                    dn.WorkspaceName = wn;
                    IDataset d = name.Open() as IDataset;
                    if (d != null)
                    {
                        IFeatureClass fc = d as IFeatureClass;
                        if (fc == null)
                            return false;
                        fl.FeatureClass = fc;
                        return true;
                    }
                }
            }
            return false;
        }

		/// <summary>
		/// Repairs BA broken layer references.
		/// </summary>
		public void RepairBA9Layers()
		{
			// Relinks each broken feature layer by looking its name up among the current dataset's
			// layer captions and asking the data query for that dataset layer's feature class. On
			// failure it checks the license: unlicensed layers go into m_unlicensedLayers, and
			// other failures set m_failedToRepairLayer. After the map loop the generalization pass
			// runs, and any change leads to a refresh and either a save or a dirty mark.
			Logger.Trace("RepairBA9Layers enter", "dalraRa.BAExtension", TraceLevel.Error);
            Logger.Indent();

            IMxDocument mxDocument = (IMxDocument)m_App.Document;
            IMaps maps = mxDocument.Maps;
            if (AreMapsEmpty(maps))
            {
                Logger.Unindent();
                Logger.Trace("All maps are empty - RepairBA9Layers exit", "dalraRa.BAExtension", TraceLevel.Error);
                return;
            }

			try
			{
                // Maps each caption to its dataset layer, and when two dataset layers share a
                // caption the first one wins. Without an available dataset the table stays empty
                // and no broken layer can be matched.
                Hashtable brokenLayers = new Hashtable();
                
                if (DatasetUtilities.IsDatasetAvailable)
                {
                    IDSLayers dsLayers = CurrentDataset.Layers;
                    for (int i = 0; i < dsLayers.Count; i++)
                    {
                        IDSLayer dsLayer = dsLayers.get_Layer(i);
                        try
                        {
                            if (!brokenLayers.ContainsKey(dsLayer.Caption))
                                brokenLayers.Add(dsLayer.Caption, dsLayer);
                        }
                        catch
                        {
                            Logger.Trace("Some error occured during adding layer `" + dsLayer.LayerName + "`", "dalraRa.BAExtension", TraceLevel.Error);
                        }
                    }

                    Logger.Trace("Hashtable of DSLayers created. It contains " + brokenLayers.Count.ToString() + " items", "dalraRa.BAExtension", TraceLevel.Error);
                }

                bool wereSomeLayersRepaired = false;

                IDataQuery dataQuery = DataQueryObject;

				UID uiID2 = new UIDClass();
				uiID2.Value = "{6CA416B1-E160-11D2-9F4E-00C04F6BC78E}";

                // Cleared on every run, so the set describes only the latest repair.
                m_unlicensedLayers.Clear();
                ILicenseChecker licenseChecker = new LicenseCheckerClass();

                for (int i = 0; i < maps.Count; i++)
                {
                    IMap pMap = maps[i];

                    Logger.Trace("Map `" + pMap.Name + "` [start]", "dalraRa.BAExtension", TraceLevel.Error);
                    Logger.Indent();

                    IEnumLayer pEnumLayer = null;
                    try
                    {
                        pEnumLayer = pMap.get_Layers(uiID2, true);
                    }
                    catch (Exception ex)
                    {
                        Logger.Trace(ex.ToString());
                    }
                    if (pEnumLayer != null)
                    {
                        Logger.Trace("Some layers were not found on HDD", "dalraRa.BAExtension", TraceLevel.Error);

                        ILayer pLayer = null;
                        while ((pLayer = pEnumLayer.Next()) != null)
                        {
                            Logger.Trace("Layer `" + pLayer.Name + "` [start]", "dalraRa.BAExtension", TraceLevel.Error);
                            Logger.Indent();
			
                            IFeatureLayer featureLayer = pLayer as IFeatureLayer;
                            if (featureLayer != null)
                            {
                                if (featureLayer.FeatureClass == null)
                                {
                                    IDSLayer dsLayer = null;
                                    try
                                    {
                                        // A Hashtable indexer returns null for a missing key, so a
                                        // layer whose name matches no caption is skipped without
                                        // setting m_failedToRepairLayer. The catch is reached only
                                        // for failures such as a null name, which makes the
                                        // indexer throw.
                                        dsLayer = brokenLayers[featureLayer.Name] as IDSLayer;
                                    }
                                    catch
                                    {
                                        Logger.Trace("Failed to get DSLayer by caption", "dalraRa.BAExtension", TraceLevel.Error);
                                        m_failedToRepairLayer = true;
                                    }
                                    if (dsLayer != null)
                                    {
                                        try
                                        {
                                            IFeatureClass fc = dataQuery.get_FeatureClass(dsLayer.ID, CurrentDataset.ID);
                                            if (fc != null)
                                            {
                                                featureLayer.FeatureClass = fc;
                                                wereSomeLayersRepaired = true;
                                                Logger.Trace("Layer repaired", "dalraRa.BAExtension", TraceLevel.Error);
                                            }
                                            else
                                            {
                                                m_failedToRepairLayer = true;
                                                Logger.Trace("Failed to repair layer", "dalraRa.BAExtension", TraceLevel.Error);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            try
                                            {
                                                // An unlicensed layer is recorded by its map name
                                                // and the loop moves to the next layer. If the
                                                // license check itself throws, the layer counts as a
                                                // plain failure.
                                                if (!DatasetUtilities.IsLicensedDataset(dsLayer, CurrentDataset, licenseChecker))
                                                {
                                                    m_unlicensedLayers.Add(pLayer.Name);
                                                    continue;
                                                }
                                            }
                                            catch
                                            {
                                                Logger.Trace("Some error occured while trying to check layer license", "dalraRa.BAExtension", TraceLevel.Error);
                                                m_failedToRepairLayer = true;
                                                continue;
                                            }

                                            string s = ex.ToString();

                                            Logger.Trace("Some error occured while trying to repair layer", "dalraRa.BAExtension", TraceLevel.Error);
                                            m_failedToRepairLayer = true;
                                        }
                                    }
                                }
                            }

                            Logger.Unindent();
                            Logger.Trace("Layer `" + pLayer.Name + "` [finish]", "dalraRa.BAExtension", TraceLevel.Error);
                        }
                    }

                    // Runs once per map while the default required-layer check has not succeeded.
                    // When the check reports unlicensed layers, the names it returns in
                    // missingLayers are added to the set and the rest of that map's loop body is
                    // skipped.
                    if (!LicenseCheckerForRequiredLayers.IsDefaultCheckSucceeded)
                    {
                        IEnumerable<string> missingLayers, unlicensedLayers;

                        LicenseCheckerForRequiredLayers.CheckResult layerCheckResult = LicenseCheckerForRequiredLayers.Check(out missingLayers,
                                                                                                        out unlicensedLayers,
                                                                                                        CurrentDataset);
                        if (layerCheckResult == LicenseCheckerForRequiredLayers.CheckResult.UnlicensedLayers)
                        {
                            IDSDataset dataset = CurrentDataset;
                            foreach (string unlicensedLayer in missingLayers)
                            {
                                m_unlicensedLayers.Add(unlicensedLayer);
                            }
                            continue;
                        }                       
                    }

                    Logger.Unindent();

                    Logger.Trace("Map `" + pMap.Name + "` [finish]", "dalraRa.BAExtension", TraceLevel.Error);
                }

                // The generalization pass runs even when no layer was broken, and its changes also
                // trigger the refresh and save below.
                bool anyGeneralizationChanges = ProcessDetailedAndGeneralizedLayers();
                wereSomeLayersRepaired |= anyGeneralizationChanges;

                if (wereSomeLayersRepaired)
                {
                    Logger.Trace("Refresh view [start]", "dalraRa.BAExtension", TraceLevel.Error);
                    Logger.Indent();

                    mxDocument.ActiveView.Refresh();
                    mxDocument.CurrentContentsView.Refresh(null);

                    ITemplates templates = m_App.Templates;
                    string templatePath = templates[templates.Count - 2];

                    bool isSaved = false;
                    try
                    {
                        var attrs = System.IO.File.GetAttributes(templatePath);
                        var isReadOnlyNotSet = ((attrs & System.IO.FileAttributes.ReadOnly) != System.IO.FileAttributes.ReadOnly);
                        if (isReadOnlyNotSet && !templatePath.EndsWith("mxt"))
                        {
                            m_App.SaveDocument(templatePath);
                            isSaved = true;
                            Logger.Trace("Document saved", "dalraRa.BAExtension", TraceLevel.Error);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Trace(ex.ToString());
                    }
                    if (!isSaved)
                    {
                        IDocumentDirty optionalIDD = mxDocument as IDocumentDirty;
                        optionalIDD.SetDirty();
                        Logger.Trace("Dirty flag set", "dalraRa.BAExtension", TraceLevel.Error);
                    }

                    Logger.Unindent();
                    Logger.Trace("Refresh view [finish]", "dalraRa.BAExtension", TraceLevel.Error);
                }
            }
            catch (Exception ex)
            {
                Logger.Trace(ex.ToString());
				// Any exception not handled per layer counts as a failed repair, so the
				// broken-links warning can appear.
				m_failedToRepairLayer = true;
            }
            finally
            {
                Logger.Unindent();
                Logger.Trace("RepairBA9Layers exit", "dalraRa.BAExtension", TraceLevel.Error);
            }
		}

        /// <summary>
        /// Fixes layers references for detailed and generalized layers if needed by
        /// checking generalization global property.
        /// </summary>
        /// <returns>True if some datasources were updated, otherwise false</returns>
        private bool ProcessDetailedAndGeneralizedLayers()
        {
            // UseGeneralizedData is upper-cased and compared with "TRUE", so "true" and "True"
            // both select generalized data. A null property makes ToString throw, and the
            // exception propagates to the caller.
            bool layersUpdated = false;

            bool useGeneralized;

            IBA9PropertySet globalProps = GlobalProperties;
            useGeneralized = (globalProps.GetProperty("UseGeneralizedData").ToString().ToUpper() == "TRUE")
                                ? true
                                : false;

            IMxDocument mxDocument = (IMxDocument)m_App.Document;
            IMaps maps = mxDocument.Maps;
            for (int i = 0; i < maps.Count; i++)
            {
                IMap pMap = maps[i];

                IEnumLayer pEnumLayer = null;

                UID uiID2 = new UIDClass();
                uiID2.Value = "{6CA416B1-E160-11D2-9F4E-00C04F6BC78E}";

                try
                {
                    // All layers are requested without a UID filter; UpdateDatasource descends
                    // into composite layers itself.
                    pEnumLayer = pMap.get_Layers(null);
                }
                catch (Exception ex)
                {
                    Logger.Trace(ex.ToString());
                }
                if (pEnumLayer != null)
                {
                    Logger.Trace("Some layers were not found on HDD", "dalraRa.BAExtension", TraceLevel.Error);

                    ILayer pLayer = null;
                    // layersUpdated is passed by ref through the recursion and ends true if any
                    // single layer was switched.
                    while ((pLayer = pEnumLayer.Next()) != null)
                        UpdateDatasource(pLayer, useGeneralized, ref layersUpdated);
                }
            }

            return layersUpdated;
        }

        /// <summary>
        /// Update layer datasource of the selected layer.
        /// </summary>
        /// <param name="layer"></param>
        private void UpdateDatasource(ILayer layer)
        {
            // Convenience overload used by OnItemAdded: it reads the same property and discards
            // the updated flag.
            bool layersUpdated = false;
            IBA9PropertySet globalProps = GlobalProperties;
            bool useGeneralized = (globalProps.GetProperty("UseGeneralizedData").ToString().ToUpper() == "TRUE")
                                ? true
                                : false;

            UpdateDatasource(layer, useGeneralized, ref layersUpdated);
        }

        /// <summary>
        /// Update datasource helper function
        /// </summary>
        /// <param name="layer">Layer to update</param>
        /// <param name="useGeneralized">Flag indicates whether to use generalized layer (true)
        /// or detailed (false)</param>
        /// <param name="layersUpdated">Flag indicating if any layers were updated.</param>
        private void UpdateDatasource(ILayer layer, bool useGeneralized, ref bool layersUpdated)
        {
            if (layer is IFeatureLayer)
            {
                UpdateSingleLayerDatasource(layer, useGeneralized, ref layersUpdated);
            }
            else if (layer is ICompositeLayer)
            {
                // Territory Design group layers are skipped whole. Other composites recurse
                // with the same flag, and the ref result is propagated.
                bool tdLayers = Utilities.isTerritoryDesignLayer(layer);
                if (!tdLayers)
                {
                    ICompositeLayer compLayer = layer as ICompositeLayer;
                    for (int i = 0; i < compLayer.Count; i++)
                    {
                        ILayer pTempLayer = compLayer.get_Layer(i);
                        UpdateDatasource(pTempLayer, useGeneralized, ref layersUpdated);
                    }
                }
            }
        }

        /// <summary>
        /// Updates Datasource for single layer (not group)
        /// </summary>
        /// <param name="layer">Layer to update</param>
        private void UpdateSingleLayerDatasource(ILayer layer)
        {
            // Same convenience as the overload above, for a single non-group layer.
            bool layersUpdated = false;
            IBA9PropertySet globalProps = GlobalProperties;
            bool useGeneralized = (globalProps.GetProperty("UseGeneralizedData").ToString().ToUpper() == "TRUE")
                                ? true
                                : false;

            UpdateSingleLayerDatasource(layer, useGeneralized, ref layersUpdated);
        }

        /// <summary>
        /// Updates Datasource for single layer (not group)
        /// </summary>
        /// <param name="layer">Layer to update</param>
        /// <param name="useGeneralized">True if use generalized data, otherwise detailed data</param>
        /// <param name="layersUpdated">Indicates that layer was updated. Is set to true if
        /// layer was updated; otherwise left unchanged.</param>
        private void UpdateSingleLayerDatasource(ILayer layer, bool useGeneralized, ref bool layersUpdated)
        {
            // Picks the generalized name when the flag is true and that name is non-empty, and the
            // detailed name when the flag is false and that name is non-empty; otherwise it leaves
            // the layer alone. Example: with the flag true, GeneralizedBDSName "Tracts_G" and
            // DetailedBDSName "Tracts", "Tracts_G" is opened from the workspace of the layer's
            // current feature class. A broken layer has no dataset, so it is skipped.
            if (Utilities.IsLayerBDS(layer))
            {
                IBDSReader2 bdsReader = Utilities.GetBDSReader(layer) as IBDSReader2;

                string bdsDe = bdsReader.DetailedBDSName;
                string bdsGe = bdsReader.GeneralizedBDSName;
                string bdsToUse = "";
                if (bdsGe != "")
                {
                    if (useGeneralized == true)
                        bdsToUse = bdsGe;
                }
                if (bdsDe != "" && useGeneralized == false)
                    bdsToUse = bdsDe;

                if (bdsToUse != "")
                {
                    IFeatureClass newFeatureClass = null;
                    IFeatureLayer featureLayer = layer as IFeatureLayer;
                    IDataset dataset = featureLayer.FeatureClass as IDataset;
                    if (dataset != null)
                    {
                        IWorkspace workspace = dataset.Workspace;
                        try
                        {
                            IFeatureWorkspace fWorkspace = (IFeatureWorkspace)workspace;
                            // The cast to IFeatureWorkspace and the open both sit in the try, so a
                            // workspace that cannot open the name leaves the layer unchanged.
                            newFeatureClass = fWorkspace.OpenFeatureClass(bdsToUse);
                        }
                        catch
                        { }
                    }
                    if (newFeatureClass != null)
                    {
                        featureLayer.FeatureClass = newFeatureClass;
                        // Set whenever the open succeeds, including when the name matches the
                        // class already in use.
                        layersUpdated = true;
                    }
                }
            }
        }

        /// <summary>
        /// Check if all the map have no layers at all.
        /// </summary>
        /// <param name="maps">Maps collection</param>
        /// <returns>True, if all maps does not contain any layers; false otherwise</returns>
        private bool AreMapsEmpty(IMaps maps)
        {
            // Also returns true for a document with zero maps, since the loop never runs.
            bool atLeastOneLayers = false;
            for (int i = 0 ; i < maps.Count; i++)
            {
                if (maps[i].LayerCount > 0)
                {
                    atLeastOneLayers = true;
                    break;
                }
            }

            return atLeastOneLayers == false;
        }

		/// <summary>
		/// Repairs broken layer references.
		/// </summary>
		/// <param name="brokenLayers">Hashtable with broken layers</param>
		/// <returns>True if one or more layer repaired; otherwise false</returns>
		private bool RepairLayers(Hashtable brokenLayers)
		{
			// Relinks layers from a caption-keyed table whose values are feature layers. The data
			// query's AskForCD option is set to false for the loop and restored at the end. Only
			// the per-layer step is guarded, so an exception outside it leaves the option false.
			// The method resets m_failedToRepairLayer and sets it again when a feature class
			// cannot be found.
			Logger.Trace("RepairLayer enter", "dalraRa.BAExtension", TraceLevel.Error);

			IDataQuery dataQuery = DataQueryObject;
			
			IDataQueryOptions dataQueryOptions = dataQuery as IDataQueryOptions;
			bool oldAskForCD = dataQueryOptions.AskForCD;
			dataQueryOptions.AskForCD = false;

			int layersRepaired = 0;
			int brokenLayersCount = brokenLayers.Count;	// b68275
			
			bool wereSomeLayersRepaired = false;
			m_failedToRepairLayer = false;

            IDSLayers dsLayers = CurrentDataset.Layers;

            string dsID = CurrentDataset.ID;

            for (int i = 0; i < dsLayers.Count; i++)
            {
                IDSLayer dsLayer = dsLayers.get_Layer(i);
			
                if (brokenLayers.Contains(dsLayer.Caption))
                {
                    try
                    {
                        // Exceptions here are logged but do not set m_failedToRepairLayer; only a
                        // null feature class does.
                        IFeatureLayer featureLayer = (IFeatureLayer)brokenLayers[dsLayer.Caption];
                        IFeatureClass newFeatureClass = dataQuery.get_FeatureClass(dsLayer.ID, dsID);
                        if (newFeatureClass != null)
                        {
                            featureLayer.FeatureClass = newFeatureClass;
                            wereSomeLayersRepaired = true;

                            layersRepaired++;
                        }
                        else
                            m_failedToRepairLayer = true;
                    }
                    catch (Exception ex)
                    {
                        Logger.Trace(ex.ToString());
                    }
                }
            }
			dataQueryOptions.AskForCD = oldAskForCD;

			Logger.Trace("RepairLayer exit", "dalraRa.BAExtension", TraceLevel.Error);
			return wereSomeLayersRepaired;
		}
	}
}

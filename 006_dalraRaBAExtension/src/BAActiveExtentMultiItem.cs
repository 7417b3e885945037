/*
 * Lists analysis extent choices as a COM-visible multi-item and stores the chosen one in the
 * extension's persistent properties under CurrentExtent. OnPopup must run before any item query or
 * click, because it caches the application, document, extension and project and rebuilds the list.
 * Index 0 means the current view extent, index 1 the full map, and higher indexes study areas
 * whose main layer is in the document. A click records the choice, zooms to a study area,
 * refreshes outlines and renames the analysis group layer.
 */
using System;
using System.Collections;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;
using System.Runtime.InteropServices;
using BAInterfaces;

namespace dalraRa.BAExtension
{
    [Guid("E3FF4586-449B-4c72-8C71-206A87ADFCAB")]
    [ComVisible(true)]
    public class BAActiveExtentMultiItem : ESRI.ArcGIS.SystemUI.IMultiItem
    {
        #region IMultiItem Members

        /// <summary>
        /// Captions by index: two fixed entries, then study area names, which OnItemClick also
        /// stores as the property value.
        /// </summary>
        private ArrayList m_studyAreaNames = new ArrayList();
        private IApplication m_app = null;
        private IMxDocument m_mxDoc = null;
        /// <summary>
        /// Index of the item shown checked, set in OnPopup from the stored CurrentExtent value.
        /// </summary>
        private int m_curItem;
        private IExtension m_baExt;
        private IBAProject m_project;
        private IBA9PropertySet m_persistProps;
        private IBA9PropertySet m_globalProps;

        public string Message
        {
            get
            {
                return (RMW.GetStr("IDS_SETS_EXTENT_OF_BUSINESS", this));
            }
        }

        public string get_ItemCaption(int index)
        {
            return (m_studyAreaNames[index] as string);
        }

        public bool get_ItemEnabled(int index)
        {
            // Every item shares one enabled state, taken from the default license check for
            // required layers.
            return LicenseCheckerForRequiredLayers.IsDefaultCheckSucceeded;
        }

        public int get_ItemBitmap(int index)
        {
            return 0;
        }

        public bool get_ItemChecked(int index)
        {
            return index == m_curItem;
        }

        public string Caption
        {
            get
            {
                return (RMW.GetStr("IDS_STUDY_AREA_PULLRIGHT", this));
            }
        }

        public int HelpContextID
        {
            get
            {
                return 0;
            }
        }

        public string Name
        {
            get
            {
                return "BASAMultiItem";
            }
        }

        public string HelpFile
        {
            get
            {
                return null;
            }
        }

        public void OnItemClick(int index)
        {
            // The lookup runs for every index, but its result is only read in the study-area
            // branch below.
            IBAMultiLayerItem mi = m_project.StudyAreasFolder.GetItem(m_studyAreaNames[index] as string, "") as IBAMultiLayerItem;

            if (index == 0)
            {
                // Special values begin with a colon, which is how OnPopup tells them apart from
                // study area names.
                m_persistProps.SetProperty("CurrentExtent", ":CurrentExtent");
            }
            else if (index == 1)
            {
                m_persistProps.SetProperty("CurrentExtent", ":FullExtent");
            }
            else
            {
                m_persistProps.SetProperty("CurrentExtent", m_studyAreaNames[index]);
                IGxLayer gxLayer;
                IFeatureLayer fLayer;
                if (mi != null)
                {
                    gxLayer = mi.MainLayer as IGxLayer;
                    if (gxLayer != null)
                    {
                        fLayer = gxLayer.Layer as IFeatureLayer;
                        UtilitiesDesktop.FindLayerInDoc(fLayer, m_mxDoc, m_mxDoc.FocusMap, true);
                    }
                }
                // The extent is read after the property changes; if present, the focus map zooms
                // to its envelope scaled by 1.2 about the centre, e.g. 100 by 50 becomes 120 by
                // 60.
                IGeometry geom = ((IBAExtension)m_baExt).AnalysisExtent;
                if (geom != null)
                {
                    IActiveView av = m_mxDoc.FocusMap as IActiveView;
                    IEnvelope env = geom.Envelope;
                    env.Expand(1.2, 1.2, true);
                    av.Extent = env;
                    av.Refresh();
                }
            }

            UtilitiesDesktop.SetSAOutlines(m_app, m_project);
            m_mxDoc.UpdateContents();

            if (index == 0)
                UtilitiesDesktop.RenameAnalysisGroupLayer(m_app, RMW.GetStr("IDS_CURRENT_EXTENT_OF", this));
            else if (index == 1)
                UtilitiesDesktop.RenameAnalysisGroupLayer(m_app, RMW.GetStr("IDS_WHOLE_EXTENT_OF_MAP", this));
            else
                UtilitiesDesktop.RenameAnalysisGroupLayer(m_app, m_studyAreaNames[index].ToString());
        }

        public int OnPopup(object hook)
        {
            m_app = hook as IApplication;
            m_mxDoc = m_app.Document as IMxDocument;
            m_baExt = Common.Utilities.GetBAExtension(m_app);
            IBA9Properties props = m_baExt as IBA9Properties;
            m_persistProps = props.PersistentProperties;
            m_globalProps = props.GlobalProperties;
           
            IBARepository rep = Repository.BARepository.Default;            
            m_project = rep.GetProject(Utilities.GetProjectProperty(m_app));

            FillSAList();
            string extentValue = m_persistProps.GetProperty("CurrentExtent") as string;
            m_curItem = 0;//prevent -1 selection
            if (extentValue == ":FullExtent")
                m_curItem = 1;
            else if (extentValue != ":CurrentExtent" && extentValue != ":FullExtent")
            {
                // A null or unmatched stored value leaves m_curItem at 0, since real study area
                // names sit at index 2 or later.
                for (int i = 0; i < m_studyAreaNames.Count; i++)
                {
                    string saName = m_studyAreaNames[i] as string;
                    if (saName == extentValue)
                    {
                        m_curItem = i;
                        break;
                    }
                }
                // A stored study area that FillSAList did not list, or a value never set, falls
                // back to the current-extent choice, and both the property and the group layer
                // name are reset to match.
                if (m_curItem == 0)
                {
                    m_persistProps.SetProperty("CurrentExtent", ":CurrentExtent");
                    UtilitiesDesktop.RenameAnalysisGroupLayer(m_app, RMW.GetStr("IDS_CURRENT_EXTENT_OF", this));
                }
            }

            // The count tells the framework how many items to ask captions, checks and clicks for.
            return m_studyAreaNames.Count;
        }
        #endregion menu item methods
        public void FillSAList()
        {
            // Cleared first because OnPopup rebuilds the list on every popup.
            m_studyAreaNames.Clear();
            //add current extent
            m_studyAreaNames.Add(RMW.GetStr("IDS_SETS_ANALYSIS_EXTENT_TO", this));
            m_studyAreaNames.Add(RMW.GetStr("IDS_SETS_ANALYSIS_EXTENT_FULL_MAP", this));
            // With no maps, or a single map with no layers, only the two fixed entries are
            // offered.
            if (m_mxDoc.Maps.Count == 0 || (m_mxDoc.Maps.Count == 1 && m_mxDoc.FocusMap.LayerCount == 0))
                return;
            IArray saNames = m_project.StudyAreasFolder.GetItemsNames("");
            for (int i = 0; i < saNames.Count; i++)
            {
                string name = saNames.get_Element(i) as string;
                IBAMultiLayerItem mi = m_project.StudyAreasFolder.GetItem(name, "") as IBAMultiLayerItem;
                IFeatureLayer fl = MultiLayerItemUtilities.GetItemMainLayer(mi) as IFeatureLayer;
                // A study area is listed only when its main layer is a feature layer that
                // FindLayerInDoc locates in the document; others are skipped silently.
                if (fl != null && UtilitiesDesktop.FindLayerInDoc(fl, m_mxDoc, (IMap)null, false) != null)
                    m_studyAreaNames.Add(name);
            }
        }
    }
}

/*
 * Writes geometries into a new feature class in the default project's barriers workspace and
 * returns a layer drawn with black barrier symbols. Instance use follows a fixed order: set
 * BarrierName, call StartBarrierWriting, AddGeometry for each shape, then FinishBarrierWriting,
 * which flushes and releases the insert cursor. CreateBarrierFromFeatureClass drives that sequence
 * for a whole source feature class, with a feature limit, progress steps and cancel checks, and
 * places the finished layer in the map's barrier group layer.
 */
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using System.Runtime.InteropServices;
using BACommonInterfacesLib;
using BAInterfaces;
using dalraRa.Repository;
using dalraRa.Common;

namespace dalraRa.BAExtension
{
    public class BABarrierWriter
    {
        private BAInterfaces.IBABarriersFolder m_barriersFolder;
        /// <summary>
        /// Insert cursor and a single feature buffer, both opened in StartBarrierWriting; each
        /// AddGeometry reuses the same buffer and changes only its shape.
        /// </summary>
        private IFeatureCursor m_insertCursor;
        private IFeatureBuffer m_fBuff;
        private IFeatureClass m_destFC;

        /// <summary>
        /// Counts added geometries to decide when AddGeometry flushes.
        /// </summary>
        private int m_flushIdx;

        public string BarrierName
        {
            get;
            set;
        }

        public void StartBarrierWriting(esriGeometryType geometryType, ISpatialReference spatRef)
        {
            IBARepository repos = Common.Utilities.GetRepository();
            BAInterfaces.IBAProject2 project = repos.GetDefaultProject() as BAInterfaces.IBAProject2;
            m_barriersFolder = project.BarriersFolder;//Barrier path should be the same as in the Business Analyst InputGeoset dialog.

            IFeatureWorkspace fWorkspace = m_barriersFolder.BarriersWorkspace as IFeatureWorkspace;
            IFields fields = null;
            IFields gFields = CreateGeometryField(geometryType, spatRef);
            // BarrierName must be set before this call; the new class gets the field set built by
            // CreateGeometryField.
            m_destFC = DBUtilities.CreateFeatureClass(fWorkspace, BarrierName, gFields, out fields);

            // Insert(true) asks for a buffered cursor, so rows may stay in memory until Flush.
            m_insertCursor = m_destFC.Insert(true);
            m_fBuff = m_destFC.CreateFeatureBuffer();

            m_flushIdx = 0;
        }

        public void AddGeometry(IGeometry geom)
        {
            m_fBuff.Shape = geom;
            m_insertCursor.InsertFeature(m_fBuff);
            // The post-increment tests the old count, so flushes happen on the 1st, 1001st, 2001st
            // geometry and so on; FinishBarrierWriting flushes the rest.
            if ((m_flushIdx++) % 1000 == 0)
            {
                m_insertCursor.Flush();
            }

        }

        public IFeatureLayer FinishBarrierWriting()
        {
            if (m_insertCursor != null)
            {
                m_insertCursor.Flush();
                // Released and then nulled, so a second FinishBarrierWriting call skips the flush
                // and release.
                Marshal.ReleaseComObject(m_insertCursor);
            }
            m_insertCursor = null;
            IGxObject gxObj = m_barriersFolder as IGxObject;
            gxObj.Refresh();

            return CreateBarrierLayer(m_destFC);
        }

        public static void CreateBarrierFromFeatureClass(IFeatureClass sourceFC, string name, ITrackCancel trackCancel)
        {
            BABarrierWriter barrierWriter = new BABarrierWriter();
            try
            {
                BAInterfaces.IBARepository repos = Common.Utilities.GetRepository();
                IWorkspace barrierWs = (repos.GetDefaultProject() as BAInterfaces.IBAProject2).BarriersFolder.BarriersWorkspace;
                // The feature class takes the source dataset's name, suffixed if already taken,
                // while the layer later gets the caller's name.
                barrierWriter.BarrierName = BABarrierWriter.GetUniqDatasetName(barrierWs, (sourceFC as IDataset).Name);
                barrierWriter.StartBarrierWriting(sourceFC.ShapeType, (sourceFC as IGeoDataset).SpatialReference);
                int maxFeatures = 100; //matches calculation in max barrier features task raw property

                //get number barrier features allowed from input geoset task property
                IDSTask barriersTask = BABarrierWriter.GetBarriersTask();
                if (barriersTask != null)
                {
                    try
                    {
                        maxFeatures = int.Parse(barriersTask.SimpleProperties.GetValueByName("MaxBarrierFeatures"));
                    }
                    catch { }//if something goes wrong, use default value
                }
                int fCount = sourceFC.FeatureCount(null);
                // Above the limit the user may cancel: e.g. with the default 100 and 250 features
                // a prompt appears, and Cancel returns before the copy loop and its finally, so no
                // layer is added; the outer finally still hides the progressor.
                if (fCount > maxFeatures && MsgUtilities.ShowMessage(UtilitiesDesktop.GetApplication(), string.Format(RMW.GetStr("IDS_TOMANYBARRIERS", typeof(BABarrierWriter)), maxFeatures), (int)MessageBoxButtons.OKCancel) == (int)DialogResult.Cancel)
                {
                    return;
                }

                ProgressorUtilities.DoStepWithCheckCancel(trackCancel); //give a chance to abort
                ProgressorUtilities.SetMessage(trackCancel, RMW.GetStr("IDS_COPY_FEATURES_TO_BARRIER", typeof(BABarrierWriter)));
                // The range counts steps of 100 features to match the loop, e.g. 250 features give
                // a range of 0 to 2 with steps at the 100th and 200th feature.
                ProgressorUtilities.SetRange(trackCancel, 0, fCount / 100);
                try
                {
                    IFeatureCursor feCursor = sourceFC.Search(null, true);
                    IFeature fe;
                    int idx = 0;
                    while ((fe = feCursor.NextFeature()) != null)
                    {
                        if ((++idx) % 100 == 0)
                        {
                            ProgressorUtilities.DoStepWithCheckCancel(trackCancel); //give a chance to abort
                        }
                        // ShapeCopy gives the writer its own geometry, since the recycling cursor
                        // reuses feature objects.
                        barrierWriter.AddGeometry(fe.ShapeCopy);
                    }
                }
                finally
                {
                    // Runs even when the copy loop throws, so whatever was copied is still
                    // finished, named and added to the map.
                    IFeatureLayer finalBarier = barrierWriter.FinishBarrierWriting();
                    finalBarier.Name = name;

                    BABarrierWriter.AddLayerToBarriersLayer(finalBarier);
                }
            }
            finally
            {
                ProgressorUtilities.HideProgressor(trackCancel);
            }
        }

        public static string GetUniqDatasetName(IWorkspace ds, string nameBase)
        {
            if (DBUtilities.DatasetExists(ds, nameBase))
            {
                // Tries suffixes _1 through _9999, e.g. Roads and Roads_1 both taken gives
                // Roads_2; if all are taken the plain base name is returned.
                for (int i = 1; i < 10000; i++)
                {
                    string name = nameBase + "_" + i.ToString();
                    if (!DBUtilities.DatasetExists(ds, name))
                        return name;
                }
            }
            return nameBase;
        }

        public static void AddLayerToBarriersLayer(ILayer layer)
        {
            if (layer == null)
                return;
            IApplication app = UtilitiesDesktop.GetApplication();
            IMxDocument mxDoc = app.Document as IMxDocument;
            // Contents updates are held off while the group layer changes and are restored in
            // finally, even when no barrier group layer exists and nothing is added.
            mxDoc.DelayUpdateContents = true;
            try
            {
                ILayer barrierLayer = GetBarrierLayer(app);
                if (barrierLayer != null)
                    (barrierLayer as IGroupLayer).Add(layer);
            }
            finally
            {
                mxDoc.DelayUpdateContents = false;
            }
            // Visibility, selection and refresh are best effort; any failure here is swallowed.
            try
            {
                mxDoc.UpdateContents();
                layer.Visible = true;
                mxDoc.get_ContentsView(0).SelectedItem = layer;
                mxDoc.get_ContentsView(0).Refresh(layer);
                IActiveView av = mxDoc.FocusMap as IActiveView;
                av.Refresh();
            }
            catch
            {
            }
        }
        public static ILayer GetBarrierLayer(IApplication app)
        {
            return UtilitiesDesktop.GetBarrierLayer(app);
        }

        public static BACommonInterfacesLib.IDSTask GetBarriersTask()
        {
            // Null when datasets are unavailable, which makes CreateBarrierFromFeatureClass keep
            // its default limit.
            if (Common.DatasetUtilities.IsDatasetAvailable)
            {
                return UtilitiesDesktop.GetBarriersTask();
            }
            return null;
        }

        private IFeatureRenderer CreateBarrierRenderer(esriGeometryType gtype)
        {
            ISimpleRenderer rend = new SimpleRendererClass();
            // Geometry types other than point, polyline and polygon leave the renderer without a
            // symbol set here.
            switch (gtype)
            {
                case esriGeometryType.esriGeometryPoint:
                    rend.Symbol = this.CreatePointBarrierSymbol();
                    break;
                case esriGeometryType.esriGeometryPolyline:
                    rend.Symbol = this.CreatePolylineBarrierSymbol();
                    break;
                case esriGeometryType.esriGeometryPolygon:
                    rend.Symbol = this.CreatePolygonBarrierSymbol();
                    break;
            }
            return rend as IFeatureRenderer;
        }

        private IFeatureLayer CreateBarrierLayer(IFeatureClass destFC)
        {
            IFeatureLayer fLayer = new FeatureLayerClass();
            fLayer.FeatureClass = destFC;
            (fLayer as IGeoFeatureLayer).Renderer = this.CreateBarrierRenderer(destFC.ShapeType);
            return fLayer;
        }

        private IFields CreateGeometryField(esriGeometryType shapeType, ISpatialReference spatRef)
        {
            IFields fields = new FieldsClass();
            DBUtilities.AddGeometryField(fields, spatRef, shapeType);
            return fields;
        }

        private ISymbol CreatePointBarrierSymbol()
        {
            // All barrier symbols are black: size 10 X markers, width 1 solid lines, and diagonal
            // cross hatched polygons with a width 1 outline.
            ISimpleMarkerSymbol msymb = new SimpleMarkerSymbolClass();
            msymb.Color = RendererUtilities.GetRGBColor(0, 0, 0);
            msymb.Style = esriSimpleMarkerStyle.esriSMSX;
            msymb.Size = 10.0;
            msymb.Outline = false;
            return msymb as ISymbol;
        }

        private ISymbol CreatePolylineBarrierSymbol()
        {
            ISimpleLineSymbol linSym = new SimpleLineSymbolClass();
            linSym.Color = RendererUtilities.GetRGBColor(0, 0, 0);
            linSym.Style = esriSimpleLineStyle.esriSLSSolid;
            linSym.Width = 1.0;
            return linSym as ISymbol;
        }

        private ISymbol CreatePolygonBarrierSymbol()
        {
            ISimpleFillSymbol fillSymbol = new SimpleFillSymbolClass();
            ISimpleLineSymbol outlineColor = new SimpleLineSymbolClass();
            outlineColor.Width = 1.0;
            outlineColor.Color = RendererUtilities.GetRGBColor(0, 0, 0);
            fillSymbol.Outline = outlineColor;
            fillSymbol.Style = esriSimpleFillStyle.esriSFSDiagonalCross;
            return fillSymbol as ISymbol;
        }
    }
}

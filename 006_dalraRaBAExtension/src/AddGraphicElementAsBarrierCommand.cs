/*
 * Defines two COM-visible commands that turn map content into barrier layers. The graphic-element
 * command walks the selected graphics of the active view's focus map. It writes each element's
 * geometry as its own barrier dataset in the default project's barriers workspace and adds the
 * resulting layer to the barriers layer. The layer command hands the selected feature layer's
 * feature class to BABarrierWriter.CreateBarrierFromFeatureClass. Both commands show a step
 * progressor that is hidden in finally, refresh the project explorer page when the dockable window
 * is visible, and turn failures into CancelException or BAException.
 */
namespace dalraRa.BAExtension
{ 
	using System;
	using System.Diagnostics;
    using System.Runtime.InteropServices;
	using System.Drawing;
	using ESRI.ArcGIS.ArcMapUI;
    using ESRI.ArcGIS.Carto;
	using ESRI.ArcGIS.SystemUI;
    using System.Reflection;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using dalraRa.Common;
    using ESRI.ArcGIS.Framework;
    using BAInterfaces;

	[Guid("E4E591B1-C5B0-4814-89B8-E54B14FF9EA5")]
	[ComVisible(true)]
	[ProgId("dalraRa.BAExtension.AddGraphicElementAsBarrierCommand")]
	public class AddGraphicElementAsBarrierCommand : dalraRa.Common.BaseCommand
	{
		#region class members

        /// <summary>
        /// The Bitmap objects are kept alongside the GDI handles made from them. m_smallBitmap is
        /// returned by SmallBitmap, while m_largeBitmap and m_bitmap are base-class fields set from
        /// the other two images.
        /// </summary>
        private Bitmap m_smallBmp;
		private Bitmap m_bmp;
		private Bitmap m_largeBmp;

        private IntPtr m_smallBitmap;

		#endregion

		#region class constructor

		public AddGraphicElementAsBarrierCommand() : base()
		{
			m_caption = RMW.GetStr("IDS_ADD_GRAPHIC_ELEMENT_AS_BARRIER_TO_BA", this);
            m_message = RMW.GetStr("IDS_ADD_GRAPHIC_ELEMENT_AS_BARRIER_TO_BA", this);
            m_tooltip = RMW.GetStr("IDS_ADD_GRAPHIC_ELEMENT_AS_BARRIER_TO_BA", this);
			m_name = "AddGraphicBarrier2BusinessAnalyst";

			// The colour of each icon's top-left pixel is made transparent before its handle is
			// taken. Any exception while loading is only traced, so the command is still
			// constructed, and any handle not yet set keeps its default value.
			try
			{
                m_smallBmp = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessBarriersGraphic16.png"));
				m_smallBmp.MakeTransparent(m_smallBmp.GetPixel(0, 0));
                m_smallBitmap = m_smallBmp.GetHbitmap();

                m_largeBmp = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessBarriersGraphic32.png"));
                m_largeBmp.MakeTransparent(m_largeBmp.GetPixel(0, 0));
                m_largeBitmap = m_largeBmp.GetHbitmap();

                m_bmp = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessBarriers16.png"));
                m_bmp.MakeTransparent(m_bmp.GetPixel(0, 0));
                m_bitmap = m_bmp.GetHbitmap();
            }
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message, "Invalid Bitmap");
			}

		}

		#endregion

        #region Overriden Class Methods

		public override void OnCreate(object hook)
		{
			base.OnCreate (hook);
		}

        public override void OnClick()
        {
            // When the application document is not an IMxDocument, the click does nothing.
            IMxDocument mxDocument = m_App.Document as IMxDocument;

            if (mxDocument != null)
            {
                IBARepository repository = dalraRa.Common.Utilities.GetRepository();
                // Barriers go into the barriers workspace of the repository's default project. The
                // cast assumes that project implements IBAProject2.
                IWorkspace workspace = (repository.GetDefaultProject() as IBAProject2).BarriersFolder.BarriersWorkspace;

                IMap map = mxDocument.ActivatedView.FocusMap;
                IGraphicsContainerSelect graphicsSel = map as IGraphicsContainerSelect;
                // The selection count sets the progressor range from 0 to count, giving one step
                // per selected element.
                int count = graphicsSel.ElementSelectionCount;

                ITrackCancel trackCancel = dalraRa.Common.ProgressorUtilitiesDesktop
                    .CreateStepProgressor(m_App, RMW.GetStr("IDS_CREATING_BARRIER", this), 0, count);
                ProgressorUtilities.SetMessage(trackCancel, RMW.GetStr("IDS_COPY_FEATURES_TO_BARRIER", this));
                ProgressorUtilities.ShowProgressor(trackCancel);

                try
                {
                    BABarrierWriter writer = new BABarrierWriter();

                    for (int i = 0; i < count; i++)
                    {
                        // The progressor advances once per element, before that element is read,
                        // so elements that are skipped still count as a step.
                        ProgressorUtilities.DoStepWithCheckCancel(trackCancel);

                        IElement el = graphicsSel.SelectedElement(i);

                        IElementProperties elProps = el as IElementProperties;
                        // The element's own name is the base name. When the element has no
                        // IElementProperties, or its name is null or empty, "BarrierFromGraphics"
                        // is used instead.
                        string baseName = (elProps != null && !string.IsNullOrEmpty(elProps.Name))
                                              ? elProps.Name : "BarrierFromGraphics";

                        IGeometry geometry = el.Geometry;
                        // Elements without geometry are skipped and produce no barrier.
                        if (geometry != null)
                        {
                            // One writer is reused for every element, and each element goes
                            // through its own start, add and finish sequence. Each selected
                            // graphic therefore becomes a separate barrier, with a dataset name
                            // made unique in the workspace and the element's geometry type and
                            // spatial reference.
                            writer.BarrierName = BABarrierWriter.GetUniqDatasetName(workspace, baseName);
                            writer.StartBarrierWriting(geometry.GeometryType, geometry.SpatialReference);
                            writer.AddGeometry(geometry);

                            IFeatureLayer fl = writer.FinishBarrierWriting();

                            // The layer takes the same unique name as its dataset, so the layer
                            // and the dataset match in the barriers layer.
                            fl.Name = writer.BarrierName;
                            BABarrierWriter.AddLayerToBarriersLayer(fl);

                            // This check sits inside the loop, so the explorer page is refreshed
                            // once for each barrier written, and only while the window exists and
                            // is visible.
                            IDockableWindow window = dalraRa.Common.UtilitiesDesktop.DockableBAWindow;
                            if (window != null && window.IsVisible())
                            {
                                IBAWindow baWindow = window.UserData as IBAWindow;
                                if (baWindow != null)
                                {
                                    baWindow.UpdateProjectExplorerPage();
                                }
                            }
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
                catch (Exception ex)
                {
                    throw new BAException(string.Format(RMW.GetStr("IDS_FAILEDTOEXECUTE", this), Name), ex);
                }
                finally
                {
                    ProgressorUtilities.HideProgressor(trackCancel);
                }
            }
        }


        /// <summary>
        /// The command is disabled when the extension is not enabled or the default license check
        /// has failed. Otherwise it is enabled only while the focus map has at least one selected
        /// graphic element.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                if (!dalraRa.Common.UtilitiesDesktop.IsBAExtensionEnabled(m_App)
                    || !LicenseCheckerForRequiredLayers.IsDefaultCheckSucceeded)
                {
                    return false;
                }
                
                IMxDocument mxDocument = m_App.Document as IMxDocument;

                IMap map = mxDocument.FocusMap;
                IGraphicsContainerSelect graphicsSel = map as IGraphicsContainerSelect;
                return graphicsSel.ElementSelectionCount > 0;
            }
        }

        /// <summary>
        /// There is no main component, because the work is done directly in OnClick.
        /// </summary>
        protected override IBA9Component MainComponent
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the small icon handle as an int. If loading failed before the handle was set,
        /// the value is zero.
        /// </summary>
        public override int SmallBitmap
        {
            get
            {
                return m_smallBitmap.ToInt32();
            }
        }

		#endregion
		
	}


    [Guid("710D28B2-3066-4ead-878B-0B0AD2FDD558")]
    [ComVisible(true)]
[ProgId("dalraRa.BAExtension.AddLayerAsBarrierCommand")]
    public class AddLayerAsBarrierCommand : dalraRa.Common.BaseCommand
    {
        #region class members

        private Bitmap m_smallBmp;
        private Bitmap m_bmp;
        private Bitmap m_largeBmp;

        private IntPtr m_smallBitmap;

        #endregion

        #region class constructor

        /// <summary>
        /// Loads the layer-barrier icons in the same way as the graphic command. Any load failure
        /// is only traced.
        /// </summary>
        public AddLayerAsBarrierCommand()
            : base()
        {
            m_caption = RMW.GetStr("IDS_ADD_LAYER_AS_BARRIER_TO_BA", this);
            m_message = RMW.GetStr("IDS_ADD_LAYER_AS_BARRIER_TO_BA", this);
            m_tooltip = RMW.GetStr("IDS_ADD_LAYER_AS_BARRIER_TO_BA", this);
            m_name = "AddLayerBarrier2BusinessAnalyst";

            try
            {
                m_smallBmp = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessBarriersLayer16.png"));
                m_smallBmp.MakeTransparent(m_smallBmp.GetPixel(0, 0));
                m_smallBitmap = m_smallBmp.GetHbitmap();

                m_largeBmp = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessBarriersLayer32.png"));
                m_largeBmp.MakeTransparent(m_largeBmp.GetPixel(0, 0));
                m_largeBitmap = m_largeBmp.GetHbitmap();

                m_bmp = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessBarriers16.png"));
                m_bmp.MakeTransparent(m_bmp.GetPixel(0, 0));
                m_bitmap = m_bmp.GetHbitmap();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "Invalid Bitmap");
            }

        }

        #endregion

        #region Overriden Class Methods

        public override void OnCreate(object hook)
        {
            base.OnCreate(hook);
        }

        public override void OnClick()
        {
            IMxDocument mxDocument = m_App.Document as IMxDocument;

            if (mxDocument != null)
            {
                // The as cast yields null for no selection or for any layer that is not a feature
                // layer, and the check below rejects that null, so the click then does nothing.
                IFeatureLayer fl = mxDocument.SelectedLayer as IFeatureLayer;

                if (fl is IFeatureLayer)
                {
                    CreateBarrier(fl);
                }
            }
        }

        /// <summary>
        /// Unlike the graphic command, this one does not depend on the selection to be enabled.
        /// With no feature layer selected, OnClick simply returns.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return dalraRa.Common.UtilitiesDesktop.IsBAExtensionEnabled(m_App)
                    && LicenseCheckerForRequiredLayers.IsDefaultCheckSucceeded;
            }
        }

        protected override IBA9Component MainComponent
        {
            get
            {
                return null;
            }
        }

        public override int SmallBitmap
        {
            get
            {
                return m_smallBitmap.ToInt32();
            }
        }

        #endregion

        /// <summary>
        /// Shows a one-step progressor and passes the source feature class, the layer name and that
        /// progressor to CreateBarrierFromFeatureClass, which builds the barrier. It then refreshes
        /// the explorer page if the window is visible. Exceptions are mapped as in the graphic
        /// command, and the progressor is hidden in every case.
        /// </summary>
        private void CreateBarrier(IFeatureLayer sourceFL)
        {
            ITrackCancel trackCancel =
                ProgressorUtilitiesDesktop.CreateStepProgressor(m_App, RMW.GetStr("IDS_CREATING_BARRIER", this), 0, 1);

            ProgressorUtilities.ShowProgressor(trackCancel);

            try
            {
                BABarrierWriter.CreateBarrierFromFeatureClass(sourceFL.FeatureClass, sourceFL.Name, trackCancel);

                IDockableWindow window = UtilitiesDesktop.DockableBAWindow;
                if (window != null && window.IsVisible())
                {
                    IBAWindow baWindow = window.UserData as IBAWindow;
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
            catch (Exception ex)
            {
                throw new BAException(string.Format(RMW.GetStr("IDS_FAILEDTOEXECUTE", this), Name), ex);
            }
            finally
            {
                ProgressorUtilities.HideProgressor(trackCancel);
            }
        }
    }
}

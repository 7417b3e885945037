/*
 * Wizard page for picking a geography-level layer from the map's layers. OnLoad restores the name
 * saved under PageName + ".GLLayerName" or, failing that, looks for the layer whose BDS standard
 * dataset ID matches a default set through SetDefaultCmbGLLayerID. The combo asks
 * cbGL_ValidateDataset about each candidate, which runs the CheckGLFeatureClass subscribers.
 * CheckGLFeatureClassUsingSegmentationBase is a ready-made check that can be attached to that
 * event. The chosen dataset is published as "SSGeographyLevelLayer", and the overridable
 * UpdateEnable enables Next whenever a layer is selected.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;

using dalraRa.Controls.Controls;
using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.GpFunctions;
using dalraRa.ReportingRuntime;

using BDSLib;

namespace dalraRa.BA9Segmentation
{
    [ClassInterface(ClassInterfaceType.None),
     Guid("F9DE96C4-AD30-4839-8838-9C94FC7B9042")]
	public class GLLayersSelectionPage : BaseStaticImagePage
	{
        /// <summary>
        /// Returns an error message for a candidate geography feature class; null or empty means it
        /// is accepted.
        /// </summary>
        public delegate string CheckGLFeatureClassHandler(IFeatureClass fc);
        CheckGLFeatureClassHandler m_checkGLFeatureClass = null;

		#region Designer Variables

        private string m_GLLayerName;
        private System.Windows.Forms.Label label1;
		protected LayersComboboxCtrl cbGL;
        /// <summary>
        /// Standard layer dataset ID used to preselect a layer when no saved name exists; empty
        /// disables that search.
        /// </summary>
        string m_strDefGLLayerID = "";

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.CheckBox cbAllZIPs;

		#endregion
		
		public GLLayersSelectionPage()
		{
            // Required for Windows Form Designer support
            Utilities.InitUICulture();
            InitializeComponent();

            cbAllZIPs.Text = string.Format(RMW.GetStr("IDS_INCLUDE_ALL_ZIP_CODES", this), DatasetUtilities.ReadSegmentationUIValue("IDS_POSTAL_CODE_TITLE"));
		}


        /// <summary>
        /// Rejects any feature class that is not BDS-backed, then delegates to
        /// CheckGLAndGetErrMessage with the segmentation base chosen in the result property
        /// "SSProfilesBase".
        /// </summary>
        public string CheckGLFeatureClassUsingSegmentationBase(IFeatureClass fc)
        {
            if (!Utilities.IsFeatureClassBDS(fc))
                return RMW.GetStr("IDS_GEOGRAPHY_LAYER_HAS_TO", this);

            // Default used when reading the property throws; a non-string value instead becomes
            // null through the as cast.
            string segmentationBase = SegmentationBasesFieldsProvider.Bases[0];
            try
            {
                segmentationBase = m_resultProperties.GetProperty("SSProfilesBase") as string;
            }
            catch { }

            return GPMarketAnalysisReportBase.CheckGLAndGetErrMessage(fc, segmentationBase);
        }


        /// <summary>
        /// Only takes effect if called before OnLoad and no layer name was restored from saved
        /// settings.
        /// </summary>
        public void SetDefaultCmbGLLayerID(string val)
        {
            m_strDefGLLayerID = val;
        }


        public override bool OnLoad()
        {
            bool res = base.OnLoad();

            cbGL.Application = this.m_application;
            cbGL.DatasetType = DatasetTypes.Layers;
            cbGL.ExpandGroupLayers = true;
            cbGL.Filter = 4;

            if (m_GLLayerName != string.Empty)
            {
                cbGL.SelectedName = m_GLLayerName;
            }
            else if (m_strDefGLLayerID != null && m_strDefGLLayerID != string.Empty)
            {
                // Walks the combo's datasets and selects the first layer whose BDS reader reports
                // the default ID, compared case-insensitively; if none matches, the combo
                // selection is left unchanged.
                ArrayList aL = this.cbGL.DatasetsList;

                foreach (IDataset ds in aL)
                {
                    ILayer Pl = ds as ILayer;
                    if (Pl != null)
                    {
                        IBDSReader bdsReader = Utilities.GetBDSReader(Pl);
                        if (bdsReader != null)
                        {
                            if (string.Compare(bdsReader.StandardLayerDatasetID, m_strDefGLLayerID, true) == 0)
                            {
                                m_GLLayerName = Pl.Name;
                                this.cbGL.SelectedName = m_GLLayerName;
                                break;
                            }
                        }
                    }
                }
            }

            // Runs the change handler once for the restored selection so derived overrides and the
            // Next button state reflect it.
            cbGL_OnSelectedDatasetChanged(cbGL, new EventArgs());
            return res;
        }

        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            try
            {
                // On failure an earlier name is kept, otherwise the field becomes empty so OnLoad
                // falls through to the default-ID search.
                m_GLLayerName = (string)propertySet.GetProperty(PageName + ".GLLayerName");
            }
            catch
            {
                if (m_GLLayerName == null)
                    m_GLLayerName = string.Empty;
            }
        }

        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            propertySet.SetProperty(PageName + ".GLLayerName", cbGL.SelectedName);
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;

            // Published as the selected dataset itself, not its name, for later pages to read.
            propertySet.SetProperty("SSGeographyLevelLayer", cbGL.SelectedDataset);
        }

        public event CheckGLFeatureClassHandler CheckGLFeatureClass
        {
            // Explicit accessors store subscribers in the field that OnCheckGLFeatureClass
            // invokes.
            add { m_checkGLFeatureClass = (CheckGLFeatureClassHandler)Delegate.Combine(m_checkGLFeatureClass, value); }
            remove { m_checkGLFeatureClass = (CheckGLFeatureClassHandler)Delegate.Remove(m_checkGLFeatureClass, value); }
        }

        protected virtual string OnCheckGLFeatureClass(IFeatureClass fc)
        {
            // No subscriber means "" and every feature layer passes validation.
            string ret = "";
            if (m_checkGLFeatureClass != null)
                ret = m_checkGLFeatureClass(fc);

            return ret;
        }


        /// <summary>
        /// Write-only: replaces the text of the label above the combo.
        /// </summary>
        public string TopText
        {
            set
            {
                label1.Text = value;
            }
        }

        /// <summary>
        /// Derived pages override this and call the base first, so UpdateEnable runs before their
        /// own updates.
        /// </summary>
        protected virtual void cbGL_OnSelectedDatasetChanged(object sender, System.EventArgs e)
		{
            IFeatureLayer featL = cbGL.SelectedDataset as IFeatureLayer;
            if (featL != null)
                OnCheckGLFeatureClass(featL.FeatureClass);
            else
                RMW.GetStr("IDS_ERR_INVALID_DS", this);

            UpdateEnable();
		}

		/// <summary>
		/// Called by the combo per candidate dataset; only feature layers whose check returns an
		/// empty or null message are marked valid.
		/// </summary>
		private void cbGL_ValidateDataset(object sender, LayersComboboxCtrl.ValidateDatasetEventArgs e)
		{
			bool isValid = false;
			IDataset ds = e.Dataset;
			if (ds != null)
			{
                IFeatureLayer featL = ds as IFeatureLayer;
                if (featL != null)
				{
					string strErr = this.OnCheckGLFeatureClass(featL.FeatureClass);
					if ((strErr == null) || (strErr.Length == 0))
					{
						if ((ILayer)featL != null)
							isValid = true;
					}
                }
			}
			
			e.IsValidDataset = isValid;		
		}

        protected virtual void UpdateEnable()
        {
            // Next depends only on some dataset being selected; derived pages can further restrict
            // it.
            bool enable = this.cbGL.SelectedDataset != null;
            Wizard.EnableNext(enable);
        }

        #region Clean up
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        #endregion

        #region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GLLayersSelectionPage));
			this.label1 = new System.Windows.Forms.Label();
			this.cbGL = new LayersComboboxCtrl();
			this.label3 = new System.Windows.Forms.Label();
			this.cbAllZIPs = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// cbGL
			// 
			this.cbGL.BDSOnTop = false;
			this.cbGL.CanOpenFromFile = false;
			this.cbGL.DatasetType = dalraRa.Common.DatasetTypes.Layers;
			this.cbGL.ExclusionItems = null;
			this.cbGL.ExpandGroupLayers = true;
			this.cbGL.FileType = 0;
			this.cbGL.Filter = 0;
			this.cbGL.HelpID = 0;
			this.cbGL.LayerComboName = null;
			resources.ApplyResources(this.cbGL, "cbGL");
			this.cbGL.Name = "cbGL";
			this.cbGL.NoneItemText = null;
			this.cbGL.SelectedIndex = -1;
			this.cbGL.SelectedPath = null;
			this.cbGL.ShowNoneValue = false;
			this.cbGL.OnSelectedDatasetChanged += new dalraRa.Controls.Controls.LayersComboboxCtrl.SelectedDatasetChanged(this.cbGL_OnSelectedDatasetChanged);
			this.cbGL.ValidateDataset += new dalraRa.Controls.Controls.LayersComboboxCtrl.ValidateDatasetEventHandler(this.cbGL_ValidateDataset);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// cbAllZIPs
			// 
			resources.ApplyResources(this.cbAllZIPs, "cbAllZIPs");
			this.cbAllZIPs.Name = "cbAllZIPs";
			this.cbAllZIPs.UseVisualStyleBackColor = true;
			// 
			// GLLayersSelectionPage
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.cbGL);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label1);
			this.Name = "GLLayersSelectionPage";
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.label3, 0);
			this.Controls.SetChildIndex(this.cbGL, 0);
			this.ResumeLayout(false);

		}
		#endregion
	}
}

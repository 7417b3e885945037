/*
 * Lets the user pick a customer polygon layer and a geography-level layer, restores earlier picks
 * on load and hands the chosen layers back on deactivate. OnLoad sets up the two layer combos
 * once, restores the saved names and the use-selected flag, then runs both change handlers. The
 * handlers and the GL validation callback set or clear error-provider messages, and OnDeactivate
 * reads those messages to refuse leaving while either combo shows an error.
 */
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa;
using dalraRa.Controls.Controls;
using dalraRa.CommonPages;
using dalraRa.Common;


using System.Runtime.InteropServices;
using ESRI.ArcGIS.Framework;
using System.Windows.Forms;

using dalraRa.BA9Segmentation;
using dalraRa.GpFunctions;

using dalraRa.Controls;


namespace dalraRa.BA9Segmentation
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("A4E32089-601A-42b1-8A9B-28688551693C")]
    public partial class CustDemoProfileControl : CustomizationControlBase
    {
        public CustDemoProfileControl()
        {
            Utilities.InitUICulture();
            // Any exception thrown while building the components is swallowed, so the control is
            // still constructed but may be only partly initialized.
            try
            {
                InitializeComponent();
            }
            catch
            {
            }
        }

        public override bool OnLoad()
        {
            bool retVal = base.OnLoad();

            // The combo is set up only while it still reports the File dataset type; the block
            // switches it to Feature, so later OnLoad calls skip this setup and keep the current
            // selection.
            if (cbCustomers.DatasetType == DatasetTypes.File)
            {
                cbCustomers.Application = m_application;
                cbCustomers.DatasetType = DatasetTypes.Feature;
                cbCustomers.ExpandGroupLayers = true;
                cbCustomers.Filter = 9;
                ControlUtilities.SelectFirstLayer(cbCustomers, m_application, dalraRa.Common.MetadataValues.LayerTypes.Polygon);
            }


            if (cbGL.DatasetType == DatasetTypes.File)
            {
                cbGL.Application = m_application;
                cbGL.DatasetType = DatasetTypes.Feature;
                cbGL.ExpandGroupLayers = true;
                cbGL.Filter = 12;
            }


            object defVal = null;
            string prevCust = "";
            defVal = GetProperty("SSCustLayer", "CustomersLayerFile");
            if (defVal != null)
            {
                prevCust = (string)defVal;
            }

            string prevGL = "";
            defVal = GetProperty("SSGeographyLevelLayer", "GLLayerFile");
            if (defVal != null)
            {
                prevGL = (string)defVal;
            }

            cbCustomers.SelectedName = prevCust;
            cbGL.SelectedName = prevGL;

            // If the combo does not report the saved name after assignment, that layer could not
            // be restored, and the user is told which name failed through the @CUST_LYR@
            // placeholder; an empty saved name never raises the message.
            if (cbCustomers.SelectedName != prevCust && prevCust != "")
            {
                string msg = RMW.GetStr("IDS_ERR_RESTORE_CUST_LAYER", this);
                msg = msg.Replace("@CUST_LYR@", prevCust);
                Utilities.ShowMessage(this.Handle, msg, 0);
            }
            if (cbGL.SelectedName != prevGL && prevGL != "")
            {
                string msg = RMW.GetStr("IDS_ERR_RESTORE_GEO_LEVEL_LAYER", this);
                msg = msg.Replace("@GEO_LEVEL_LYR@", prevGL);
                Utilities.ShowMessage(this.Handle, msg, 0);
            }

            defVal = GetProperty("SSCustUseSelected", "CustomersLayerUseSelected");
            if (defVal != null)
            {
                cbUseSelected.Checked = (bool)defVal;
            }

            UpDateCheckBoxUseSelected();

            // Calling the handlers directly sets each combo's error text for the restored
            // selection, which OnDeactivate checks later.
            cbCustomers_OnSelectedDatasetChanged(cbCustomers, new EventArgs());
            cbGL_OnSelectedDatasetChanged(cbGL, new EventArgs());

            return retVal;

        }


        public override bool OnDeactivate()
        {
            bool retVal = base.OnDeactivate();

            // Any non-empty error text on either combo makes the page refuse deactivation, but the
            // current selections are still saved below.
            if (EP.GetError(cbCustomers) != "" || EP.GetError(cbGL) != "")
                retVal = false;

            SetParameter("SSCustLayer", "CustomersLayerFile", cbCustomers.SelectedName);
            SetParameter("SSGeographyLevelLayer", "GLLayerFile", cbGL.SelectedName);
            // A COMException from any SetParameter or SetResult call in this block marks the page
            // as not ready instead of propagating; the two layer names above are already saved by
            // then.
            try
            {
                SetParameter("SSCustUseSelected", "CustomersLayerUseSelected", cbUseSelected.Checked);

                SetResult("SSCustLayer", cbCustomers.SelectedDataset);
                SetResult("SSGeographyLevelLayer", cbGL.SelectedDataset);
                SetResult("SSCustUseSelected", cbUseSelected.Checked);
            }
            catch (COMException)
            {
                retVal = false;
            }

            return retVal;
        }

        private void cbCustomers_OnSelectedDatasetChanged(object sender, EventArgs e)
        {
            if (cbCustomers.SelectedName == "" || cbCustomers.SelectedName == null)
            {
                EP.SetError(cbCustomers, RMW.GetStr("IDS_ERR_SPECIFY_CUST_LYR", this));
            }
            else
            {
                EP.SetError(cbCustomers, "");
            }
            UpDateCheckBoxUseSelected();

        }

        private void cbGL_OnSelectedDatasetChanged(object sender, EventArgs e)
        {
            if (cbGL.SelectedName == "" || cbGL.SelectedName == null)
            {
                EP.SetError(cbGL, RMW.GetStr("IDS_ERR_SPECIFY_GEO_LEVEL_LYR", this));
            }
            else
            {
                // A chosen GL layer is handled as a feature layer; CheckGLFeatureClass returns the
                // names of required fields the feature class lacks, so an empty array means the
                // layer passes.
                IFeatureClass fc = ((IFeatureLayer)cbGL.SelectedDataset).FeatureClass;
                String[] res = GPCustDemoProfile.CheckGLFeatureClass(fc);
                if (res.Length > 0)
                {
                    EP.SetError(cbGL, GPCustDemoProfile.CreateAbsenteeFieldsErrMessage(res));
                }
                else
                {
                    EP.SetError(cbGL, "");
                }
            }
        }

        private void cbGL_ValidateDataset(object sender, LayersComboboxCtrl.ValidateDatasetEventArgs e)
        {
            // Acts as the combo's filter: a dataset is valid only when it is a feature layer whose
            // feature class gets a null or empty message from CheckGLAndGetErrMessage and that
            // also casts to ILayer; a null dataset or any other case leaves result false.
            bool result = false;
            IDataset ds = e.Dataset;
            if (ds != null)
            {
                ILayer layer = null;

                IFeatureLayer flayer = ds as IFeatureLayer;
                if (flayer != null)
                {
                    string sErrMsg;
                    sErrMsg = GPCustDemoProfile.CheckGLAndGetErrMessage(flayer.FeatureClass);
                    if (sErrMsg == null || sErrMsg.Length == 0)
                    {
                        layer = flayer as ILayer;
                        if (layer != null)
                            result = true;
                    }
                }
            }
            e.IsValidDataset = result;
        }

        private void UpDateCheckBoxUseSelected()
        {
            // The checkbox is enabled only when the customer layer has a selection set with at
            // least one feature, so a layer with 0 selected features disables it; a disabled
            // checkbox is then forced unchecked, even if a true value was restored.
            if (cbCustomers.SelectedDataset != null)
            {
                cbUseSelected.Enabled = ((IFeatureSelection)
                    cbCustomers.SelectedDataset).SelectionSet != null &&
                    ((IFeatureSelection)cbCustomers.SelectedDataset).SelectionSet.Count > 0;
            }
            else
            {
                cbUseSelected.Enabled = false;
            }

            if (!cbUseSelected.Enabled)
                cbUseSelected.Checked = false;
        }
    }
}

/*
 * Hosts the smart map search panel in ArcMap by tying a SmartMapSearchManager to a layer tree, a
 * WPF summarizations list, field and apply buttons and an auto-update checkbox. Init builds the
 * manager from the focus map and a cloned active-view extent; Start and Stop attach and detach the
 * visible-bounds handler. Layer selection, extent changes, the Apply button and manager match
 * changes all lead to UpdateLayer. UpdateLayer copies the matched features into an in-memory
 * feature class shown through one reused thematic layer. The m_updatingManager flag makes the
 * rebuild steps return early while the control itself is writing into the manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using dalraRa.Common;
using dalraRa.GpFunctions;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common.UI;
using System.Windows.Forms.Integration;
using dalraRa.BAExtension.SmartMapSearch;
using System.Windows.Threading;

namespace dalraRa.BAExtension.SmartMapSearch
{
    public partial class SmartMapSearchControl : System.Windows.Forms.UserControl
    {
        #region Variables

        private IApplication m_app;
        private SmartMapSearchManager __manager;
        /// <summary>
        /// Created on first rebuild and kept, so the map holds a single result layer whose feature
        /// class is swapped on each update.
        /// </summary>
        private IFeatureLayer _thematicLayer;
        /// <summary>
        /// True while this control writes extent or layer into the manager, so change events raised
        /// by those writes do not rebuild the layer mid-update.
        /// </summary>
        private bool m_updatingManager;
        #endregion

        #region Constructor
        public SmartMapSearchControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Public methods
        public void Init(IApplication app)
        {
            m_app = app;

            // The extent is cloned so the manager holds its own envelope rather than the view's
            // object.
            Manager = new SmartMapSearchManager 
            {
                FocusMap = (m_app.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument).FocusMap as Map,
                CurrentExtent = ((m_app.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument).ActivatedView.Extent as IClone).Clone() as IEnvelope
            };
        }

        public void Start()
        {
            MxDoc.VisibleBoundsUpdated += MxDoc_VisibleBoundsUpdated;
        }

        public void Stop()
        {
            MxDoc.VisibleBoundsUpdated -= MxDoc_VisibleBoundsUpdated;

            // Resets the manager only when a layer is actually selected.
            if (Manager != null && Manager.SelectedLayer != null)
                Manager.SelectedLayer = null;
        }

        #endregion

        #region Extension
        void MxDoc_VisibleBoundsUpdated(ESRI.ArcGIS.Display.IDisplayTransformation obj)
        {
            // Without auto-update, map navigation changes nothing; with it, the fitted bounds
            // become the manager's extent.
            if (chbAutoUpdate.Checked)
                UpdateMapFeaturesAndStatistics(MxDoc.FittedBounds);
        }
        #endregion

        #region Internal methods

        public SmartMapSearchManager Manager
        {
            get
            {
                return __manager;
            }
            set
            {
                // Assigning the same manager again does not subscribe a second handler.
                if (__manager != value)
                {
                    __manager = value;
                    SignManagerEvents();
                }
            }
        }

        private void SignManagerEvents()
        {
            if (__manager == null)
                return;

            // The WPF summarizations list binds directly to the manager.
            m_summarizationsList.DataContext = Manager;

            Manager.PropertyChanged += (object sender, PropertyChangedEventArgs e) => 
            {
                switch (e.PropertyName)
                {
                    case "SelectedLayer":
                        if (tvLayersControl1.SelectedLayer != Manager.SelectedLayer) // this check may kill the recursion of event, caused by tvlayer
                            tvLayersControl1.SelectedLayer = Manager.SelectedLayer;
                        break;
                    case "MatchedFeatures":
                        // The label shows the count followed by a localized suffix, for example 12
                        // matches gives "12" plus that text.
                        m_labelFeaturesNumber.Text = Manager.MatchedFeatures.Length + res.localization.IDS_MATCHEDFEATURES;

                        // update match rate picture
                        var assemblyName = this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res." + 
                            (Manager.MatchedFeatures.Length > 0 ? "GenericCheckMarkGreen16.png" : "GenericError16.png"));
                        // The green check icon is used when at least one feature matched, the
                        // error icon when none did.
                        pictureBox1.Image = new System.Drawing.Bitmap(assemblyName); 

                        // While m_updatingManager is set, this call returns at once, so match
                        // changes caused by the control's own writes do not rebuild here.
                        if (chbAutoUpdate.Checked)
                            UpdateLayer();
                        break;
                    default:
                        break;
                }
            };
        }

        private void SignLayerEvents()
        {
        }

        private void OnSelectedLayerChanged()
        {
            if (m_updatingManager)
                return;

            try
            {
                m_updatingManager = true;
                // The extent is refreshed before the layer is set, so matches for the new layer
                // use the current view.
                Manager.CurrentExtent = ((m_app.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument).ActiveView.Extent as IClone).Clone() as IEnvelope;
                Manager.SelectedLayer = tvLayersControl1.SelectedLayer;
            }
            finally
            {
                m_updatingManager = false;
            }

            // Runs after the flag is cleared; inside the try block UpdateLayer would have returned
            // without doing anything.
            if (chbAutoUpdate.Checked)
                UpdateLayer();
        }

        private void m_buttonFields_Click(object sender, EventArgs e)
        {
            if (Manager == null)
                return;

            List<Variable> availableFields = new List<Variable>(Manager.AppropriateFields());
            // No selected fields yields an empty preselection.
            string[] selectedFieldNames = Manager.SelectedFields == null ? new string[] {} : (from v in Manager.SelectedFields select v.Name).ToArray();

            // Parents the modal dialog to the ArcMap main window handle.
            System.Windows.Forms.IWin32Window wnd = new WindowObject(Utilities.GetApplicationHWHD());
            SelectFieldsWindow selectFieldsWindow = new SelectFieldsWindow();
            selectFieldsWindow.AddItems(availableFields);
            selectFieldsWindow.SelectedNames = selectedFieldNames;

            if (selectFieldsWindow.ShowDialog(wnd) == System.Windows.Forms.DialogResult.OK)
            {
                // Names returned by the dialog are mapped back to Variable objects through a fresh
                // field list; a name missing from that list throws KeyNotFoundException.
                Dictionary<string, Variable> variablesDict =
                    Manager.AppropriateFields().ToDictionary(v => v.Name);

                selectedFieldNames = selectFieldsWindow.SelectedNames;
                Variable[] newSelectedFields = new Variable[selectedFieldNames.Length];
                for (int i = 0; i < selectedFieldNames.Length; i++)
                    newSelectedFields[i] = variablesDict[selectedFieldNames[i]];

                // The new selection keeps the order the dialog returns its names in.
                Manager.SelectedFields = newSelectedFields;
            }
        }


        private void m_buttonApply_Click(object sender, EventArgs e)
        {
            UpdateLayer();
        }

        private void m_buttonHelp_Click(object sender, EventArgs e)
        {
            ContextHelpUtilities.ShowPageHelp("dalraRa.BAExtension.SmartMapSearch.SmartMapSearchControl", this);
        }

        private void chbAutoUpdate_CheckedChanged(object sender, EventArgs e)
        {
            // Only checking the box triggers an immediate refresh; unchecking leaves the current
            // result layer as it is.
            if (chbAutoUpdate.Checked)
                UpdateMapFeaturesAndStatistics();
        }

        private void UpdateMapFeaturesAndStatistics()
        {
            UpdateMapFeaturesAndStatistics(null);
        }

        /// <summary>
        /// A null bounds means a clone of the active view's extent is used instead.
        /// </summary>
        private void UpdateMapFeaturesAndStatistics(IEnvelope bounds)
        {
            try
            {
                if (m_updatingManager)
                    return;

                try
                {
                    m_updatingManager = true;
                    if (bounds != null)
                        Manager.CurrentExtent = bounds;
                    else
                        Manager.CurrentExtent = ((m_app.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument).ActiveView.Extent as IClone).Clone() as IEnvelope;
                }
                finally
                {
                    m_updatingManager = false;
                }
                // Called after the flag is cleared; the outer catch swallows any failure,
                // including one from the rebuild.
                UpdateLayer();
            }
            catch
            {

            }
        }

        private void UpdateLayer()
        {
            // Skips rebuilding while the control is pushing values into the manager.
            if (m_updatingManager)
                return;

            if (Manager != null && Manager.SelectedLayer != null)
            {
                using (MxDoc.Update())
                {
                    // selected layer's feature class
                    var selectedFC = ((Manager.SelectedLayer as IFeatureLayer).FeatureClass);

                    // The fields of the thematic layer consist of ID, Name and the selected by user fields,
                    // if the layer is BDS. Otherwise - take all editable non-system fields of the layer
                    List<string> thematicLayerFields = new List<string>();
                    // A non-null reader gives the ID field, the Name field and the user's chosen
                    // fields; otherwise all editable non-system fields are copied.
                    var reader = Utilities.GetBDSReader(selectedFC);
                    if (reader != null)
                    {
                        var dsInfo = (reader.MainLayer as BDSLib.IBDSTable).DataSourceInfo;

                        // FindField returns -1 for a missing field, so a configured but absent ID
                        // field is left out.
                        if (!string.IsNullOrEmpty(dsInfo.IDFieldName) && selectedFC.FindField(dsInfo.IDFieldName) >= 0)
                            thematicLayerFields.Add(dsInfo.IDFieldName);

                        if (!string.IsNullOrEmpty(dsInfo.NameFieldName) && selectedFC.FindField(dsInfo.NameFieldName) >= 0)
                            thematicLayerFields.Add(dsInfo.NameFieldName);

                        if (Manager.SelectedFields != null)
                            thematicLayerFields.AddRange(from v in Manager.SelectedFields select v.Name);
                    }
                    else
                    {
                        foreach (IField field in selectedFC.Fields.AsEnumerable())
                            if (field.IsFieldNonSystem() && field.Editable)
                                thematicLayerFields.Add(field.Name);
                    }

                    // our global progress dialog
                    ESRI.ArcGIS.Framework.IProgressDialogFactory progressDialogFactory = new ESRI.ArcGIS.Framework.ProgressDialogFactoryClass();
                    ESRI.ArcGIS.esriSystem.ITrackCancel trackCancel = new ESRI.ArcGIS.Display.CancelTrackerClass();
                    ESRI.ArcGIS.Framework.IProgressDialog2 progressDlg = progressDialogFactory.Create(trackCancel, this.Handle.ToInt32()) as ESRI.ArcGIS.Framework.IProgressDialog2;
                    progressDlg.Title = RMW.GetStr("IDS_WORKING", typeof(GPSimpleRing));

                    var matchedFeatures = Manager.MatchedFeatures;

                    // The progressor counts in tenths of the matches; for example 250 matches
                    // gives a range of 0 to 25 with step 1.
                    ProgressorUtilities.SetRange(trackCancel, 0, matchedFeatures.Length / 10, 1);
                    ProgressorUtilities.ShowProgressor(trackCancel);
                    ProgressorUtilities.SetMessage(trackCancel, res.localization.IDS_SMS_DISPLAYING_FEATURES);

                    IFeatureClass fc;
                    try
                    {
                        ESRI.ArcGIS.Geodatabase.IFeatureCursor featureCursor = null;
                        // With no matches the cursor stays null and Fill receives no rows to copy.
                        if (matchedFeatures != null && matchedFeatures.Length > 0)
                            featureCursor = selectedFC.GetFeatures(matchedFeatures, true);

                        fc = InMemoryFeatureClass.Fill(selectedFC, featureCursor, thematicLayerFields, trackCancel);
                    }
                    finally
                    {
                        // The progressor is hidden even when filling the feature class throws.
                        ProgressorUtilities.HideProgressor(trackCancel);
                    }

                    if (_thematicLayer == null)
                        _thematicLayer = new FeatureLayerClass { Name = "Smart Map Search Layer" };

                    _thematicLayer.FeatureClass = fc;

                    // Compares layers by reference, so the thematic layer is added to the map only
                    // once and later updates just replace its feature class.
                    bool layerIsInMap = false;
                    for (int i = 0; i < Manager.FocusMap.LayerCount; i++)
                        if (Manager.FocusMap.get_Layer(i) == _thematicLayer)
                        {
                            layerIsInMap = true;
                            break;
                        }

                    if (!layerIsInMap)
                        Manager.FocusMap.AddLayer(_thematicLayer);
                }
            }
        }
        #endregion

        
    }
}

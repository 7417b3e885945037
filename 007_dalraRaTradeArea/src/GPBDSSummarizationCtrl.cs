/*
 * Geoprocessing dialog control that edits a string value by letting the user pick a numeric field
 * or BDS summarization from one combo box. The host calls Initialize with the editor, the property
 * name and a comma-separated dependency list, and Initialize triggers Refresh. Refresh looks up
 * the dependent parameter's feature layer, loads its fields into the combo box and mirrors the
 * editor's enabled state. Each selection change writes the chosen field name back to the editor as
 * a GPString.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.GeoprocessingUI;
using dalraRa.Controls;
using dalraRa.Common;
using dalraRa.Controls.GPControls;
using BAInterfaces;

namespace dalraRa.TradeArea
{
	[Guid("B13DAF7E-B8BF-4a31-8D05-E147158B6F61"),
	ClassInterface(ClassInterfaceType.None)]
	public class GPBDSSummarizationCtrl : UserControl, IMdElementCtrl
    {
        /// <summary>
        /// Filled by InitializeComponent. Refresh later switches it to numeric fields with BDS
        /// summarizations shown.
        /// </summary>
        private Controls.GPControls.TVCombobox summarizationsCtrl;
        /// <summary>
        /// One GPString instance is reused for every value written back to the editor.
        /// </summary>
        private GPString m_gpString = new GPStringClass();
        private IMdElementEditor m_editor;
        private string m_valName;
        /// <summary>
        /// Comma-separated parameter names. Refresh uses only the last name in the list.
        /// </summary>
        private string m_Dependencies;
        /// <summary> 
        /// Required designer variable.
        /// </summary>       
        private System.ComponentModel.Container components = null;

        public GPBDSSummarizationCtrl()
        {
            Utilities.InitUICulture();
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GPBDSSummarizationCtrl));
            this.summarizationsCtrl = new dalraRa.Controls.GPControls.TVCombobox();
            this.SuspendLayout();
            // 
            // summarizationsCtrl
            // 
            resources.ApplyResources(this.summarizationsCtrl, "summarizationsCtrl");
            this.summarizationsCtrl.CausesValidation = false;
            this.summarizationsCtrl.Fields = null;
            this.summarizationsCtrl.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.tvcbffAllFields;
            this.summarizationsCtrl.Name = "summarizationsCtrl";
            this.summarizationsCtrl.NoneFieldPresent = false;
            this.summarizationsCtrl.SelectedFieldName = "";
            this.summarizationsCtrl.SelectedIndex = -1;
            this.summarizationsCtrl.SelectedName = "";
            this.summarizationsCtrl.ShowBDSSummarizations = false;
            this.summarizationsCtrl.ShowSummarizations = false;
            this.summarizationsCtrl.OnSelectedFieldChanged += new dalraRa.Controls.GPControls.TVCombobox.SelectedFieldChanged(this.summarizationsCtrl_OnSelectedFieldChanged);
            // 
            // GPBDSSummarizationCtrl
            // 
            this.Controls.Add(this.summarizationsCtrl);
            this.Name = "GPBDSSummarizationCtrl";
            resources.ApplyResources(this, "$this");
            this.SizeChanged += new System.EventHandler(this.OnSizeChanged);
            this.ResumeLayout(false);

        }
        #endregion

        #region Events Handlers
        private void OnSizeChanged(object sender, EventArgs e)
        {
            // A zero height is replaced by the designed height stored under "$this.Size" in the
            // control's resources, so the control never collapses to zero height.
            if (this.Height == 0)
            {
                System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(GPBDSSummarizationCtrl));
                this.Height = ((System.Drawing.Size)(resources.GetObject("$this.Size"))).Height;
            }
        }
        #endregion
        #region IMdElementCtrl Members
        public void Uninitialize()
        {
        }

        /// <summary>
        /// The editor, property name and dependencies must be stored before Refresh runs, because
        /// Refresh reads all three.
        /// </summary>
        public void Initialize(ESRI.ArcGIS.GeoprocessingUI.IMdElementEditor editor, string propname, string Dependencies)
        {
            m_editor = editor;
            m_valName = propname;
            m_Dependencies = Dependencies;
            Refresh();
        }

        public void Refresh()
        {
            // The loop keeps the last entry only: "A,B" gives "B". An empty list gives "", because
            // Split returns one empty element.
            string[] strDependence = m_Dependencies.Split(',');
            string strDependsOnParams = string.Empty;
            foreach (string strDepend in strDependence)
            {
                strDependsOnParams = strDepend;
            }
            IGPValue val = m_editor.GetValue(strDependsOnParams);
            {
                if (val != null)
                {
                    IFeatureLayer fLayer = DBUtilities.GetFeatureLayer(Utilities.UnwrapGPValue(val));
                    // This reference comparison skips reloading when the same layer object is
                    // already bound, so the current selection survives repeated refreshes.
                    if ((object)fLayer != (object)summarizationsCtrl.Fields)
                    {
                        // If the value is not a feature layer, Fields ends up null. The filter is
                        // narrowed to numeric fields and BDS summarizations are turned on.
                        this.summarizationsCtrl.Fields = fLayer as ITableFields;
                        this.summarizationsCtrl.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.tvcbffNumericFields;
                        this.summarizationsCtrl.NoneFieldPresent = false;
                        this.summarizationsCtrl.ShowBDSSummarizations = true;
                    }
                }
                // The enabled state is re-read on every refresh, even when the dependent value is
                // null.
                this.summarizationsCtrl.Enabled = m_editor.GetEnabled(m_valName);
            }
        }

        #endregion

        #region OnEvents
        private void UpdateGPValue()
        {
            string val = "";
            // If reading the selection throws, an empty string is written instead.
            try
            {
                val = this.summarizationsCtrl.SelectedFieldName;
            }
            catch { }
            m_gpString.SetAsText(val);
            // The value is stored in the editor under the property name passed to Initialize.
            m_editor.SetValue(m_valName, m_gpString);
        }

        private void summarizationsCtrl_OnSelectedFieldChanged(object sender, EventArgs e)
        {
            UpdateGPValue();
        }

        #endregion
    }
}

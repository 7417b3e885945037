/*
 * Wizard page where the user picks how distance-decay areas are built: simple rings or drive time,
 * plus ring count, ring size and units. The radio buttons share one handler that swaps the image,
 * hint and unit list, and both text boxes share one validator that turns the wizard's Next button
 * on or off. OnLoad restores the saved analysis type, reruns validation and selects the units. The
 * properties publish the choice and a ring definition built from the text boxes. WriteResults asks
 * the matching GP function for its output fields and stores them on the property set and on the
 * owner component, where the TMC field page reads them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.Common;
using dalraRa.GpFunctions;
using dalraRa.Controls.Controls;

namespace dalraRa.TradeArea
{
	[System.Runtime.InteropServices.Guid("FC339FB4-8BAE-4a38-8B74-33235ADD3E45")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class DecayAreasWayPage : BaseWizardPage
	{
        /// <summary>
        /// One provider per text box, so each box shows and clears its own error icon.
        /// </summary>
        private ErrorProvider m_ringNumberError = new ErrorProvider(); 
        private ErrorProvider m_ringSizeError = new ErrorProvider();
        /// <summary>
        /// Starts as miles; OnLoad replaces it with the units that WizardUtilities.GetDistanceUnits
        /// resolves.
        /// </summary>
        private ESRI.ArcGIS.esriSystem.esriUnits m_units = ESRI.ArcGIS.esriSystem.esriUnits.esriMiles;
        private GroupBox groupBox;
        private PictureBox bitmapPicBox;
        private Label hintLabel;
        private Label TopLabel;
        private RadioButton optDriveTime;
        private RadioButton optSRing;
        private System.ComponentModel.Container components = null; 
        /// <summary>
        /// Images and hints share an index: 0 is simple ring and 1 is drive time, matching the
        /// branches in opt_CheckedChanged.
        /// </summary>
        private Bitmap[] m_bmbs = new Bitmap[3]; 
        private string[] m_hints = new string[3];
        /// <summary>
        /// OnLoad checks the radio button that matches this value.
        /// </summary>
        private AnalysisType m_analysisType = AnalysisType.SimpleRing; //default value
        private TextBox ringNumber;
        private TextBox ringSize;
        private ComboBox comboBox1;
        private GroupBox groupBox1;
        private Label label1;
        private Label label2;
        private RingsDefinition defaultRingsDefinition;

		public DecayAreasWayPage()
		{
            Utilities.InitUICulture();
			InitializeComponent();
			
            // The simple-ring hint comes from the component, while the drive-time hint comes from
            // a resource string.
            BAInterfaces.IBA9ComponentInfo component = new SimpleRingsComponent();
            m_bmbs[0] = UtilitiesDesktop.GetWizardPageImage(this,"dalraRa.TradeArea.res.DistanceDecaySmall.bmp");
            m_hints[0] = component.Hint;

			component = new DriveTimeComponent();
            m_bmbs[1] = UtilitiesDesktop.GetWizardPageImage(this,"dalraRa.TradeArea.res.DistanceDecayDriveTime.bmp");
            m_hints[1] = RMW.GetStr("IDS_DECAYAREASPAGE_DRIVETIME_HINT",this); 
            // A one-ring list holding "1" with unknown units, used for defaultRingsDefinition.
            ArrayList list = new ArrayList(1);
            list.Clear();
            list.Add("1");
            defaultRingsDefinition = new RingsDefinition(ESRI.ArcGIS.esriSystem.esriUnits.esriUnknownUnits, new StaticRingsCollection(list));
		}

        public override bool OnLoad()
        {
            bool retVal = base.OnLoad();

            // Setting Checked raises opt_CheckedChanged, which loads the image, the hint and the
            // matching unit list. Any other type, such as ThresholdRing, falls back to simple
            // ring.
            switch (m_analysisType)
            {
                case AnalysisType.SimpleRing:
                    optSRing.Checked = true;
                    break;

                case AnalysisType.DriveTime:
                    optDriveTime.Checked = true;
                    break;

                default:
                    optSRing.Checked = true;
                    break;
            }

            // Validates the current text on entry so the Next button matches the contents; the
            // handler ignores sender and e.
            ringNumber_TextChanged(this, null);

            // Units are selected after the radio buttons have set the combo's DataSource, because
            // replacing the DataSource changes the selection.
            m_units = WizardUtilities.GetDistanceUnits(m_wizardParams, m_resultProperties, PageName);
            comboBox1.SelectedValue = (int) m_units;

            return retVal;
        }

        protected override void WriteResults(ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
        {
            //Need to re-fill appropriate properties
            base.WriteResults(propertySet); 

            if (propertySet == null)
                return;

            //Get store layer
            IFeatureClass storeFeatureClass = null;
            IFeatureLayer storeLayer;
            // If the lookup fails, the error is swallowed and storeFeatureClass stays null when
            // passed to GetOutputFields.
            try
            {
                storeLayer = (IFeatureLayer)propertySet.GetProperty("StoresLayer");
                storeFeatureClass = storeLayer.FeatureClass;
            }
            catch
            {
            }

            //determine Analysis Type
            BaseGPFunction gpFunc = null;
            // If neither option is checked, gpFunc stays null and no output fields are written.
            if (this.optSRing.Checked)
                gpFunc = new GpFunctions.GPSimpleRing();
            else if (this.optDriveTime.Checked)
                gpFunc = new GpFunctions.GPDriveTime(); 

            if(gpFunc != null)
            {
                // The fields go to both the property set and the owner; DecayTMCFieldPage.OnLoad
                // reads them from the owner and throws if they are missing.
                IFields outFields = gpFunc.GetOutputFields(storeFeatureClass);
                //and write needed parameters                
                propertySet.SetProperty("DistanceDecayResultantFields", outFields);
                ((BaseComponent) Owner).SetProperty("DistanceDecayResultantFields", outFields);
            }
        }

        #region Properties

        [WizardParamProperty(DefaultValue = 1)]
        [ResultProperty(LinkedTo = "DistanceDecayAreaCreationWay")]
        public int SelectedAnalysisType
        {
            get
            {
                return (int)m_analysisType;
            }
            set
            {
                m_analysisType = (AnalysisType)value;
            }
        }

        /// <summary>
        /// Always reports true, whatever the wizard parameter default is.
        /// </summary>
        [WizardParamProperty(DefaultValue = false)]
        [SharedResultProperty(LinkedTo = "DONUT")]
        public bool Donut
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Always reports false.
        /// </summary>
        [WizardParamProperty(DefaultValue = false)]
        [SharedResultProperty(LinkedTo = "REMOVE_OVERLAP")]
        public bool RemoveOverlap
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// The cast needs a selected item, because SelectedValue is null when nothing is selected.
        /// </summary>
        [SharedResultProperty(LinkedTo = "MeasureUnits")]
        public int MeasureUnits
        {
            get
            {
                return (int)(comboBox1.SelectedValue);
            }
            set
            {
                comboBox1.SelectedValue = value;
            }
        }

        /// <summary>
        /// Builds evenly spaced cumulative distances stored as strings: 3 rings of size 1.5 gives
        /// "1.5", "3", "4.5". A count of zero or less gives an empty list. Any parse or cast
        /// failure returns null.
        /// </summary>
        [SharedResultProperty(LinkedTo = "RingsDefinition")]
        public RingsDefinition RingsDef
        {
            get
            {
                try
                {
                    int nRings = int.Parse(ringNumber.Text);
                    double ringSize = double.Parse(this.ringSize.Text);
                    ArrayList ringsCollection = new ArrayList(1);                    
                    ringsCollection.Clear();
                    for (int i = 0; i < nRings; i++)
                    {
                        double val = (i + 1) * ringSize;
                        ringsCollection.Add(val.ToString());
                    }

                    RingsDefinition retDef = new RingsDefinition((ESRI.ArcGIS.esriSystem.esriUnits) this.comboBox1.SelectedValue, 
                            new StaticRingsCollection(ringsCollection));
                    return retDef;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Stores only the ring count and size; units travel separately through MeasureUnits.
        /// </summary>
        [WizardParamProperty]
        public string RingsDefSerialized
        {
            get
            {
                // RingsDef can be null here, and that null is passed to the serializer.
                RingsDefinition def = RingsDef;
                return Utilities.SerializeToXml<RingsDefinition>(def);
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                    return;
                RingsDefinition def = Utilities.DeserializeFromXml<RingsDefinition>(value);
                if (def == null || def.StaticRings == null || def.StaticRings.Rings == null)
                    return;
                // Reverses RingsDef: the size is taken from the first ring and the count from the
                // number of rings, so "1.5", "3", "4.5" restores size 1.5 and count 3.
                ringSize.Text = def.StaticRings.Rings[0].ToString();
                ringNumber.Text = def.StaticRings.Rings.Count.ToString();                           
            }
        }

        /// <summary>
        /// Publishes the display text of the selected unit, not its numeric value.
        /// </summary>
        [SharedResultProperty(LinkedTo = "DistUnits")]
        public string DistUnits
        {
            get
            {
                return comboBox1.Text;
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Both radio buttons raise this handler, so one click runs it twice (once for the uncheck,
        /// once for the check). Each run reads the current Checked state, so the last run wins.
        /// </summary>
        private void opt_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.optSRing.Checked)
            {
                this.m_analysisType = AnalysisType.SimpleRing;
                this.bitmapPicBox.Image = m_bmbs[0];
                this.hintLabel.Text = m_hints[0];
                // Replacing the DataSource swaps the unit list, so any units selected earlier must
                // be set again afterward.
                this.comboBox1.DataSource = Utilities.DISTANCE_UNITS_WITH_NAMES;
                this.comboBox1.DisplayMember = "Name";
                this.comboBox1.ValueMember = "Value";
            }
            else if (this.optDriveTime.Checked)
            {
                this.m_analysisType = AnalysisType.DriveTime;
                this.bitmapPicBox.Image = m_bmbs[1];
                this.hintLabel.Text = m_hints[1];
                this.comboBox1.DataSource = Utilities.DRIVE_TIME_UNITS;
                this.comboBox1.DisplayMember = "Name";
                this.comboBox1.ValueMember = "Value";
            }
            else
            {
                // Reached only when neither button is checked; the unit combo is left unchanged.
                this.m_analysisType = AnalysisType.ThresholdRing;
                this.bitmapPicBox.Image = m_bmbs[2];
                this.hintLabel.Text = m_hints[2];
            }
        }

        /// <summary>
        /// Shared by both text boxes. Both are checked on every change so that Next reflects the
        /// two boxes together.
        /// </summary>
        private void ringNumber_TextChanged(object sender, System.EventArgs e)
        {
            bool error = false;
            try
            {
                int val = int.Parse(ringNumber.Text);
                // The throw sends a zero or negative count to the same error path as unparsable
                // text.
                if (val <= 0)
                    throw(new BAException(""));
                m_ringNumberError.SetError(ringNumber, "");
            }
            catch
            {
                m_ringNumberError.SetError(ringNumber, RMW.GetStr("IDS_INVALID_NUMBER_OF_RINGS", this));
                error = true;
            }

            try
            {
                // Any parseable number is accepted here, including zero and negative values.
                double val = double.Parse(ringSize.Text);
                m_ringSizeError.SetError(ringSize, "");
            }
            catch
            {
                m_ringSizeError.SetError(ringSize, RMW.GetStr("IDS_INVALID_SIZE_OF_RINGS", this));
                error = true;
            }
            // Next is enabled only when both boxes pass.
            Wizard.EnableNext(!error);
        }
     
        #endregion


        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Child components are released only on an explicit dispose, not during finalization.
            if ( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DecayAreasWayPage));
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.bitmapPicBox = new System.Windows.Forms.PictureBox();
            this.hintLabel = new System.Windows.Forms.Label();
            this.TopLabel = new System.Windows.Forms.Label();
            this.optDriveTime = new System.Windows.Forms.RadioButton();
            this.optSRing = new System.Windows.Forms.RadioButton();
            this.ringNumber = new System.Windows.Forms.TextBox();
            this.ringSize = new System.Windows.Forms.TextBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox
            // 
            this.groupBox.Controls.Add(this.bitmapPicBox);
            this.groupBox.Controls.Add(this.hintLabel);
            this.groupBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            resources.ApplyResources(this.groupBox, "groupBox");
            this.groupBox.Name = "groupBox";
            this.groupBox.TabStop = false;
            // 
            // bitmapPicBox
            // 
            resources.ApplyResources(this.bitmapPicBox, "bitmapPicBox");
            this.bitmapPicBox.Name = "bitmapPicBox";
            this.bitmapPicBox.TabStop = false;
            // 
            // hintLabel
            // 
            resources.ApplyResources(this.hintLabel, "hintLabel");
            this.hintLabel.Name = "hintLabel";
            // 
            // TopLabel
            // 
            resources.ApplyResources(this.TopLabel, "TopLabel");
            this.TopLabel.Name = "TopLabel";
            // 
            // optDriveTime
            // 
            resources.ApplyResources(this.optDriveTime, "optDriveTime");
            this.optDriveTime.Name = "optDriveTime";
            this.optDriveTime.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
            // 
            // optSRing
            // 
            resources.ApplyResources(this.optSRing, "optSRing");
            this.optSRing.Name = "optSRing";
            this.optSRing.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
            // 
            // ringNumber
            // 
            resources.ApplyResources(this.ringNumber, "ringNumber");
            this.ringNumber.Name = "ringNumber";
            this.ringNumber.TextChanged += new System.EventHandler(this.ringNumber_TextChanged);
            // 
            // ringSize
            // 
            resources.ApplyResources(this.ringSize, "ringSize");
            this.ringSize.Name = "ringSize";
            this.ringSize.TextChanged += new System.EventHandler(this.ringNumber_TextChanged);
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.Name = "comboBox1";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // DecayAreasWayPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.ringSize);
            this.Controls.Add(this.ringNumber);
            this.Controls.Add(this.groupBox);
            this.Controls.Add(this.TopLabel);
            this.Controls.Add(this.optDriveTime);
            this.Controls.Add(this.optSRing);
            this.Controls.Add(this.groupBox1);
            this.Name = "DecayAreasWayPage";
            this.groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}

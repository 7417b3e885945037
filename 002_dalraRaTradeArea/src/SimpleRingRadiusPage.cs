/*
 * Builds a wizard page for simple ring trade areas: the units, the ring radii, the remove-overlap
 * option and the donut option. Init creates the controls and fills the units list.
 * ReadFromPropertySet loads the saved values into fields, and OnLoad pushes them into the controls
 * and checks them. WriteToPropertySet copies the controls back into the fields and saves them
 * under keys prefixed with PageName. WriteResults then publishes a RingsDefinition built from
 * those fields. Each change to the radii or the units runs the check again, and the check turns
 * Next on or off.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using dalraRa.Common;
using dalraRa.Controls.Controls;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using System.Runtime.InteropServices;

namespace dalraRa.TradeArea
{
	[Guid("FB794E4C-CDD4-4b36-A808-51B4EF71D7D6")]
	[ClassInterface(ClassInterfaceType.None)]
	public class SimpleRingRadiusPage: BaseWizardPage
	{
        /// <summary>
        /// These field values hold only until ReadFromPropertySet replaces them; a key that fails
        /// to read falls back to 1 instead.
        /// </summary>
        protected int m_ringAmountStyle = 3;
        protected ArrayList m_radiuses = new ArrayList(1);
        protected int m_ringTypeIndex = 2;
        protected esriUnits m_units = esriUnits.esriMiles;
		private System.Windows.Forms.ComboBox unitsCombo;
		private System.Windows.Forms.CheckBox chkRemoveOverlap;
		private System.Windows.Forms.CheckBox chkDonut;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label label4;
        private dalraRa.Controls.Controls.RingRadiusesCtrl ringRadiusesControl;
		private System.Windows.Forms.Label label1;
        /// <summary>
        /// This is the number of saved radius keys to read back, Radius0 to Radius(n-1).
        /// </summary>
        protected int m_ringsAmount;


        public SimpleRingRadiusPage()
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimpleRingRadiusPage));
            this.unitsCombo = new System.Windows.Forms.ComboBox();
            this.chkDonut = new System.Windows.Forms.CheckBox();
            this.chkRemoveOverlap = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.ringRadiusesControl = new dalraRa.Controls.Controls.RingRadiusesCtrl();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // unitsCombo
            // 
            resources.ApplyResources(this.unitsCombo, "unitsCombo");
            this.unitsCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.unitsCombo.Name = "unitsCombo";
            this.unitsCombo.SelectedIndexChanged += new System.EventHandler(this.ringRadiusesControl_OnRadiusSetChanged);
            // 
            // chkDonut
            // 
            resources.ApplyResources(this.chkDonut, "chkDonut");
            this.chkDonut.Name = "chkDonut";
            // 
            // chkRemoveOverlap
            // 
            resources.ApplyResources(this.chkRemoveOverlap, "chkRemoveOverlap");
            this.chkRemoveOverlap.Name = "chkRemoveOverlap";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.unitsCombo);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.chkRemoveOverlap);
            this.groupBox2.Controls.Add(this.chkDonut);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.ringRadiusesControl);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // ringRadiusesControl
            // 
            resources.ApplyResources(this.ringRadiusesControl, "ringRadiusesControl");
            this.ringRadiusesControl.FirstDefValue = "1";
            this.ringRadiusesControl.HelpID = 0;
            this.ringRadiusesControl.Name = "ringRadiusesControl";
            this.ringRadiusesControl.Radii = ((System.Collections.ArrayList)(resources.GetObject("ringRadiusesControl.Radii")));
            this.ringRadiusesControl.RadioButtonsIndent = 0;
            this.ringRadiusesControl.RingsInputStyle = 1;
            this.ringRadiusesControl.SecondDefValue = "3";
            this.ringRadiusesControl.ThirdDefValue = "5";
            this.ringRadiusesControl.UsePercentageUnits = false;
            this.ringRadiusesControl.OnRadiusSetChanged += new dalraRa.Controls.Controls.RingRadiusesCtrl.RadiusSetChanged(this.ringRadiusesControl_OnRadiusSetChanged);
            // 
            // SimpleRingRadiusPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "SimpleRingRadiusPage";
            this.Load += new System.EventHandler(this.SimpleRingRadiusPage_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);
        }


        public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
        {
            Utilities.InitUICulture();

            // The designer layout is built here instead of in the constructor, so the controls
            // exist only after Init has been called.
            InitializeComponent();
            base.Init(application, wizardParams, resultProperties);

            Assembly asm = Assembly.GetExecutingAssembly();
            ResourceManager rm = new ResourceManager("dalraRa.TradeArea.BA9TradeAreaRes", asm);
            ringRadiusesControl.OneRingImage = (Image)rm.GetObject("SimpeRing_OneRing");
            ringRadiusesControl.TwoRingsImage = (Image)rm.GetObject("SimpeRing_TwoRings");
            ringRadiusesControl.ThreeRingsImage = (Image)rm.GetObject("SimpeRing_ThreeRings");

            unitsCombo.DataSource = Utilities.DISTANCE_UNITS_WITH_NAMES;
            unitsCombo.DisplayMember = "Name";
            unitsCombo.ValueMember = "Value";
        }

        public override bool OnLoad()
        {
            bool retVal = base.OnLoad();

            // Under the distance-decay component, the donut box is hidden and forced on, so those
            // rings are always produced as donuts.
            bool isDD = (Wizard.CurrentPage.Owner is DistanceDecayComponent);
            
            chkDonut.Visible = !isDD;
            if (isDD)
                chkDonut.Checked = true;

            // OnLoad relies on ReadFromPropertySet having already filled these fields, and it
            // applies them to the controls before running the check.
            unitsCombo.SelectedValue = (int)m_units;
            ringRadiusesControl.RingsInputStyle = m_ringAmountStyle;
            ringRadiusesControl.Radii = m_radiuses;

            // The handler is called directly with null arguments, which it ignores, so Next
            // reflects the restored values at once.
            ringRadiusesControl_OnRadiusSetChanged(null, null);

            return retVal;
        }

        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;

            try 
            {
                m_ringAmountStyle = (int)propertySet.GetProperty(PageName + ".RingAmountStyle");
            }catch
            {
                m_ringAmountStyle = 1;
            }

            try
            {
                m_ringsAmount = (int)propertySet.GetProperty(PageName + ".RingsAmount");
            }
            catch
            {
                m_ringsAmount = 1;
            }

            try 
            {
                // If RemoveOverlap fails to read, Donut is skipped as well, and both check boxes
                // keep their current state.
                chkRemoveOverlap.Checked = (bool)propertySet.GetProperty(PageName + ".RemoveOverlap");
                chkDonut.Checked = (bool)propertySet.GetProperty(PageName + ".Donut");
            }catch
            {
            }

            // Missing or empty radius entries are skipped. For example, with RingsAmount 3 and
            // Radius1 absent, the list becomes [Radius0, Radius2].
            m_radiuses.Clear();

            for (int i = 0; i < m_ringsAmount; i++)
            {
                string nextRadius = "";

                try
                {
                    nextRadius = (string)propertySet.GetProperty(PageName + ".Radius" + i);
                }
                catch
                {
                }

                if (nextRadius != "")
                    m_radiuses.Add(nextRadius);
            }

            // The units come from a helper that is given both property sets and PageName, not from
            // this page's own DistanceDecayComponent or radius keys.
            m_units = WizardUtilities.GetDistanceUnits(m_wizardParams, m_resultProperties, PageName);
        }

        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;

            // The control's list is used directly, so the saved count always matches the radii
            // that get written.
            m_radiuses = ringRadiusesControl.Radii;

            m_ringAmountStyle = ringRadiusesControl.RingsInputStyle;
            m_ringsAmount = m_radiuses.Count;
            m_units = (esriUnits)unitsCombo.SelectedValue;

            
            
            propertySet.SetProperty(PageName + ".RemoveOverlap", chkRemoveOverlap.Checked);
            propertySet.SetProperty(PageName + ".Donut", chkDonut.Checked);
            propertySet.SetProperty(PageName + ".RingAmountStyle", m_ringAmountStyle);
            propertySet.SetProperty(PageName + ".RingsAmount", m_ringsAmount);
            
            for (int i = 0; i < m_ringsAmount; i++)
                propertySet.SetProperty(PageName + ".Radius" + i, m_radiuses[i]);
            
            // The units are stored as the integer enum value in string form.
            propertySet.SetProperty(PageName + ".DistanceUnits", ((int)m_units).ToString());
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            
            // The results use the fields that WriteToPropertySet set, so they reflect the controls
            // only after it has run.
            RingsDefinition rd = new RingsDefinition(m_units, new StaticRingsCollection(m_radiuses));
            propertySet.SetProperty("RingsDefinition", rd);

            propertySet.SetProperty("REMOVE_OVERLAP", chkRemoveOverlap.Checked);
            propertySet.SetProperty("DONUT", chkDonut.Checked);
            propertySet.SetProperty("MeasureUnits", m_units);
        }

        private void ringRadiusesControl_OnRadiusSetChanged(object sender, System.EventArgs e)
        {
            bool isValid = ringRadiusesControl.AreRadiusesValid();
   
            // Duplicate radii count as an error only for the input style esriUDRInputFoureRings or
            // a higher one; the fixed one-to-three ring styles skip this check.
            if (ringRadiusesControl.RingsInputStyle >= (int)RingRadiusesCtrl.RingsInputStyles.esriUDRInputFoureRings 
                && ringRadiusesControl.HaveDuplicatedRadiuses)
            {
                ringRadiusesControl.SetError(RMW.GetStr("IDS_RADII_DUPLICATED_VALUES", this));
                isValid = false;
            }
            else
                ringRadiusesControl.SetError(null);

            
            try
            {
                if ((esriUnits)unitsCombo.SelectedValue != esriUnits.esriUnknownUnits)
                {
                    IUnitConverter unitConverter = new UnitConverterClass();
                    // convK is the number of meters in one selected unit. For miles this is
                    // 1609.344.
                    double convK = unitConverter.ConvertUnits(1,
                        (esriUnits)unitsCombo.SelectedValue, esriUnits.esriMeters);

                    ArrayList aList = ringRadiusesControl.Radii;

                    foreach (string nextRadiusString in aList)
                    {
                        try
                        {
                            double nextRadius = convK * Double.Parse(nextRadiusString);

                            // Each radius must fall between 10 m and 25,000 km. For example, 5
                            // miles gives 8046.72 m, which passes, and 0.005 miles gives about
                            // 8.05 m, which fails.
                            if (nextRadius < 10 || nextRadius > 25000000)
                                isValid = false;
                        }
                        catch
                        {
                            // A radius that will not parse as a number fails the check.
                            isValid = false;
                        }
                    }
                }
            }
            catch
            {
                // Any failure while reading the units or converting them, such as a missing
                // selection, also disables Next.
                isValid = false;
            }

            // During InitializeComponent and Init, the Wizard can still be null, so the result of
            // the check is dropped.
            if (Wizard != null)
            {
                Wizard.EnableNext(isValid);
            }
        }
        private void SimpleRingRadiusPage_Load(object sender, System.EventArgs e)
        {
        }
	}
}

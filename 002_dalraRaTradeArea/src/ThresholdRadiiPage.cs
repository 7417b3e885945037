/*
 * Wizard page for entering threshold ring radii and a donut option. ReadFromPropertySet restores
 * the input style, the ring count, the donut flag and one radius string per ring, stored under
 * keys "Radius0", "Radius1" and so on. OnLoad hands these values and the ring images to
 * ThresholdRingRadiiCtrl, and Next stays enabled only while that control reports valid radii.
 * WriteToPropertySet reads the radii back from the control. WriteResults wraps m_radiuses in
 * ThresholdRings, so it reflects the latest edits only after WriteToPropertySet has run.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.esriSystem;

using dalraRa.Common;
using dalraRa.Controls.Controls;

namespace dalraRa.TradeArea
{
	[Guid("1CE099AF-A1FB-4dba-8594-4EFA367F9989")]
	[ClassInterface(ClassInterfaceType.None)]
	public class ThresholdRadiiPage : BaseWizardPage
	{
        #region Protected Fields
            /// <summary>
            /// Number of radius entries; it bounds both the read and write loops.
            /// </summary>
            protected int m_ringsAmount;
            /// <summary>
            /// Cast to ThresholdRingRadiiCtrl.RingsInputStyleConstants when pushed to the control.
            /// </summary>
            protected int m_ringAmountStyle = 1;
            /// <summary>
            /// Radius strings, one per ring. It is rebuilt by ReadFromPropertySet and replaced with
            /// the control's Radii in WriteToPropertySet.
            /// </summary>
            protected ArrayList m_radiuses = new ArrayList(1);
            /// <summary>
            /// Not changed anywhere on this page; it is written under "RingTypeIndex" to both the
            /// page state and the results.
            /// </summary>
            protected int m_ringTypeIndex = 2; 
        #endregion Protected Fields

        #region Private Fields
            private System.Windows.Forms.CheckBox chkDonut;
            private System.Windows.Forms.GroupBox groupBox1;
            private ThresholdRingRadiiCtrl ringRadiusesControl;
            private System.Windows.Forms.GroupBox groupBox2;
            private Label label1;
            /// <summary> 
            /// Required designer variable.
            /// </summary>
            private System.ComponentModel.Container components = null;
        #endregion Private Fields

        #region Disposable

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

		#endregion Disposable

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThresholdRadiiPage));
            this.chkDonut = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ringRadiusesControl = new dalraRa.Controls.Controls.ThresholdRingRadiiCtrl();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkDonut
            // 
            resources.ApplyResources(this.chkDonut, "chkDonut");
            this.chkDonut.Name = "chkDonut";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.ringRadiusesControl);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // ringRadiusesControl
            // 
            resources.ApplyResources(this.ringRadiusesControl, "ringRadiusesControl");
            this.ringRadiusesControl.HelpID = 0;
            this.ringRadiusesControl.Name = "ringRadiusesControl";
            this.ringRadiusesControl.Radii = ((System.Collections.ArrayList)(resources.GetObject("ringRadiusesControl.Radii")));
            this.ringRadiusesControl.RingsInputStyle = dalraRa.Controls.Controls.ThresholdRingRadiiCtrl.RingsInputStyleConstants.First;
            this.ringRadiusesControl.OnRadiusSetChanged += new dalraRa.Controls.Controls.ThresholdRingRadiiCtrl.RadiusSetChanged(this.ringRadiusesControl_OnRadiusSetChanged_1);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.chkDonut);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // ThresholdRadiiPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "ThresholdRadiiPage";
            this.Load += new System.EventHandler(this.ThresholdRadiiPage_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Constructors and Destructors

        public ThresholdRadiiPage()
        {
            Utilities.InitUICulture();
            InitializeComponent();
        }

        #endregion Constructors and Destructors

        #region Overriden Members

        public override bool OnLoad()
        {
            bool result = base.OnLoad();

            Assembly a = Assembly.GetExecutingAssembly();
            string resManager = this.GetType().Namespace + ".BA9TradeAreaRes";

            try
            {
                ResourceManager rm = new ResourceManager(resManager, a);
                // The three ring images come from embedded bitmaps. Any failure is shown in a
                // message box, and loading continues with the images set so far.
                ringRadiusesControl.OneRingImage = new Bitmap(this.GetType().Assembly.GetManifestResourceStream(typeof(ThresholdRadiiPage).Namespace + ".res.ring1.bmp"));
                ringRadiusesControl.TwoRingsImage = new Bitmap(this.GetType().Assembly.GetManifestResourceStream(typeof(ThresholdRadiiPage).Namespace + ".res.rings1_2.bmp"));
                ringRadiusesControl.ThreeRingsImage = new Bitmap(this.GetType().Assembly.GetManifestResourceStream(typeof(ThresholdRadiiPage).Namespace + ".res.rings1_2_3.bmp"));
            }
            catch(Exception ex) { System.Windows.Forms.MessageBox.Show(ex.ToString()); }
            
            // Pushes the restored style and radii into the control before checking validity.
            ringRadiusesControl.RingsInputStyle = (ThresholdRingRadiiCtrl.RingsInputStyleConstants)m_ringAmountStyle;
            ringRadiusesControl.Radii = m_radiuses;
            // Called directly so that the Next button reflects the loaded radii without waiting
            // for an edit.
            ringRadiusesControl_OnRadiusSetChanged(null, null);
            return result;
        }

        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;

            // Each read has its own try, so a missing or mistyped value falls back on its own. The
            // style falls back to First, the count to 1, and the donut box stays unchanged.
            try
            {
                m_ringAmountStyle = (int)propertySet.GetProperty(this.PageName + ".RingAmountStyle");
            }
            catch
            {
                m_ringAmountStyle = (int)ThresholdRingRadiiCtrl.RingsInputStyleConstants.First;
            }

            try
            {
                m_ringsAmount = (int)propertySet.GetProperty(this.PageName + ".RingsAmount");
            }
            catch
            {
                m_ringsAmount = 1;
            }

            try
            {
                chkDonut.Checked = (bool)propertySet.GetProperty(this.PageName + ".Donut");
            }
            catch { }

            // With RingsAmount 3, keys Radius0 to Radius2 are read, and any missing one becomes
            // "". The list length therefore always equals m_ringsAmount.
            m_radiuses.Clear();
            for (int i = 0; i < m_ringsAmount; i++)
            {
                string strRadius = "";
                try
                {
                    strRadius = (string)propertySet.GetProperty(this.PageName + ".Radius" + i);
                }
                catch
                {
                    strRadius = "";
                }
                m_radiuses.Add(strRadius);
            }
        }

        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            m_radiuses = ringRadiusesControl.Radii;
            m_ringAmountStyle = (int)ringRadiusesControl.RingsInputStyle;
            // With two radii, Radius0 and Radius1 are written. Older RadiusN keys beyond the count
            // remain in the set but are never read back, because reading stops at RingsAmount.
            m_ringsAmount = m_radiuses.Count;

            propertySet.SetProperty(this.PageName + ".Donut", chkDonut.Checked);

            propertySet.SetProperty(this.PageName + ".RingTypeIndex", m_ringTypeIndex);
            propertySet.SetProperty(this.PageName + ".RingAmountStyle", m_ringAmountStyle);
            propertySet.SetProperty(this.PageName + ".RingsAmount", m_ringsAmount);
            for (int i = 0; i < m_ringsAmount; i++)
            {
                propertySet.SetProperty(this.PageName + ".Radius" + i, m_radiuses[i]);
            }
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            // Built from m_radiuses, not directly from the control.
            ThresholdRings thresholdRadii = new ThresholdRings(new StaticRingsCollection(m_radiuses));
            propertySet.SetProperty("RingsDefinition", thresholdRadii);
            propertySet.SetProperty("RingTypeIndex", m_ringTypeIndex);
            propertySet.SetProperty("DONUT", chkDonut.Checked ? true : false);
        }
        #endregion

        #region Event Handling routines

        private void ringRadiusesControl_OnRadiusSetChanged(object sender, EventArgs e)
        {
            // Skipped while no wizard is attached.
            if (Wizard != null)
                Wizard.EnableNext(ringRadiusesControl.AreRadiusesValid());
        }
        #endregion

        #region Private and Friends Methods

        private void ThresholdRadiiPage_Load(object sender, System.EventArgs e)
        {

        }

        private void ringRadiusesControl_OnRadiusSetChanged_1(object sender, System.EventArgs e)
        {
            if (Wizard != null)
                Wizard.EnableNext(ringRadiusesControl.AreRadiusesValid());
        }

        #endregion Privite and Friends Methods
    }
}

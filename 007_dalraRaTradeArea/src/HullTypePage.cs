/*
 * Chooses the area drawing method, the centroid option and the donut option. The radio buttons are
 * built from TYPE_TEXTS, and an option's position is the integer value of its ba9AnalysisType. The
 * choices are kept in fields between visits, saved under PageName-prefixed keys and written as
 * results.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using BA9AlgorithmsLib;
using ESRI.ArcGIS.esriSystem;

using dalraRa.Common;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Last options page of the customer-derived areas wizard: how an area is drawn around the
	/// customers it holds, whether polygon customers count by their centroids, and whether the
	/// areas are donuts. Results: AnalysisType (ba9AnalysisType), UseCentroids, RingTypeIndex
	/// (bit 1: donut).
	/// </summary>
	[ComVisible(true)]
	[Guid("5F7A9B1C-3D4E-4F7A-8B1C-2D4E6F8A0BE6")]
	[ClassInterface(ClassInterfaceType.None)]
	public class HullTypePage : BaseWizardPage
	{
		/// <summary>
		/// The order must follow the ba9AnalysisType values: option i stands for
		/// (ba9AnalysisType)i.
		/// </summary>
		private static readonly string[] TYPE_TEXTS = { "Simple (hull of the customers)", "Amoeba (outline following the customers)",
			"Detailed", "Detailed with smoothing" };

		private RadioButton[] m_typeOptions;
		private CheckBox chkCentroids;
		private CheckBox chkDonut;

		private ba9AnalysisType m_type = ba9AnalysisType.ba9anSimple;
		private bool m_useCentroids = true;
		private bool m_donut;

		private void InitializeComponent()
		{
			this.SuspendLayout();
			m_typeOptions = new RadioButton[TYPE_TEXTS.Length];
			for (int i = 0; i < TYPE_TEXTS.Length; i++)
			{
				RadioButton option = new RadioButton();
				option.Name = "rbType" + i;
				option.Text = TYPE_TEXTS[i];
				option.Location = new System.Drawing.Point(8, 8 + i * 22);
				option.Size = new Size(380, 18);
				m_typeOptions[i] = option;
				this.Controls.Add(option);
			}
			this.chkCentroids = new CheckBox();
			this.chkCentroids.Name = "chkCentroids";
			this.chkCentroids.Text = "Use the centroids of polygon " + RMW.PluralCustomerAlias.ToLower();
			this.chkCentroids.Location = new System.Drawing.Point(8, 100);
			this.chkCentroids.Size = new Size(380, 18);
			this.chkDonut = new CheckBox();
			this.chkDonut.Name = "chkDonut";
			this.chkDonut.Text = "Donut areas";
			this.chkDonut.Location = new System.Drawing.Point(8, 122);
			this.chkDonut.Size = new Size(380, 18);
			this.Controls.Add(this.chkCentroids);
			this.Controls.Add(this.chkDonut);
			this.Name = "HullTypePage";
			this.Size = new Size(400, 146);
			this.ResumeLayout(false);
		}

		public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
		{
			// The radio buttons are built before base.Init, since OnLoad and KeepControlValues
			// index into m_typeOptions.
			InitializeComponent();
			base.Init(application, wizardParams, resultProperties);
		}

		public override bool OnLoad()
		{
			bool retVal = base.OnLoad();
			// The type's integer value is the option index, so a stored value must lie from 0 to
			// 3.
			m_typeOptions[(int)m_type].Checked = true;
			chkCentroids.Checked = m_useCentroids;
			chkDonut.Checked = m_donut;
			return retVal;
		}

		protected override void ReadFromPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			object value = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".AnalysisType");
			// May come back as the enum or as a number; both become the enum.
			if (value != null)
				m_type = value is ba9AnalysisType ? (ba9AnalysisType)value : (ba9AnalysisType)Convert.ToInt32(value);
			value = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".UseCentroids");
			if (value is bool)
				m_useCentroids = (bool)value;
			value = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".Donut");
			if (value is bool)
				m_donut = (bool)value;
		}

		protected override void WriteToPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			KeepControlValues();
			propertySet.SetProperty(PageName + ".AnalysisType", m_type);
			propertySet.SetProperty(PageName + ".UseCentroids", m_useCentroids);
			propertySet.SetProperty(PageName + ".Donut", m_donut);
		}

		protected override void WriteResults(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			KeepControlValues();
			propertySet.SetProperty("AnalysisType", m_type);
			propertySet.SetProperty("UseCentroids", m_useCentroids);
			propertySet.SetProperty("RingTypeIndex", m_donut ? 1 : 0);
		}

		private void KeepControlValues()
		{
			// The checked option sets the type; when none is checked, the previous type stays.
			for (int i = 0; i < m_typeOptions.Length; i++)
			{
				if (m_typeOptions[i].Checked)
					m_type = (ba9AnalysisType)i;
			}
			m_useCentroids = chkCentroids.Checked;
			m_donut = chkDonut.Checked;
		}
	}
}

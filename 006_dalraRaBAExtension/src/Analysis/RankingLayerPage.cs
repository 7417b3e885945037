using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

using dalraRa.Common;
using dalraRa.Controls.Controls;

namespace dalraRa.Analysis
{
	/// <summary>
	/// Page of the find similar and market ranking wizards: a layer of the map and its numeric
	/// fields; for find similar (FindSimilar set) the reference feature and the fields to compare,
	/// else the one field to rank by. Results: RankingLayer (IFeatureLayer), RankingFields
	/// (string[]) and, for find similar, RankingReferenceID (the reference feature's ID).
	/// </summary>
	[ComVisible(true)]
	[Guid("7A3E9C15-2B6D-4F80-A1C4-5D8E0B3F6A29")]
	[ClassInterface(ClassInterfaceType.None)]
	public class RankingLayerPage : BaseWizardPage
	{
		private Label lblLayer;
		private LayersComboboxCtrl cmbLayer;
		private Label lblReference;
		private ComboBox cmbReference;
		private Label lblFields;
		private CheckedListBox lstFields;
		private ComboBox cmbField;
		private Label lblMessage;

		private readonly List<int> m_featureIds = new List<int>();
		private string m_layerName = "";
		private string m_fields = "";
		private int m_referenceId = -1;
		private bool m_filling;
		private ItemCheckEventArgs m_pendingCheck;

		/// <summary>Find similar: a reference feature and several fields; else one field to rank by.</summary>
		public bool FindSimilar { get; set; }

		private void InitializeComponent()
		{
			this.lblLayer = new Label();
			this.cmbLayer = new LayersComboboxCtrl();
			this.lblReference = new Label();
			this.cmbReference = new ComboBox();
			this.lblFields = new Label();
			this.lstFields = new CheckedListBox();
			this.cmbField = new ComboBox();
			this.lblMessage = new Label();
			this.SuspendLayout();

			this.lblLayer.Location = new Point(8, 8);
			this.lblLayer.Size = new Size(380, 16);
			this.lblLayer.Text = FindSimilar ? "Find features of the layer:" : "Rank the features of the layer:";

			this.cmbLayer.Name = "cmbLayer";
			this.cmbLayer.Location = new Point(8, 26);
			this.cmbLayer.Size = new Size(380, 21);
			this.cmbLayer.OnSelectedDatasetChanged += new LayersComboboxCtrl.SelectedDatasetChanged(this.cmbLayer_OnSelectedDatasetChanged);

			this.lblReference.Location = new Point(8, 56);
			this.lblReference.Size = new Size(380, 16);
			this.lblReference.Text = "That are most like the feature:";
			this.lblReference.Visible = FindSimilar;

			this.cmbReference.Name = "cmbReference";
			this.cmbReference.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbReference.Location = new Point(8, 74);
			this.cmbReference.Size = new Size(380, 21);
			this.cmbReference.Visible = FindSimilar;
			this.cmbReference.SelectedIndexChanged += new EventHandler(this.values_Changed);

			this.lblFields.Location = new Point(8, FindSimilar ? 104 : 56);
			this.lblFields.Size = new Size(380, 16);
			this.lblFields.Text = FindSimilar ? "Compare the values of the fields:" : "Rank by the values of the field (largest first):";

			this.lstFields.Name = "lstFields";
			this.lstFields.CheckOnClick = true;
			this.lstFields.Location = new Point(8, 122);
			this.lstFields.Size = new Size(380, 96);
			this.lstFields.Visible = FindSimilar;
			this.lstFields.ItemCheck += new ItemCheckEventHandler(this.lstFields_ItemCheck);

			this.cmbField.Name = "cmbField";
			this.cmbField.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbField.Location = new Point(8, 74);
			this.cmbField.Size = new Size(380, 21);
			this.cmbField.Visible = !FindSimilar;
			this.cmbField.SelectedIndexChanged += new EventHandler(this.values_Changed);

			this.lblMessage.Name = "lblMessage";
			this.lblMessage.ForeColor = Color.Red;
			this.lblMessage.Location = new Point(8, FindSimilar ? 226 : 104);
			this.lblMessage.Size = new Size(380, 32);

			this.Controls.Add(this.lblLayer);
			this.Controls.Add(this.cmbLayer);
			this.Controls.Add(this.lblReference);
			this.Controls.Add(this.cmbReference);
			this.Controls.Add(this.lblFields);
			this.Controls.Add(this.lstFields);
			this.Controls.Add(this.cmbField);
			this.Controls.Add(this.lblMessage);
			this.Name = "RankingLayerPage";
			this.Size = new Size(400, 264);
			this.ResumeLayout(false);
		}

		public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
		{
			InitializeComponent();
			base.Init(application, wizardParams, resultProperties);
		}

		public override bool OnLoad()
		{
			bool retVal = base.OnLoad();
			m_filling = true;
			cmbLayer.Application = m_application;
			cmbLayer.DatasetType = DatasetTypes.Feature;
			cmbLayer.ExpandGroupLayers = true;
			cmbLayer.SelectedName = m_layerName;
			if (cmbLayer.SelectedIndex < 0 && cmbLayer.ListCount > 0)
				cmbLayer.SelectedIndex = 0;
			m_filling = false;
			FillLayerValues();
			return retVal;
		}

		protected override void ReadFromPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			m_layerName = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".Layer") as string ?? m_layerName;
			m_fields = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".Fields") as string ?? m_fields;
			object reference = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".ReferenceID");
			if (reference != null)
				m_referenceId = Convert.ToInt32(reference, CultureInfo.InvariantCulture);
		}

		protected override void WriteToPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			KeepControlValues();
			propertySet.SetProperty(PageName + ".Layer", m_layerName);
			propertySet.SetProperty(PageName + ".Fields", m_fields);
			propertySet.SetProperty(PageName + ".ReferenceID", m_referenceId);
		}

		protected override void WriteResults(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			KeepControlValues();
			propertySet.SetProperty("RankingLayer", SelectedLayer);
			propertySet.SetProperty("RankingFields", SelectedFields.ToArray());
			if (FindSimilar)
				propertySet.SetProperty("RankingReferenceID", m_referenceId);
		}

		private IFeatureLayer SelectedLayer
		{
			get { return cmbLayer.SelectedLayer as IFeatureLayer; }
		}

		private List<string> SelectedFields
		{
			get
			{
				List<string> fields = new List<string>();
				if (FindSimilar)
				{
					for (int i = 0; i < lstFields.Items.Count; i++)
					{
						bool check = m_pendingCheck != null && m_pendingCheck.Index == i
							? m_pendingCheck.NewValue == CheckState.Checked : lstFields.GetItemChecked(i);
						if (check)
							fields.Add((string)lstFields.Items[i]);
					}
				}
				else if (cmbField.SelectedItem != null)
				{
					fields.Add((string)cmbField.SelectedItem);
				}
				return fields;
			}
		}

		private void KeepControlValues()
		{
			IFeatureLayer layer = SelectedLayer;
			m_layerName = layer != null ? ((ILayer)layer).Name : "";
			m_fields = string.Join(";", SelectedFields.ToArray());
			int index = cmbReference.SelectedIndex;
			m_referenceId = index >= 0 && index < m_featureIds.Count ? m_featureIds[index] : -1;
		}

		private void cmbLayer_OnSelectedDatasetChanged(object sender, EventArgs e)
		{
			if (!m_filling)
				FillLayerValues();
		}

		/// <summary>
		/// Lists the numeric fields and (for find similar) the features of the chosen layer, each
		/// feature by its ID and the value of the layer's first text field; the saved choices are
		/// kept where the layer has them.
		/// </summary>
		private void FillLayerValues()
		{
			m_filling = true;
			List<string> saved = new List<string>(m_fields.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
			lstFields.Items.Clear();
			cmbField.Items.Clear();
			cmbReference.Items.Clear();
			m_featureIds.Clear();
			IFeatureClass featureClass = SelectedLayer != null ? SelectedLayer.FeatureClass : null;
			int textField = -1;
			for (int i = 0; featureClass != null && i < featureClass.Fields.FieldCount; i++)
			{
				IField field = featureClass.Fields.get_Field(i);
				esriFieldType type = field.Type;
				if (type == esriFieldType.esriFieldTypeDouble || type == esriFieldType.esriFieldTypeSingle
					|| type == esriFieldType.esriFieldTypeInteger || type == esriFieldType.esriFieldTypeSmallInteger)
				{
					lstFields.Items.Add(field.Name, saved.Contains(field.Name));
					cmbField.Items.Add(field.Name);
				}
				else if (type == esriFieldType.esriFieldTypeString && textField < 0)
				{
					textField = i;
				}
			}
			cmbField.SelectedIndex = saved.Count > 0 ? cmbField.Items.IndexOf(saved[0]) : -1;
			if (FindSimilar && featureClass != null)
			{
				IFeatureCursor cursor = featureClass.Search(null, false);
				for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
				{
					m_featureIds.Add(feature.OID);
					string label = textField >= 0 ? Convert.ToString(feature.get_Value(textField), CultureInfo.CurrentCulture) : "";
					cmbReference.Items.Add(feature.OID.ToString(CultureInfo.CurrentCulture) + (label.Length > 0 ? " - " + label : ""));
				}
				Marshal.ReleaseComObject(cursor);
				cmbReference.SelectedIndex = m_featureIds.IndexOf(m_referenceId);
			}
			m_filling = false;
			values_Changed(null, null);
		}

		/// <summary>ItemCheck comes before the check changes: the values are checked with the new one.</summary>
		private void lstFields_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			m_pendingCheck = e;
			values_Changed(null, null);
			m_pendingCheck = null;
		}

		/// <summary>
		/// Checks the choices and shows what is missing: a layer, (for find similar) the reference
		/// feature, and a field.
		/// </summary>
		private void values_Changed(object sender, EventArgs e)
		{
			if (lblMessage == null || m_filling)
				return;
			string message = null;
			if (SelectedLayer == null)
				message = "The map has no layer whose features could be ranked.";
			else if (FindSimilar && cmbReference.SelectedIndex < 0)
				message = "Choose the feature the others are compared with.";
			else if (SelectedFields.Count == 0)
				message = FindSimilar ? "Choose at least one field to compare." : "Choose the field to rank the features by.";
			lblMessage.Text = message ?? "";
			if (Wizard != null)
				Wizard.EnableNext(message == null);
		}

		public override bool OnNext()
		{
			values_Changed(null, null);
			return lblMessage.Text.Length == 0 && base.OnNext();
		}
	}
}

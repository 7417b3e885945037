/*
 * A wizard page shows the base and target profile descriptions and lets the user choose whether
 * and how to sort segments. When UseVolumetricInformation is set, it also offers a volume type.
 * OnLoad fills the description boxes from earlier result properties and fills the volume type
 * list. ReadFromPropertySet and WriteToPropertySet round-trip the sort choices, storing the field
 * as a list index and the direction as "1" or "2". WriteResults publishes the same choices under
 * "SS" keys, with the field as its display text.
 */
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace dalraRa.BA9Segmentation
{
	public class CustTapestryProfilesDescr : dalraRa.CommonPages.BaseStaticImagePage
	{
		private const string SORT_SEGMENTS = "EnableSortSegments";

		private const string SORT_FIELD = "SortFieldName";

		private const string SORT_WAY = "SortWay";

		private const string VOLUME_TYPE = "VolumeType";

		/// <summary>
		/// OnLoad reads this flag to show the volume panel, and FillSortCombobox reads it to add
		/// the volume sort fields, so it must be set before those run.
		/// </summary>
		public bool UseVolumetricInformation = false;

		private IContainer components;

		private Label m_lblTafgetProfile;

		private TextBox m_txtTargetProfile;

		private TextBox m_txtBaseProfile;

		private Label m_lblBaseProfile;

		private Label label1;

		private CheckBox chbSort;

		private ComboBox cmbSortedFields;

		private RadioButton rbAsc;

		private RadioButton rbDesc;

		private Panel volumeTypePanel;

		private ComboBox volumeTypeCombo;

		private Label label2;

		public CustTapestryProfilesDescr()
		{
			dalraRa.Common.Utilities.InitUICulture();
			this.InitializeComponent();
		}

		public override bool OnLoad()
		{
			bool result = base.OnLoad();
			// Each profile read has its own try, so a failing base profile lookup leaves its box
			// unchanged without stopping the target profile read.
			try
			{
				this.m_txtBaseProfile.Text = (base.GetResultProperty("SSBaseProfile") as string);
			}
			catch
			{
			}
			try
			{
				this.m_txtTargetProfile.Text = (base.GetResultProperty("SSTargetProfile") as string);
			}
			catch
			{
			}
			this.volumeTypePanel.Visible = this.UseVolumetricInformation;
			if (this.UseVolumetricInformation)
			{
				this.volumeTypeCombo.BeginUpdate();
				try
				{
					this.volumeTypeCombo.Items.Clear();
					// The designer's resource items are replaced by the default volume types, and
					// the first one becomes the shown text. A null or empty list leaves the combo
					// empty.
					string[] array = dalraRa.GpFunctions.GPTapestryReportBase.ReadDefaultVolumeTypes();
					if (array != null && array.Length > 0)
					{
						string[] array2 = array;
						for (int i = 0; i < array2.Length; i++)
						{
							string item = array2[i];
							this.volumeTypeCombo.Items.Add(item);
						}
						this.volumeTypeCombo.Text = array[0];
					}
				}
				finally
				{
					this.volumeTypeCombo.EndUpdate();
				}
			}
			return result;
		}

		protected override void ReadFromPropertySet(IPropertySet propertySet)
		{
			// The list is refilled before the stored index is applied, so the index maps onto the
			// same order used when it was written, with volume fields after the base ones.
			this.FillSortCombobox();
			bool @checked;
			try
			{
				// A missing or non-bool value counts as sorting off, and then no field or
				// direction is read.
				@checked = ((bool)propertySet.GetProperty("EnableSortSegments"));
			}
			catch
			{
				@checked = false;
			}
			this.chbSort.Checked = @checked;
			if (@checked)
			{
				try
				{
					// One try covers both reads, so a failing index also skips the direction. A
					// direction other than "1" or "2" leaves the radio buttons as they were.
					this.cmbSortedFields.SelectedIndex = (int)propertySet.GetProperty("SortFieldName");
					string text = (string)propertySet.GetProperty("SortWay");
					if (text != null)
					{
						if (!(text == "1"))
						{
							if (text == "2")
							{
								this.rbAsc.Checked = false;
								this.rbDesc.Checked = true;
							}
						}
						else
						{
							this.rbAsc.Checked = true;
							this.rbDesc.Checked = false;
						}
					}
				}
				catch
				{
				}
			}
			if (this.UseVolumetricInformation)
			{
				string text2 = "";
				try
				{
					text2 = (string)propertySet.GetProperty("VolumeType");
				}
				catch
				{
				}
				// A missing or empty volume type keeps the default chosen in OnLoad.
				if (text2 != "" && text2 != null)
				{
					this.volumeTypeCombo.Text = text2;
				}
			}
		}

		protected override void WriteToPropertySet(IPropertySet propertySet)
		{
			bool @checked = this.chbSort.Checked;
			propertySet.SetProperty("EnableSortSegments", @checked);
			if (@checked)
			{
				// The index is stored rather than the text, so it depends on FillSortCombobox
				// keeping the same field order.
				propertySet.SetProperty("SortFieldName", this.cmbSortedFields.SelectedIndex);
				int num = 1;
				if (this.rbAsc.Checked)
				{
					num = 1;
				}
				else
				{
					num = 2;
				}
				propertySet.SetProperty("SortWay", num.ToString());
			}
			if (this.UseVolumetricInformation)
			{
				propertySet.SetProperty("VolumeType", this.volumeTypeCombo.Text);
			}
		}

		protected override void WriteResults(IPropertySet propertySet)
		{
			base.WriteResults(propertySet);
			propertySet.SetProperty("SSBaseProfileDescr", this.m_txtBaseProfile.Text);
			propertySet.SetProperty("SSTargetProfileDescr", this.m_txtTargetProfile.Text);
			bool @checked = this.chbSort.Checked;
			propertySet.SetProperty("SSSortSegments", @checked);
			if (@checked)
			{
				// Results carry the field's display text, unlike the index kept by
				// WriteToPropertySet.
				propertySet.SetProperty("SSSortField", this.cmbSortedFields.Text);
				int num = 1;
				if (this.rbAsc.Checked)
				{
					num = 1;
				}
				else
				{
					num = 2;
				}
				propertySet.SetProperty("SSSortWay", num.ToString());
			}
			if (this.UseVolumetricInformation)
			{
				propertySet.SetProperty("SSVolumeType", this.volumeTypeCombo.Text);
			}
		}

		/// <summary>
		/// This also runs when ReadFromPropertySet sets the check box, but only if that changes its
		/// value.
		/// </summary>
		private void chbSort_CheckedChanged(object sender, EventArgs e)
		{
			bool enabled = this.chbSort.Checked;
			this.cmbSortedFields.Enabled = enabled;
			this.rbAsc.Enabled = enabled;
			this.rbDesc.Enabled = enabled;
		}

		private void FillSortCombobox()
		{
			this.cmbSortedFields.Items.Clear();
			string[] c_arrayOfSortFields = dalraRa.GpFunctions.GPTapestryReportBase.c_arrayOfSortFields;
			for (int i = 0; i < c_arrayOfSortFields.Length; i++)
			{
				string item = c_arrayOfSortFields[i];
				this.cmbSortedFields.Items.Add(item);
			}
			if (this.UseVolumetricInformation)
			{
				string[] c_arrayOfSortFieldsVolume = dalraRa.GpFunctions.GPTapestryReportBase.c_arrayOfSortFieldsVolume;
				for (int j = 0; j < c_arrayOfSortFieldsVolume.Length; j++)
				{
					string item2 = c_arrayOfSortFieldsVolume[j];
					this.cmbSortedFields.Items.Add(item2);
				}
			}
			// Preselecting the first entry gives a valid field when sorting is on but no stored
			// index was applied.
			if (this.cmbSortedFields.Items.Count > 0)
			{
				this.cmbSortedFields.SelectedIndex = 0;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(dalraRa.BA9Segmentation.CustTapestryProfilesDescr));
			this.m_lblTafgetProfile = new System.Windows.Forms.Label();
			this.m_txtTargetProfile = new System.Windows.Forms.TextBox();
			this.m_txtBaseProfile = new System.Windows.Forms.TextBox();
			this.m_lblBaseProfile = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.chbSort = new System.Windows.Forms.CheckBox();
			this.cmbSortedFields = new System.Windows.Forms.ComboBox();
			this.rbAsc = new System.Windows.Forms.RadioButton();
			this.rbDesc = new System.Windows.Forms.RadioButton();
			this.volumeTypePanel = new System.Windows.Forms.Panel();
			this.volumeTypeCombo = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.volumeTypePanel.SuspendLayout();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.m_lblTafgetProfile, "m_lblTafgetProfile");
			this.m_lblTafgetProfile.Name = "m_lblTafgetProfile";
			componentResourceManager.ApplyResources(this.m_txtTargetProfile, "m_txtTargetProfile");
			this.m_txtTargetProfile.Name = "m_txtTargetProfile";
			componentResourceManager.ApplyResources(this.m_txtBaseProfile, "m_txtBaseProfile");
			this.m_txtBaseProfile.Name = "m_txtBaseProfile";
			componentResourceManager.ApplyResources(this.m_lblBaseProfile, "m_lblBaseProfile");
			this.m_lblBaseProfile.Name = "m_lblBaseProfile";
			componentResourceManager.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			componentResourceManager.ApplyResources(this.chbSort, "chbSort");
			this.chbSort.Name = "chbSort";
			this.chbSort.UseVisualStyleBackColor = true;
			this.chbSort.CheckedChanged += new System.EventHandler(this.chbSort_CheckedChanged);
			this.cmbSortedFields.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			componentResourceManager.ApplyResources(this.cmbSortedFields, "cmbSortedFields");
			this.cmbSortedFields.FormattingEnabled = true;
			this.cmbSortedFields.Name = "cmbSortedFields";
			componentResourceManager.ApplyResources(this.rbAsc, "rbAsc");
			this.rbAsc.Checked = true;
			this.rbAsc.Name = "rbAsc";
			this.rbAsc.TabStop = true;
			this.rbAsc.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.rbDesc, "rbDesc");
			this.rbDesc.Name = "rbDesc";
			this.rbDesc.TabStop = true;
			this.rbDesc.UseVisualStyleBackColor = true;
			this.volumeTypePanel.Controls.Add(this.volumeTypeCombo);
			this.volumeTypePanel.Controls.Add(this.label2);
			componentResourceManager.ApplyResources(this.volumeTypePanel, "volumeTypePanel");
			this.volumeTypePanel.Name = "volumeTypePanel";
			this.volumeTypeCombo.FormattingEnabled = true;
			this.volumeTypeCombo.Items.AddRange(new object[]
			{
				componentResourceManager.GetString("volumeTypeCombo.Items"),
				componentResourceManager.GetString("volumeTypeCombo.Items1"),
				componentResourceManager.GetString("volumeTypeCombo.Items2")
			});
			componentResourceManager.ApplyResources(this.volumeTypeCombo, "volumeTypeCombo");
			this.volumeTypeCombo.Name = "volumeTypeCombo";
			componentResourceManager.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			componentResourceManager.ApplyResources(this, "$this");
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(this.label1);
			base.Controls.Add(this.volumeTypePanel);
			base.Controls.Add(this.rbDesc);
			base.Controls.Add(this.rbAsc);
			base.Controls.Add(this.cmbSortedFields);
			base.Controls.Add(this.chbSort);
			base.Controls.Add(this.m_txtBaseProfile);
			base.Controls.Add(this.m_lblBaseProfile);
			base.Controls.Add(this.m_txtTargetProfile);
			base.Controls.Add(this.m_lblTafgetProfile);
			base.Name = "CustTapestryProfilesDescr";
			base.Controls.SetChildIndex(this.m_lblTafgetProfile, 0);
			base.Controls.SetChildIndex(this.m_txtTargetProfile, 0);
			base.Controls.SetChildIndex(this.m_lblBaseProfile, 0);
			base.Controls.SetChildIndex(this.m_txtBaseProfile, 0);
			base.Controls.SetChildIndex(this.chbSort, 0);
			base.Controls.SetChildIndex(this.cmbSortedFields, 0);
			base.Controls.SetChildIndex(this.rbAsc, 0);
			base.Controls.SetChildIndex(this.rbDesc, 0);
			base.Controls.SetChildIndex(this.volumeTypePanel, 0);
			base.Controls.SetChildIndex(this.label1, 0);
			this.volumeTypePanel.ResumeLayout(false);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}

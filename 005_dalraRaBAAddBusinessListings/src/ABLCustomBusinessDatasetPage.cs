/*
 * Wizard page that hosts the field grid, rebuilds it from the feature class on each load and
 * carries the user's row settings across runs as XML. The XML arrives through
 * CustomDatasetRowsString and waits in rowsFromPrevRun. OnLoad then merges it onto the freshly
 * built rows, matching them by field name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms.Integration;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.CommonPages;
using dalraRa.Common;
using System.Linq;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace dalraRa.BAAddBusinessListings
{
	/// <summary>
	/// Wizard page for selecting the fields of a custom business dataset.
	/// </summary>
	public class ABLCustomBusinessDatasetPage : BaseStaticTextImagePage
	{
		private CustomDatasetGridRowCollection rowsFromPrevRun;

		public ABLCustomBusinessDatasetPage()
		{
			InitializeComponent();

			// Add any initialization after the InitializeComponent() call
			Hint = RMW.GetStr("IDS_SELECT_FIELDS_TO_IMPORT_HINT", this);
		}

		public override bool OnLoad()
		{
			bool retVal = true;

			retVal = base.OnLoad();

			// Rebuilding the rows resets every flag to its generated default, so restoring has to
			// come after this call.
			grid.FeatureClass = ABLCustomDataComponent.GetFeatureClass(m_resultProperties);

			if (rowsFromPrevRun != null)
			{
				// ToDictionary throws if two saved rows share a name. Saved fields absent from the
				// feature class are dropped, and new fields keep their defaults.
				Dictionary<string, CustomDatasetGridRow> fieldNames2RowsFromPrevRun = rowsFromPrevRun.ToDictionary(row => row.Name);
				foreach (CustomDatasetGridRow row in grid.Rows)
				{
					CustomDatasetGridRow rowFromPrevRun;
					if (fieldNames2RowsFromPrevRun.TryGetValue(row.Name, out rowFromPrevRun))
					{
						// Import is restored before AllowSearch because AllowSearch refuses true
						// while the row is not searchable, and that depends on Import.
						row.Import = rowFromPrevRun.Import;
						row.Description = rowFromPrevRun.Description;
						row.AllowSearch = rowFromPrevRun.AllowSearch;
						row.AllowFilter = rowFromPrevRun.AllowFilter;
					}
				}
			}

			return retVal;
		}

		[SharedResultProperty(LinkedTo = "CustomDatasetGridRows")]
		public CustomDatasetGridRowCollection CustomDatasetRows
		{
			get
			{
				return grid.Rows;
			}
		}

		/// <summary>
		/// The field rows of the business dataset, serialized for the wizard parameters.
		/// </summary>
		[WizardParamProperty]
		public string CustomDatasetRowsString
		{
			get
			{
				return XMLUtilities.SerializeToXml(CustomDatasetRows);
			}
			// A null value keeps any earlier saved rows; the rows are only applied on the next
			// OnLoad.
			set
			{
				if (value != null)
				{
					rowsFromPrevRun = XMLUtilities.DeserializeFromXml<CustomDatasetGridRowCollection>(value);
				}
			}
		}

		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Integration.ElementHost dataGridHost;
		private dalraRa.BAAddBusinessListings.ABLCustomBusinessDatasetGrid grid;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ABLCustomBusinessDatasetPage));
            this.dataGridHost = new System.Windows.Forms.Integration.ElementHost();
            this.grid = new dalraRa.BAAddBusinessListings.ABLCustomBusinessDatasetGrid();
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            this.SuspendLayout();
            // 
            // hintLabel
            // 
            resources.ApplyResources(this.hintLabel, "hintLabel");
            // 
            // dataGridHost
            // 
            resources.ApplyResources(this.dataGridHost, "dataGridHost");
            this.dataGridHost.Name = "dataGridHost";
            this.dataGridHost.Child = this.grid;
            // 
            // ABLCustomBusinessDatasetPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridHost);
            this.Name = "ABLCustomBusinessDatasetPage";
            this.Controls.SetChildIndex(this.dataGridHost, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}

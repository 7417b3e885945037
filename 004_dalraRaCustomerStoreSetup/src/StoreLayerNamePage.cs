/*
 * Sets up the last page of the store-layer wizards, where the user names the new store layer. The
 * base naming page is given store-specific resource text, the project's stores folder to check
 * names against, and a default name taken from the wizard's results with "stores" as the fallback.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using System.Runtime.InteropServices;
using dalraRa.Common;
using dalraRa.CommonPages;
using BAInterfaces;
using dalraRa.Repository;
using ESRI.ArcGIS.Framework;

namespace dalraRa.CustomerStoreSetup
{
	/// <summary>
	/// A forth/last wizard page prompting the user to enter a name.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), Guid("AC0D83A1-7BE1-4005-A6A4-098E8E512A22")]
	public sealed class StoreLayerNamePage : BaseNamePage
	{
		public StoreLayerNamePage()
		{
			InitializeComponent();
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StoreLayerNamePage));
			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
			this.SuspendLayout();
			// 
			// hintLabel
			// 
			resources.ApplyResources(this.hintLabel, "hintLabel");
			// 
			// StoreLayerNamePage
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "StoreLayerNamePage";
			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		protected override void SpecializeDialog()
		{
			// The duplicate-name message and the prompt label both come from localized resources
			// for this page.
			MSG_ITEM_ALLREADY_EXISTS = RMW.GetStr("IDS_STORELAYEREXISTSMSG", this);
			label1.Text = RMW.GetStr("IDS_WHATDOYOUWANTTONAMESTORE", this);

		}

		protected override IBAFolder ItemsFolder( IBAProject project )
		{
			IBARepository repository = dalraRa.Repository.BARepository.Default;
			// The project is looked up again by name in the default repository, and its stores
			// folder is returned.
			return repository.GetProject( project.ProjectName ).StoresFolder;
		}

        protected override string DefaultItemNameBase
        {
            get
            {
                string defaultName = "";
                try
                {
                    // This check is always true here, because the variable was just set to an
                    // empty string.
                    if (defaultName == "")
                        defaultName = (string)GetResultProperty("DefaultName");
                }
                catch { }

                // The fallback applies when the "DefaultName" lookup throws (the exception is
                // swallowed above) or yields an empty string.
                if (defaultName == "")
                    defaultName = "stores";
                return defaultName;
            }

        }
	}
}

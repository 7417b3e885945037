/*
 * Registers the store setup wizard that builds a store layer from addresses. Init adds an
 * address-entry page, set up for store setup and given the default locator, and then the store
 * layer naming page linked after it. The remaining members supply the icon and the category
 * placement.
 */
using System;
using System.Runtime.InteropServices;
using dalraRa.Common;
using dalraRa.CommonPages;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.CustomerStoreSetup
{
	/// <summary>
	/// Responsible for setup of Store Shape Layer using a table.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), Guid("b0af46be-b4df-47d7-849c-8a02fa3b9aed")]
	public class StoreSetupByAddressesComponent : BaseComponent
	{
		/// <summary>
		/// Filled by Init from the default locator; it stays null if that lookup fails.
		/// </summary>
		protected ILocator m_locator;



		public override int LoadBitmap
		{
			get
			{
				String resName = "dalraRa.CustomerStoreSetup.res.Store_Setup.bmp";
				System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream(resName));
				// Returns the GDI bitmap handle of the embedded icon as an int.
				return bitmap.GetHbitmap().ToInt32();
			}
		}

		public override string Category
		{
			get {return "Store Setup";}
		}

		public override string Subcategory
		{
			get {return "Store Setup";}
		}
		public override uint Index
		{
			get {return 0;}
		}

		public override string DefaultItemName
		{
			get { return null; }
		}

		public override int Init(object Application, ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
		{
			base.Init(Application, propertySet);
			string wizardName = RMW.GetStr("IDS_STOREWIZARDNAME", this);

			base.CreditsWindow = new CreditsWindow();
			// When no default locator is found, an error message is shown, but the pages are still
			// added, with a null locator.
			try{
				m_locator = LocatorUtilities.GetDefaultLocator();
			}
			catch
			{
				Utilities.ShowMessage(m_application,
					RMW.GetStr("IDS_NOLOCATORSINPREFS", this), 
					System.Windows.Forms.MessageBoxIcon.Error);
			}

			BAInterfaces.IBA9WizardPage page = base.AddPage( 
				new AddAddressesPage(),
				null, wizardName );
			
			((AddAddressesPage)page).SetupType = SetupTypes.STORE_SETUP;
			((AddAddressesPage)page).Locator = m_locator;

			// The naming page is added with the address page as its parent, so it follows it in
			// the wizard.
			base.AddPage( 
				new StoreLayerNamePage(), 
				page, wizardName );

			return 0;
		}
	}
}

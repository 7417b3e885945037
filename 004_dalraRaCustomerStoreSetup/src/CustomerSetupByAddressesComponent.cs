/*
 * Customer setup wizard that starts from addresses. Init fetches the default locator, then chains
 * an address-entry page to the customer layer name page. If no locator is configured, an error
 * message is shown, but the pages are still added and the address page receives a null locator.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Carto;
using System;
using System.Drawing;
using System.Windows.Forms;

using System.Runtime.InteropServices;
using dalraRa.CommonPages;
using dalraRa.Common;
using dalraRa.Repository;
using dalraRa.GpFunctions;
using BAInterfaces;

namespace dalraRa.CustomerStoreSetup
{
  [Guid("6e522f6d-7d8f-4f73-9e18-03092e972aec")]
  [ClassInterface(ClassInterfaceType.None)]
  public class CustomerSetupByAddressesComponent : BaseComponent
  {
    /// <summary>
    /// Holds the locator given to the address page; it stays null when the default locator lookup
    /// fails.
    /// </summary>
    protected ILocator m_locator = null;
    #region BaseComponent members
    public override int Init(object Application, IPropertySet propertySet)
    {
      base.Init(Application, propertySet);

      string wizardCaption = RMW.GetStr("IDS_CUSTWIZARD_NAME", this);
      CreditsWindow = new CreditsWindow();

      // Get the current locator
      try
      {
        m_locator = LocatorUtilities.GetDefaultLocator();
      }
      catch
      {
        // The failure is only reported here and not rethrown, so the wizard still opens.
        Utilities.ShowMessage(m_application, RMW.GetStr("IDS_NOLOCATORSINPREFS", this), (int)MessageBoxIcon.Error); 
      }
            
      IBA9WizardPage page = AddPage(new AddAddressesPage(), null, wizardCaption);
      ((AddAddressesPage)page).Locator = m_locator;
      ((AddAddressesPage)page).SetupType = SetupTypes.CustomerSetup;
      AddPage(new CustomerLayerNamePage(), page, wizardCaption);
      return 0;
    }

    /// <summary>
    /// Loads the embedded bitmap resource and returns its GDI bitmap handle as an int.
    /// </summary>
    public override int LoadBitmap
    {
      get
      {
        const string resourceName =
        "dalraRa.CustomerStoreSetup.res.Customer_Setup.bmp";
        Bitmap bmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream(resourceName));
        return bmp.GetHbitmap().ToInt32();
      }
    }

    public override string Category
    {
      get { return "Customer Setup"; }
    }

    public override string Subcategory
    {
      get { return "Customer Setup"; }
    }

    public override uint Index
    {
      get { return 0; }
    }
    public override string DefaultItemName
    {
      get
      {
        return null;
      }
    }
    #endregion
  }
}

using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Runtime.InteropServices;
// BA Specific
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.esriSystem;

using BACommon;
using BAControls;
using BAGpFunctions;
using dalraRa.CommonPages;
using dalraRa.Controls.GPControls;

using dalraRa.Common;
using dalraRa.Common.GEClient;

namespace dalraRa.CustomerStoreSetup
{
  /// <summary>
  /// Summary description for AddAddressesPage.
  /// </summary>
  [Guid("3f103b15-6ccc-460e-ab00-7b91bddf1550")]
  [ClassInterface(ClassInterfaceType.None)]
  public class AddAddressesPage : BaseStaticTextImagePage
  {
    private Container components = null;
    private Label label1;
    private GPAddressesCtrl gpAddressesCtrl1;
    private PictureSymbolParamsCtrl pictureSymbolParamsCtrl1;
    protected SetupTypes m_setupType;
    protected bool m_usePictureSymbol = false;
    protected string m_imageFilePath;
    protected int m_pictureSymbolSize = 0;
    protected bool m_showCredits = false;

    /// <summary>
    /// The setter only stores the value for OnLoad to push into the control; the getter reads the
    /// control, so a value set after OnLoad is not shown or returned.
    /// </summary>
    [ResultProperty(LinkedTo="CS_UsePictureSymbol"), WizardParamProperty(DefaultValue=false)]
    public bool UsePictureSymbol
    {
      get { return this.pictureSymbolParamsCtrl1.UsePictureSymbol; }
      set { this.m_usePictureSymbol = value;}
    }

    [WizardParamProperty(DefaultValue=""), ResultProperty(LinkedTo="CS_ImageFilePath")]
    public string ImageFile
    {
      get { return this.pictureSymbolParamsCtrl1.ImageFilePath;}
      set { this.m_imageFilePath = value;}
    }

    [WizardParamProperty(DefaultValue=32), ResultProperty(LinkedTo="CS_PictureSymbolSize")]
    public int PictureSymbolSize
    {
      get { return this.pictureSymbolParamsCtrl1.PictureSymbolSize;}
      set { this.m_pictureSymbolSize = value;}
    }
    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddAddressesPage));
      this.label1 = new System.Windows.Forms.Label();
      this.gpAddressesCtrl1 = new dalraRa.Controls.GPControls.GPAddressesCtrl();
      dalraRa.Common.AddressesCollection addressesCollection1 = new dalraRa.Common.AddressesCollection();
      this.pictureSymbolParamsCtrl1 = new PictureSymbolParamsCtrl();
      ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
      this.SuspendLayout();
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // gpAddressesCtrl1
      // 
      addressesCollection1.Items = ((System.Collections.ArrayList)(resources.GetObject("addressesCollection1.Items")));
      addressesCollection1.Locator = null;
      this.gpAddressesCtrl1.Addresses = addressesCollection1;
      resources.ApplyResources(this.gpAddressesCtrl1, "gpAddressesCtrl1");
      this.gpAddressesCtrl1.Locator = null;
      this.gpAddressesCtrl1.Name = "gpAddressesCtrl1";
      // 
      // pictureSymbolParamsCtrl1
      // 
      this.pictureSymbolParamsCtrl1.ImageFilePath = "";
      resources.ApplyResources(this.pictureSymbolParamsCtrl1, "pictureSymbolParamsCtrl1");
      this.pictureSymbolParamsCtrl1.Name = "pictureSymbolParamsCtrl1";
      this.pictureSymbolParamsCtrl1.PictureSymbolSize = 0;
      this.pictureSymbolParamsCtrl1.UsePictureSymbol = false;
      this.pictureSymbolParamsCtrl1.StateChanged += new PictureSymbolParamsCtrl.OnStateChanged(this.pictureSymbolParamsCtrl1_StateChanged);
      // 
      // AddAddressesPage
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.pictureSymbolParamsCtrl1);
      this.Controls.Add(this.gpAddressesCtrl1);
      this.Controls.Add(this.label1);
      this.Name = "AddAddressesPage";
      this.Controls.SetChildIndex(this.label1, 0);
      this.Controls.SetChildIndex(this.gpAddressesCtrl1, 0);
      this.Controls.SetChildIndex(this.pictureSymbolParamsCtrl1, 0);
      ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
      this.ResumeLayout(false);
    }
    #endregion
    public AddAddressesPage()
    {
      //
      // Required for Designer support
      //
      Utilities.InitUICulture();
      InitializeComponent();

      // Handler for when something is changed in the listview
      this.gpAddressesCtrl1.ListChangedHandler += new dalraRa.Controls.GPControls.GPAddressesCtrl.ListChanged(gpAddressesCtrl1_ListChanged);

      // set the caption to something sensible for your
      // In this case we are using a resource string just to
      // make it easier for it to be changed.
      Caption = RMW.GetStr("IDS_CUSTWIZARD_NAME", this);
      // We use this for setting our unique key when writing to the
      // PropertySet that contains results of our wizard
      PageName = "AddAddressesPage";
    }

    void gpAddressesCtrl1_ListChanged()
    {
      // Next stays off until at least one address exists and a locator is set; UpdateControls can
      // later override this.
      if (this.gpAddressesCtrl1.Addresses.Items.Count == 0 || this.m_locator == null)
        this.Wizard.EnableNext(false);
      else
        this.Wizard.EnableNext(true);

      int count = this.gpAddressesCtrl1.Addresses.Items.Count;
      if (count > 0)
      {
        // Credits are only estimated for online locators, as decided in OnLoad; the estimate is
        // based on the address count alone.
        if (this.m_showCredits)
        {
          CreditConsumptionParameters creditParams = new CreditConsumptionParameters();
          creditParams.AddressCount = count;
          this.CreditsDisplay.ShowAsync(creditParams);
        }
      }
    }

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

    private ESRI.ArcGIS.Geodatabase.ILocator m_locator;

    public ESRI.ArcGIS.Geodatabase.ILocator Locator
    {
      get
      {
        return m_locator;
      }
      set
      {
        m_locator = value;
        this.gpAddressesCtrl1.Locator = value;
      }
    }

    /// <summary>
    /// Gets and sets whether we're doing the Customer or Store setup.
    /// </summary>
    public SetupTypes SetupType
    {
      get
      { return m_setupType; }
      set
      {
        m_setupType = value;
        if (m_setupType == SetupTypes.Customer)
          this.Hint = RMW.GetStr("IDS_MANUALLY_ENTER_OR_MANAGE_CUSTOMER_ADDR_HINT", this);
        else if (m_setupType == SetupTypes.Store)
          this.Hint = RMW.GetStr("IDS_MANUALLY_ENTER_OR_MANAGE_STORE_ADDR_HINT", this);
      }
    }

    private void pictureSymbolParamsCtrl1_StateChanged(object sender, EventArgs e)
    {
      UpdateControls();
    }

    public override bool OnLoad()
    {
      bool retVal = base.OnLoad();
      // Runs the list handler once so the Next button matches any addresses restored before the
      // page loads.
      gpAddressesCtrl1_ListChanged();

      if (m_setupType == SetupTypes.Customer)
      {
        // Hide the picture symbol controls
        this.pictureSymbolParamsCtrl1.Visible = false;
        // For customers the address list grows down to where the hidden picture symbol control
        // ends, taking over its space.
        this.gpAddressesCtrl1.Height = this.pictureSymbolParamsCtrl1.Bottom - this.gpAddressesCtrl1.Top;
      }
      else
      {
        this.pictureSymbolParamsCtrl1.Visible = true;
        // For stores the list stops 10 pixels above the picture symbol control so the two do not
        // overlap.
        this.gpAddressesCtrl1.Height = this.pictureSymbolParamsCtrl1.Top - this.gpAddressesCtrl1.Top - 10;
        // Values stored by the property setters are pushed into the control only here, so they
        // must be set before OnLoad.
        this.pictureSymbolParamsCtrl1.UsePictureSymbol = this.m_usePictureSymbol;
        this.pictureSymbolParamsCtrl1.ImageFilePath = this.m_imageFilePath;
        this.pictureSymbolParamsCtrl1.PictureSymbolSize = this.m_pictureSymbolSize;
      }
      // Checked on every load because the locator can be replaced between visits.
      m_showCredits = CSSUtilitiesDesktop.IsOnlineLocator(this.Locator);
      return retVal;
    }

    /// <summary>
    /// When this page is activated the locator is checked.
    /// If the user navigates back to this page then OnActivate
    /// is called again.
    /// </summary>
    /// <returns></returns>
    public override bool OnActivate()
    {
      bool retVal = base.OnActivate();

      // Without a locator the address list is disabled, and UpdateControls then keeps Next off.
      if (this.m_locator == null)
      {
        Win32.MessageBox(this.Handle, RMW.GetStr("IDS_NOLOCATOR_MESSAGE", this),
 RMW.GetStr("IDS_BA", this), 48);
        this.gpAddressesCtrl1.Enabled = false;
      }
      else
      {
        // Validation may show its own messages using this window handle; a failed check disables
        // the list.
        this.gpAddressesCtrl1.Enabled = LocatorUtilities.ValidateLocator(this.m_locator, this.Handle.ToInt32(), string.Empty);
      }
      UpdateControls();
      return retVal;
    }

    /// <summary>
    /// Since we can go back to this .NET Wizard Page we should
    /// add functionality for that. Even if you only have a static
    /// .NET Wizard page we could do here some other actions we
    /// want to do when we press Next
    /// </summary>
    /// <returns></returns>
    public override bool OnNext()
    {
      bool retVal = base.OnNext();
      return retVal;
    }

    protected override void ReadFromPropertySet(IPropertySet propertySet)
    {
      if (propertySet == null)
        return;
      // We are using try/catch here since normally
      // the PropertySet only contains the key you're looking
      // for in "second" time you show the page.
      // otherwise the PropertySet wouldn't know the key we're
      // looking for and would throw up an error dialog
      try
      {
        // The locator is attached before the text is parsed, so it must already be set when this
        // runs.
        dalraRa.Common.AddressesCollection addresses = new dalraRa.Common.AddressesCollection();
        addresses.Locator= m_locator;
        string addressesString = "";
        try
        {
          addressesString = (string)(propertySet.GetProperty(this.PageName + ".ADDRESSES_COLLECTION"));
        }
        catch { }
        // A missing key leaves an empty collection, which still replaces whatever the control
        // held.
        if (addressesString != "")
          addresses.SetAsText(addressesString);
        if (addresses != null)
          this.gpAddressesCtrl1.Addresses = addresses;
      }
      catch
      {
      }
    }

    /// <summary>
    /// We want to hold on to the user selected options
    /// in case when the user wants to go back to this
    /// page from a later one.
    /// </summary>
    /// <param name="propertySet"></param>
    protected override void WriteToPropertySet(IPropertySet propertySet)
    {
      if (propertySet == null)
        return;
      // Stored as text under a page-prefixed key so ReadFromPropertySet can rebuild the list on
      // return.
      propertySet.SetProperty(this.PageName + ".ADDRESSES_COLLECTION", this.gpAddressesCtrl1.Addresses.GetAsText());
    }

    /// <summary>
    /// We want to have something that we can use later on to
    /// perform our main function.
    /// </summary>
    /// <param name="propertySet"></param>
    protected override void WriteResults(IPropertySet propertySet)
    {
      if (propertySet == null)
        return;

      // Results get the collection object itself, not its text form.
      propertySet.SetProperty("CS_ADDRESSES_COLLECTION", this.gpAddressesCtrl1.Addresses);
    }

    /// <summary>
    /// bNextDisabled is true when something blocks Next; any one failed check
    /// disables it.
    /// </summary>
    private void UpdateControls()
    {
      bool bNextDisabled = false;
      if (!this.pictureSymbolParamsCtrl1.ParamsAreOK)
        bNextDisabled = true;
      if (this.m_locator == null)
        bNextDisabled = true;
      if (!this.gpAddressesCtrl1.Enabled)
        bNextDisabled = true;
      if (this.gpAddressesCtrl1.Addresses.Items.Count == 0)
        bNextDisabled = true;

      this.Wizard.EnableNext(!bNextDisabled);
    }
  }
}

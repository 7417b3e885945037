using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.esriSystem;

using BACommon;
using BAControls;
using BAGpFunctions;
using dalraRa.CommonPages;
using dalraRa.Controls.GPControls;
//this namespace holds the enumeration we use
using dalraRa.Common;

namespace dalraRa.CustomerStoreSetup
{
  /// <summary>
  /// Summary description for AddFieldsPage.
  /// </summary>
  [Guid("f43cf568-28a8-4ccd-b80d-d2493059b6a1")]
  [ClassInterface(ClassInterfaceType.None)]
  public class AddFieldsPage : BaseStaticTextImagePage
  {
    private System.ComponentModel.Container components = null;
    private System.Windows.Forms.Label label1;
    private GPFieldsCollectionCtrl gpFieldsCollectionCtrl1;
    protected SetupTypes m_setupType;
    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddFieldsPage));
      this.gpFieldsCollectionCtrl1 = new dalraRa.Controls.GPControls.GPFieldsCollectionCtrl();
      this.label1 = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
      this.SuspendLayout();
      // 
      // gpFieldsCollectionCtrl1
      // 
      this.gpFieldsCollectionCtrl1.FieldsList = null;
      resources.ApplyResources(this.gpFieldsCollectionCtrl1, "gpFieldsCollectionCtrl1");
      this.gpFieldsCollectionCtrl1.Name = "gpFieldsCollectionCtrl1";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // AddFieldsPage
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.label1);
      this.Controls.Add(this.gpFieldsCollectionCtrl1);
      this.Name = "AddFieldsPage";
      this.Controls.SetChildIndex(this.gpFieldsCollectionCtrl1, 0);
      this.Controls.SetChildIndex(this.label1, 0);
      ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
      this.ResumeLayout(false);
    }
    #endregion
    public AddFieldsPage()
    {
      //
      // Required for Designer support
      //
      Utilities.InitUICulture();
      InitializeComponent();


      // set the caption to something sensible for your
      // In this case we are using a resource string just to
      // make it easier for it to be changed.
      Caption = RMW.GetStr("IDS_WIZARD_CAPTION_CUSTOMERSETUP",this);
      // We use this for setting our unique key when writing to the
      // PropertySet that contains results of our wizard
      PageName = "AddFieldsPage";

      // The control gets an empty field list at once so the handlers and Fields getter never see
      // null.
      this.gpFieldsCollectionCtrl1.FieldsList = new BA9Fields();
      this.gpFieldsCollectionCtrl1.ListChangedHandler += new dalraRa.Controls.GPControls.GPFieldsCollectionCtrl.ListChanged(gpFieldsCollectionCtrl1_ListChanged);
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
          this.Hint = RMW.GetStr("IDS_ADD_FIELD_CUSTOMER_SETUP_HINT", this);
        else if (m_setupType == SetupTypes.Store)
          this.Hint = RMW.GetStr("IDS_ADD_FIELD_STORE_SETUP_HINT", this);
      }
    }

    /// <summary>
    /// The FIELDS_COLLECTION text saved here is what ChooseFieldsPage reads to fill its field
    /// choosers.
    /// </summary>
    [WizardParamProperty("FIELDS_COLLECTION")]
    public string Fields
    {
      get
      {
        return this.gpFieldsCollectionCtrl1.FieldsList.GetAsText();
      }
      set 
      {
        // Each set builds a new list from text, dropping the previous list rather than merging
        // into it.
        BA9Fields f = new BA9Fields();
        f.SetAsText(value);
        this.gpFieldsCollectionCtrl1.FieldsList = f;
      }
    }

    void gpFieldsCollectionCtrl1_ListChanged()
    {
      // Next is only allowed once at least one field has been defined.
      if (this.gpFieldsCollectionCtrl1.FieldsList.Fields.Count == 0)
        this.Wizard.EnableNext(false);
      else
        this.Wizard.EnableNext(true);
    }

    public override bool OnLoad()
    {
      bool retVal = base.OnLoad();
      // Runs the handler once so the Next button matches the starting field count.
      gpFieldsCollectionCtrl1_ListChanged();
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

    /// <summary>
    /// We want to have something that we can use later on to
    /// perform our main function.
    /// </summary>
    /// <param name="propertySet"></param>
    protected override void WriteResults(IPropertySet propertySet)
    {
      if (propertySet == null)
        return;
      
      // Results get the field list object, while the wizard parameter keeps its text form.
      propertySet.SetProperty("CS_FIELDS_COLLECTION", this.gpFieldsCollectionCtrl1.FieldsList);
    }
  }
}

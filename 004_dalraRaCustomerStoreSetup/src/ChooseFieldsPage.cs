/*
 * Acts as a wizard page where the user picks which fields serve as the name, the ID and the store
 * link. `ReadFromPropertySet` loads the field collection into all three choosers. It then restores
 * each earlier selection or falls back to a default pick. `OnLoad` shows or hides choosers, labels
 * and the picture symbol control according to `SetupType`. `WriteToPropertySet` saves the
 * selections under page-prefixed keys so a later read can restore them. `WriteResults` publishes
 * them under the CS_ keys. The picture symbol properties follow a store-then-apply pattern:
 * setters fill fields that `OnLoad` copies into the control, and getters read the control.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Display;

using BAControls;
using dalraRa.Common;
using dalraRa.Controls;
using dalraRa.CommonPages;
using dalraRa.Controls.GPControls;

namespace dalraRa.CustomerStoreSetup
{
  /// <summary>
  /// Summary description for ChooseFieldsPage.
  /// </summary>
  [Guid("e36e40d7-a6ec-440f-a8b5-8aa12ad8779d")]
  [ClassInterface(ClassInterfaceType.None)]
  public class ChooseFieldsPage : BaseStaticTextImagePage
  {
    private GPStaticFieldsChooserCtrl cmbUsedAsName;
    private GPStaticFieldsChooserCtrl cmbUsedAsID;
    private GPStaticFieldsChooserCtrl cmbUsedAsStoreID;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label3;

    /// <summary>
    /// One collection shared by all three choosers; it is rebuilt on every `ReadFromPropertySet`.
    /// </summary>
    private BA9Fields m_fieldsList;
    protected SetupTypes m_setupType;

    private PictureSymbolParamsCtrl pictureSymbolParamsCtrl1;
    protected bool m_usePictureSymbol = false;
    protected string m_imageFilePath;
    protected int m_pictureSymbolSize = 0;

    /// <summary>
    /// Only the picture symbol control's validity affects Next here; the field choices are not
    /// checked. It runs whenever that control raises `StateChanged`.
    /// </summary>
    private void UpdateControls()
    {
      bool bNextDisabled = false;
      if (!pictureSymbolParamsCtrl1.ParamsAreOK)
        bNextDisabled = true;

      this.Wizard.EnableNext(!bNextDisabled);
    }

    private System.ComponentModel.Container components = null;
    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseFieldsPage));
      this.cmbUsedAsName = new dalraRa.Controls.GPControls.GPStaticFieldsChooserCtrl();
      this.cmbUsedAsID = new dalraRa.Controls.GPControls.GPStaticFieldsChooserCtrl();
      this.cmbUsedAsStoreID = new dalraRa.Controls.GPControls.GPStaticFieldsChooserCtrl();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.pictureSymbolParamsCtrl1 = new PictureSymbolParamsCtrl();

      ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
      this.SuspendLayout();
      // 
      // cmbUsedAsName
      // 
      this.cmbUsedAsName.FieldsList = null;
      resources.ApplyResources(this.cmbUsedAsName, "cmbUsedAsName");
      this.cmbUsedAsName.Name = "cmbUsedAsName";
      this.cmbUsedAsName.SelectedFieldName = null;

      // 
      // cmbUsedAsID
      // 
      this.cmbUsedAsID.FieldsList = null;
      resources.ApplyResources(this.cmbUsedAsID, "cmbUsedAsID");
      this.cmbUsedAsID.Name = "cmbUsedAsID";
      this.cmbUsedAsID.SelectedFieldName = null;
      // 
      // cmbUsedAsStoreID
      // 
      this.cmbUsedAsStoreID.FieldsList = null;
      resources.ApplyResources(this.cmbUsedAsStoreID, "cmbUsedAsStoreID");
      this.cmbUsedAsStoreID.Name = "cmbUsedAsStoreID";
      this.cmbUsedAsStoreID.SelectedFieldName = null;
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // pictureSymbolParamsCtrl1
      // 
      this.pictureSymbolParamsCtrl1.ImageFilePath = "";
      resources.ApplyResources(this.pictureSymbolParamsCtrl1, "pictureSymbolParamsCtrl1");
      this.pictureSymbolParamsCtrl1.Name = "pictureSymbolParamsCtrl1";
      this.pictureSymbolParamsCtrl1.PictureSymbolSize = 32;
      this.pictureSymbolParamsCtrl1.UsePictureSymbol = false;
      this.pictureSymbolParamsCtrl1.StateChanged += new PictureSymbolParamsCtrl.OnStateChanged(this.pictureSymbolParamsCtrl1_StateChanged);
      // 
      // ChooseFieldsPage
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.pictureSymbolParamsCtrl1);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.cmbUsedAsName);
      this.Controls.Add(this.cmbUsedAsID);
      this.Controls.Add(this.cmbUsedAsStoreID);
      this.Name = "ChooseFieldsPage";
      this.Controls.SetChildIndex(this.cmbUsedAsStoreID, 0);
      this.Controls.SetChildIndex(this.cmbUsedAsID, 0);
      this.Controls.SetChildIndex(this.cmbUsedAsName, 0);
      this.Controls.SetChildIndex(this.label1, 0);
      this.Controls.SetChildIndex(this.label2, 0);
      this.Controls.SetChildIndex(this.label3, 0);
      this.Controls.SetChildIndex(this.pictureSymbolParamsCtrl1, 0);
      ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
      this.ResumeLayout(false);
    }
    #endregion
    public ChooseFieldsPage()
    {
      //
      // Required for Designer support
      //
      m_storeIDCmbVisible = true;
      Utilities.InitUICulture();
      InitializeComponent();
      // set the caption to something sensible for your
      // In this case we are using a resource string just to
      // make it easier for it to be changed.
      Caption = RMW.GetStr("IDS_CUSTWIZARD_NAME", this);
      // We use this for setting our unique key when writing to the
      // PropertySet that contains results of our wizard
      PageName = "ChooseFieldsPage";
    }

    /// <summary>
    /// Set true in the constructor and reassigned in `OnLoad`, where it becomes true only for the
    /// Store setup.
    /// </summary>
    private bool m_storeIDCmbVisible;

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
        // Unlike the other pages, no hint is set here; the setup type is only applied later, in
        // `OnLoad`.
        m_setupType = value;

      }
    }

    private void pictureSymbolParamsCtrl1_StateChanged(object sender, EventArgs e)
    {
      UpdateControls();
    }

    [ResultProperty(LinkedTo="CS_UsePictureSymbol"), WizardParamProperty(DefaultValue=false)]
    public bool UsePictureSymbol
    {
      get { return pictureSymbolParamsCtrl1.UsePictureSymbol; }
      // Stored only; the control picks it up at the next `OnLoad`, and the getter reads the
      // control in the meantime.
      set { m_usePictureSymbol = value;}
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

    public override bool OnLoad()
    {
      bool retVal = base.OnLoad();

      // The resource string is used as a format pattern, with the setup-specific field caption
      // filling its placeholder.
      string groupLabelString = RMW.GetStr("IDS_SELECT_NAME_FIELD",this);
      // A setup type other than Customer or Store leaves `label1` with its designer text and hides
      // no controls in this switch.
      switch (m_setupType)
      {
        case SetupTypes.Customer:
          label1.Text = string.Format(groupLabelString,RMW.GetStr("IDS_GPCUSTNAMEFIELD",this));
          label2.Visible = false;
          this.cmbUsedAsID.Visible = false;
          break;
        case SetupTypes.Store:
          label1.Text = string.Format(groupLabelString,RMW.GetStr("IDS_GPSTORENAMEFIELD",this));
          break;
      }

      // Customer shows the store-link chooser and its label but hides the ID chooser and the
      // picture symbol. Store does the reverse for the store link and the picture symbol.
      this.m_storeIDCmbVisible = (m_setupType == SetupTypes.Store);
      this.cmbUsedAsStoreID.Visible = m_setupType == SetupTypes.Customer;
      this.label3.Visible = m_setupType == SetupTypes.Customer;
      this.pictureSymbolParamsCtrl1.Visible = m_setupType == SetupTypes.Store;
      // The stored symbol values are applied even in Customer mode, where the control is hidden.
      this.pictureSymbolParamsCtrl1.UsePictureSymbol = m_usePictureSymbol;
      this.pictureSymbolParamsCtrl1.ImageFilePath = m_imageFilePath;
      this.pictureSymbolParamsCtrl1.PictureSymbolSize = m_pictureSymbolSize;
      return retVal;
    }

    public override bool OnNext()
    {
      base.OnNext();
      // Next always proceeds, whatever `base.OnNext` returned.
      return true;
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
        m_fieldsList = new BA9Fields();
        // Reads the unprefixed key `FIELDS_COLLECTION`, the same name `AddFieldsPage` gives its
        // `Fields` parameter. If it is missing or not a string, the outer catch skips the whole
        // method silently, and the choosers keep their previous lists and selections.
        m_fieldsList.SetAsText((string)(propertySet.GetProperty("FIELDS_COLLECTION")));
        // All three choosers get the list before any selection is restored, so the fallback
        // pickers below work against this list.
        this.cmbUsedAsName.FieldsList = m_fieldsList;
        this.cmbUsedAsID.FieldsList = m_fieldsList;
        this.cmbUsedAsStoreID.FieldsList = m_fieldsList;
        // Each selection sits in its own try, so a missing key for one field only triggers that
        // chooser's default pick and leaves the others unaffected.
        try
        {
          string nameField = (string)(propertySet.GetProperty(this.PageName + ".FIELD_USED_AS_NAME"));
          this.cmbUsedAsName.SelectedFieldName = nameField;
        }
        catch
        {
          ControlUtilities.SelectNameField(cmbUsedAsName);
        }
        try
        {
          string idField = (string)(propertySet.GetProperty(this.PageName + ".FIELD_USED_AS_ID"));
          this.cmbUsedAsID.SelectedFieldName = idField;
        }
        catch
        {
          ControlUtilities.SelectIDField(cmbUsedAsID);
        }
        try
        {
          string linkField = (string)(propertySet.GetProperty(this.PageName + ".FIELD_USED_AS_ID_OF_STORE"));
          this.cmbUsedAsStoreID.SelectedFieldName = linkField;
        }
        catch
        {
          ControlUtilities.SelectStoreIDField(cmbUsedAsStoreID);
        }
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

      // These page-prefixed keys are the ones `ReadFromPropertySet` looks up when the user returns
      // to this page.
      propertySet.SetProperty(this.PageName + ".FIELD_USED_AS_NAME", this.cmbUsedAsName.SelectedFieldName);
      propertySet.SetProperty(this.PageName + ".FIELD_USED_AS_ID", this.cmbUsedAsID.SelectedFieldName);
      propertySet.SetProperty(this.PageName + ".FIELD_USED_AS_ID_OF_STORE", this.cmbUsedAsStoreID.SelectedFieldName);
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

      // All three selections are written regardless of setup type, including those from choosers
      // hidden in `OnLoad`.
      propertySet.SetProperty("CS_NameField", cmbUsedAsName.SelectedFieldName);
      propertySet.SetProperty("CS_IDField", cmbUsedAsID.SelectedFieldName);
      propertySet.SetProperty("CS_LinkField", cmbUsedAsStoreID.SelectedFieldName);
    }
  }
}

/*
 * Wizard page for naming a new customer layer. It specializes BaseNamePage with customer texts and
 * checks names against the active project's customers folder in the default repository. The
 * suggested name comes from the "DefaultName" result property, falling back to "customers".
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Carto;
using System;
using System.ComponentModel;
using System.Windows.Forms;

using System.Runtime.InteropServices;
using dalraRa.CommonPages;
using dalraRa.Common;
using dalraRa.Repository;
using dalraRa.GpFunctions;
using BAInterfaces;

namespace dalraRa.CustomerStoreSetup
{
  [Guid("E90C15E9-0553-4c65-98F2-4983498F4FEB")]
  [ClassInterface(ClassInterfaceType.None)]
  public sealed class CustomerLayerNamePage : dalraRa.CommonPages.BaseNamePage
  {
    public CustomerLayerNamePage()
      : base()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomerLayerNamePage));
      ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
      this.SuspendLayout();
      // 
      // hintLabel
      // 
      resources.ApplyResources(this.hintLabel, "hintLabel");
      // 
      // CustomerLayerNamePage
      // 
      resources.ApplyResources(this, "$this");
      this.Name = "CustomerLayerNamePage";
      ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
      this.ResumeLayout(false);

    }

  
    #region BasePage Members
    protected override void SpecializeDialog()
    {
      // Sets the duplicate-name message and the question label from customer resource strings.
      MSG_ITEM_ALLREADY_EXISTS = RMW.GetStr("IDS_CUSTLAYEREXISTS", this);
      label1.Text = RMW.GetStr("IDS_CUSTWHATDOYOUWANTTONAME", this);
    }

    /// <summary>
    /// Existing names are looked up by reopening the project by name in BARepository.Default, not
    /// through the passed project object.
    /// </summary>
    protected override IBAFolder ItemsFolder(IBAProject project)
    {
      IBARepository repository = BARepository.Default;
      return repository.GetProject(project.ProjectName).CustomersFolder;
    }
    #endregion
    /// <summary>
    /// If reading "DefaultName" throws, the name stays empty and becomes "customers". A null
    /// property value is returned as null, because only the empty string triggers the fallback.
    /// </summary>
    protected override string DefaultItemNameBase
    {
      get
      {
        string name = "";
        try
        {
          if (name == "")
            name = (string)(GetResultProperty("DefaultName"));
        }
        catch
        {
        }
        if (name == "")
          name = "customers";

        return name;
      }
    }
  }
}

/*
 * Acts as a wizard page for choosing a picture symbol. Its three properties carry the
 * `ResultProperty` and `WizardParamProperty` attributes. Their setters only store values in
 * fields, and `OnLoad` pushes those values into the symbol control. Their getters read straight
 * from the control, so results reflect what the user last chose rather than what was set.
 * `UpdateControls` ties the Next button to the control's validity, both on load and whenever the
 * control raises `StateChanged`.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Display;

using BAControls;
using dalraRa.CommonPages;
using dalraRa.Common;
using dalraRa.Controls;

namespace dalraRa.CustomerStoreSetup
{
  /// <summary>
  /// Summary description for AssignLogoPage.
  /// </summary>
  public class AssignLogoPage : BaseStaticTextImagePage
  {
    private PictureSymbolParamsCtrl pictureSymbolParamsCtrl1;
    private bool m_usePictureSymbol = false;
    private string m_imageFilePath;
    private int m_pictureSymbolSize = 0;
    private System.ComponentModel.IContainer components = null;

    public AssignLogoPage()
    {
      InitializeComponent();
    }


    [ResultProperty(LinkedTo="CS_UsePictureSymbol"), WizardParamProperty(DefaultValue=false)]
    public bool UsePictureSymbol
    {
      get { return this.pictureSymbolParamsCtrl1.UsePictureSymbol; }
      // Only stored here, and it reaches the control at the next `OnLoad`. Reading the getter
      // before then returns the control's value, not this one.
      set { this.m_usePictureSymbol = value;}
    }

    [ResultProperty(LinkedTo="CS_ImageFilePath"), WizardParamProperty(DefaultValue="")]
    public string ImageFile
    {
      get { return this.pictureSymbolParamsCtrl1.ImageFilePath;}
      set { this.m_imageFilePath = value;}
    }

    [ResultProperty(LinkedTo="CS_PictureSymbolSize"), WizardParamProperty(DefaultValue=32)]
    public int PictureSymbolSize
    {
      get { return this.pictureSymbolParamsCtrl1.PictureSymbolSize;}
      set { this.m_pictureSymbolSize = value;}
    }

    public override bool OnLoad()
    {
      bool retVal = base.OnLoad();
      // The stored values overwrite the designer defaults here (false, empty path, size 0).
      this.pictureSymbolParamsCtrl1.UsePictureSymbol = this.m_usePictureSymbol;
      this.pictureSymbolParamsCtrl1.ImageFilePath = this.m_imageFilePath;
      this.pictureSymbolParamsCtrl1.PictureSymbolSize = this.m_pictureSymbolSize;
      // Runs after the values are applied, so Next reflects the restored settings rather than the
      // designer defaults.
      UpdateControls();
      return retVal;
    }


    /// <summary>
    /// bNextDisabled is true when the symbol settings are not OK, which disables Next.
    /// </summary>
    private void UpdateControls()
    {
      bool bNextDisabled = false;
      if (!this.pictureSymbolParamsCtrl1.ParamsAreOK)
        bNextDisabled = true;
      // Next is enabled exactly when `ParamsAreOK` is true.
      this.Wizard.EnableNext(!bNextDisabled);
    }

    private void pictureSymbolParamsCtrl1_StateChanged(object sender, EventArgs e)
    {
      UpdateControls();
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

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AssignLogoPage));
      this.pictureSymbolParamsCtrl1 = new PictureSymbolParamsCtrl();

      ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
      this.SuspendLayout();
      // 
      // hintLabel
      // 
      resources.ApplyResources(this.hintLabel, "hintLabel");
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
      // AssignLogoPage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.pictureSymbolParamsCtrl1);
      this.Name = "AssignLogoPage";
      this.Controls.SetChildIndex(this.pictureSymbolParamsCtrl1, 0);
      ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion
  }
}

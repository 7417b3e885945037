/*
 * A wizard page where the user names a project and enters comments for it. State flows through the
 * m_ fields. ReadFromPropertySet fills them from the wizard property set, and OnLoad turns them
 * into a default or existing name and comments and puts them in the controls. OnNext checks the
 * typed name against the repository and saves comments to an existing project, and
 * WriteToPropertySet and WriteResults copy the fields back out. Next is enabled only while the
 * name box is non-empty, and it stops being the default button while the comments box has focus.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Output;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.DataSources;
using ESRI.ArcGIS.Framework;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.DataSourcesRaster;


using dalraRa.Common;
using dalraRa.Repository;
using BAInterfaces;

namespace dalraRa.BAExtension
{
	[Guid("186D31CF-6F79-42b3-8D41-06E7A1BF2C69")]
	[ComVisible(true)]
	public class BAProjectNamePage : BaseWizardPage
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox nameTextBox;
        private BAProjectEditComments commentsTextBox;
		private System.Windows.Forms.GroupBox groupBox;
		protected System.Windows.Forms.PictureBox bitmapPicBox;
		private System.Windows.Forms.Label hintLabel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		protected string m_PrjName = "";
		protected string m_PrjComments = "";
		/// <summary>
		/// Set from the property set. When true, the name is forced to the existing project's name
		/// and no default name is generated.
		/// </summary>
		protected bool   m_modifyExistingPrj = false;
		protected string m_existingPrjName = "";

		public BAProjectNamePage()
		{
            // The UI culture is set before InitializeComponent so the resource manager applies the
            // matching localized resources.
            Utilities.InitUICulture();
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            try
            {
                System.IO.Stream s = this.GetType().Assembly.
                    GetManifestResourceStream("dalraRa.BAExtension.res.Create_New_Project.bmp");
                // A missing image resource is skipped, and any load failure is ignored.
                if (s != null)
                    bitmapPicBox.Image = new Bitmap(s);

                hintLabel.Text = RMW.GetStr("IDS_CREATE_NEW_PROJECT_HINT", this);
            }
            catch
            {
            }
        }

		// IWizardPage
		public override bool OnLoad()
		{
            bool retVal = base.OnLoad();
            BAInterfaces.IBARepository theRepository = BARepository.Default;
            // Null for a name not in the repository; the catch below then turns the comments into
            // an empty string.
            BAInterfaces.IBAProject curProject = theRepository.GetProject(m_PrjName);

            string commentsStr = "";
            try    { commentsStr = ((BAInterfaces.IBAPersistentItem)curProject).Metadata.Comments; }
            catch { commentsStr = "";}

            // An empty name, or the name of an existing project, is replaced by a unique default
            // name unless an existing project is being modified; the loaded comments are dropped
            // in that case.
            if ((m_PrjName == "") || theRepository.ProjectExists(m_PrjName))
            {
                if (!m_modifyExistingPrj)
                {
                    // Default name
                    BAInterfaces.IBAProject defProject = theRepository.GetDefaultProject();
                    string folderPath = BARepository.HomePath + @"\Projects\";
                    string nameBase   = defProject.BaseName;
                    m_PrjName = GetDefaultName(folderPath, nameBase);
                    commentsStr = "";
                }
            }

            // Normalizes line breaks for the text box. "a\nb" becomes "a\r\nb", while "a\r\nb"
            // first becomes "a\r\r\nb" and the second Replace collapses it back to "a\r\nb".
            commentsStr = commentsStr.Replace("\n", "\r\n");
            commentsStr = commentsStr.Replace("\r\r","\r");

            m_PrjComments = commentsStr;

			nameTextBox.Text = m_PrjName;
            commentsTextBox.Text = m_PrjComments;
            
            // Called explicitly because assigning the same text again raises no TextChanged.
            CheckNameValidity();
            return retVal;
		}
		private string GetDefaultName(string folderPath, string nameBase)
		{
			// A null folder yields an empty name, which leaves Next disabled.
			if (folderPath == null)
				return "";
			nameBase = IOUtilities.MakeValidFolderName(nameBase);

			string name = Path.Combine(folderPath, nameBase);
			if (!Directory.Exists(name))
			{
				return nameBase;
			}
			// Example: with folders "Project" and "Project 1" present, this returns "Project 2".
			// After 9999 taken suffixes it falls back to the bare base name.
			for (int i = 1; i < 10000; i++)
			{
				name = Path.Combine(folderPath, nameBase + " " + i.ToString());
				if (!Directory.Exists(name))
				{
					return nameBase + " " + i.ToString();
				}
			}
			return nameBase;
		}

        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            // A missing key or a value of another type throws, and each field then falls back to
            // its default.
            try { m_PrjName = (string)propertySet.GetProperty(PageName + ".PrjName"); }
            catch { m_PrjName = ""; }

            try { m_PrjComments = (string)propertySet.GetProperty(PageName + ".PrjComments"); 
                  m_PrjComments = m_PrjComments.Replace("\n", "\r\n");
                  m_PrjComments = m_PrjComments.Replace("\r\r", "\r");}
            catch { m_PrjComments = ""; }

			// These two keys are read without the page prefix.
			try { m_modifyExistingPrj = (bool)propertySet.GetProperty("ModifyExistingPrj"); }
			catch { m_modifyExistingPrj = false; }

			try { m_existingPrjName = (string)propertySet.GetProperty("ExistingPrjName"); }
			catch { m_existingPrjName = ""; }

			if (m_modifyExistingPrj)
				m_PrjName = m_existingPrjName;
        }

        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            // The fields are refreshed from the controls only here, so WriteResults publishes
            // whatever this method or OnLoad last stored.
            m_PrjName = nameTextBox.Text;
            m_PrjComments = commentsTextBox.Text;
            propertySet.SetProperty(PageName + ".PrjName", m_PrjName);
			propertySet.SetProperty(PageName + ".ExistingPrjName", m_existingPrjName);
            propertySet.SetProperty(PageName + ".PrjComments", m_PrjComments);
            propertySet.SetProperty(PageName + ".PrjNamePageMode", false);
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            // Results go under unprefixed keys, and the comments are also stored as the
            // extension's global ProjectComments property.
            propertySet.SetProperty("PrjName", m_PrjName);
            propertySet.SetProperty("PrjComments", m_PrjComments);

            // Global properties   (Postal Code, City, Country, etc.)
            BAInterfaces.IBA9Properties  theBA9Props    = Utilities.GetBAExtension(UtilitiesDesktop.GetApplication()) as IBA9Properties;
            BAInterfaces.IBA9PropertySet theGlobalProps = theBA9Props.GlobalProperties;
            theGlobalProps.SetProperty("ProjectComments", m_PrjComments);
        }

        private ILayer GetLayerFromGroupLayer(ILayer pLayer, string layerName)
        {
            ICompositeLayer pComLayer = pLayer as ICompositeLayer;
            for (int i = 0; i < pComLayer.Count; i++)
            {
                ILayer lay = pComLayer.get_Layer(i);
                if (lay is ICompositeLayer)
                    return GetLayerFromGroupLayer(lay, layerName);
                if (lay.Name.Equals(layerName))
                    return lay;
            }
            return null;
        }

        // IWizardPage
        public override bool OnNext()
        {
			try
			{
                BAInterfaces.IBARepository theRepository	= BARepository.Default;
				// Checks the name the user typed, while the comments are saved to the project
				// under the name the page was loaded with.
				bool prjExists = theRepository.ProjectExists(nameTextBox.Text);

                BAInterfaces.IBAProject curProject = theRepository.GetProject(m_PrjName);
                // A new project's name is not made yet; the component creates it when finished.
                if (curProject != null)
                {
                ((BAInterfaces.IBAPersistentItem)curProject).Metadata.Comments	= commentsTextBox.Text;
				((BAInterfaces.IBAPersistentItem)curProject).Save();
                }

                // Comments were already saved above, so they persist even when this check refuses
                // to advance. The check fires only when the typed name belongs to a different
                // existing project; keeping the loaded name passes.
                if (prjExists && (!this.m_PrjName.Equals(nameTextBox.Text)))
                {
                    Win32.MessageBox(this.Handle, RMW.GetStr("IDS_PROJECT_WITH_THIS_NAME", this)+"\r\n"+
                                           RMW.GetStr("IDS_CHOOSE_ANOTHER_NAME", this),
                                           WizardUtilities.BAMessageBoxTitle, Win32.MB_ICONERROR);
                    return false;
                }
			}
			catch (Exception ex)
			{
				// Any repository or save error is shown, and the page returns false without
				// calling base.OnNext.
				string str = ex.Message;
				Win32.MessageBox(this.Handle, str, WizardUtilities.BAMessageBoxTitle, Win32.MB_ICONERROR);
				return false;
			}

			return base.OnNext ();
		}

		private void nameTextBox_TextChanged(object sender, System.EventArgs e)
		{
			CheckNameValidity();
		}
        private void commentsTextBox_GotFocus(object sender, System.EventArgs e)
        {
            // While comments are being typed, Next is not the default button, so Return stays in
            // the text box; LostFocus restores it.
            this.Wizard.SetNextDefault(false);
        }
        private void commentsTextBox_LostFocus(object sender, System.EventArgs e)
        {
            this.Wizard.SetNextDefault(true);
        }
		protected void CheckNameValidity()
		{
			// Wizard is null until the page is attached, so the check is skipped then.
			if ( this.Wizard != null )
				this.Wizard.EnableNext(nameTextBox.Text != "");
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BAProjectNamePage));
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.commentsTextBox = new BAProjectEditComments();
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.hintLabel = new System.Windows.Forms.Label();
            this.bitmapPicBox = new System.Windows.Forms.PictureBox();
            this.groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // nameTextBox
            // 
            resources.ApplyResources(this.nameTextBox, "nameTextBox");
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.TextChanged += new System.EventHandler(this.nameTextBox_TextChanged);
            // 
            // groupBox
            // 
            this.groupBox.Controls.Add(this.hintLabel);
            this.groupBox.Controls.Add(this.bitmapPicBox);
            this.groupBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            resources.ApplyResources(this.groupBox, "groupBox");
            this.groupBox.Name = "groupBox";
            this.groupBox.TabStop = false;
            // 
            // hintLabel
            // 
            resources.ApplyResources(this.hintLabel, "hintLabel");
            this.hintLabel.Name = "hintLabel";
            // 
            // bitmapPicBox
            // 
            resources.ApplyResources(this.bitmapPicBox, "bitmapPicBox");
            this.bitmapPicBox.Name = "bitmapPicBox";
            this.bitmapPicBox.TabStop = false;
            // 
            // commentsTextBox
            // 
            this.commentsTextBox.AcceptsReturn = true;
            resources.ApplyResources(this.commentsTextBox, "commentsTextBox");
            this.commentsTextBox.Name = "commentsTextBox";
            this.commentsTextBox.GotFocus += new System.EventHandler(this.commentsTextBox_GotFocus);
            this.commentsTextBox.LostFocus += new System.EventHandler(this.commentsTextBox_LostFocus);
            // 
            // BAProjectNamePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.commentsTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "BAProjectNamePage";
            this.groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}

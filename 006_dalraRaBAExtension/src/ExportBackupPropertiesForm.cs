/*
 * Lets the user check items in a project tree and pick a zip path, then exports the checked items
 * into a temporary directory and packs every file under it into a zip archive, each stage with its
 * own step progressor. The Project setter must run before the dialog is shown: it fills the tree,
 * checks the first root node and proposes a zip path. Text edits and tree checks both run
 * CheckForErrors, which enables OK only when CheckNameValidity passes and at least one item is
 * checked. A COM-visible factory hands out FieldListManager.Instance, and ReportTemplateFieldList
 * loads a report template's field names on first use.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geoprocessor;
using System.Diagnostics;
using ESRI.ArcGIS.Geodatabase;
using System.IO;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;
using dalraRa.Repository;
using System.Collections.Generic;
using BAInterfaces;
using dalraRa.Controls;
using ESRI.ArcGIS.ADF;
using System.Runtime.InteropServices;
using System.Linq;
using ESRI.ArcGIS.ArcMapUI;

namespace dalraRa.BAExtension
{
	/// <summary>
	/// Dialog for exporting a backup of project items to a zip file.
	/// </summary>
	public class ExportBackupPropertiesForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The project given through Project; okButton_Click exports its selected items.
		/// </summary>
		private IBAProject m_project;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label1;
        private AdvancedProjectTreeView advancedProjectTreeView1;
		private System.Windows.Forms.Button openFolder;
		private System.Windows.Forms.TextBox textBox_ZipFile;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Write-only; m_project is assigned before the BA9GxObject check, so it keeps the value
		/// even when BAException is thrown.
		/// </summary>
		public IBAProject Project
		{
			set 
			{
				m_project = value;
                var gxProject = m_project as dalraRa.Repository.BA9GxObject;
				if(gxProject == null)
					throw new BAException("Can't get BA Project");
				string title = RMW.GetStr("IDS_EXPORT_BACKUP",this);
				this.Text=title;
				advancedProjectTreeView1.Filter = BAOutputData.All;
                advancedProjectTreeView1.Project = m_project;
                // Nodes[0] must exist once the project is loaded into the tree.
                advancedProjectTreeView1.SetChecked(advancedProjectTreeView1.Nodes[0], AdvancedProjectTreeView.CheckState.Checked);
				// For a FullPath of C:\BA\MyProj this gives C:\BA\MyProj.zip; the change raises
				// TextChanged, so CheckForErrors runs at once.
				textBox_ZipFile.Text = gxProject.FullPath+".zip";
			}
		}
		#region Construction & Initialization
		public ExportBackupPropertiesForm()
		{
			// Runs before InitializeComponent, so the ApplyResources calls there read resources
			// after the UI culture is set.
			Utilities.InitUICulture();
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportBackupPropertiesForm));
			cancelButton = new System.Windows.Forms.Button();
			okButton = new System.Windows.Forms.Button();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(components);
			openFolder = new System.Windows.Forms.Button();
            advancedProjectTreeView1 = new dalraRa.Controls.AdvancedProjectTreeView();
			label3 = new System.Windows.Forms.Label();
			textBox_ZipFile = new System.Windows.Forms.TextBox();
			label1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			
			// 
			//cancelButton
			// 
			resources.ApplyResources(cancelButton, "cancelButton");
			cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			cancelButton.Name = "cancelButton";
			// 
			//okButton
			// 
			resources.ApplyResources(okButton, "okButton");
			okButton.Name = "okButton";
			okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			//errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			resources.ApplyResources(errorProvider1, "errorProvider1");
			// 
			//openFolder
			// 
			resources.ApplyResources(openFolder, "openFolder");
			openFolder.Name = "openFolder";
			openFolder.Click += new System.EventHandler(this.openFolder_Click);
			// 
			//advancedProjectTreeView1
			// 
            this.advancedProjectTreeView1.Filter = (dalraRa.Controls.BAOutputData)0xFFFF;
			resources.ApplyResources(advancedProjectTreeView1, "advancedProjectTreeView1");
			this.advancedProjectTreeView1.ItemHeight = 16;
            this.advancedProjectTreeView1.Name = "advancedProjectTreeView1";
            this.advancedProjectTreeView1.Project = null;
            this.advancedProjectTreeView1.ShowEmptyNodes = false;
			this.advancedProjectTreeView1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.advancedProjectTreeView1_AfterCheck);
			// 
			//label3
			// 
			resources.ApplyResources(label3, "label3");
			label3.Name = "label3";
			// 
			//textBox_ZipFile
			// 
			resources.ApplyResources(textBox_ZipFile, "textBox_ZipFile");
			textBox_ZipFile.Name = "textBox_ZipFile";
			textBox_ZipFile.TextChanged += new System.EventHandler(this.reportNameTextBox_TextChanged);
			// 
			//label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			//ExportBackupPropertiesForm
			// 
			this.AcceptButton = okButton;
			resources.ApplyResources(this, "$this");
			this.CancelButton = cancelButton;
			base.Controls.Add(label1);			
			base.Controls.Add(textBox_ZipFile);			
			base.Controls.Add(label3);
            base.Controls.Add(advancedProjectTreeView1);			
			base.Controls.Add(openFolder);			
			base.Controls.Add(okButton);
			base.Controls.Add(cancelButton);			
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExportBackupPropertiesForm";			
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#region EventHandlers
		private void reportNameTextBox_TextChanged(object sender, System.EventArgs e)
		{
			CheckForErrors();
		}

		private void advancedProjectTreeView1_AfterCheck(object sender,System.Windows.Forms.TreeViewEventArgs e)
		{
			CheckForErrors();
		}

		/// <summary>
		/// Any early return leaves the dialog open with no DialogResult: declining to overwrite,
		/// cancelling the export, or an archiving error.
		/// </summary>
		private void okButton_Click(object sender, System.EventArgs e)
		{
			string zipFilePath = textBox_ZipFile.Text;
			if(System.IO.File.Exists(zipFilePath))
			{
				string queryStr = RMW.GetStr("IDS_FILE_EXISTS",this);
				queryStr = string.Format(queryStr,System.IO.Path.GetFileName(zipFilePath));
				if(Win32.MessageBox(this.Handle,queryStr,RMW.GetStr("IDS_BUSINESSANALYST",this),Win32.MB_YESNO) == Win32.IDNO)
					return;
			}
			// The temporary directory is disposed when this block ends, including on the early
			// returns below.
			using (TempDirectory dir = new TempDirectory(true))
			{
                // The progressor range is the total number of gx objects under both node groups,
                // e.g. 3 project items and 2 others give a range of 0 to 5.
                int count = 0;
				if (advancedProjectTreeView1.AnyProjectNodeSelected())
                {
                    count += AdvancedProjectTreeView.GetGxObjects(advancedProjectTreeView1.GetProjectNodes()).Count();
                }
				if (advancedProjectTreeView1.AnyNonProjectNodeSelected())
                {
                    count += AdvancedProjectTreeView.GetGxObjects(advancedProjectTreeView1.GetNonProjectNodes()).Count();
                }
				ITrackCancel trackCancel = ProgressorUtilitiesDesktop.CreateStepProgressor(this.Handle, RMW.GetStr("IDS_BUSINESSANALYST",this), 0, count);
                ((IProgressDialog2)trackCancel.Progressor).Description = RMW.GetStr("IDS_COPYING",this);
				ProgressorUtilities.ShowProgressor(trackCancel);
				try
				{
                    // Passed to both export calls so they advance the progressor; a
                    // CancelException from either stops the export, shows a message and skips the
                    // zip.
                    Action progress = () =>
                    {
                        ProgressorUtilities.DoStepWithCheckCancel(trackCancel);
                    };
					if(advancedProjectTreeView1.AnyProjectNodeSelected())
                    {
                        AdvancedProjectTreeView.ExportProjectData(m_project,advancedProjectTreeView1.GetProjectNodes(), dir.Path, progress);
                    }
                    if (advancedProjectTreeView1.AnyNonProjectNodeSelected())
                    {
                        // Non-project items go to their own subfolder, so in the archive they stay
                        // apart from the project data.
                        var outputDir = System.IO.Path.Combine(dir.Path, "Non project items");
                        AdvancedProjectTreeView.ExportNonProjectData(advancedProjectTreeView1.GetNonProjectNodes(), outputDir, progress);
                    }
				}
				catch(CancelException)
				{
					MessageBox.Show("Canceled by user");
					return;
				}
				finally
				{
					// Runs on success, cancel and any other exception, so the progressor is always
					// hidden and released.
					ProgressorUtilities.HideProgressor(trackCancel);
					Marshal.ReleaseComObject(trackCancel);
				}
				// CloseArchive and the release in finally run even when creation or ArchiveFolder
				// throws.
				IZipArchive zipFile = new ZipArchiveClass();
				try
				{
					zipFile.CreateArchive(zipFilePath);
					// GetFiles is not recursive: when the top level holds only subfolders or
					// nothing, an empty dump.bin is written so it holds at least one file.
					if (!Directory.GetFiles(dir.Path).Any())
					{
						File.WriteAllText(Path.Combine(dir.Path,"dump.bin"), string.Empty);
					}
					ArchiveFolder(dir.Path,zipFile);
				}
				catch(Exception ex)
				{
					// Archiving errors are logged and shown, and the dialog stays open.
					Logger.Trace(ex.ToString());
					MessageBox.Show(this, ex.Message, RMW.GetStr("IDS_BUSINESSANALYST",this));
					return;
				}
				finally
				{
					zipFile.CloseArchive();
					Marshal.ReleaseComObject(zipFile);
				}
			}
			// Reached only when the export and the archive both succeeded.
			this.DialogResult = DialogResult.OK;
			base.Close();
		}

		/// <summary>
		/// yesNo true means an error was found. A valid name plus a checked item clears both
		/// errors; a valid name with nothing checked flags the tree; a bad name flags the
		/// openFolder button, and the tree's error is cleared only when something is checked, else
		/// it is left as it was.
		/// </summary>
		private void CheckForErrors()
		{
			bool yesNo = false;
			bool ischecked = advancedProjectTreeView1.OneOrMoreSelected;
			string err = CheckNameValidity(textBox_ZipFile.Text);
			if(err == string.Empty && ischecked==true)
			{
				yesNo=false;
				this.errorProvider1.SetError(openFolder,"");	
				this.errorProvider1.SetError(advancedProjectTreeView1,"");	
			}
			else
			{
				yesNo=true;
				if(err == string.Empty)
				{
					if (ischecked == false)
					{
						err=RMW.GetStr("IDS_SELECT_SOME_ITEMS",this);
						this.errorProvider1.SetError(advancedProjectTreeView1,err);
					}
					this.errorProvider1.SetError(openFolder,"");	
				}
				else
				{
					if (ischecked == true)
					{
						this.errorProvider1.SetError(advancedProjectTreeView1,"");								
					}
					this.errorProvider1.SetError(openFolder,err);	
				}
			}
			okButton.Enabled = (!yesNo);
		}
		/// <summary>
		/// Returns string.Empty when the name is usable, otherwise a localized message. The check
		/// uses the trimmed text and a case-sensitive suffix, so "backup.ZIP" is rejected.
		/// </summary>
		private string CheckNameValidity(string name)
		{
			string zipFile = name.Trim();
			if (zipFile == string.Empty)					
				return RMW.GetStr("IDS_FILENAME_CANT_BE_EMPTY",this);
			try
			{
				if (!zipFile.EndsWith(".zip"))
				{
					return RMW.GetStr("IDS_INVALID_ZIP_FILE",this);
				}
				// The permission object is built only as a path test; a malformed path makes the
				// constructor throw, which the catch turns into the invalid-zip message.
				FileIOPermission ioPer  = new FileIOPermission(FileIOPermissionAccess.AllAccess, zipFile);
			}
			catch
			{
				return RMW.GetStr("IDS_INVALID_ZIP_FILE",this);
			}
			return string.Empty;
		}

		private void openFolder_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog openFileDialog1 = new SaveFileDialog();
			openFileDialog1.Filter = "zip files (*.zip)|*.zip|All files (*.*)|*.*";
			openFileDialog1.FilterIndex = 1 ;
			openFileDialog1.RestoreDirectory = true ;
			try
			{
				// GetDirectoryName and GetFileName throw ArgumentException for text with invalid
				// path characters.
				openFileDialog1.InitialDirectory = System.IO.Path.GetDirectoryName(textBox_ZipFile.Text);
				openFileDialog1.FileName = System.IO.Path.GetFileName(textBox_ZipFile.Text);
			}
			catch (ArgumentException)
			{
				// The dialog opens with its default folder and name.
			}
			if (openFileDialog1.ShowDialog()==DialogResult.OK)
			{			
				// Setting the text raises TextChanged, which revalidates the form.
				textBox_ZipFile.Text = openFileDialog1.FileName;
			}
		}

		/// <summary>
		/// Throws BAException when the folder is missing. The progressor's range is
		/// IOUtilities.FileCount of the folder, and ArchiveDirectory steps it once per file added.
		/// </summary>
		private void ArchiveFolder(string sourceFolderPath, IZipArchive arch)
		{
			if(!Directory.Exists(sourceFolderPath))
				throw new BAException("Source directory doesn't exist");

			ITrackCancel trackCancel = null;
			IProgressDialogFactory progressDialogFactory = null;
			IStepProgressor stepProgressor = null;
			
			try
			{
				int count = IOUtilities.FileCount(sourceFolderPath);			
				trackCancel = new CancelTrackerClass();
				progressDialogFactory = new ESRI.ArcGIS.Framework.ProgressDialogFactoryClass();
				stepProgressor = progressDialogFactory.Create(trackCancel, 0);
				stepProgressor.MinRange = 0;
				stepProgressor.MaxRange = count;
				stepProgressor.StepValue = 1;
				stepProgressor.Position = 0;
				((IProgressDialog2)stepProgressor).Title = RMW.GetStr("IDS_BUSINESSANALYST",this);
				stepProgressor.Message = RMW.GetStr("IDS_ARCHIVE",this);

				this.ArchiveDirectory(sourceFolderPath,arch,stepProgressor);
			}
			finally
			{
				Marshal.ReleaseComObject(stepProgressor);
				Marshal.ReleaseComObject(trackCancel);
				Marshal.ReleaseComObject(progressDialogFactory);
			}
		}
		/// <summary>
		/// Archive directory
		/// </summary>
		private void ArchiveDirectory(string origin, IZipArchive arch, IStepProgressor sp)
		{
			// Adds the files of origin first, then recurses depth-first into each subdirectory
			// with the same archive and progressor. A null sp skips stepping. Exceptions are
			// logged and rethrown, so okButton_Click reports them.
			try
			{
				// copy files
				string[] files=System.IO.Directory.GetFiles(origin);
				for(int i = 0; i < files.Length; i++)
				{
					//Progress
					if(sp!=null)
						sp.Step();

					arch.AddFile(files[i]);					
				}
				string[] directories = System.IO.Directory.GetDirectories(origin);
				for (int i = 0; i < directories.Length; i++)
				{
					this.ArchiveDirectory(directories[i],arch,sp);
				}
			}
			catch(Exception ex)
			{
				Logger.Trace(ex.ToString());	
				throw;
			}
		}
		/// <summary>
		/// Copy directory
		/// </summary>
		private void CopyDirectoryWithoutProgress(string origin, string destination)
		{
			// Copies origin recursively into destination; a newly created destination folder takes
			// origin's attributes, which are read before the folder is created.
			try
			{
				// create directory
				if(!System.IO.Directory.Exists(destination))
				{
					FileAttributes attributes = System.IO.File.GetAttributes(origin);					
					System.IO.Directory.CreateDirectory(destination);
					System.IO.File.SetAttributes(destination,attributes);//set the attributes
				}
				
				// copy files
				string[] files=System.IO.Directory.GetFiles(origin);
				for(int i=0; i<files.Length; i++)
				{
					// set temporal destination
					string file=System.IO.Path.GetFileName(files[i]);
					string dest=System.IO.Path.Combine(destination, file);

					// copy file
					if(System.IO.File.Exists(dest))
					{
						// Resetting attributes to Normal lets Delete remove a read-only file
						// before it is replaced.
						System.IO.File.SetAttributes(dest, FileAttributes.Normal);
						System.IO.File.Delete(dest);
					}
					System.IO.File.Copy(files[i],dest);
				}

				// copy subdirectories
				string[] directories=System.IO.Directory.GetDirectories(origin);
				for(int i=0; i<directories.Length; i++)
				{
					// set temporal destination
					string directory=System.IO.Path.GetFileName(directories[i]);
						
					// copy subdirectory
					this.CopyDirectoryWithoutProgress(directories[i],System.IO.Path.Combine(destination,directory));
				}
			}
			catch(Exception ex)
			{
				ex.ToString();
			}
		}

		/// <summary>
		/// Cuts the active project's TradeAreasFolder path at the first backslash at index 3 or
		/// later and appends \Projects: "C:\Data\BA\Trade" is cut at index 7 to "C:\Data", giving
		/// "C:\Data\Projects". No active project, or no such backslash (IndexOf gives -1 and
		/// Substring throws), returns "".
		/// </summary>
		private static string getMyOutputDataProjectFolder()
		{
			try
			{
				IBAProject curPrj = Utilities.GetActiveProject();
				string tmppath = curPrj.TradeAreasFolder.Path;
				tmppath = tmppath.Substring(0, tmppath.IndexOf("\\",3));
				return tmppath + @"\Projects";
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Replaces a leading "Business Analyst Data" and the one character after it with the
		/// project folder from getMyOutputDataProjectFolder; the prefix test is case-sensitive.
		/// With that folder as C:\Data\Projects, "Business Analyst Data\Proj1\a.shp" skips 22
		/// characters and becomes "C:\Data\Projects\Proj1\a.shp". Other paths come back unchanged.
		/// </summary>
		private string StdPathConvert(string path)
		{
			string strRet = path; 
			string strpro = "Business Analyst Data";
			if(path.Length > strpro.Length && path.Substring(0,strpro.Length) == strpro)
				strRet = getMyOutputDataProjectFolder() + @"\" + path.Substring(strpro.Length + 1, path.Length - strpro.Length - 1);

			return strRet;
		}
		#endregion
	}
	
	#region FieldListManagerFactory
	/// <summary>
	/// The fixed Guid gives COM clients a stable class identity; GetFieldListManager returns
	/// FieldListManager.Instance on every call.
	/// </summary>
	[ComVisible(true),
	Guid("0D82591D-579C-4be4-806A-05314F94DE8F")]
	public class FieldListManagerFactory : IFieldListManagerFactory
	{
		public FieldListManagerFactory()
		{
			
		}
		public IFieldListManager GetFieldListManager 
		{
			get
			{
				return FieldListManager.Instance;
			}
		} 
	}
    /// <summary>
    /// A field list named after a report template; ToString returns that name.
    /// </summary>
    class ReportTemplateFieldList : IFieldList
    {
        private IArray m_listOfFields = new ArrayClass();
        private string m_name;
        private bool m_fieldsLoadedFromReportTemplate;
        public ReportTemplateFieldList(string name)
        {
            m_name = name;
            m_fieldsLoadedFromReportTemplate = false;
        }
        public override string ToString()
        {
            return m_name;
        }
        #region IFieldList Members

        int IFieldList.CategoryNumber
        {
            get
            {
                return 2;
            }

        }

        /// <summary>
        /// Loads lazily: it looks up the template by name and, when found, adds its report field
        /// names except REGION_ID, then sets the flag. If no template is found the flag stays
        /// false, so the lookup is retried on the next access while the empty array is returned.
        /// The same IArray object is returned every time.
        /// </summary>
        IArray IFieldList.ListVisibleFields
        {
            get
            {
                // fill the list only once 
                if (!m_fieldsLoadedFromReportTemplate)
                {
                    var reportTemplate = ReportingRuntime.ReportFrameworkUtilities.FindReportTemplateMetadata(m_name);
                    if(reportTemplate != null)
                    {
                        System.Collections.ArrayList reportFields;
                        System.Collections.ArrayList dummy1;
                        List<string> dummy3, dummy4;
                        // Only the report field list is used; the other three outputs are
                        // discarded.
                        ReportingRuntime.ReportFrameworkUtilities.CreateReportFieldsCollection(
                        new BAInterfaces.IReportTemplateMetadata[] { reportTemplate },
                        out reportFields, out dummy1, out dummy3, out dummy4);
                        foreach (string fieldName in reportFields)
                        {
                            if (fieldName != "REGION_ID")//report Region ID is useless
                            {
                                m_listOfFields.Add(fieldName);
                            }
                        }
                        m_fieldsLoadedFromReportTemplate = true;
                    }
                }
                return m_listOfFields;
            }

        }

        string IFieldList.Name
        {
            get
            {
                return m_name;
            }

        }

        #endregion
    }
    #endregion
}

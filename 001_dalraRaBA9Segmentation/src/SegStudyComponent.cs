/*
 * Drives a segmentation study wizard. Init builds the page tree, and Execute reads the wizard's
 * result properties to create, recompute, export, open, print, rename or delete studies, which are
 * stored as folders on disk. A loaded study is held as deserialized metadata plus one component
 * and one result property set per sub-report. Components and result sets are kept in matching
 * order, and all components share one common parameter set. Open, Print, Rename and SaveAsTemplate
 * act on the study that the current metadata describes. Recompute parks the old study folder under
 * a temporary name, then deletes it, keeps it, or renames it back, depending on how the run ends.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using dalraRa.Common;
using dalraRa.Repository;
using dalraRa.ReportingRuntime;
using ESRI.ArcGIS.esriSystem;
using System.Collections.Generic;
using System.Reflection;

namespace dalraRa.BA9Segmentation
{
	/// <summary>
	/// The fixed GUID keeps the COM class identity stable. ClassInterfaceType.None exposes the
	/// component to COM only through the interfaces it implements.
	/// </summary>
	[Guid("9AD7006C-898E-4588-B98E-B3B9C3A7E449")]
	[ClassInterface(ClassInterfaceType.None)]
	public class SegStudyComponent : BaseSegmentationComponent
	{
		/// <summary>
		/// Describes the current study: folder path, report file name, comments and sub-reports.
		/// IndependentLoad replaces it with the deserialized copy, and Open, Print and Rename read
		/// their paths from it.
		/// </summary>
		private SegStudyMetadata m_metadata = new SegStudyMetadata();
        /// <summary>
        /// Holds one result property set per loaded component. Sets are added in the same order as
        /// m_components, so an index in one list refers to the same sub-report in the other.
        /// </summary>
        private IPropertySetCollection m_resultsColl = new IPropertySetCollection();
        /// <summary>
        /// A single property set passed to every item's OnCreate, so values placed here are visible
        /// to all sub-report items of the study.
        /// </summary>
        private IPropertySet m_commonParams = new PropertySetClass();
        /// <summary>
        /// The table-of-contents sub-report, kept apart from the ordinary ones. IndependentLoad
        /// moves it out of the metadata list, ExecuteTableOfContents re-adds it at the end, and
        /// Rename passes it along.
        /// </summary>
        private SubReport m_tableOfConetnts = null;
        /// <summary>
        /// The template item the study was last loaded from. IndependentLoad sets it even when some
        /// sub-reports failed to load.
        /// </summary>
        private BAInterfaces.IBASegStudyTemplateItem m_currentTemplate = null;
		

		#region Overrides
		/// <summary>
		/// Finds an unused sibling folder name by appending ".tmp", then ".tmp_1", ".tmp_2" and so
		/// on. It returns only the last path segment because the result is used as a rename target.
		/// Example: for ...\Retail, if Retail.tmp exists but Retail.tmp_1 does not, the result is
		/// "Retail.tmp_1".
		/// </summary>
		private string GetTamporaryName(string sourcePath)
		{
			string result = ".tmp";
			int idx = 0;
			
			while(System.IO.Directory.Exists(sourcePath + result))
			{
				idx++;
				result = ".tmp_" + idx.ToString();
			}

			return System.IO.Path.GetFileName(sourcePath + result);
		}

		/// <summary>
		/// Carries out the action chosen in the wizard. Failures of single sub-reports or items are
		/// collected into exs and shown together in one message rather than stopping the run. A
		/// CancelException is rethrown after the partly created folder is removed, and any other
		/// exception is wrapped in BAException.
		/// </summary>
		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
            string newNameTpm = "";
            string newName = "";
            // The cursor is switched for the duration of the run and reset to 0 in the finally
            // block, so every exit path restores it.
            ESRI.ArcGIS.Framework.IMouseCursor cur = new ESRI.ArcGIS.Framework.MouseCursorClass();
            cur.SetCursor(2);

            try
            {
                Exception[] exs = new Exception[0];
				ArrayList exColl = new ArrayList();
				string segStudyName = "";
				bool printBook = false;
                
                // The main action decides which blocks below run. CREATENEW and CREATEFROMTEMPLATE
                // also open the result at the end of the try block.
                SSActions mainWay = (SSActions)resultProperties.GetProperty("MainWay");
 

                if (mainWay == SSActions.ACTION_CREATENEW)
                {
					m_metadata.Comments = (string)resultProperties.GetProperty("SegmentationStudyComments");
					segStudyName = (string)resultProperties.GetProperty("SegmentationStudyName");
					printBook = (bool)resultProperties.GetProperty("SegmentationStudyPrintBook");

                    // The output folder is named after the user-chosen study name, directly inside
                    // the segmentation studies folder.
                    newName = System.IO.Path.Combine(SSUtilitiesDesktop.GetSegStudiesFolder(), segStudyName);

                    // Do the work
                    string[] outFormats = (string[])resultProperties.GetProperty("ReportFormats");

                    // Create all Sub-reports
                    exs = SSUtilitiesDesktop.CreateSubReports(m_components, m_resultsColl, m_metadata, newName, outFormats);

                    // Genaerate Report
                    SSUtilitiesDesktop.GenerateSSReport(m_components, m_metadata, m_metadata.GenerateContents, newName, outFormats);

                    // The metadata file name decides what Open and Print use. With formats
                    // {"xls","pdf"} it becomes SegStudy plus the pdf extension, and with {"xls"}
                    // it gets the xls extension. With no formats at all, FileName keeps its
                    // previous value.
                    bool hasPDF = false;
                    for (int i = 0; i < outFormats.Length; i++)
                    {
                        string outFormat = outFormats[i];
                        if (outFormat == "pdf")
                        {
                            hasPDF = true;
                            break;
                        }
                    }
                    if (hasPDF)
                        m_metadata.FileName = "SegStudy" + ReportingRuntime.ReportFormatDescriptions.GetFormatByName("pdf").FileExtenstion;
                    else if(outFormats.Length > 0)
                    {
                        ReportingRuntime.FormatDescription formatDesc = ReportingRuntime.ReportFormatDescriptions.GetFormatByName(outFormats[0]);
                        m_metadata.FileName = "SegStudy" + formatDesc.FileExtenstion;
                    }

                    // Printing happens before the Open call at the end of the try block, so a
                    // printed new study is still opened afterwards.
                    if (printBook == true)
                        this.Print();
                }

                if (mainWay == SSActions.ACTION_MANAGE || mainWay == SSActions.ACTION_MANAGECUSTOM)
                {
                    // Both manage modes share this switch. They differ only in which folder DELETE
                    // looks the items up in.
                    DatasetActions action = (DatasetActions)GetProperty("ManageAction", resultProperties);

					switch (action)
					{
						case DatasetActions.ACTION_RECOMPUTE:
						case DatasetActions.ACTION_EXPORT:
                        {
							m_metadata.Comments = (string)resultProperties.GetProperty("SegmentationStudyComments");
							segStudyName = (string)resultProperties.GetProperty("SegmentationStudyName");
							printBook = (bool)resultProperties.GetProperty("SegmentationStudyPrintBook");

                            newName = System.IO.Path.Combine(SSUtilitiesDesktop.GetSegStudiesFolder(), segStudyName);

							// The existing study folder is renamed to a free temporary name
							// through a separate component, which frees the original name for the
							// new output. newNameTpm remembers the temporary name for the cleanup
							// steps below.
							if(action == DatasetActions.ACTION_RECOMPUTE)
                            {
							    newNameTpm = GetTamporaryName(m_metadata.FolderPath);
								
								SegStudyComponent r1 = new SegStudyComponent();
								r1.IndependentLoad(m_application, System.IO.Path.GetFileName(m_metadata.FolderPath));
								r1.Rename(newNameTpm);
								r1.Dispose();

                            }

							// Do the work
							string[] outFormats1 = (string[])resultProperties.GetProperty("ReportFormats");

							// Create all Sub-reports
							exs = SSUtilitiesDesktop.CreateSubReports(m_components, m_resultsColl, m_metadata, newName, outFormats1);

							// Genaerate Report
							SSUtilitiesDesktop.GenerateSSReport(m_components, m_metadata, m_metadata.GenerateContents, newName, outFormats1);

							// PDF is preferred as the file that Open and Print use. Otherwise the first
							// requested format is used.
							if (Array.IndexOf(outFormats1, "pdf") >= 0)
								m_metadata.FileName = "SegStudy" + ReportingRuntime.ReportFormatDescriptions.GetFormatByName("pdf").FileExtenstion;
							else if (outFormats1.Length > 0)
								m_metadata.FileName = "SegStudy" + ReportingRuntime.ReportFormatDescriptions.GetFormatByName(outFormats1[0]).FileExtenstion;

							if (printBook == true)
								this.Print();

							// The recompute and export path opens the study here, because the
							// final Open call only runs for the create actions.
							this.Open();
						}
						break;
						case DatasetActions.ACTION_DELETE:
						{
							exColl.Clear();
							string[] items = (string[])GetProperty("ManageItems", resultProperties);
							BAInterfaces.IBAFolder selFolder = null;
							// Regular management uses the folder chosen in the wizard.
							// Custom-template management always deletes from the custom templates
							// folder.
							if (mainWay != SSActions.ACTION_MANAGECUSTOM)
								selFolder = (BAInterfaces.IBAFolder)GetProperty("Folder", resultProperties);
							else
								selFolder = (BAInterfaces.IBAFolder)SSUtilitiesDesktop.GetSSCustomTemplatesFolderObject();

							// Each item is deleted in its own try block. A failure is recorded
							// together with the item name, and the remaining items are still
							// processed.
							for(int i =0 ; i < items.Length ; i++)
							{
								try
								{
                                    string name = items[i];
									BASegStudyTemplateItem item = (BASegStudyTemplateItem)selFolder.GetItem(name, Utilities.GetProjectProperty());			
									item.Delete();
								}
								catch(Exception ex)
								{
									exColl.Add(new BAUserInfoException(RMW.GetStr("IDS_ERR_CANT_DELETE", this) + " " + items[i] , ex));
								}
							}
							// The collected errors become exs, which the block after the switch
							// turns into a single message. An empty array means success.
							exs  = new Exception[exColl.Count];
							exColl.CopyTo(exs);


						}break;
						case DatasetActions.ACTION_OPEN:
						case DatasetActions.ACTION_PRINT:
						{
							exColl.Clear();
							string[] items = (string[])GetProperty("ManageItems", resultProperties);
							BAInterfaces.IBAFolder selFolder = (BAInterfaces.IBAFolder)GetProperty("Folder", resultProperties) ;
							//loop the name collection
							for(int i =0 ; i < items.Length ; i++)
							{
								SegStudyComponent r ;
								try
								{
								    string studyName = items[i];							
								    BASegStudyTemplateItem studyTemplate  = (BASegStudyTemplateItem)selFolder.GetItem(studyName, Utilities.GetProjectProperty());
                                    r = new SegStudyComponent();
								
									// Each selected study is loaded into its own short-lived
									// component, so opening or printing it leaves this component's
									// loaded study untouched.
									r.IndependentLoad(m_application, studyTemplate);

									if(action == DatasetActions.ACTION_OPEN)
										r.Open();
									else
										r.Print();

									r.Dispose();
								}
								catch(Exception ex)
								{
									// Open and print failures are both reported with the open
									// error text plus the item name.
									exColl.Add(new BAUserInfoException(RMW.GetStr("IDS_ERR_CANT_OPEN", this) + " " + items[i] , ex));
								}
							}

							exs  = new Exception[exColl.Count];
							exColl.CopyTo(exs);
						}break;

						case DatasetActions.ACTION_RENAME:
						{
							// The new comments are stored on the metadata first, because Rename
							// passes m_metadata.Comments along with the new name.
							m_metadata.Comments = (string)resultProperties.GetProperty("SegmentationStudyComments");
							segStudyName = (string)resultProperties.GetProperty("SegmentationStudyName");

							Rename(segStudyName);
						}break;
					}
				}

				// exs stays empty when nothing failed, including for actions that never assign it.
				if (exs.Length == 0)
				{
					// After a successful recompute, the old study parked under the temporary name
					// is deleted. Clearing newNameTpm then keeps the finally block from restoring
					// it.
					if(newNameTpm != "")
					{
                        string newPath1 = System.IO.Path.Combine(SSUtilitiesDesktop.GetSegStudiesFolder(), newNameTpm);
                       
						// To delete the old one.
						System.IO.Directory.Delete(newPath1, true);
						newNameTpm = "";
					}
				}
                
                else
				{
					// The message lists each exception's text. For a BAUserInfoException, its
					// inner message follows, indented by two spaces, and each entry ends with a
					// blank line. Example: one failed delete of item A with inner message M gives
					// the header, then the delete text with A, then two spaces and M, then an
					// empty line.
					string err1 = RMW.GetStr("IDS_ERR_EXECUTING_SS", this) +"\r\n";
					
                    if(newNameTpm != "")
					{
                        // When a recompute reported errors, the old study stays under the
                        // temporary name, and the user is told that name.
                        err1 = err1 + RMW.GetStr("IDS_OLD_STUDY_STORED_WITH_NAME", this) + ":\r\n  '" + newNameTpm + "'\r\n\r\n";
					}

					foreach(Exception exc1 in exs)
					{
						err1 = err1 + exc1.Message +"\r\n"; 

						if( exc1 is BAUserInfoException && exc1.InnerException != null)
						{
							err1 = err1 + "  " + exc1.InnerException.Message + "\r\n";
						}
						err1 += "\r\n";

					}

                    Utilities.ShowMessage(m_application, err1, (int)System.Windows.Forms.MessageBoxButtons.OK | (int)System.Windows.Forms.MessageBoxIcon.Exclamation);
				
                    // Clearing the name leaves the old study where it is, so the finally block
                    // does not delete the new folder and move the old one back.
                    newNameTpm = "";
				}
				if(mainWay == SSActions.ACTION_CREATENEW || mainWay == SSActions.ACTION_CREATEFROMTEMPLATE)
					this.Open();
			}
			catch(CancelException ex)
			{
				// newName is still empty for actions that never set it, and Directory.Exists
				// returns false for an empty path. So only a create, recompute or export folder is
				// removed here.
				if(System.IO.Directory.Exists(newName))
				{
					System.IO.Directory.Delete(newName,true);
				}

				throw ex;
			}
			catch(Exception ex)
			{
				// CancelException is caught by the earlier clause and reaches the caller
				// unwrapped. Every other exception is wrapped with the generic execution error
				// text.
				throw new BAException(RMW.GetStr("IDS_ERR_EXECUTING_SS", this),ex);
			}

			finally
			{
				// newNameTpm is still set only when an exception left the recompute path before
				// either branch above cleared it. In that case, the partial output at the metadata
				// folder is deleted and the old study is renamed back to that folder's name.
				if(newNameTpm != "")
				{
					if(System.IO.Directory.Exists(m_metadata.FolderPath))
						System.IO.Directory.Delete(m_metadata.FolderPath,true);

					BAInterfaces.IBASegStudyTemplateItem failedSSItem = (BAInterfaces.IBASegStudyTemplateItem)((BAInterfaces.IBAFolder)SSUtilitiesDesktop.GetSegStudiesFolderObject()).GetItem(newNameTpm, Utilities.GetProjectProperty());
					SegStudyComponent oldComp = new SegStudyComponent();
					oldComp.IndependentLoad(m_application, failedSSItem);
					oldComp.Rename(System.IO.Path.GetFileName(m_metadata.FolderPath));
					oldComp.Dispose();
				}
                cur.SetCursor(0);
			}
		}

		/// <summary>
		/// Builds the wizard page tree under one title. Each AddPage call takes the new page and
		/// its parent, and optionally a key made of the parent's page name plus a value. The
		/// StudyWay and ManageAction keys tie the create, manage, recompute and rename branches to
		/// choices made on the parent pages.
		/// </summary>
		public override int Init(object app, IPropertySet propertySet)
		{
			base.Init(app, propertySet);

            string sPageNameSStemp = dalraRa.Common.RMW.GetStr("IDS_SS_WIZARD", this);

			BAInterfaces.IBA9WizardPage spMainPage = AddPage(new StudyMainPage(),null, sPageNameSStemp);

            // The create path runs through template selection, book creation and the name page,
            // matching the CREATENEW block of Execute.
            BAInterfaces.IBA9WizardPage spTemplateSelPage = AddPage(new SegStudyTemplateSelectionPage(), spMainPage, sPageNameSStemp, spMainPage.PageName + ".StudyWay", SSActions.ACTION_CREATENEW);

			BAInterfaces.IBA9WizardPage spCreateBookPage = AddPage(new BookCreationPage(), spTemplateSelPage, sPageNameSStemp);
			BAInterfaces.IBA9WizardPage spNamePageNew = AddPage(new StudyBookNamePage(), spCreateBookPage, sPageNameSStemp);

			BAInterfaces.IBA9WizardPage spManageBookPage = AddPage(new ManageStudyBookPage(), spMainPage, sPageNameSStemp,spMainPage.PageName + ".StudyWay", SSActions.ACTION_MANAGE);

            // Recompute reuses the book creation and name pages. Existing names are allowed
            // because the old folder is moved to a temporary name before the new output is
            // written.
            BAInterfaces.IBA9WizardPage spCreateBookPageMg = AddPage(new BookCreationPage(), spManageBookPage, sPageNameSStemp, spManageBookPage.PageName + ".ManageAction", DatasetActions.ACTION_RECOMPUTE);
            BAInterfaces.IBA9WizardPage spNamePageMngRecomp = AddPage(new StudyBookNamePage(), spCreateBookPageMg, sPageNameSStemp);
            ((StudyBookNamePage)spNamePageMngRecomp).AllowExistingNames = true;							
            spCreateBookPageMg.AddPage(spNamePageMngRecomp,"","");


            // The rename pages, for both studies and custom templates, accept existing names and
            // hide the print option.
            BAInterfaces.IBA9WizardPage spNamePageMng = AddPage(new StudyBookNamePage(), spManageBookPage, sPageNameSStemp, spManageBookPage.PageName+ ".ManageAction", DatasetActions.ACTION_RENAME);
            ((StudyBookNamePage)spNamePageMng).AllowExistingNames = true;
            ((StudyBookNamePage)spNamePageMng).AllowPrint = false;

            BAInterfaces.IBA9WizardPage spManageCTemplatesPage = AddPage(new ManageCustomStudyBookPage(), spMainPage, sPageNameSStemp, spMainPage.PageName + ".StudyWay", SSActions.ACTION_MANAGECUSTOM);

            BAInterfaces.IBA9WizardPage spNamePageCustMng = AddPage(new StudyBookNamePage(), spManageCTemplatesPage, sPageNameSStemp, spManageCTemplatesPage.PageName + ".ManageAction", DatasetActions.ACTION_RENAME);
            ((StudyBookNamePage)spNamePageCustMng).AllowExistingNames = true;
            ((StudyBookNamePage)spNamePageCustMng).AllowPrint = false;

			return 0;
		}

		/// <summary>
		/// Reads the wizard button image from the assembly's embedded resources and returns its GDI
		/// bitmap handle as an int. Each read creates a new Bitmap and a new handle.
		/// </summary>
		public override int LoadBitmap
		{
            get
			{
				string buttonBitmapResource = "dalraRa.BA9Segmentation.res.SegStudyWiz.bmp";
				System.Drawing.Bitmap btnWizardImage = new System.Drawing.Bitmap( this.GetType().Assembly.GetManifestResourceStream(buttonBitmapResource));
				return btnWizardImage.GetHbitmap().ToInt32();
			}
		}
		
		#region Utilities method

		public override string DefaultItemName
		{
            get{return null;}
		}

		public SegStudyMetadata Metadata
		{
            get{return m_metadata;}
		}

		public BAInterfaces.IBASegStudyTemplateItem CurrentStudy
		{
			get{return m_currentTemplate;}
		}
		
		//loads the study based on its root folder
		public void Load(BAInterfaces.IBASegStudyTemplateItem studyTemplate)
		{
			// Each Load overload needs m_application from Init. Without it, the exception points
			// the caller to the IndependentLoad overloads, which take the application explicitly.
			if(m_application == null)
			{
				throw new BAException("You can't call this method without calling IBA9Component.Init(...).\nCall IndependentLoad(...).");
			}

			this.IndependentLoad(m_application, studyTemplate);
		}

		//loads the study based on its study name
		public void Load(string studyName)
		{
			if(m_application == null)
			{
				throw new BAException("You can't call this method without calling IBA9Component.Init(...).\nCall IndependentLoad(...).");
			}

			this.IndependentLoad(m_application, studyName);
		}

		//loads the study based on its study name and the root folder
		public void Load(string studyName, BAInterfaces.IBAFolder folder)
		{
			if(m_application == null)
			{
				throw new BAException("You can't call this method without calling IBA9Component.Init(...).\nCall IndependentLoad(...).");
			}
            this.IndependentLoad(m_application, studyName, folder);
		}

		//loads the study based on its study name
		public void LoadCustomTemplate(string studyName)
		{
			if(m_application == null)
			{
				throw new BAException("You can't call this method without calling IBA9Component.Init(...).\nCall IndependentLoad(...).");
			}
			this.IndependentLoadCustomTemplate(m_application, studyName);
		}

		//load a segmentation study out of the component it was loaded in
		public void IndependentLoad(ESRI.ArcGIS.Framework.IApplication app, string studyName)
		{
            // Names are looked up in the segmentation studies folder, whereas
            // IndependentLoadCustomTemplate looks in the custom templates folder. All overloads
            // end in the template-based IndependentLoad.
            BAInterfaces.IBAFolder rootFolder = (BAInterfaces.IBAFolder)SSUtilitiesDesktop.GetSegStudiesFolderObject();
            BAInterfaces.IBASegStudyTemplateItem studyTemplate = (BAInterfaces.IBASegStudyTemplateItem)rootFolder.GetItem(studyName, Utilities.GetProjectProperty());
			IndependentLoad(app, studyTemplate);
		}

		//load a segmentation study out of the component it was loaded in based on the folder and study name
		public void IndependentLoad(ESRI.ArcGIS.Framework.IApplication app, string studyName, BAInterfaces.IBAFolder folder)
		{
            BAInterfaces.IBASegStudyTemplateItem studyTemplate = (BAInterfaces.IBASegStudyTemplateItem)folder.GetItem(studyName, Utilities.GetProjectProperty());
			IndependentLoad(app, studyTemplate);
		}

		//load a segmentation study out of the component it was loaded in
		public void IndependentLoadCustomTemplate(ESRI.ArcGIS.Framework.IApplication app, string studyName)
		{
			BAInterfaces.IBAFolder rootFolder = (BAInterfaces.IBAFolder)SSUtilitiesDesktop.GetSSCustomTemplatesFolderObject();
            BAInterfaces.IBASegStudyTemplateItem studyTemplate = (BAInterfaces.IBASegStudyTemplateItem)rootFolder.GetItem(studyName, Utilities.GetProjectProperty());
            IndependentLoad(app, studyTemplate);
		}

		//load a segmentation study out of the component it was loaded in the study template
        public void IndependentLoad(ESRI.ArcGIS.Framework.IApplication app, BAInterfaces.IBASegStudyTemplateItem studyTemplate)
		{
			// Replaces all loaded state: previous components are disposed, then the metadata and
			// components are rebuilt from the template folder. Any failure, including the
			// collected per-sub-report errors, surfaces as a BAException with the loading error
			// text.
			try
			{
				//clears the sub-reports, the resuslts collection, and destroys the components
				m_tableOfConetnts = null;
				// The foreach casts every entry to IDisposable, so every component added to
				// m_components must implement it.
				foreach(IDisposable disp in m_components)
				{
					disp.Dispose();
				}
				m_components.Clear();
				m_resultsColl.Clear();

				//takes the core segmentation model metadata
                string path = ((BASegStudyTemplateItem)studyTemplate).Metadata.FolderPath;
				m_metadata = (SegStudyMetadata)SegStudyMetadata.Deserialize(path);
				// A recorded .rpt report file is replaced by SegStudy.pdf. Because that name has
				// an extension, Open takes its shell branch.
				if (System.IO.Path.GetExtension(m_metadata.FileName) == ".rpt") // SSs made before 10.0 Beta 3
				{
					m_metadata.FileName = "SegStudy.pdf";
				}
				

                //loops the sub-reports comming from the core model and creates the corresponding component
				SubReportCollection subReps  = m_metadata.SubReports;
				string errors = "";
				// When contents are generated and the last sub-report is TableofContents, it is
				// taken out of the list and kept separately. That way no ordinary component is
				// built for it, and ExecuteTableOfContents can reuse it.
				if(m_metadata.GenerateContents && subReps[subReps.Count -1].SourceName == "TableofContents")
				{
					m_tableOfConetnts = subReps[subReps.Count -1];
					subReps.RemoveAt(subReps.Count -1);
				}

				// Items are created by source type. Components are built by source name through
				// the factory, and report files and segmentation files get their own item classes.
				// Any other source type leaves comp null, and that sub-report is skipped.
				SegStudyComponentsFactory factory = new SegStudyComponentsFactory();
				for(int i =0 ; i < subReps.Count ; i++)
				{
					ISegStudyItem comp = null;
					SubReport subRep = subReps[i];
					try
					{
						switch(subRep.SourceType)
						{
							case SourceTypes.Component :
							{
								comp = factory.CreateComponent(subRep.SourceName); 
							}break;
							case SourceTypes.RPTFile :
							{
								comp = new ReportStudyItem();
							}break;
							case SourceTypes.SEGFile :
							{
								comp = new SegReportStudyItem();
							}break;
						}

						if(comp != null)
						{
							// Each item gets its own results set plus the shared common
							// parameters. The item and its results set are appended together,
							// which keeps the two lists aligned by index.
							IPropertySet resultsPropSet = new PropertySetClass();
                            comp.OnCreate(app, subRep, resultsPropSet, m_commonParams);
							comp.CustomizeControl.UseCommonParameters = false; 
							m_components.Add((BAInterfaces.IBA9Component)comp);
							m_resultsColl.Add(resultsPropSet);
						}
					}
					catch(Exception ex)
					{
						// A failing sub-report is recorded under its source name, and loading
						// continues with the next one.
						errors = errors + "Report:\n  " + subRep.SourceName + UtilitiesDesktop.GetErrorMessage(ex) ;
					}
				}

				// The template is recorded before the collected errors are thrown, so CurrentStudy
				// still reflects it after a partial load.
				m_currentTemplate = studyTemplate;

				if(errors != "")
					throw new BAException(errors);
			}
			catch(Exception ex)
			{
				throw new BAException(RMW.GetStr("IDS_ERR_SS_LOADING", this), ex);
			}
		}
		
		// save the current parameters xml as a template
		public void SaveAsTemplate(string name, string comments, bool saveParams)
		{
			// Builds fresh metadata that copies the comments, file name, source name and contents
			// flag, plus one new sub-report per current one with the same folder, source, type and
			// project. GeneratedSuccessfully is reset to false. Parameters are copied only when
			// saveParams is true, so otherwise the template keeps just the structure.
			try
			{
				SegStudyMetadata metadata = new SegStudyMetadata();
				metadata.Comments = comments;
				metadata.FileName = m_metadata.FileName;
				metadata.SourceName = m_metadata.SourceName;
				metadata.GenerateContents = m_metadata.GenerateContents;
                				
				// The copied list is whatever m_metadata.SubReports holds now; after a load, it
				// excludes the table of contents separated in IndependentLoad.
				for(int i = 0 ; i < m_metadata.SubReports.Count ; i++)
				{
					SubReport m_subReport = m_metadata.SubReports[i];
					SubReport newSubRep = new SubReport(m_subReport.FolderName, m_subReport.SourceName, m_subReport.SourceType);
					newSubRep.Project = m_subReport.Project;
					newSubRep.GeneratedSuccessfully = false;

					if(saveParams == true)
						newSubRep.Parameters = m_subReport.Parameters;

					metadata.SubReports.Add(newSubRep);
				}

                string templatePath = System.IO.Path.Combine(SSUtilitiesDesktop.GetSSCustomTemplatesFolder(), name);
				// The template folder is named after the given name inside the custom templates
				// folder. CreateDirectory also succeeds when that folder already exists.
				System.IO.Directory.CreateDirectory(templatePath);
				metadata.Serialize(templatePath);
			}
			catch(Exception ex)
			{
				throw new BAException(RMW.GetStr("IDS_ERR_SAVE_SS_AS_TEMPLATE", this), ex); 
			}

		}

		//opens the generatred report
		public void Open()
		{
			try
			{
                // A file name without an extension is opened through the report utilities. A name
                // with one, such as SegStudy.pdf, is handed to the shell with the open action.
                if (System.IO.Path.GetExtension(m_metadata.FileName) == "")
                {
                    string openReportPath = System.IO.Path.Combine(m_metadata.FolderPath, m_metadata.FileName);
                    dalraRa.Reports.ReportUtilities.OpenAdditionalReport(openReportPath);
                }
                else
                {
                    string reportFile = System.IO.Path.Combine(m_metadata.FolderPath, m_metadata.FileName);
                    ReportingRuntime.ReportFrameworkUtilities.ShellExecute(ReportingRuntime.ReportShellAction.OpenFile, reportFile);
                }
			}
			catch(Exception exep)
			{
                throw new BAException(RMW.GetStr("IDS_ERR_SS_OPEN", this), exep);
			}
		}

        //renames the segmentation study to newName and updates the xml comments
        public void Rename(string newName)
		{
            // Renaming is delegated with the current metadata, its comments and the separately
            // kept table-of-contents sub-report.
            ReportingRuntime.SSUtilities.RenameItem(m_metadata, newName, m_metadata.Comments, m_tableOfConetnts);
        }

		//prints the generatred report
		public void Print()
		{
			try
			{
                BAInterfaces.IBA9Properties props = Utilities.GetBAExtension() as BAInterfaces.IBA9Properties;
                BAInterfaces.IBA9PropertySet conSettings = props.GlobalProperties;
                // The printer comes from the PrinterName global property. The report at the
                // metadata folder and file name is sent to it.
                string printerName = (string)conSettings.GetProperty("PrinterName");

                String openReportPath = System.IO.Path.Combine(m_metadata.FolderPath, m_metadata.FileName);
				dalraRa.Reports.ReportUtilities.PrintReport(openReportPath, printerName, 0, true);
			}
			catch(Exception exep)
			{
                throw new BAException(RMW.GetStr("IDS_ERR_SS_PRINT", this), exep);
			}
		}
		#endregion

		public IPropertySetCollection ResultPropColl
		{
            get{return m_resultsColl;}
		}

		public IPropertySet CommonParameters
		{
            get{return m_commonParams;}
		}

		/// <summary>
		/// Runs the table of contents as an extra sub-report and returns its exception instead of
		/// throwing it. If none was kept from a load, a new Component-type sub-report named
		/// TableofContents is created, and its project is set to the active project.
		/// </summary>
		private Exception ExecuteTableOfContents(string outPutPath)
		{
			if(m_tableOfConetnts == null)
                m_tableOfConetnts = new SubReport("TableofContents","TableofContents", SourceTypes.Component);
			
			m_tableOfConetnts.Project = Utilities.GetActiveProject().ProjectName;

            IPropertySet conParameters = new PropertySetClass();
			ISegStudyItem conCom = new ContentsStudyItem();

			// The contents item receives the study metadata through its own parameter set,
			// alongside the shared common parameters.
			conParameters.SetProperty("SegStudyMetadata", Metadata);
			conCom.OnCreate(m_application, m_tableOfConetnts, conParameters, this.CommonParameters);
			// Appending makes it the last sub-report, which is the position IndependentLoad checks
			// when it separates the table of contents on the next load.
			this.Metadata.SubReports.Add(m_tableOfConetnts);

			Exception exception = SSUtilitiesDesktop.ExecuteComponent(m_tableOfConetnts, conParameters, (BAInterfaces.IBA9Component)conCom, outPutPath);
			return exception;
		}
		#endregion

	}

    /// <summary>
    /// A typed list of IPropertySet values over CollectionBase, hidden from COM. The insert,
    /// remove, set and validate hooks reject any other value, including null, because a null
    /// reference never passes an is check.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class IPropertySetCollection : CollectionBase
	{
		public IPropertySet this[int index]
		{
			get{return (IPropertySet ) List[index];}
			set{ List[index] = value;}
		}

		public int Add(IPropertySet value)
		{
			return(List.Add(value));
		}

		public int IndexOf(IPropertySet value)
		{
			return(List.IndexOf(value));
		}

		public void Insert(int index, IPropertySet value)
		{
			List.Insert(index, value);
		}

		public void Remove(IPropertySet value)
		{
			List.Remove(value);
		}

		public bool Contains(IPropertySet value)
		{
			return(List.Contains(value));
		}

		protected override void OnInsert(int index, Object value)
		{
			if (! (value is IPropertySet))
			{
				throw new ArgumentException("value must be of type IPropertySet.", "value");
			}
		}

		protected override void OnRemove(int index, Object value)
		{
			if (!(value is IPropertySet))
			{
				throw new ArgumentException("value must be of type IPropertySet.", "value");
			}
		}

		protected override void OnSet(int index, Object oldValue, Object newValue)
		{
			if (!(newValue is IPropertySet))
			{
				throw new ArgumentException("newValue must be of type IPropertySet.", "newValue");
			}
		}

		protected override void OnValidate(Object value)
		{
			if (!(value is IPropertySet))
			{
				throw new ArgumentException("value must be of type IPropertySet.");
			}
		}

	}
}

/*
 * Desktop-side helpers for segmentation studies. They run each sub-report component into its own
 * output subfolder, gather the saved sub-report metadata into one combined study report
 * (optionally with a table of contents), and then open, print or export a report as the result
 * properties ask. CreateSubReports calls ExecuteComponent once per component and collects the
 * failures it returns without stopping, while a cancellation still propagates. GenerateSSReport
 * reads back the metadata those runs left under the output folder, so it must run after them. The
 * remaining methods look up repository folders, templates and segmentation profiles for the active
 * project.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using BAInterfaces;

using ESRI.ArcGIS.esriSystem;

using dalraRa.Common;
using dalraRa.CommonPages;

using dalraRa.Controls.Controls;

using dalraRa.Reports;
using dalraRa.ReportingRuntime;

using BACommonInterfacesLib;
using dalraRa.Repository;

// ReSharper disable once CheckNamespace
namespace dalraRa.BA9Segmentation
{
    /// <summary>
    /// Holds only static members; it extends SSUtilities with calls that need the desktop
    /// application, window handles or message boxes.
    /// </summary>
    public abstract class SSUtilitiesDesktop : SSUtilities
    {
        #region Additional Generation Functions - Show Results, Sub-reports , Create final report

        /// <summary>
        /// Shows (Open,Print,export) the report according to the action requesed in resultProperties
        /// </summary>
        /// <param name="segMeta"></param>
        /// <param name="resultProperties"></param>
        public static void ViewPrintExportReport(SegAnalysisMetadata segMeta,
                                                       IPropertySet resultProperties,
                                                       string ouputDir,
                                                       ESRI.ArcGIS.Framework.IApplication app)
        {
            // ReportCreationActions is a bit mask, and each flag tested below is independent, so
            // one call can export, print and view. For example, a mask with the export and view
            // flags set exports first and then opens the report, skipping printing.
            int actions = Convert.ToInt32(resultProperties.GetProperty("ReportCreationActions"));
            bool export = (actions & (int)Globals.ReportCreationActionFlags.rcaExportReport) > 0;
            bool print = (actions & (int)Globals.ReportCreationActionFlags.rcaPrintReport) > 0;
            bool open = (actions & (int)Globals.ReportCreationActionFlags.rcaViewReport) > 0;
            // The file that gets exported, printed or opened is the saved report in the report
            // metadata folder, not the export target path.
            string reportPath = Path.Combine(segMeta.ReportMetadata.FolderPath, segMeta.ReportMetadata.Report.FileName);
            try
            {
                if (export)
                {
                    int fileformat = Convert.ToInt32(resultProperties.GetProperty("ReportExportFormat"));
                    string fullFileName = Convert.ToString(resultProperties.GetProperty("ReportExportPath"));
                    // Only these two exception kinds are shown to the user and then swallowed
                    // here, so printing and opening still run after such an export failure; any
                    // other export error goes to the outer catch and skips them.
                    try
                    {
                        ReportFrameworkUtilities.ExportReport(reportPath, fullFileName, fileformat, new IntPtr(app.hWnd), false);
                    }
                    catch (BAUserInfoException e)
                    {
                        MsgUtilities.ShowMessage(app, e.Message, MessageBoxIcon.Warning);
                    }
                    catch(MacrosSecurityException e1)
                    {
                        Utilities.ShowErrorMessage(e1.Message);
                    }
                }
                if (print)
                {
                    string printerName = Convert.ToString(resultProperties.GetProperty("PrinterName"));
                    // NumberOfCopies is parsed with the invariant culture, so a string value reads
                    // the same on any locale.
                    short numberOfCopies =
                        Convert.ToInt16(resultProperties.GetProperty("NumberOfCopies"),
                        System.Globalization.CultureInfo.InvariantCulture);
                    bool collateCopies = Convert.ToBoolean(resultProperties.GetProperty("CollateCopies"));
                    ReportUtilities.PrintReport(reportPath, printerName, numberOfCopies, collateCopies);
                }
                if (open)
                {
                    ReportUtilities.OpenReportFile(reportPath, app);
                }
            }
            catch (Exception e)
            {
                // Any other failure in the three actions is rethrown as a user-information
                // exception, with the original as its inner exception.
                throw new BAUserInfoException("Can't open, print or export Report", e);
            }
        }


        /// <summary>
        /// Executes subreports and updates resultProperties colection
        /// </summary>
        /// <metadata>segmentation metadata</metadata>
        /// <resultProperties>segmentation metadata</resultProperties>
        /// <components>segmentation component</components>
        /// <outPutPath> segmentation outP folder</outPutPath>
        /// <returns>error if any, null-success</returns>
        public static Exception[] CreateSubReports(IBA9ComponentCollection components, IPropertySetCollection resPropColl, SegStudyMetadata metadata,
                                  string outPutPath, string[] formats)
        {
            // Each component writes into a subfolder of this path, so the root is created first.
            if (!Directory.Exists(outPutPath))
            {
                Directory.CreateDirectory(outPutPath);
            }
            ArrayList execptions = new ArrayList();
            // Components, result property sets and metadata.SubReports are matched by index, so
            // all three must be in the same order, and the latter two need at least
            // components.Count entries. A failing component does not stop the loop: its exception
            // is kept and the next component runs.
            for (int i = 0; i < components.Count; i++)
            {
                Exception exec = ExecuteComponent(metadata.SubReports[i], resPropColl[i], components[i], outPutPath, formats);
                if(exec != null)
                {
                    execptions.Add(exec);
                }
            }
            // Callers get an empty array, never null, when every component succeeds.
            if (execptions.Count == 0)
            {
                return new Exception[] { };
            }
            Exception[] execpInArr = new Exception[execptions.Count];
            execptions.CopyTo(execpInArr);
            return execpInArr;
        }


        /// <summary>
        /// Executes one sub report and updates resultProperties colection
        /// </summary>
        /// <param name="subMeta">Metadata for particular sub report</param>
        /// <param name="resultProp">Result properties of sub report</param>
        /// <param name="component">sub report component</param>
        /// <param name="outPutFolder">Folder where reports are stored</param>
        /// <returns>error if any, null-success</returns>
        public static Exception ExecuteComponent(SubReport subMeta, IPropertySet resultProp, IBA9Component component, string outPutFolder)
        {
            // Passing null formats makes the full overload fall back to
            // ReportFormatDescriptions.DefaultReportFormats.
            return ExecuteComponent(subMeta, resultProp, component, outPutFolder, null);
        }

        /// <summary>
        /// Executes one sub report and updates resultProperties colection
        /// </summary>
        /// <param name="subMeta">Metadata for particular sub report</param>
        /// <param name="resultProp">Result properties of sub report</param>
        /// <param name="component">sub report component</param>
        /// <param name="outPutFolder">Folder where reports are stored</param>
        /// <returns>error if any, null-success</returns>
        public static Exception ExecuteComponent(SubReport subMeta, IPropertySet resultProp, IBA9Component component, string outPutFolder, string[] formats)
        {
            try
            {
                // Cleared first so that a sub-report whose component throws stays marked as not
                // generated.
                subMeta.GeneratedSuccessfully = false;// 1 Init generation

                // 2 Init specific properties
                resultProp.SetProperty("SegmentationStudyItemOutputFolder",
                    outPutFolder + @"\" + subMeta.FolderName);
                // The component is told to write into outPutFolder\FolderName, the same folder
                // GenerateSSReport later deserializes this sub-report's metadata from.
                if (formats == null)
                {
                    formats = ReportFormatDescriptions.DefaultReportFormats;
                }

                resultProp.SetProperty("ReportFormats", formats);
         
                // 3 Execute
                component.Execute(resultProp, subMeta.Parameters);
                // 4 if no exceptions - succecc
                subMeta.GeneratedSuccessfully = true;

            }
            catch (CancelException e)
            {
                // CancelException is rethrown rather than returned, so a cancel aborts the whole
                // loop in CreateSubReports instead of being collected as a failure.
                throw e; // cancelation handled in main code
            }
            catch (BAUserInfoException e)
            {
                return e; // Return the exception that will be later added to complusory TitlePage
            }
            catch (BAException e)
            {
                return e; // and return system exception as well
            }
            // Reached only when Execute returned normally; exception types other than the three
            // caught above are not caught here and propagate to the caller.
            return null;
        }

        /// <summary>
        /// Check whether Profiles used as Base and Targer have the same Base Definition and show the warning message is fails
        /// </summary>
        /// <param name="baseProfile">Base Profile</param>
        /// <param name="targProf">Target Profile</param>
        /// <returns>true-success</returns>
        public static bool CheckProfilesBasesAndShowWarningMsg(ProfileDataClass baseProfile,
                                                               ProfileDataClass targProf, IWin32Window parent)
        {
            // With no parent window, the warning box gets a zero handle.
            IntPtr hWnd = IntPtr.Zero;
            if (parent != null)
            {
                hWnd = parent.Handle;
            }
            // If either profile is null, nothing is compared and the method returns true.
            if (baseProfile != null && targProf != null)
            {
                string defBase = string.Empty;
                // The default base is the first entry of the Segmentation task's Bases array
                // property in the current dataset. Any failure during this lookup is ignored and
                // leaves defBase empty.
                try
                {
                    IDSDataset dsD = BA9RepositoryUtilities.GetCurrentDataset();
                    if (dsD != null)
                    {
                        IDSTask segTask = dsD.Tasks.FindTaskByID("Segmentation");
                        IDSArrayProperty bases = segTask.ArrayProperties.GetPropertyByName("Bases");
                        if (bases != null)
                        {
                            defBase = bases.GetProperty(0).Name;
                        }
                    }

                }
                catch (Exception)
                {

                }

                // A profile with no base of its own is treated as using the default base. Example:
                // base profile Base empty, default "B1", target Base "B1" gives "B1" on both
                // sides, so there is no warning and the method returns true; a target Base of "B2"
                // shows the warning and returns false.
                string baseBase = string.IsNullOrEmpty(baseProfile.Base) ? defBase : baseProfile.Base;
                string targBase = string.IsNullOrEmpty(targProf.Base) ? defBase : targProf.Base;

                if (baseBase != targBase)
                {
                    MsgUtilities.ShowMessage(hWnd, RMW.GetStr("IDS_SEG_MARKET_POTANTIAL_WARING_BASES", typeof(SSUtilitiesDesktop)), MessageBoxIcon.Warning);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Generates Segmentation report
        /// </summary>
        /// <param name="components"></param>
        /// <param name="metadata"></param>
        /// <param name="outPutPath"></param>
        public static void GenerateSSReport(IBA9ComponentCollection components, SegStudyMetadata metadata, bool generateContents, string outPutPath, string[] formats)
        {
            try
            {
                // Generated is reset before any work and set true only after GenerateBaseReport
                // returns. The finally block serializes metadata either way, so a failed run is
                // saved with Generated false.
                metadata.Generated = false;
                List<IReportMetadata> reportsMetaForStudy = new List<IReportMetadata>();
                List<IReportTemplateMetadata> templManagersMetaForStudy = new List<IReportTemplateMetadata>();
                List<string> contentTitles = generateContents ? new List<string>() : null;
                // Three lists are built in parallel, one slot per part of the final report: report
                // metadata, template metadata (null for ordinary reports) and content titles (only
                // when generateContents is true).
                for (int i = 0; i < metadata.SubReports.Count; i++)
                {
                    SubReport subMeta = metadata.SubReports[i];
                    string subFolderName = Path.Combine(outPutPath, subMeta.FolderName);
                    IReportMetadata reportMetadata = ReportMetadata.Deserialize(subFolderName);
                    // A stitched sub-report consists of several reports kept in subdirectories of
                    // its folder. Each one becomes its own part, and only the first gets the
                    // sub-report's title, so the contents list shows that title once.
                    if (((IReportInfo2)reportMetadata.Report).Stitched)
                    {
                        string[] subDirs = Directory.GetDirectories(subFolderName);
                        for (int j = 0; j < subDirs.Length; j++)
                        {
                            IReportMetadata reportMetadataForStitch = ReportMetadata.Deserialize(subDirs[j]);
                            templManagersMetaForStudy.Add(null);
                            reportsMetaForStudy.Add(reportMetadataForStitch);
                            if (generateContents)
                            {
                                if (j == 0)
                                    contentTitles.Add(GetContentTitle(reportMetadata));
                                else
                                    contentTitles.Add(string.Empty);
                            }
                        }
                    }
                    else
                    {
                        templManagersMetaForStudy.Add(null);
                        reportsMetaForStudy.Add(reportMetadata);
                        if (generateContents)
                            contentTitles.Add(GetContentTitle(reportMetadata));
                    }
                }

                // The table of contents is a template part inserted at the front, or after a
                // leading TitlePage whose own title is blanked. Example: sub-reports TitlePage, A
                // (stitched, two subfolders) and B give parts TitlePage, A1, A2, B with titles "",
                // "A", "", "B". Inserting at index 1 yields TitlePage, contents, A1, A2, B, with a
                // null report and the contents template metadata in the new slot.
                if (generateContents)
                {
                    int tableOfContInd = 0;
                    if (metadata.SubReports.Count > 0)
                    {
                        SubReport subRep = metadata.SubReports[0];
                        if (subRep.SourceName == "TitlePage")
                        {
                            tableOfContInd = 1;
                            contentTitles[0] = string.Empty;
                        }
                    }

                    IBARepository rep = BARepository.Default;
                    IBAFolder fld = ((IBAFolder)(rep.SegRepTemplatesFolder));
                    // The contents template is fetched by the item name "Table of Contents" from
                    // the segmentation report templates folder.
                    BASegRepTemplatesItem item = (BASegRepTemplatesItem)fld.GetItem("Table of Contents", "");
                    templManagersMetaForStudy.Insert(tableOfContInd, item.Metadata);
                    reportsMetaForStudy.Insert(tableOfContInd, null);
                    contentTitles.Insert(tableOfContInd, string.Empty);

                }

                // Receives the parallel arrays, the study's SourceName and FileName, the default
                // report style, the titles (null when no contents are generated) and the formats.
                ReportFrameworkUtilities.GenerateBaseReport(outPutPath, reportsMetaForStudy.ToArray(),
                    templManagersMetaForStudy.ToArray(),
                    metadata.SourceName, metadata.FileName, GlobalProperties.DefaultReportStyle, contentTitles, formats);

                metadata.Generated = true;
            }
            finally
            {
                metadata.Serialize(outPutPath);
            }
        }

        /// <summary>
        /// Prefers the report's Title; when the report or its title is null, it falls back to the
        /// last segment of the metadata folder path, e.g. a folder ending in "Profiles" gives
        /// "Profiles".
        /// </summary>
        private static string GetContentTitle(IReportMetadata reportMeta)
        {
            string ret = null;
            if (reportMeta != null && reportMeta.Report != null)
            {
                ret = reportMeta.Report.Title;
            }
            return ret ?? Path.GetFileName(reportMeta.FolderPath);
        }

        #endregion

        #region Repository -  Current Segmentation Study folder , Custom Templates, Profiles

        /// <summary>
        /// Returns Segmetnation Template metadata by template name
        /// </summary>
        /// <param name="name">desired template name</param>
        /// <returns>null-if template with desired name was't found</returns>
        public static IReportTemplateMetadata GetSegmentationTemplateMetadataByName(string name)
        {
            // Searches the segmentation report templates folder first, and the general report
            // templates folder only if nothing matched there. Within a folder, the first subfolder
            // whose deserialized template title equals name exactly (case-sensitive) wins;
            // subfolders whose metadata deserializes to null are skipped.
            string folder = BARepository.Default.SegRepTemplatesFolder.Path;
            IReportTemplateMetadata metadata = null;
            foreach (string subFolder in Directory.GetDirectories(folder))
            {
                var meta = ReportTemplateMetadata.Deserialize(subFolder);
                if (meta != null && meta.TemplateInfo.Title == name)
                {
                    metadata = meta;
                    break;
                }
            }
            if (metadata == null) // if first search not succcessful, search in report templates
            {
                folder = BARepository.Default.ReportTemplatesFolder.Path;
                foreach (string subFolder in Directory.GetDirectories(folder))
                {
                    var meta = ReportTemplateMetadata.Deserialize(subFolder);
                    if (meta != null && meta.TemplateInfo.Title == name)
                    {
                        metadata = meta;
                        break;
                    }
                }
            }

            return metadata;
        }


        public static string GetSegStudiesFolder()
        {
            // Returns the path via the BA extension's active project; GetSegStudiesFolderObject
            // below goes through Utilities.GetActiveProject and returns the folder object instead
            // of its path.
            return ((IBAExtension)Utilities.GetBAExtension()).ActiveProject.SegmentationStudiesFolder.Path;
        }

        public static IBASegStudiesTemplatesFolder GetSegStudiesFolderObject()
        {
            return (IBASegStudiesTemplatesFolder)Utilities.GetActiveProject().SegmentationStudiesFolder;
        }

        /// <summary>
        /// Return Segmentation Custom Templates folder, null in case of errors
        /// </summary>
        /// <returns></returns>
        public static string GetSSCustomTemplatesFolder()
        {
            return BARepository.Default.SegStudiesCustomTemplatesFolder.Path;
        }

        public static IBASegStudiesTemplatesFolder GetSSCustomTemplatesFolderObject()
        {
            return BARepository.Default.SegStudiesCustomTemplatesFolder;
        }

        /// <summary>
        /// Delete report templates (TITLES) in the repository folder
        /// </summary>
        /// <param name="names"></param>
        public static bool DeleteSSCustomTemplates(string[] names)
        {
            // A null list deletes nothing and reports false.
            if (names == null)
            {
                return false;
            }
            BAInterfaces.IBAFolder fld = GetSSCustomTemplatesFolderObject() as BAInterfaces.IBAFolder;
            for (int i = 0; i < names.Length; i++)
            {
                // Deletion stops at the first failing name: the error is logged and false is
                // returned, while names deleted before it stay deleted.
                try
                {
                    fld.DeleteItem(names[i], "");
                }
                catch (Exception e)
                {
                    Logger.Trace(e.ToString());
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Return all segmentaion profile items
        /// </summary>
        /// <returns></returns>
        public static string[] GetSegmentationProfilesNames()
        {
            // When GetSegProfilesFolder yields null, which it does on any error, an empty array is
            // returned.
            BAInterfaces.IBAFolder segProfilesFolder = GetSegProfilesFolder();
            if (segProfilesFolder != null)
            {
                ESRI.ArcGIS.esriSystem.IArray profList = segProfilesFolder.GetItemsNames("");

                ArrayList al_profilesNames = new ArrayList(profList.Count);
                // Only names whose item loads and has non-null profile metadata are listed, so
                // entries without metadata are filtered out.
                for (int i = 0; i < profList.Count; i++)
                {
                    string itemName = profList.get_Element(i).ToString();
                    var item = (IBASegmentationProfileItem)segProfilesFolder.GetItem(itemName, "");
                    if (item != null)
                    {
                        var metadata = (SegProfileMetadataClass)item.Metadata;
                        if (metadata != null)
                        {
                            al_profilesNames.Add(itemName);
                        }
                    }
                }
                string[] profiles = new string[al_profilesNames.Count];
                al_profilesNames.CopyTo(profiles);
                return profiles;
            }
            return new string[] { };
        }

        /// <summary>
        /// Return Segmentation profiles Folder, null in erros
        /// </summary>
        /// <returns></returns>
        public static BAInterfaces.IBAFolder GetSegProfilesFolder()
        {
            try
            {
                // Resolves the project named by the application's project property in the default
                // repository; any exception along the way is swallowed and reported as null.
                var rep = BARepository.Default;
                ESRI.ArcGIS.Framework.IApplication app = UtilitiesDesktop.GetApplication();
                BAInterfaces.IBAFolder fld = ((BAInterfaces.IBAFolder)(rep.GetProject(Utilities.GetProjectProperty(app)).SegmentationProfilesFolder));
                return fld;
            }
            catch
            {
                return null;
            }
        }

        public static string GetProfileFullPath(string profileName)
        {
            // Returns the profile's data file path taken from its metadata, not the repository
            // item's own path.
            IBAFolder folder = GetSegProfilesFolder();
            IBASegmentationProfileItem item = (IBASegmentationProfileItem)folder.GetItem(profileName, "");
            return ((SegProfileMetadataClass)(item.Metadata)).ProfileDataFile;
        }
        #endregion
    }

}

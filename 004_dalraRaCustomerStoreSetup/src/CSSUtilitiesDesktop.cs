/*
 * Reviews and corrects the geocoding of a point feature class in the ArcMap desktop application,
 * and checks input sizes against online locators. ReviewGeocoding finds the locator attached to
 * the feature class and either opens that locator's rematch dialog or hands off to
 * ReviewGeocodingCentrus. ReviewGeocodingCentrus first calls ExportToTempTable to copy every
 * attribute into a TMP table in a tmp.mdb beside the data. It then writes a sectioned command file
 * describing that table and runs an external executable on it, waiting for it to finish. Finally
 * it reads the TMP rows back in order, moving and overwriting each feature whose coordinates
 * changed. CheckLocatorLimits and IsOnlineLocator classify the default or given locator.
 */
using System;
using System.IO;
using Runtime = System.Runtime;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Location;
using ESRI.ArcGIS.LocationUI;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Display;
using esriSystem = ESRI.ArcGIS.esriSystem;
using Geodatabase = ESRI.ArcGIS.Geodatabase;
using Framework = ESRI.ArcGIS.Framework;
using Location = ESRI.ArcGIS.Location;
using LocationUI = ESRI.ArcGIS.LocationUI;
using BAControls;
using BAControls.Charts;
using System.Windows.Forms;
using System.Drawing;
using Process = System.Diagnostics.Process;
using System.Diagnostics;
using dalraRa.Common;
using dalraRa.Locators;
using dalraRa;

namespace dalraRa.CustomerStoreSetup
{
    /// <summary>
    /// abstract CustomerUtilities class
    /// </summary>
    public abstract class CSSUtilitiesDesktop : dalraRa.GpFunctions.CSSUtilities
    {
        /// <summary>
        /// Throws BAUserInfoException with a localized message when the class has no attached
        /// locator, the locator cannot be resolved, or its user interface offers no rematch
        /// support; the map view is refreshed only when neither branch throws.
        /// </summary>
        public static void ReviewGeocoding(ESRI.ArcGIS.Geodatabase.IFeatureClass fc, Framework.IApplication app)
        {
            // The dataset's full name is what the locator manager uses to test for an attached
            // locator, so it is cast to IDatasetName below.
            esriSystem.IName nName = ((Geodatabase.IDataset)fc).FullName;
            Location.ILocatorManager iManager = new Location.LocatorManager() as Location.ILocatorManager;
            if (iManager.HasLocatorAttached(nName as IDatasetName))
            {
                // HasLocatorAttached can be true while the attached locator or its Locator
                // property still comes back null, so both are checked separately with the same
                // message.
                Location.IAttachedLocator iALoc = iManager.GetLocatorFromDataset(fc as Geodatabase.IDataset);
                if (iALoc == null)
                {
                    throw new BAUserInfoException(RMW.GetStr("IDS_CANTFINDLOCATOR", typeof(CSSUtilitiesDesktop)));
                }
                ILocator iL = iALoc.Locator;
                if (iL == null)
                {
                    throw new BAUserInfoException(RMW.GetStr("IDS_CANTFINDLOCATOR", typeof(CSSUtilitiesDesktop)));
                }
                string sLocName = iL.Name;
                // The branch is chosen by a substring test on the locator's name, which is
                // case-sensitive; any other locator goes through the standard rematch dialog.
                if (sLocName.IndexOf("Centrus") != -1)
                {
                    // deal with centrus
                    string inputFields = iALoc.InputFieldNamesList;
                    // The comma-separated input field list of the attached locator is passed on
                    // and later split positionally to fill the address input section of the
                    // command file.
                    ReviewGeocodingCentrus(fc, inputFields, app);
                }
                else
                {
                    // regular locator, call Remacth  Table
                    LocationUI.IAddressUI aUI = iL.UserInterface as LocationUI.IAddressUI;
                    // Only locators whose user interface implements IAddressUI can rematch;
                    // otherwise the user gets the no-review message.
                    if (aUI == null)
                    {
                        throw new BAUserInfoException(RMW.GetStr("IDS_NOREVIEWGEOCODING", typeof(CSSUtilitiesDesktop)));
                    }
                    // The rematch dialog is parented to the application window and given the
                    // attached locator's input and output tables, field lists and join fields, so
                    // matching happens against the same tables that produced the geocoded layer.
                    aUI.RematchTable(app.hWnd, iALoc.InputTable as Geodatabase.IFeatureClass,
                        iALoc.InputFieldNamesList, iALoc.InputJoinFieldName,
                        iALoc.OutputTable as Geodatabase.IFeatureClass, iALoc.OutputFieldNamesList, iALoc.OutputJoinFieldName, iL);
                }
            }
            else
            {
                // Reached when the feature class has no locator attached at all.
                throw new BAUserInfoException(RMW.GetStr("IDS_LAYERNOTGEOCODED", typeof(CSSUtilitiesDesktop)));
            }
            // Redraws the active view so any moved points become visible.
            IMxDocument mxDoc = app.Document as IMxDocument;
            mxDoc.ActiveView.Refresh();
        }
        /// <summary>
        /// Runs the external geocoder over a copy of the feature class attributes and writes the
        /// results back into the feature class. Steps run in a fixed order: export to tmp.mdb,
        /// release the table, write the command file, run the executable and wait, reopen tmp.mdb,
        /// then copy changed rows back. Throws BAUserInfoException when required fields, the
        /// program path or the temporary database are missing.
        /// </summary>
        public static void ReviewGeocodingCentrus(ESRI.ArcGIS.Geodatabase.IFeatureClass fc, string inputFields, Framework.IApplication app)
        {
            // For a file-based workspace such as a personal geodatabase the path names a file, so
            // its folder is used; for a folder workspace such as shapefiles the path is already
            // the folder.
            string dsPathName = ((Geodatabase.IDataset)fc).Workspace.PathName;
            string path = "";

            // handle FC in featuredataset as well as shapefile 
            if (File.Exists(dsPathName))
            {
                path = Path.GetDirectoryName(dsPathName);
            }
            else
            {
                path = dsPathName;
            }
            // The command file is named after the dataset with a .qmi extension and, like tmp.mdb,
            // sits in the data folder; both are overwritten on each run.
            string cmdfile = Path.Combine(path, ((Geodatabase.IDataset)fc).Name + ".qmi");
            string tmpTablePath = Path.Combine(path, "tmp.mdb");

            // Creates tmp.mdb afresh and fills its TMP table with one row per feature, in cursor
            // order, which the copy-back loop later depends on.
            ITable itable = ExportToTempTable(fc, tmpTablePath, app);

            // The returned table is released and a collection forced before the external program
            // opens the same database file.
            Marshal.ReleaseComObject(itable);
            itable = null;
            System.GC.Collect();

            // figure out index of input fields
            char[] charArray = ",".ToCharArray();
            // The entries are used by position in the [ACM.Input] section: 0 for Address, 2 to 5
            // for City, State, ZIP and ZIP4, and 6 for Firm and Name, so the list needs at least
            // seven entries or indexing throws.
            string[] inputFieldArray = inputFields.Split(charArray);
            Geodatabase.IFields fcFields = fc.Fields;
            // A layer lacking any of LATITUDE, LONGITUDE or MATCH_CODE is reported as not
            // geocoded; FindField returns -1 for an absent name.
            int fieldIndexLat = fcFields.FindField("LATITUDE");
            int fieldIndexLon = fcFields.FindField("LONGITUDE");
            int fieldMatch = fcFields.FindField("MATCH_CODE");
            if (fieldIndexLat < 0 || fieldIndexLon < 0 || fieldMatch < 0)
            {
                throw new BAUserInfoException(RMW.GetStr("IDS_LAYERNOTGEOCODED", typeof(CSSUtilitiesDesktop)));
            }
            // An empty program path means the geocoder installation could not be found, and the
            // user is asked to reinstall it.
            string centrusPath = dalraRa.GpFunctions.CSSUtilities.GetCentrusDesktopPath();
            if (centrusPath == "")
            {
                throw new BAUserInfoException(RMW.GetStr("IDS_REINSTALCENTRUS", typeof(CSSUtilitiesDesktop)));
            }
            string centrusDataPath = dalraRa.GpFunctions.CSSUtilities.GetCentrusDataPath();
            string usz9Path = dalraRa.GpFunctions.CSSUtilities.GetUSZ9Path();

            // write the command file
            Stream outFile = new FileStream(cmdfile, System.IO.FileMode.Create);

            // FileMode.Create truncates an existing command file; the writer must be closed before
            // the executable starts so the whole file is flushed.
            TextWriter tw = new StreamWriter(outFile);
            Geodatabase.IFields iFields = fc.Fields;
            // The file is a sequence of bracketed sections with key=value lines; the first section
            // points the program at its data folders, the centroid file and the input table.
            string line = "[Centrus]";
            tw.WriteLine(line);
            line = "CentrusVersion=4.0";
            tw.WriteLine(line);
            // The search path lists the program's data subfolder, the program folder and the
            // separate data path, separated by semicolons.
            line = "SearchPath=" + centrusPath + @"\data;" + centrusPath + ";" + centrusDataPath;
            tw.WriteLine(line);
            line = "CentroidFile=" + usz9Path;
            tw.WriteLine(line);
            line = "AddQuotes=1";
            tw.WriteLine(line);
            // The input is named as the TMP table inside tmp.mdb, matching the table
            // ExportToTempTable creates and the one reopened after the run.
            line = "inputFileName=" + tmpTablePath + "\\TMP";
            tw.WriteLine(line);
            line = "inputTableName=TMP";
            tw.WriteLine(line);
            line = "inputFileType=Microsoft Access";
            tw.WriteLine(line);
            line = "inputFileParameters=Provider='Microsoft.Jet.OLEDB.4.0';Data Source='" + tmpTablePath + "'";
            tw.WriteLine(line);
            line = "inputDisplayName=" + tmpTablePath + "\\TMP";
            tw.WriteLine(line);
            // With updating in place the results are written into TMP itself, which is why the
            // output and reject entries that follow are left blank and TMP is read back
            // afterwards.
            line = "updateInPlace=1";
            tw.WriteLine(line);

            // write pass through put just to keep Centrus happy
            line = "outputFileName=";
            tw.WriteLine(line);
            line = "outputTableName=";
            tw.WriteLine(line);
            line = "outputFileType=";
            tw.WriteLine(line);
            line = "outputFileContent=0";
            tw.WriteLine(line);
            line = "WriteRejectFile=0";
            tw.WriteLine(line);
            line = "rejectFileName=";
            tw.WriteLine(line);
            line = "rejectTableName=";
            tw.WriteLine(line);
            line = "rejectFileType=";
            tw.WriteLine(line);
            line = "rejectNonStd=0";
            tw.WriteLine(line);
            line = "rejectNonGeo=0";
            tw.WriteLine(line);
            line = "writeAuditFile=0";
            tw.WriteLine(line);
            // Audit and log files are placed in the program folder rather than the data folder.
            line = "auditFileName=" + centrusPath + "\\Audit.log";
            tw.WriteLine(line);
            line = "logFileName=" + centrusPath + "\\Centrus.log";
            tw.WriteLine(line);
            line = "startNotepad=0";
            tw.WriteLine(line);
            line = "quickFindAuto=0";
            tw.WriteLine(line);
            line = "quickFindMode=0";
            tw.WriteLine(line);
            line = "sampleFreq=100";
            tw.WriteLine(line);
            line = "outputDisplayName=";
            tw.WriteLine(line);
            line = "rejectDisplayName=";
            tw.WriteLine(line);
            line = "inputFileParameters=";
            tw.WriteLine(line);
            line = "outputFileParameters=";
            tw.WriteLine(line);
            line = "rejectFileParameters=";
            tw.WriteLine(line);
            line = "rejectNonIcm=0";
            tw.WriteLine(line);
            line = "rejectNonDcm=0";
            tw.WriteLine(line);
            line = "rejectNonPip=0";
            tw.WriteLine(line);
            line = "rejectNonRad=0";
            tw.WriteLine(line);
            line = "UpdateAddr=0";
            tw.WriteLine(line);
            line = "UpdateZIP=0";
            tw.WriteLine(line);
            line = "GeoMethod=0";
            tw.WriteLine(line);
            line = "NegateLongitude=1";
            tw.WriteLine(line);
            line = "IDContent=2";
            tw.WriteLine(line);
            line = "IDFormat=1";
            tw.WriteLine(line);
            line = "UniqueID=1";
            tw.WriteLine(line);
            line = "MatchTol=1";
            tw.WriteLine(line);
            line = "MixedCase=0";
            tw.WriteLine(line);
            line = "CASSReport=0";
            tw.WriteLine(line);
            line = "UnmatchedOnly=0";
            tw.WriteLine(line);
            line = "IsSetup=1";
            tw.WriteLine(line);
            line = "CentroidQuality=6";
            tw.WriteLine(line);
            line = "GSDDate=19950101";
            tw.WriteLine(line);
            line = "ProgramPath=" + centrusPath;
            tw.WriteLine(line);

            // The "VRB" parameters.
            line = "[VRB]";
            tw.WriteLine(line);

            // The field count is reduced by two, matching the geometry and OID fields skipped in
            // the loop below when the class has one of each.
            line = "NumFields=" + (fc.Fields.FieldCount - 2);
            tw.WriteLine(line);
            System.Int32 fieldNum;
            string fieldNumString = String.Empty;
            string outField_Name, inField_Type = "";
            string inField_Type1 = "2";
            // Counts the geometry and OID fields skipped so far, so numbering of written fields
            // stays contiguous from zero.
            System.Int32 numShapeFields = 0;

            // write out vrb section based on the fields, exclude shape and OID fields
            for (fieldNum = 0; fieldNum < fc.Fields.FieldCount; fieldNum++)
            {
                // The zero-padding prefix is chosen from the raw field index, and the number
                // appended after it is the index minus skipped fields; with one skipped field,
                // index 3 gives Field002 and index 15 with two skipped gives Field013.
                if (fieldNum < 12)
                {
                    fieldNumString = "Field00";
                }
                else if (fieldNum < 102)
                {
                    fieldNumString = "Field0";
                }
                else if (fieldNum < 1002)
                {
                    fieldNumString = "Field";
                }

                // Fields come from iFields, the same collection as fc.Fields, so indices match the
                // loop counter.
                Geodatabase.IField iField = iFields.get_Field(fieldNum);

                // Geometry and OID fields have no column in TMP, so they are excluded from the
                // field list and counted for renumbering.
                if (iField.Type == esriFieldType.esriFieldTypeGeometry ||
                    iField.Type == esriFieldType.esriFieldTypeOID)
                {
                    numShapeFields++;
                    continue;
                }
                // set field type
                switch (iField.Type)
                {
                    // Maps the geodatabase field type to the numeric type code written in the
                    // field line; a type not listed keeps the code from the previous field.
                    case esriFieldType.esriFieldTypeBlob:
                        inField_Type = "18";
                        break;
                    case esriFieldType.esriFieldTypeDate:
                        inField_Type = "2";
                        break;
                    case esriFieldType.esriFieldTypeDouble:
                        inField_Type = "4";
                        break;
                    case esriFieldType.esriFieldTypeInteger:
                        inField_Type = "10";
                        break;
                    case esriFieldType.esriFieldTypeSingle:
                        inField_Type = "5";
                        break;
                    case esriFieldType.esriFieldTypeSmallInteger:
                        inField_Type = "16";
                        break;
                    case esriFieldType.esriFieldTypeString:
                        inField_Type = "1";
                        break;
                }
                // Reset for every field: recognized standardized or coordinate fields keep flag 2
                // with an output name, all others get flag 0 and an empty output name.
                inField_Type1 = "2";
                //set special field type
                if (iField.Name == "ADDRESS_ST" || iField.Name == "Address_st" || iField.Name == "Address_std"
                    || iField.Name == "Addr_std")
                {
                    // Each recognized field name, in the case variants listed, is paired with the
                    // output column the program fills; for example City_std becomes GS_CITY and
                    // LATITUDE becomes GS_LAT.
                    outField_Name = "GS_ADDRESS";
                }
                else if (iField.Name == "CITY_STD" || iField.Name == "City_std")
                {
                    outField_Name = "GS_CITY";
                }
                else if (iField.Name == "STATE_STD" || iField.Name == "State_std")
                {
                    outField_Name = "GS_STATE";
                }
                else if (iField.Name == "ZIP_STD" || iField.Name == "Zip_std")
                {
                    outField_Name = "GS_ZIP";
                }
                else if (iField.Name == "ZIP4_STD" || iField.Name == "Zip4_std")
                {
                    outField_Name = "GS_ZIP4";
                }
                else if (iField.Name == "CNTYFP_STD" || iField.Name == "Cntyfp_std")
                {
                    outField_Name = "EXTRA_COUNTY";
                }
                else if (iField.Name == "LON_STD" || iField.Name == "LONGITUDE" || iField.Name == "Longitude")
                {
                    outField_Name = "GS_LON";
                }
                else if (iField.Name == "LAT_STD" || iField.Name == "LATITUDE" || iField.Name == "Latitude")
                {
                    outField_Name = "GS_LAT";
                }
                else if (iField.Name == "MATCH_CODE")
                {
                    outField_Name = "GS_MATCH_CODE";
                }
                else if (iField.Name == "LOC_CODE")
                {
                    outField_Name = "GS_LOC_CODE";
                }
                else
                {
                    // Unrecognized fields are passed through unchanged with no output target.
                    inField_Type1 = "0";
                    outField_Name = "";
                }
                // Strings report their character length; every other type reports its precision in
                // the length position.
                string tsLen;
                if (iField.Type == esriFieldType.esriFieldTypeString)
                {
                    tsLen = iField.Length.ToString();
                }
                else
                {
                    tsLen = iField.Precision.ToString();
                }
                // A string type code is rewritten after the length is known, so string fields end
                // up written with code 7.
                if (inField_Type == "1")
                {
                    inField_Type = "7";
                }
                else if (inField_Type == "3")
                {
                    // A code of 3 is narrowed by its length string, becoming 6 when the length is
                    // 8 and 4 otherwise.
                    if (tsLen == "8")
                    {
                        inField_Type = "6";
                    }
                    else
                    {
                        inField_Type = "4";
                    }
                }

                // write out info
                line = fieldNumString + (fieldNum - numShapeFields) + "=" +
                    "1" + ";" +									//Number of field for this input...shp+DB(join)
                    iField.Name + " ;" +							//Column name
                    tsLen + ";" +									//Field length
                    inField_Type + ";" +							//Field type
                    iField.Precision + ";" +						//Decimal places
                    inField_Type1 + ";" +							//Flag to show whether geocoded or not.
                    outField_Name + ";";							//Name of the output field

                // For example a string field CITY_STD of length 28 and precision 0 at index 5,
                // with two skipped fields before it, writes Field003=1;CITY_STD
                // ;28;7;0;2;GS_CITY;.
                tw.WriteLine(line);

            }

            // write out basic ACM params from the ACM.cmd file
            line = "[ACM]";
            // The remaining sections carry fixed settings; only the input field names, the program
            // path and the data paths vary between runs.
            tw.WriteLine(line);
            line = "PreSortZips=0";
            tw.WriteLine(line);
            line = "MultiLineMode=0";
            tw.WriteLine(line);
            line = "GeoMethod=0";
            tw.WriteLine(line);
            line = "NegateLongitude=1";
            tw.WriteLine(line);
            line = "IDContent=2";
            tw.WriteLine(line);
            line = "IDFormat=1";
            tw.WriteLine(line);
            line = "UniqueID=1";
            tw.WriteLine(line);
            line = "NoWarn=0";
            tw.WriteLine(line);
            line = "LastWarningDate=19960915";
            tw.WriteLine(line);
            line = "IsSetup=1";
            tw.WriteLine(line);
            line = "AllowZipCentroidBlocks=0";
            tw.WriteLine(line);
            line = "GsMatchStreet=0";
            tw.WriteLine(line);
            line = "MatchTol=1";
            tw.WriteLine(line);
            line = "CentroidQuality=6";
            tw.WriteLine(line);
            line = "MixedCase=0";
            tw.WriteLine(line);
            line = "CASSReport=0";
            tw.WriteLine(line);
            line = "ReportFile=";
            tw.WriteLine(line);
            line = "NAD83=1";
            tw.WriteLine(line);
            line = "ProcessIfBlank=0";
            tw.WriteLine(line);
            line = "BlankField=<none>";
            tw.WriteLine(line);
            line = "BlankUnmatched=0";
            tw.WriteLine(line);
            line = "BlankUnforwarded=0";
            tw.WriteLine(line);
            line = "[ACM.Input]";
            tw.WriteLine(line);
            // Firm and Name both take the seventh entry of the attached locator's input field
            // list.
            line = "Firm=" + inputFieldArray[6];
            tw.WriteLine(line);
            line = "Name=" + inputFieldArray[6];
            tw.WriteLine(line);
            line = "Address=" + inputFieldArray[0];
            tw.WriteLine(line);
            line = "Urbanization=";
            tw.WriteLine(line);
            line = "City=" + inputFieldArray[2];
            tw.WriteLine(line);
            line = "State=" + inputFieldArray[3];
            tw.WriteLine(line);
            line = "ZIP=" + inputFieldArray[4];
            tw.WriteLine(line);
            line = "ZIP4=" + inputFieldArray[5];
            tw.WriteLine(line);

            // Address forwarding is switched off in this section.
            line = "[FASTForward]";
            tw.WriteLine(line);
            line = "DoCOA=0";
            tw.WriteLine(line);
            line = "Business=1";
            tw.WriteLine(line);
            line = "Family=1";
            tw.WriteLine(line);
            line = "Individual=1";
            tw.WriteLine(line);
            line = "MatchLogic=0";
            tw.WriteLine(line);
            line = "CustomerID=";
            tw.WriteLine(line);
            line = "Company=";
            tw.WriteLine(line);

            // The district section and its inputs are written with blank fields.
            line = "[DCM]";
            tw.WriteLine(line);
            line = "ProcessIfBlank=0";
            tw.WriteLine(line);
            line = "BlankField=";
            tw.WriteLine(line);
            line = "BlankUnmatched=0";
            tw.WriteLine(line);

            line = "[DCM.Input]";
            tw.WriteLine(line);
            line = "ZIP=";
            tw.WriteLine(line);
            line = "ZIP4=";
            tw.WriteLine(line);
            line = "Block=";
            tw.WriteLine(line);
            line = "BlockGroup=";
            tw.WriteLine(line);
            line = "Tract=";
            tw.WriteLine(line);
            line = "County=";
            tw.WriteLine(line);

            // Word and custom word files are looked up under the program's data subfolder.
            line = "[ICM]";
            tw.WriteLine(line);
            line = "WordFile=" + centrusPath + @"\data\WORDS.ISD";
            tw.WriteLine(line);
            line = "CustomWordFile=" + centrusPath + @"\data\custom.isd";
            tw.WriteLine(line);
            line = "ExpressionFile=";
            tw.WriteLine(line);
            line = "CompanyFile=";
            tw.WriteLine(line);
            line = "RegularExpression=(1[- ]?| ?)([ \\(]?###[ \\)-]?| ?)###[ -]?###(#|# ?[extEXT\\#]+ ?#+)";
            tw.WriteLine(line);
            line = "FirstLast=0";
            tw.WriteLine(line);
            line = "MixedCase=0";
            tw.WriteLine(line);
            line = "GenderThreshHold=5";
            tw.WriteLine(line);
            line = "ProcessIfBlank=0";
            tw.WriteLine(line);
            line = "BlankField=";
            tw.WriteLine(line);
            line = "BlankUnmatched=0";
            tw.WriteLine(line);

            // This section reads coordinates from LON_STD and LAT_STD, while the section after it
            // reads LONGITUDE and LATITUDE.
            line = "[PIP]";
            tw.WriteLine(line);
            line = "BufferWidth=50";
            tw.WriteLine(line);
            line = "LONGITUDE=LON_STD";
            tw.WriteLine(line);
            line = "LATITUDE=LAT_STD";
            tw.WriteLine(line);
            line = "ProcessIfBlank=0";
            tw.WriteLine(line);
            line = "BlankField=";
            tw.WriteLine(line);
            line = "BlankUnmatched=0";
            tw.WriteLine(line);
            line = "CountLayers=0";
            tw.WriteLine(line);

            // Distance and the other values here are fixed and not derived from the layer.
            line = "[RAD]";
            tw.WriteLine(line);
            line = "LONGITUDE=LONGITUDE";
            tw.WriteLine(line);
            line = "LATITUDE=LATITUDE";
            tw.WriteLine(line);
            line = "Distance=26400";
            tw.WriteLine(line);
            line = "ProcessIfBlank=0";
            tw.WriteLine(line);
            line = "BlankField=";
            tw.WriteLine(line);
            line = "BlankUnmatched=0";
            tw.WriteLine(line);
            line = "CountLayers=0";
            tw.WriteLine(line);

            // Both street layer sections are written with no file and identical display settings.
            line = "[PrimaryStreetLayer]";
            tw.WriteLine(line);
            line = "file=";
            tw.WriteLine(line);
            line = "symStyle=Dot";
            tw.WriteLine(line);
            line = "Style=Solid";
            tw.WriteLine(line);
            line = "symColor=0";
            tw.WriteLine(line);
            line = "Color=0";
            tw.WriteLine(line);
            line = "symSize=4";
            tw.WriteLine(line);
            line = "Size=1";
            tw.WriteLine(line);
            line = "labelFace=Courier";
            tw.WriteLine(line);
            line = "labelColor=0";
            tw.WriteLine(line);
            line = "labelSize=10";
            tw.WriteLine(line);
            line = "SortIndex=0";
            tw.WriteLine(line);
            line = "ShowOnMap=1";
            tw.WriteLine(line);
            line = "ShowLabel=0";
            tw.WriteLine(line);
            line = "HasPoints=0";
            tw.WriteLine(line);
            line = "HasLines=1";
            tw.WriteLine(line);
            line = "HasLabel=0";
            tw.WriteLine(line);
            line = "VisThreshold=0";
            tw.WriteLine(line);

            // Same settings as the primary street layer section above.
            line = "[SecondaryStreetLayer]";
            tw.WriteLine(line);
            line = "file=";
            tw.WriteLine(line);
            line = "symStyle=Dot";
            tw.WriteLine(line);
            line = "Style=Solid";
            tw.WriteLine(line);
            line = "symColor=0";
            tw.WriteLine(line);
            line = "Color=0";
            tw.WriteLine(line);
            line = "symSize=4";
            tw.WriteLine(line);
            line = "Size=1";
            tw.WriteLine(line);
            line = "labelFace=Courier";
            tw.WriteLine(line);
            line = "labelColor=0";
            tw.WriteLine(line);
            line = "labelSize=10";
            tw.WriteLine(line);
            line = "SortIndex=0";
            tw.WriteLine(line);
            line = "ShowOnMap=1";
            tw.WriteLine(line);
            line = "ShowLabel=0";
            tw.WriteLine(line);
            line = "HasPoints=0";
            tw.WriteLine(line);
            line = "HasLines=1";
            tw.WriteLine(line);
            line = "HasLabel=0";
            tw.WriteLine(line);
            line = "VisThreshold=0";
            tw.WriteLine(line);

            // Last section; no dynamic layers are declared.
            line = "[MAP]";
            tw.WriteLine(line);
            line = "DynamicLayerCount=0";
            tw.WriteLine(line);


            // Closing the writer also closes the underlying FileStream, so the file is complete on
            // disk before the process reads it.
            tw.Close();

            // run Centrus.exe with the command file
            string csPath = Path.Combine(centrusPath, "Centrus.exe");
            // The command file path is the only argument; WaitForExit blocks the calling thread
            // until the program ends, however long it runs.
            Process procCenLoc = Process.Start(csPath, cmdfile);
            procCenLoc.WaitForExit();
            // tmp.mdb is reopened after the run to read the updated TMP table.
            IWorkspaceFactory iWSF = new AccessWorkspaceFactory() as IWorkspaceFactory;
            ESRI.ArcGIS.Geodatabase.IWorkspace outputWksp = null;
            // The workspace factory will error if the file does not exist
            // Testing for null will not prevent the error
            // We use the try clause to catch the error and fail gracefully
            try
            {
                // Opening a missing or unreadable file throws, which is swallowed here so the null
                // check below can report it with a localized message.
                outputWksp = iWSF.OpenFromFile(tmpTablePath, app.hWnd);
            }
            catch
            {
                //nothing to do here
            }
            if (outputWksp == null)
            {
                throw new BAUserInfoException(RMW.GetStr("IDS_TEMPTABLE", typeof(CSSUtilitiesDesktop)));
            }

            // TMP has no geometry or OID columns, so coordinate indices are looked up again in the
            // table instead of reusing the feature class indices.
            itable = (outputWksp as IFeatureWorkspace).OpenTable("TMP");
            fieldIndexLat = itable.Fields.FindField("LATITUDE");
            fieldIndexLon = itable.Fields.FindField("LONGITUDE");
            // Both coordinate columns must survive the run; otherwise nothing is written back and
            // the user sees the coordinate error.
            if (fieldIndexLat == -1 || fieldIndexLon == -1)
            {
                throw new BAUserInfoException(RMW.GetStr("IDS_LATLONERROR", typeof(CSSUtilitiesDesktop)));
            }
            // start loop through featureclass
            // QueryFilter have no where clause, should return back all records
            IFeatureCursor ifcUpdate = fc.Update(new QueryFilterClass(), true);
            // The recycling update cursor reuses one feature object per row, so each feature must
            // be stored with UpdateFeature before the next call to NextFeature.
            IFeature fcFeature =  ifcUpdate.NextFeature();
            // a count of number of updates to fc
            int iFcount = 0;

            // start a loop though the table, the table should have the same number
            // of records as the fc
            ICursor tableCursor = itable.Search(new QueryFilterClass(), true);
            // The table is read with a plain search in its own order; the loop below pairs its
            // rows with features purely by position.
            IRow tableRow = tableCursor.NextRow();
            // feild for tmpTable, will be use for update featureclass
            Geodatabase.IFields tableFields = itable.Fields;
            // Maps each feature class field index to the same-named TMP column, with -1 for
            // geometry and OID fields and for any name FindField cannot find.
            int PreFieldCount = fc.Fields.FieldCount;
            int[] indexes = new int[PreFieldCount];

            for (fieldNum = 0; fieldNum < PreFieldCount; fieldNum++)
            {
                Geodatabase.IField iField = fc.Fields.get_Field(fieldNum);
                if (iField.Type != esriFieldType.esriFieldTypeGeometry &&
                    iField.Type != esriFieldType.esriFieldTypeOID)
                {
                    indexes[fieldNum] = tableFields.FindField(iField.Name);
                }
                else
                {
                    indexes[fieldNum] = -1;
                }
            }

            // Stops when either cursor runs out, so an uneven row count leaves the remaining
            // features unchanged.
            while (fcFeature != null && tableRow != null)									  
            {
                // geometry to tmpTable attributes is changed
                IPoint pointFeature = fcFeature.Shape as IPoint;
                double lonTmp = Convert.ToDouble(tableRow.get_Value(fieldIndexLon));
                double latTmp = Convert.ToDouble(tableRow.get_Value(fieldIndexLat));
                // Added last condition due to rounding errors
                // There were cases where the original shape being displayed outside of Graph Paper
                // and not matching layout reports.
                double epsilon = 0.000000000000001;
                // Adds the absolute X and Y differences and compares the sum to 1e-15, so only
                // features whose coordinates actually changed are rewritten; a feature at (-117.2,
                // 34.05) with the same values in TMP is left untouched.
                if ((Math.Abs(lonTmp - pointFeature.X) + Math.Abs(latTmp - pointFeature.Y)) > epsilon)
                {
                    // The longitude becomes X and the latitude Y; the count of moved features is
                    // shown to the user at the end.
                    pointFeature.PutCoords(lonTmp, latTmp);
                    iFcount++;							//add up number to compare at the end
                    // put the rest of the fields
                    for (fieldNum = 0; fieldNum < PreFieldCount; fieldNum++)
                    {
                        // Every mapped attribute is copied back from TMP, so standardized address
                        // fields, match codes and the coordinate fields take the program's values
                        // along with the new location.
                        if (indexes[fieldNum] != -1)
                        {
                            fcFeature.set_Value(fieldNum,								//int index
                                (tableRow.get_Value(indexes[fieldNum]))); //System.Object value
                        }
                    }
                    // Only changed features are written, so unchanged rows cost no store.
                    ifcUpdate.UpdateFeature(fcFeature);
                }
                // Both cursors advance together to keep the feature and the row at the same
                // position.
                fcFeature = ifcUpdate.NextFeature();
                tableRow = tableCursor.NextRow();
            }
            // The cursors are released explicitly and a collection forced after the loop.
            Marshal.ReleaseComObject(ifcUpdate);
            Marshal.ReleaseComObject(tableCursor);
            tableCursor = null;
            ifcUpdate = null;
            System.GC.Collect();
            // update extents of added/deleted points
            ((IFeatureClassManage)fc).UpdateExtent();
            // The updated-feature count is prefixed to the localized message and shown in a
            // message box parented to the application window.
            Win32.MessageBox(new System.IntPtr(app.hWnd),
                iFcount + RMW.GetStr("IDS_RECSUPDATED", typeof(CSSUtilitiesDesktop)),
                RMW.GetStr("IDS_BA", typeof(CSSUtilitiesDesktop)), 64);
        }
        /// <summary>
        /// Rebuilds the Access database at tmpPath and creates a table TMP in it holding every
        /// attribute of fc except geometry and OID, one row per feature in search-cursor order.
        /// Throws BAUserInfoException when the database cannot be created or opened. The returned
        /// table is still live and the caller must release it.
        /// </summary>
        public static ITable ExportToTempTable(ESRI.ArcGIS.Geodatabase.IFeatureClass fc, string tmpPath, Framework.IApplication app)
        {
            //create a CENTRUS.mdb file, with the same schema ac class, copy all fields
            // for this fc, except the shape field, call it TMP
            IWorkspaceFactory iWSF = new AccessWorkspaceFactory() as IWorkspaceFactory;
            // Stays null when no database exists yet at tmpPath, which is the normal first-run
            // case.
            ESRI.ArcGIS.Geodatabase.IWorkspace outputWksp = null;
            // The workspace factory will error if the file does not exist
            // Testing for null will not prevent the error
            // We use the try clause to catch the error and fail gracefully
            try
            {
                // Failure to open is expected when the file is absent and is deliberately ignored.
                outputWksp = iWSF.OpenFromFile(tmpPath, app.hWnd);
            }
            catch
            {
                //nothing to do here
            }
            // An existing database from an earlier run is deleted so Create below does not fail
            // because the file is already there.
            if (outputWksp != null)
            {
                // A failed delete is ignored; a file that could not be removed then surfaces as a
                // creation failure with the temp table message.
                try
                {
                    (outputWksp as IDataset).Delete();						//so delete it if there
                }
                catch
                {
                }			//so that create wont fail, with second run
            } // file is probably not there


            // the createfile will also fail if the file is there, so delete
            // it from the catalog first
            IWorkspaceName outputWSName = null;
            // Creation uses the folder and file name split from tmpPath; any error becomes a null
            // name and is reported below.
            try
            {
                outputWSName = iWSF.Create(Path.GetDirectoryName(tmpPath),
                    Path.GetFileName(tmpPath), null, app.hWnd);
            }
            catch
            {
                //nothing to do here
            }
            // A null name means creation failed, so there is no workspace to fill.
            if (outputWSName == null)
            {
                throw new BAUserInfoException(RMW.GetStr("IDS_TEMPTABLE", typeof(CSSUtilitiesDesktop)));
            }
            // Opening the new workspace name yields the workspace in which TMP is created.
            outputWksp = (outputWSName as IName).Open() as ESRI.ArcGIS.Geodatabase.IWorkspace;

          
            if (outputWksp == null)
            {
                throw new BAUserInfoException(RMW.GetStr("IDS_TEMPTABLE", typeof(CSSUtilitiesDesktop)));
            }


            //////////////////////////////////////////////////////////////////////

            IFieldsEdit tableFieldsEdit;				 //table to be created
            // Holds the same object as tableFieldsEdit, read through IFields for counting and for
            // CreateTable.
            Geodatabase.IFields tableFields;
            // COPY ORIGINAL FC FIELDS TO fields variable WITHOUT SHAPE FIELD
            IClone sourceFieldsClone = fc.Fields as esriSystem.IClone;
            // Cloning gives a field set that can be edited without changing the feature class's
            // own field definitions.
            tableFieldsEdit = (IFieldsEdit)sourceFieldsClone.Clone() as IFieldsEdit;
            tableFields = (IFields)tableFieldsEdit;



            // first have to remove shape and OID fields since table has no shape
            Geodatabase.IField iFieldTest;
            // Counts the geometry and OID fields removed so far.
            int shapeFieldIndex = 0;
            int numFields = tableFields.FieldCount;
            int i;
            // Deleting a field shifts every later field down by one, so the read index subtracts
            // the number deleted so far. For example, with 5 fields and the OID at 0, the next
            // read is index 0 again, and the loop still visits all 5 original fields.
            for (i = 0; i < numFields; i++)
            {
                // Reads at the shifted index so no field is skipped after a deletion.
                iFieldTest = tableFields.get_Field(i - shapeFieldIndex);
                if ((iFieldTest.Type == esriFieldType.esriFieldTypeGeometry) ||
                    (iFieldTest.Type == esriFieldType.esriFieldTypeOID))
                {
                    tableFieldsEdit.DeleteField(iFieldTest);
                    shapeFieldIndex++;
                }
            }											//end for statement

            // Geodatabase like SDW need OIDs to be added for table
            if (DBUtilities.OIDFieldRequired(outputWksp))
            {
                // Adds a non-nullable OID field named OID, aliased ObjectID, only when DBUtilities
                // reports the target workspace needs one.
                Geodatabase.IFieldEdit oIDField = new FieldClass() as Geodatabase.IFieldEdit;
                oIDField.Name_2 = "OID";
                oIDField.Type_2 = esriFieldType.esriFieldTypeOID;
                oIDField.AliasName_2 = "ObjectID";
                oIDField.IsNullable_2 = false;
                iFieldTest = oIDField;
                tableFieldsEdit.AddField(iFieldTest);
            }


            IFeatureWorkspace ifWorkspace = outputWksp as IFeatureWorkspace;
            // The table is created with the default row class, no extension and an empty
            // configuration keyword.
            ITable iTable = ifWorkspace.CreateTable("TMP", tableFields, null, null, "");

            // 2) copy all rows from fc to table we created earlier copying numFields-Shapefields
            // info

            IFeatureCursor ifcFC = fc.Search(new QueryFilterClass(), true);
            IFeature iFeature;
            // Rows are inserted through a buffered insert cursor using a single reusable row
            // buffer.
            ICursor tableCursor = iTable.Insert(true);
            // The buffer is reused for every feature; each mapped field is overwritten on every
            // pass, so no value carries over from a previous row.
            IRowBuffer iRowBuffer = iTable.CreateRowBuffer();

            // indices of field of target table
            Geodatabase.IFields destTableFields = iTable.Fields;
            // Maps each TMP field to the same-named feature class field; names absent from the
            // feature class, such as an added OID field, get -1 and are never set.
            int PreFieldCount = destTableFields.FieldCount;
            int[] indexes = new int[PreFieldCount];

            // field of target
            for (i = 0; i < PreFieldCount; i++)
            {
                // FindField is matched by name, which works because TMP was built from a clone of
                // the same field set.
                indexes[i] = fc.Fields.FindField(destTableFields.get_Field(i).Name);
            }
            // A feature class with no features still gets an empty TMP table.
            iFeature = ifcFC.NextFeature();
            while (iFeature != null)
            {
                for (i = 0; i < PreFieldCount; i++)
                {
                    if (indexes[i] != -1)
                    {
                        iRowBuffer.set_Value(i,											//int index
                                    (iFeature.get_Value(indexes[i]))); //System.Object value
                    }
                }
                // Each insert writes the current buffer contents as a new row.
                tableCursor.InsertRow(iRowBuffer);
                iFeature = ifcFC.NextFeature();
            }
            // Cursor, workspace and factory references are released and a collection forced, but
            // iTable is handed back to the caller still open.
            Marshal.ReleaseComObject(tableCursor);
            Marshal.ReleaseComObject(outputWksp);
            Marshal.ReleaseComObject(ifWorkspace);
            Marshal.ReleaseComObject(iWSF);
            tableCursor = null;
            outputWksp = null;
            ifWorkspace = null;
            iWSF = null;
            System.GC.Collect();
            return iTable;
        }

        /// <summary>
        /// User cannot execute any online locator with more than MaxInputRowCount rows 
        /// This function checks if default locator is an online locator and that the table row count is not
        /// exceeding the maximum row count allowed
        /// </summary>
        internal static bool CheckLocatorLimits(IDataset dataset, IWin32Window page)
        {
            // Non-table datasets are not counted and always pass.
            if (!(dataset is ITable))
            {
                return true;
            }
            // Only the default locator is checked; the limit applies only when it is a
            // BAOnlineLocator.
            ILocator locator = LocatorUtilities.GetDefaultLocator();
            if (locator is BAOnlineLocator)
            {
                ITable table = (ITable)dataset;
                // A null filter counts every row in the table.
                int rowCount = table.RowCount(null);
                int MaxInputRowCount = BAOnlineLocator.MaxInputRowCount;
                // The limit is inclusive: with a limit of 1000, a table of 1000 rows passes and
                // one of 1001 is refused.
                if (rowCount > (MaxInputRowCount))
                {
                    // The warning shows the row count, the locator name and the limit, then false
                    // tells the caller to stop.
                    MessageBox.Show(page, string.Format(RMW.GetStr("IDS_LOCATOR_LIMIT_EXCEEDED", page), rowCount, locator.Name, MaxInputRowCount), RMW.GetStr("IDS_BA", page), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Treats a locator as online when it is a BAOnlineLocator or an AGOLocator, or when
        /// AGOUtilities identifies it as a portal locator.
        /// </summary>
        public static bool IsOnlineLocator(ILocator locator)
        {
            // The type tests are evaluated first, so the portal check runs only for locators
            // matching neither type.
            return (locator is BAOnlineLocator || locator is AGOLocator || AGOUtilities.IsPortalLocator(locator));
        }
    }
}

/*
 * Builds a set of binary index files for one business dataset from the rows of its feature class.
 * Init reads the dataset description, decides the OID base from the workspace type, sorts fields
 * into indexed and non-indexed, and derives the working directories. MakeIndex then handles the
 * fields one at a time with ProcessField. ProcessField reads a field's values into PackedValues,
 * sorts them, gives each row a dense unique-value number and serializes the resulting maps. The
 * writer methods reload those maps through InitFromSerializedData and emit portioned index files,
 * index-to-value tables, sorting weights and a non-indexed table. The static
 * PackedValueReference.AllValues and FieldValueForOID.FieldValueProvider are repointed for each
 * field, so fields must never be processed concurrently.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using System.Linq;

using dalraRa.Common;
using BABusinessObjectsLib;
using ESRI.ArcGIS.Geometry;
using System.Runtime.InteropServices;

using dalraRa.BAAddBusinessListings.res;
using System.Windows.Forms;

using RegistryUtilities = dalraRa.BAAddBusinessListings.BusinessIndexBuilder.RegistryUtilities;
using Debug_ = dalraRa.BAAddBusinessListings.Debug_;

namespace dalraRa.BAAddBusinessListings.BusinessIndexBuilder
{
    #region GUIDs
    // Exposed to COM under a fixed GUID with no generated class interface, so COM clients reach
    // the builder only through the interfaces it implements.
    [ComVisible(true)]
    [Guid("68130C4F-344D-4AE7-AC95-7524E4F09358")]
    [ClassInterface(ClassInterfaceType.None)]
    #endregion
    public class BusinessIndexBuilder : dalraRa.Common.IBusinessIndexBuilder
    {
        /// <summary>
        /// Source of every row and value; set by Init and queried again in each ProcessField and
        /// CreatePackedValuesFromValuesInFeatureClassForField call.
        /// </summary>
        private IFeatureClass m_featureClass;
        /// <summary>
        /// Encodes string values straight into the shared 1024-byte scratch buffer in
        /// CreatePackedValuesFromValuesInFeatureClassForField.
        /// </summary>
        private UTF8Encoding m_utf8Encoder;
        /// <summary>
        /// Root directory of the index; the BusinessesIndex_N.bin portion files are written
        /// directly into it.
        /// </summary>
        private string m_businessIndexDir;
        /// <summary>
        /// Holds per-field packed value files; treated as temporary and removed by
        /// DeleteTemporaryFiles unless Debug_.SwitchedOn.
        /// </summary>
        private string m_directoryOfPackedValues;
        /// <summary>
        /// Output directory for the combined non-indexed field table and its TOC.
        /// </summary>
        private string m_directoryOfNonIndexedFieldsData;
        /// <summary>
        /// Output directory for the IndexToValue_ files and their TOC_ companions.
        /// </summary>
        private string m_directoryOfIndexToValueFiles;
        /// <summary>
        /// Output directory for the SortingWeights_ files of non-indexed fields.
        /// </summary>
        private string m_directoryOfSortingIndices;
        /// <summary>
        /// Holds the _SERIALIZED_ map files that pass per-field results from ProcessField to the
        /// writers; temporary like the packed values directory.
        /// </summary>
        private string m_directoryOfSerializedFiles;
        /// <summary>
        /// File name prefix for packed value files. WriteTableWithNonIndexedFields rebuilds the
        /// same name with a literal "PackedValues_", so the two must stay in step.
        /// </summary>
        private string m_prefixToFieldNameInPackedValuesFileName;
        /// <summary>
        /// Every field name from FieldInfos except the OID field, followed by the shape field and
        /// the non-indexed names; MakeIndex builds its work lists from this order.
        /// </summary>
        private string[] m_fieldNamesToAddInIndex;
        /// <summary>
        /// Shape field name followed by every FieldInfos name whose IsIndexed is false; membership
        /// here decides whether a field goes to the index pass or the non-indexed pass.
        /// </summary>
        private string[] m_nonIndexFields;

        /// <summary>
        /// Range tables keyed by field name, filled in Init for field infos that are
        /// IABLMainDataRangedFieldInfo; a field without an entry is not range-classified.
        /// </summary>
        private Dictionary<string, RangeInfo[]> m_fieldName2Ranges = new Dictionary<string, RangeInfo[]>();

        /// <summary>
        /// Progress sink kept so that ProcessField can post Lucene messages; it may be null, and
        /// every use checks for that.
        /// </summary>
        private TaskProgress m_progress;
        /// <summary>
        /// Dataset description used for GetField lookups and for LuceneIndexPath during
        /// ProcessField.
        /// </summary>
        private IABLMainDatasetInfo m_businessDataset;
        /// <summary>
        /// True for the two workspace types whose OIDs are treated as starting at 1; passed to
        /// every BusinessIndexFieldInfo and used as the shift applied to the group lists of string
        /// fields.
        /// </summary>
        private bool m_OIDsStartedFrom1;

        #region Constructors
        /// <summary>
        /// Leaves every field unset, so Init, or MakeIndex with a dataset, has to run before
        /// MakeIndex(progress).
        /// </summary>
        public BusinessIndexBuilder()
        {
        }
        public BusinessIndexBuilder(IABLMainDatasetInfo businessDataset)
        {
            Init(businessDataset);
        }

        /// <summary>
        /// Prepares all state MakeIndex(progress) relies on. It fixes the OID base, the field
        /// lists, the directory paths and the range tables. When not debugging, it also clears any
        /// temporary files left by an earlier run.
        /// </summary>
        public void Init(IABLMainDatasetInfo businessDataset)
        {
            m_businessDataset = businessDataset;
            string businessIndexDir = businessDataset.BusinessIndexPath;
            m_featureClass = businessDataset.FeatureClass;

            // The class ID of the workspace factory is the only thing used to decide the OID base;
            // the feature class itself is never inspected for it.
            UID classIDForThisWorkspace = ((IDataset)m_featureClass).Workspace.WorkspaceFactory.GetClassID();

            // Four fixed class IDs to compare against; the variable names pair them with the
            // storage formats listed in the exception text below.
            UID uidShapefile = new UIDClass();
            uidShapefile.Value = "{34DAE34F-DBE2-409C-8F85-DDBB46138011}";
            UID uidSDCFeatureClass = new UIDClass();
            uidSDCFeatureClass.Value = "{DD48C96A-D92A-11D1-AA81-00C04FA33A15}";
            UID uidGDBMDBFeatureClass = new UIDClass();
            uidGDBMDBFeatureClass.Value = "{A06ADB96-D95C-11D1-AA81-00C04FA33A15}";
            UID uidFileGDBFeatureClass = new UIDClass();
            uidFileGDBFeatureClass.Value = "{71FE75F0-EA0C-4406-873E-B7D53748AE7E}";

            // uidShapefile and uidGDBMDBFeatureClass give a zero-based OID flag, and the other two
            // give one-based. Any other factory throws before any directory is touched.
            if (classIDForThisWorkspace.Compare(uidShapefile) || classIDForThisWorkspace.Compare(uidGDBMDBFeatureClass))
            {
                m_OIDsStartedFrom1 = false;
            }
            else if (classIDForThisWorkspace.Compare(uidFileGDBFeatureClass) || classIDForThisWorkspace.Compare(uidSDCFeatureClass))
            {
                m_OIDsStartedFrom1 = true;
            }
            else
            {
                throw new Exception("Incorrect workspace type (feature class should be SHP, SDC, MDB, or GDB)");
            }

            // The shape field is always the first non-indexed entry, and
            // WriteTableWithNonIndexedFields later treats it specially by comparing field indexes.
            List<string> nonIndexFields = new List<string>();
            nonIndexFields.Add(businessDataset.FeatureClass.ShapeFieldName);
            for (int i = 0; i < businessDataset.FieldInfos.Count; i++)
            {
                if (!businessDataset.FieldInfos[i].IsIndexed)
                {
                    nonIndexFields.Add(businessDataset.FieldInfos[i].Name);
                }
            }
            m_nonIndexFields = nonIndexFields.ToArray();


            //
            // if there is no business index for this dataset, create new one
            //
            if (!Directory.Exists(businessIndexDir))
            {
                Directory.CreateDirectory(businessIndexDir);
            }
            
            m_businessIndexDir = businessIndexDir;

            // Only paths are built here. Each directory is created lazily by whichever method
            // first writes into it.
            m_directoryOfPackedValues = Path.Combine(businessIndexDir, "PackedValues");
            m_directoryOfSortingIndices = Path.Combine(businessIndexDir, "SortingWeightsForIndexValues");
            m_directoryOfIndexToValueFiles = Path.Combine(businessIndexDir, "IndexToValue");
            m_directoryOfNonIndexedFieldsData = Path.Combine(businessIndexDir, "NonIndexedFields");
            m_directoryOfSerializedFiles = Path.Combine(m_businessIndexDir, "SerializedData");


            // Removes leftover packed values and serialized maps so that stale files cannot be
            // picked up by the File.Exists checks in ProcessField; debug runs keep them for
            // inspection.
            if (!Debug_.SwitchedOn)
            {
                DeleteTemporaryFiles();
            }

            m_prefixToFieldNameInPackedValuesFileName = "PackedValues_";
            var fieldNamesToAddInIndex = new List<string>();
           

            // The OID field is excluded because rows are addressed by their position, not by a
            // stored OID value.
            for (int i = 0; i < businessDataset.FieldInfos.Count; i++)
            {
                string fieldName = businessDataset.FieldInfos[i].Name;
                if (fieldName != m_featureClass.OIDFieldName)
                {
                    fieldNamesToAddInIndex.Add(fieldName);
                }
            }

            // The non-indexed names are appended after the FieldInfos names, so the shape field,
            // which has no FieldInfos entry of its own, still gets processed.
            fieldNamesToAddInIndex.AddRange(nonIndexFields);
            
            m_fieldNamesToAddInIndex = fieldNamesToAddInIndex.ToArray();

            for (int i = 0; i < businessDataset.FieldInfos.Count; i++)
            {
                IABLMainDataFieldInfo fieldInfo = businessDataset.FieldInfos[i];
                IABLMainDataRangedFieldInfo fieldInfoClassifiedByRanges = fieldInfo as IABLMainDataRangedFieldInfo;
                if (fieldInfoClassifiedByRanges != null)
                {
                    // Each ranged field's set of ranges becomes a RangeInfo array that
                    // BusinessIndexFieldInfo uses when classifying values.
                    RangeInfo[] ranges = ConvertToArrayOfRangeInfo(fieldInfoClassifiedByRanges.SetOfRanges);
                    m_fieldName2Ranges.Add(fieldInfo.Name, ranges);
                }
            }

            m_utf8Encoder = new UTF8Encoding();
        }
        #endregion Constructors

        /// <summary>
        /// Convenience entry that re-runs Init for the given dataset and then builds the whole
        /// index.
        /// </summary>
        public void MakeIndex(IABLMainDatasetInfo businessDataset, TaskProgress progress)
        {
            Init(businessDataset);

            MakeIndex(progress);
        }

        #region Common.IBusinessIndexBuilder Members

        /// <summary>
        /// Satisfies the IBusinessIndexBuilder contract by handing every argument to
        /// ABLCustomDataComponent.CreateCustomDataset; no state of this instance is read or
        /// changed.
        /// </summary>
        public void MakeIndex(IFeatureClass sourceTable, bool copyFeatureClass, string itemName,
                              IList<ICustomDatasetFieldInfo> customDataset, TaskProgress progressOfBuilingIndex,
                              ITrackCancel trackCancelForFeatureClassCopying, out string outputItemFullPath)
        {
            ABLCustomDataComponent.CreateCustomDataset(sourceTable, copyFeatureClass, itemName, customDataset, progressOfBuilingIndex,
                                            trackCancelForFeatureClassCopying, out outputItemFullPath);
        }

        #endregion

        /// <summary>
        /// Returns null for a null set. Otherwise each range becomes a RangeInfo with truncated
        /// integer bounds, and an open upper bound of Double.MaxValue maps to Int32.MaxValue. For
        /// example, Min 10.7, Max Double.MaxValue and title "10+" give RangeInfo(10,
        /// Int32.MaxValue, "10+").
        /// </summary>
        private RangeInfo[] ConvertToArrayOfRangeInfo(IABLSetOfRanges ranges)
        {
            if (ranges != null)
            {
                RangeInfo[] arrRanges = new RangeInfo[ranges.Count];

                for (int k = 0; k < ranges.Count; k++)
                {
                    IABLRange range = ranges.GetAt(k);

                    arrRanges[k] = new RangeInfo((int)range.Min,
                                                 (int)((range.Max < Double.MaxValue) ? range.Max : Int32.MaxValue),
                                                 range.Title);
                }

                return arrRanges;
            }

            return null;
        }

        #region Main interface to build an index

        /// <summary>
        /// Runs the whole build. Indexed fields are processed first and then packed together into
        /// the BusinessesIndex portion files. Non-indexed fields follow, each getting a
        /// sorting-weights file, and then all of them go into one combined table. Temporary
        /// directories are cleared after each phase unless debugging.
        /// </summary>
        public void MakeIndex(TaskProgress progress)
        {
            m_progress = progress;

            var businessIndexFieldInfosForIndex = new List<BusinessIndexFieldInfo>();
            var businessIndexFieldInfosForIndexNoNonIndexFields = new List<BusinessIndexFieldInfo>();
            var businessIndexFieldInfosForIndexNonIndexed = new List<BusinessIndexFieldInfo>();
            var fieldInfos = new List<BusinessIndexFieldInfo>();

            foreach (string fieldName in m_fieldNamesToAddInIndex)
            {
                RangeInfo[] ranges = null;
                // TryGetValue leaves ranges null when the field has no range table.
                m_fieldName2Ranges.TryGetValue(fieldName, out ranges);

                if (ranges != null)
                {
                    BusinessIndexFieldInfo bifi = new BusinessIndexFieldInfo(fieldName, m_featureClass, m_OIDsStartedFrom1, ranges);

                    // A name listed in m_nonIndexFields goes to the second pass; every other field
                    // goes to both index lists, which feed ProcessField and WriteBusinessIndex.
                    if (!m_nonIndexFields.Contains(fieldName))
                    {
                        bifi.IsNonIndexed = false;
                        businessIndexFieldInfosForIndex.Add(bifi);
                        businessIndexFieldInfosForIndexNoNonIndexFields.Add(bifi);
                    }
                    else
                    {
                        bifi.IsNonIndexed = true;
                        businessIndexFieldInfosForIndexNonIndexed.Add(bifi);
                    }

                    fieldInfos.Add(bifi);
                }
                
                {
                    BusinessIndexFieldInfo bifi = new BusinessIndexFieldInfo(fieldName, m_featureClass, m_OIDsStartedFrom1);

                    if (!m_nonIndexFields.Contains(fieldName))
                    {
                        bifi.IsNonIndexed = false;
                        businessIndexFieldInfosForIndex.Add(bifi);
                        businessIndexFieldInfosForIndexNoNonIndexFields.Add(bifi);
                    }
                    else
                    {
                        bifi.IsNonIndexed = true;
                        businessIndexFieldInfosForIndexNonIndexed.Add(bifi);
                    }

                    fieldInfos.Add(bifi);
                }
            }

            // Denominator for the progress percentage; with 3 indexed and 2 non-indexed fields,
            // the third field starts at 100*2/5 = 40.
            int countOfFields = businessIndexFieldInfosForIndex.Count + businessIndexFieldInfosForIndexNonIndexed.Count;
            int fieldNumber = 0;

            if (progress != null)
            {
                // The subtask spans 0 to 100, matching the percentages computed below and the
                // final 100.0.
                progress.StartSubtask(0, 100, "");
            }


            //
            // During processing every index field, a field-specific file is created.
            // So, the following list of field-specific files is formed at the end of processing of every index field
            //
            int numberOfFeaturesInOnePortion = 100000;
            // Each indexed field is processed in turn; its oid-to-value-number map goes to disk,
            // so only one field's arrays are alive at a time, and the forced collections release
            // them before the next field.
            foreach (var fieldInfo in businessIndexFieldInfosForIndex)
            {
                if (progress != null)
                {
                    // fieldNumber counts fields already finished, so the bar shows completed work
                    // rather than the field being started.
                    progress.SetProgressOfSubtask(((double)(100*fieldNumber))/((double)countOfFields),
                                                  string.Format(res.localization.IDS_INDEXING, fieldInfo.FieldName));
                }

                ProcessField(fieldInfo);
                fieldInfo.OidToIndexInSortingOrder = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                fieldNumber++;
            }

            // Must run before DeleteTemporaryFiles, because it reloads each field's serialized map
            // from the SerializedData directory; 100000 rows go into each portion file.
            WriteBusinessIndex(businessIndexFieldInfosForIndexNoNonIndexFields.ToArray(), m_businessIndexDir, "BusinessesIndex_", numberOfFeaturesInOnePortion);
            if (!Debug_.SwitchedOn)
            {
                DeleteTemporaryFiles();
            }


            //
            // process non-index fields just for making direct access to the attribute by oid
            //
            foreach (var fieldInfo in businessIndexFieldInfosForIndexNonIndexed)
            {
                if (progress != null)
                {
                    progress.SetProgressOfSubtask(((double)(100*fieldNumber))/((double)countOfFields),
                                                  string.Format(res.localization.IDS_INDEXING, fieldInfo.FieldName));
                }

                // For a non-indexed field this saves the packed values file and serializes the
                // sorting order, which both writers below reload.
                ProcessField(fieldInfo);

                // The shape field carries coordinates, not a sortable attribute, so it gets no
                // sorting-weights file.
                if (fieldInfo.FieldName != m_featureClass.ShapeFieldName)
                {
                    string fileForSortingWeights = Path.Combine(
                        m_directoryOfSortingIndices,
                        "SortingWeights_" + fieldInfo.FieldNameInIndex + ".bin");

                    WriteFileWithSortingWeights(fieldInfo, fileForSortingWeights);
                }

                fieldNumber++;
            }


            // Reads the packed values files saved during the loop above, so it has to precede the
            // final DeleteTemporaryFiles.
            WriteTableWithNonIndexedFields(businessIndexFieldInfosForIndexNonIndexed.ToArray(), m_directoryOfNonIndexedFieldsData, "NonIndexedFields",
                                           numberOfFeaturesInOnePortion);

            if (!Debug_.SwitchedOn)
            {
                DeleteTemporaryFiles();
            }

            if (progress != null)
            {
                // Reported only after all output files are closed.
                progress.SetProgressOfSubtask(100.0, "Completed.");
            }
        }

        #endregion

        #region A workaround for ArrayList lack of memory

        /// <summary>
        /// Appends a value while working around allocation failure on very large lists. Below
        /// 5,000,001 items, or while spare capacity remains, it is a plain Add. Otherwise the items
        /// are spilled to a temp file, the old array is freed, capacity is regrown and the items
        /// are read back. For example, Count = Capacity = 6,000,000 writes a 24,000,000-byte file
        /// and regrows to max(6,000,001, 7,800,000) = 7,800,000.
        /// </summary>
        public static void AddToList(List<int> lst, int value)
        {
            if (lst.Count > 5*1000*1000 && lst.Count == lst.Capacity)
            {
                //
                // Ok grab a chunk out of the middle, for defrag:
                //

                int oldLen = lst.Count;

                //
                // move this portion of the array to a file
                //
                string fileNameTemp = Path.GetTempFileName();
                // The 100000-byte buffer cuts down system calls while writing millions of 4-byte
                // values.
                FileStream fs = new FileStream(fileNameTemp, FileMode.Create, FileAccess.Write, FileShare.None, 100000);
                BinaryWriter bw = new BinaryWriter(fs);
                for (int i1 = 0; i1 < lst.Count; i1++)
                {
                    bw.Write(lst[i1]);
                }
                // Closing flushes and releases the file before it is reopened for reading.
                bw.Close();

                //
                // free ArrayList --> there is no memory even for one additional item
                //
                lst.Clear();
                // Setting Capacity to 0 drops the backing array so that the collections below can
                // reclaim it before the larger array is requested.
                lst.Capacity = 0;

                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                System.GC.Collect();
            
                //
                // now, there is some memory. We can increase ArrayList capacity
                //
                lst.Capacity = Math.Max(oldLen+1, (int)(oldLen * 1.3));

                //
                // write all items from a file back to ArrayList
                //
                fs = new FileStream(fileNameTemp, FileMode.Open, FileAccess.Read, FileShare.Read, 100000);
                // Reads Int32 values until the end of the stream, so items return in their
                // original order; the temp file is deleted afterwards.
                using (BinaryReader br = new BinaryReader(fs))
                {
                    while (br.BaseStream.Position != br.BaseStream.Length)
                    {
                        lst.Add(br.ReadInt32());
                    }

                    br.Close();

                    File.Delete(fileNameTemp);
                }
            }

            // The new value goes in only after any spill and reload, so the list order is
            // unchanged.
            lst.Add(value);
        }

        #endregion

        #region Get unique values and sorting indices for every field

        /// <summary>
        /// Derives, for one field, the sorted order of its rows and a dense number per distinct
        /// value. Both are keyed by the zero-based row position in cursor order. Results are
        /// serialized for the writers, and indexed fields also get an IndexToValue file and, if
        /// searchable, a Lucene index. All in-memory data for the field is released before
        /// returning.
        /// </summary>
        private void ProcessField(BusinessIndexFieldInfo fieldInfo)
        {
            // Arrays below are sized by this count and indexed by row position, so the cursor in
            // CreatePackedValuesFromValuesInFeatureClassForField must return exactly this many
            // rows.
            int numberOfFeatures = m_featureClass.FeatureCount(null);

            // Placeholder map and a 1-byte width until the real width is computed from the number
            // of distinct values.
            fieldInfo.OidToIndexValue = new OidToIndexValue(0, 1);
            fieldInfo.NumberOfBytesOfIndexValue = 1;

            string fieldName = fieldInfo.FieldName;
            // FindField returns -1 for a missing field, which is turned into an exception naming
            // the field.
            int fieldIdx = m_featureClass.FindField(fieldName);
            if (fieldIdx < 0)
            {
                throw new Exception("Cannot find field " + fieldName);
            }
            IField field = m_featureClass.Fields.get_Field(fieldIdx);
            esriFieldType fieldType = field.Type;

            // Starts at -1 so that the first distinct value in sorted order gets number 0.
            int uniqueValueIdx = -1;
            int[] sortingIndices = null;
            int[] indexToOID = null;

            if (!Directory.Exists(m_directoryOfSerializedFiles))
            {
                Directory.CreateDirectory(m_directoryOfSerializedFiles);
            }


            PackedValues packedUniqueValues = null;
            FieldValueProvider fieldValueHelper = null;

            int[] oidToIndexValue = null;
            List<int> indexToOIDFromFile = new List<int>();

            // Path used only by the cleanup at the end of this method.
            string fileNameForPackedIndex = Path.Combine(m_directoryOfPackedValues, m_prefixToFieldNameInPackedValuesFileName + fieldInfo.FieldNameInIndex + ".bin");
            OidToIndexValue loadedOidToIndexValueForCurrentField = null;

            //
            // Create business index + non-indexed fields information
            //
            if (File.Exists(Path.Combine(m_directoryOfSerializedFiles, fieldInfo.FieldNameInIndex + "_SERIALIZED_oidToBusinessIndexValue.bin"))
                && fieldInfo.IsNonIndexed &&
                    File.Exists(Path.Combine(m_directoryOfSerializedFiles,
                                             fieldInfo.FieldNameInIndex + "_SERIALIZED_oidToIndexInSortingOrder.bin")))
            {
                if (!fieldInfo.IsNonIndexed)
                {
                    loadedOidToIndexValueForCurrentField = OidToIndexValue.Deserialize(Path.Combine(m_directoryOfSerializedFiles,
                                            fieldInfo.FieldNameInIndex + "_SERIALIZED_oidToBusinessIndexValue.bin"));
                    
                    fieldInfo.NumberOfBytesOfIndexValue = loadedOidToIndexValueForCurrentField.NumberOfBytesOfIndexValue;
                }
                else
                {
                    // When both serialized files for a non-indexed field already exist, the
                    // sorting order is reloaded instead of re-reading the feature class.
                    OidToIndexValue loadedOidToIndexInSortingOrderForCurrentField = OidToIndexValue.Deserialize(Path.Combine(m_directoryOfSerializedFiles,
                                            fieldInfo.FieldNameInIndex + "_SERIALIZED_oidToIndexInSortingOrder.bin"));

                    sortingIndices = new int[loadedOidToIndexInSortingOrderForCurrentField.Length];
                    for (int i = 0; i < sortingIndices.Length; i++)
                    {
                        sortingIndices[i] = loadedOidToIndexInSortingOrderForCurrentField[i];
                    }
                }
            }
            else
            {
                // Fresh computation. oidToIndexValue maps position to value number, indexToOID
                // lists positions in sorted order, and indexToOIDFromFile keeps the first position
                // of each distinct value.
                oidToIndexValue = new int[numberOfFeatures];
                indexToOIDFromFile = new List<int>();
                indexToOID = new int[numberOfFeatures];
                if (fieldInfo.IsNonIndexed)
                {
                    // The position-to-rank array is only needed for non-indexed fields, whose
                    // sorting weights are written later.
                    sortingIndices = new int[numberOfFeatures];
                }

                // Both locals are still null at this point, so this branch always reads the values
                // from the feature class.
                if (packedUniqueValues == null || fieldValueHelper == null)
                {
                    int numberOfFeaturesInOnePortion = 1000000;

                    packedUniqueValues = CreatePackedValuesFromValuesInFeatureClassForField(
                               fieldInfo,
                               m_directoryOfPackedValues, m_prefixToFieldNameInPackedValuesFileName,
                               numberOfFeaturesInOnePortion);

                    // These statics make the shared PackedValueReference comparison and
                    // FieldValueForOID read this field's values, which is why fields are never
                    // processed in parallel.
                    PackedValueReference.AllValues = packedUniqueValues;
                    fieldValueHelper = new FieldValueProvider(packedUniqueValues, fieldType);
                }

                FieldValueForOID.FieldValueProvider = fieldValueHelper;

                if (fieldType == esriFieldType.esriFieldTypeString)
                {
                    //
                    // String field
                    //


                    int numberOOIDs = packedUniqueValues.Count;
                    // One reference per row position; sorting these instead of the values avoids
                    // copying each string out of PackedValues.
                    PackedValueReference[] orederedPackedValueReferences = new PackedValueReference[numberOOIDs];

                    for (int i = 0; i < numberOOIDs; i++)
                    {
                        orederedPackedValueReferences[i] = new PackedValueReference(i);
                    }

                    // Orders the references by PackedValueReference's own comparison, so equal
                    // strings end up adjacent.
                    Array.Sort(orederedPackedValueReferences);

                    // The Empty sentinel stands for "no previous value". Its OID is tested below
                    // so that no group is flushed before the first one exists.
                    PackedValueReference prevPackedValueReference = PackedValueReference.Empty;
                    var listWithIndex2OIDForCurrentIndexValue = new List<int>(1000);
                    ArrayOfArrays<int> indexOfBusinessIndexValueToOIDsToBuild = new ArrayOfArrays<int>(0, numberOOIDs);

                    // Walks rows in sorted order and opens a new group whenever the value changes.
                    // For values at positions 0:"B", 1:"A", 2:"B", the sorted positions are 1,0,2.
                    // Groups are "A"={1} and "B"={0,2}, oidToIndexValue = [1,0,1],
                    // indexToOIDFromFile = [1,0] and sortingIndices = [1,0,2].
                    for (int oidx = 0; oidx < numberOOIDs; oidx++)
                    {
                        PackedValueReference curPackedValueReference = orederedPackedValueReferences[oidx];
                        int curOid = curPackedValueReference.OID;

                        if (fieldInfo.IsNonIndexed)
                        {
                            sortingIndices[curOid] = oidx;
                        }

                        indexToOID[oidx] = curOid;

                        if (curPackedValueReference.CompareTo(prevPackedValueReference) != 0)
                        {
                            uniqueValueIdx++;

                            // Closes the group of the previous value; the check skips this on the
                            // first row, when no group is open yet.
                            if (prevPackedValueReference.OID != PackedValueReference.Empty.OID)
                            {
                                indexOfBusinessIndexValueToOIDsToBuild.AddArray(listWithIndex2OIDForCurrentIndexValue);
                                listWithIndex2OIDForCurrentIndexValue.Clear();
                            }

                            listWithIndex2OIDForCurrentIndexValue.Add(curOid);
                            // The first position of each group is the representative whose value
                            // is later written to the IndexToValue file for that value number.
                            indexToOIDFromFile.Add(curOid);
                        }
                        else
                        {
                            listWithIndex2OIDForCurrentIndexValue.Add(curOid);
                        }

                        oidToIndexValue[curOid] = uniqueValueIdx;
                        prevPackedValueReference = curPackedValueReference;
                    }

                    // Flushes the last open group; it is empty only when the field has no rows.
                    if (listWithIndex2OIDForCurrentIndexValue.Count > 0)
                    {
                        indexOfBusinessIndexValueToOIDsToBuild.AddArray(listWithIndex2OIDForCurrentIndexValue);
                    }

                    ArrayOfArrays<int> indexToOIDArrayArraystmp = indexOfBusinessIndexValueToOIDsToBuild;
                    indexOfBusinessIndexValueToOIDsToBuild = null;

                    // Shifts the group lists by 1 for one-based workspaces and by 0 otherwise;
                    // oidToIndexValue and indexToOIDFromFile stay zero-based positions.
                    int shift = m_OIDsStartedFrom1 ? 1 : 0;
                    indexToOIDArrayArraystmp.Shift(shift);

                    // The group lists feed the Lucene builder later in this method and are
                    // released at its end.
                    fieldInfo.IndexToOIDs = indexToOIDArrayArraystmp;
                    indexOfBusinessIndexValueToOIDsToBuild = null;

                    orederedPackedValueReferences = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                }
                else if (fieldType == esriFieldType.esriFieldTypeSmallInteger ||
                         fieldType == esriFieldType.esriFieldTypeInteger ||
                         fieldType == esriFieldType.esriFieldTypeDouble ||
                         fieldType == esriFieldType.esriFieldTypeSingle ||
                         fieldType == esriFieldType.esriFieldTypeDate)
                {
                    //
                    // numberic or date fields
                    //

                    SortValuesOfNumericFields(packedUniqueValues, fieldValueHelper, ref sortingIndices, ref indexToOID);

                    // Numeric and date values are sorted first, with nulls last. The walk then
                    // opens a new number whenever a value differs from the previous one. For
                    // values [5, null, 3, 5], the sorted positions are 2,0,3,1, oidToIndexValue
                    // becomes [1,2,0,1] and indexToOIDFromFile becomes [2,0,1].
                    uniqueValueIdx = -1;
                    object prevValue = null;
                    for (int i = 0; i < indexToOID.Length; i++)
                    {
                        int oid = indexToOID[i];
                        object val = fieldValueHelper.GetValue(oid);

                        if (val == null)
                        {
                            // DBNull acts as a marker for "previous value was null", so
                            // consecutive nulls share one value number.
                            DBNull vb = DBNull.Value;
                            if (prevValue == null || !(prevValue is DBNull))
                            {
                                uniqueValueIdx++;
                                AddToList(indexToOIDFromFile, oid);
                                prevValue = vb;
                            }
                        }
                        else if (fieldType == esriFieldType.esriFieldTypeSmallInteger ||
                                 fieldType == esriFieldType.esriFieldTypeInteger)
                        {
                            int intVal = Convert.ToInt32(val);
                            // prevValue is null only before the first row; a null or DBNull marker
                            // forces a new number before the int comparison unboxes it.
                            if (prevValue == null ||
                                prevValue is DBNull ||
                                intVal != (int)prevValue)
                            {
                                uniqueValueIdx++;

                                AddToList(indexToOIDFromFile, oid);
                                prevValue = intVal;
                            }
                        }
                        else if (fieldType == esriFieldType.esriFieldTypeDouble || fieldType == esriFieldType.esriFieldTypeSingle)
                        {
                            double doubleVal = Convert.ToDouble(val);
                            // Doubles are compared exactly. Values that differ in the last bit get
                            // separate numbers, and because NaN never equals anything, every NaN
                            // gets its own number.
                            if (prevValue == null || prevValue is DBNull || doubleVal != (double)prevValue)
                            {
                                uniqueValueIdx++;

                                AddToList(indexToOIDFromFile, oid);
                                prevValue = doubleVal;
                            }
                        }
                        else if (fieldType == esriFieldType.esriFieldTypeDate)
                        {
                            DateTime dtval = Convert.ToDateTime(val);
                            if (prevValue == null || prevValue is DBNull || dtval != (DateTime)prevValue)
                            {
                                uniqueValueIdx++;

                                AddToList(indexToOIDFromFile, oid);
                                prevValue = dtval;
                            }
                        }

                        // Throws if a row is reached without any group having been opened, rather
                        // than storing -1 as a value number.
                        if (uniqueValueIdx < 0)
                        {
                            throw new Exception("cntBusinessIndexValue < 0 for field " + fieldName + " and oid " + oid + ": cntBusinessIndexValue = " + uniqueValueIdx);
                        }

                        oidToIndexValue[oid] = uniqueValueIdx;
                    }
                }
                else if (fieldType == esriFieldType.esriFieldTypeGeometry)
                {
                    // Geometry keeps row order and collects no distinct values, so its width stays
                    // 1 byte.
                    for (int i = 0; i < indexToOID.Length; i++)
                    {
                        indexToOID[i] = i;
                    }
                }

                // Byte width is floor(log256(count - 1)) + 1, where count is the number of
                // distinct values. With 256 values the largest number is 255 and needs 1 byte.
                // With 257 it needs 2 bytes, and from 65537 it needs 3. WriteBusinessIndex writes
                // only 1 to 3 bytes.
                fieldInfo.NumberOfBytesOfIndexValue = ((indexToOIDFromFile.Count > 1)
                     ? (int)(Math.Log10((double)(indexToOIDFromFile.Count - 1)) / Math.Log10(256)) + 1
                     : 1);

                if (fieldInfo.IsNonIndexed)
                {
                    // Serializes the position-to-rank map for WriteFileWithSortingWeights and
                    // WriteTableWithNonIndexedFields, which reload it through
                    // InitFromSerializedData.
                    OidToIndexValue oidToIndexInSortingOrderForCurrentField = new OidToIndexValue(sortingIndices, 3);
                    oidToIndexInSortingOrderForCurrentField.Serialize(Path.Combine(m_directoryOfSerializedFiles,
                                            fieldInfo.FieldNameInIndex + "_SERIALIZED_oidToIndexInSortingOrder.bin"));
                    oidToIndexInSortingOrderForCurrentField = null;

                }
                else
                {
                    // Serializes the position-to-value-number map for WriteBusinessIndex; the
                    // representative positions stay on fieldInfo for WriteIndexToValueForField.
                    loadedOidToIndexValueForCurrentField = new OidToIndexValue(oidToIndexValue, 3);
                    
                    fieldInfo.IndexValueToOidForExctractingRealValue = indexToOIDFromFile;
                    
                    loadedOidToIndexValueForCurrentField.Serialize(Path.Combine(m_directoryOfSerializedFiles,
                                            fieldInfo.FieldNameInIndex + "_SERIALIZED_oidToBusinessIndexValue.bin"));

                    oidToIndexValue = null;
                    indexToOIDFromFile = null;
                }
            }

            // Hands the values to fieldInfo for the IndexToValue and Lucene steps and drops the
            // local references so that only fieldInfo keeps them alive.
            fieldInfo.OidToValue = packedUniqueValues;
            fieldInfo.FieldValueProvider = fieldValueHelper;
            fieldInfo.OidToIndexInSortingOrder = null;
            fieldInfo.OidToIndexValue = null;

            packedUniqueValues = null;
            fieldValueHelper = null;
            sortingIndices = null;

            //
            // Create lucene index
            //
            if (!m_nonIndexFields.Contains(fieldInfo.FieldName))
            {
                //
                // build index to value relationships
                //
                string fileNameForIndexToValue = "IndexToValue_" + fieldInfo.FieldNameInIndex + ".bin";
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                // Needs OidToValue, FieldValueProvider and IndexValueToOidForExctractingRealValue,
                // all set just above; the collections on both sides free memory around its large
                // buffers.
                WriteIndexToValueForField(fieldInfo, m_directoryOfIndexToValueFiles, fileNameForIndexToValue);
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();


                //
                // build lucene index
                // 
                IABLMainDataFieldInfo fieldDataInfo = m_businessDataset.GetField(fieldInfo.FieldName);
                // GetField may return null, and only fields flagged Searchable get a Lucene index.
                if (fieldDataInfo != null && fieldDataInfo.Searchable)
                {
                    if (m_progress != null)
                    {
                        m_progress.Message = string.Format(res.localization.IDS_BUILDING_LUCENE_INDEX_FOR_FIELD, fieldDataInfo.Name);
                    }

                    //
                    // the index parameters
                    //
                    string stemmerLanguage = "English";
                    bool useStemmerAnalyzer = false;

                    // Registry settings are read only when DatasetUtilities.IsDatasetAvailable;
                    // otherwise the defaults of no stemmer analyzer and "English" apply.
                    if (DatasetUtilities.IsDatasetAvailable)
                    {
                        //
                        // IMPORTANT: useStemmerAnalyzer means that DEFAULT standard analyzer is not used,
                        // so for all datasets, WordDelimiterFilteringAnalyzer would be used (maybe with stemming, maybe without).
                        //
                        useStemmerAnalyzer = !(bool)RegistryUtilities.GetRegistryFlagValue(RegistryUtilities.CurrentDatasetsKeyPath, "ABLUseStandardAnalyzer");
                        // The registry flag has the opposite sense to the variable: a true
                        // ABLUseStandardAnalyzer turns the stemmer analyzer off. A missing or
                        // empty language value leaves "English".
                        if (useStemmerAnalyzer)
                        {
                            string language = RegistryUtilities.GetRegistryValue(RegistryUtilities.CurrentDatasetsKeyPath, "ABLStemmerLanguage") as string;
                            if (!string.IsNullOrEmpty(language))
                            {
                                stemmerLanguage = language;
                            }
                        }
                    }
                    
                    // Type fields are indexed against their lookup table, using the distinct
                    // values with their positions collected on fieldInfo.
                    if (fieldDataInfo is IABLMainDataTypeFieldInfo)
                    {
                        //
                        // use standard analyzer
                        // 
                        IABLMainDataTypeFieldInfo fieldDataInfoWithInfoAboutType = (IABLMainDataTypeFieldInfo)fieldDataInfo;

                        SettingsForBusinessType settingsForBusinessType = new SettingsForBusinessType(
                            fieldDataInfo.Name,
                            fieldDataInfoWithInfoAboutType.NameField,
                            fieldDataInfoWithInfoAboutType.ValueField,
                            fieldDataInfoWithInfoAboutType.TypeTable,
                            fieldInfo.UniqueValuesWithOIDs);

                        LuceneIndexBuilderForTypeField luceneIndexBuilder = new LuceneIndexBuilderForTypeField(m_businessDataset.LuceneIndexPath, settingsForBusinessType, useStemmerAnalyzer, stemmerLanguage);
                        luceneIndexBuilder.BuildIndex();
                    }
                    else
                    {
                        //
                        // default analyzer 
                        //
                        string directoryOfLuceneIndex = Path.Combine(m_businessDataset.LuceneIndexPath, fieldInfo.FieldName);

                        // Every other searchable field gets its own Lucene directory named after
                        // FieldName under LuceneIndexPath, built from the distinct values and
                        // their group lists.
                        LuceneIndexBuilder luceneIndexBuilder = new LuceneIndexBuilder();
                        
                        luceneIndexBuilder.BuildIndex(fieldInfo.IndexToValue, fieldInfo.IndexToOIDs,
                            null,
                            directoryOfLuceneIndex, 
                            useStemmerAnalyzer, 
                            stemmerLanguage,
                            fieldInfo.FieldName,
                            2500000,
                            "IndexPart_{0}",
                            LuceneIndexBuilder.DefaultRAMBufferSizeMB);
                    }
                }
            }

            // OidToValue stays null on the path that reloads serialized data, so disposal happens
            // only when values were actually read.
            if (fieldInfo.OidToValue != null)
            {
                fieldInfo.OidToValue.Dispose();
                fieldInfo.OidToValue = null;
                fieldInfo.FieldValueProvider = null;
            }

            // Drops the remaining per-field lists so the collection below can reclaim them before
            // the next field.
            fieldInfo.IndexValueToOidForExctractingRealValue = null;
            fieldInfo.IndexToOIDs = null;

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();


            if (!Debug_.SwitchedOn)
            {
                // Only indexed fields drop their packed file here; non-indexed fields keep theirs
                // because WriteTableWithNonIndexedFields reads them after all fields are
                // processed.
                if (!fieldInfo.IsNonIndexed)
                {
                    if (File.Exists(fileNameForPackedIndex))
                    {
                        File.Delete(fileNameForPackedIndex);
                    }
                }
            }
        }

        #endregion

        #region Build Index

        /// <summary>
        /// Reloads a field's serialized map on demand. For indexed fields this is the value-number
        /// map and its byte width, and for non-indexed fields it is the sorting order. In both
        /// cases the map is then switched to a second binary file beside the serialized one. The
        /// writers call this whenever the property they need is null.
        /// </summary>
        public void InitFromSerializedData(BusinessIndexFieldInfo fieldInfo)
        {
            if (!fieldInfo.IsNonIndexed)
            {
                fieldInfo.OidToIndexValue = OidToIndexValue.Deserialize(Path.Combine(m_directoryOfSerializedFiles, fieldInfo.FieldNameInIndex + "_SERIALIZED_oidToBusinessIndexValue.bin"));
                fieldInfo.NumberOfBytesOfIndexValue = fieldInfo.OidToIndexValue.NumberOfBytesOfIndexValue;

                string file = Path.Combine(m_directoryOfSerializedFiles, fieldInfo.FieldNameInIndex + "_oidToBusinessIndexValue.bin");
                fieldInfo.OidToIndexValue.SwitchToUsingBinaryFile(file, false);
            }
            else
            {
                fieldInfo.OidToIndexInSortingOrder = OidToIndexValue.Deserialize(Path.Combine(m_directoryOfSerializedFiles, 
                    fieldInfo.FieldNameInIndex + "_SERIALIZED_oidToIndexInSortingOrder.bin"));

                string file = Path.Combine(m_directoryOfSerializedFiles, fieldInfo.FieldNameInIndex + "_oidToIndexInSortingOrder.bin");
                fieldInfo.OidToIndexInSortingOrder.SwitchToUsingBinaryFile(file, false);
            }
        }

        //
        // Binary data structure of BusinessesIndexFile
        // -------------------------------------------------------------------
        // numberOfBytesForAllHeader: UInt32
        // version: byte (version = 1)
        // numberOfBytesForBuinessIndexValues: UInt32  = number of bytes for all fields
        // numberOfFields: UInt32
        // for every field: 
        //               FiledNameInIndexLength: byte
        //               FiledNameInIndex: UTF8, length read in prev byte 
        //               number of bytes for business index value (all business index fields are writen in one portion of data)
        //               pointer to portion of data in byte array of business index values
        // -------------------------------------------------------------------
        private void WriteBusinessesIndexHeader(BinaryWriter binaryWriter, BusinessIndexFieldInfo[] fieldsInfos)
        {
            // Every portion file gets its own full header, written from byte 0. Two fields named
            // "A" (width 1) and "BC" (width 2) give a header of 13 + (1+1+1+4) + (1+2+1+4) = 28
            // bytes. The per-row record is then 3 bytes, with field offsets 0 and 1.
            binaryWriter.Seek(0, SeekOrigin.Begin);

            // Written as zero first and patched at the end, because the header length is known
            // only after all field names are written.
            UInt32 numberOfBytesForAllHeader = 0;
            binaryWriter.Write(Convert.ToUInt32(numberOfBytesForAllHeader));

            byte version = 1;
            binaryWriter.Write(Convert.ToByte(version));

            // Remembered so that the total record width can be patched in after the loop.
            long posBeforeNumberOfBytesForBusinessIndexValues = binaryWriter.BaseStream.Position;
            int numberOfBytesForBusinessIndexValues = 0;
            binaryWriter.Write(Convert.ToUInt32(numberOfBytesForBusinessIndexValues));

            binaryWriter.Write(Convert.ToUInt32(fieldsInfos.Length));
            int posOfFieldsDataInHeader = 0;
            foreach (BusinessIndexFieldInfo fieldInfo in fieldsInfos)
            {
                // Loads the map for its byte width, since the width is not stored otherwise.
                if (fieldInfo.OidToIndexValue == null)
                {
                    InitFromSerializedData(fieldInfo);
                }

                byte[] bytes = Encoding.UTF8.GetBytes(fieldInfo.FieldNameInIndex);
                // Convert.ToByte throws OverflowException for a name longer than 255 UTF-8 bytes,
                // because the length is stored in a single byte.
                byte bytesCount = Convert.ToByte(bytes.Length);
                binaryWriter.Write(Convert.ToByte(bytesCount));
                binaryWriter.Write(bytes);

                int numberOfBytesForCurrentBusinessIndexValue = fieldInfo.NumberOfBytesOfIndexValue;
                binaryWriter.Write(Convert.ToByte(numberOfBytesForCurrentBusinessIndexValue));
                // This offset tells a reader where this field's value number sits inside each
                // row's record.
                binaryWriter.Write(Convert.ToUInt32(posOfFieldsDataInHeader));
                posOfFieldsDataInHeader += numberOfBytesForCurrentBusinessIndexValue;
                numberOfBytesForBusinessIndexValues += numberOfBytesForCurrentBusinessIndexValue;
            };

            // The current position is the end of the last field entry, so this equals the header
            // length.
            numberOfBytesForAllHeader = Convert.ToUInt32(binaryWriter.BaseStream.Position);

            // write number of Bytes For businessValues
            binaryWriter.Seek(Convert.ToInt32(posBeforeNumberOfBytesForBusinessIndexValues), SeekOrigin.Begin);
            binaryWriter.Write(Convert.ToUInt32(numberOfBytesForBusinessIndexValues));

            // write numberOfBytesForAllHeader at the beginning of the file
            binaryWriter.Seek(0, SeekOrigin.Begin);
            binaryWriter.Write(Convert.ToUInt32(numberOfBytesForAllHeader));

            // Flushes the patched values before the pointer moves to where the first record will
            // go.
            binaryWriter.Flush();

            // move the writing pointer to the start of businessvalues
            binaryWriter.Seek(Convert.ToInt32(numberOfBytesForAllHeader), SeekOrigin.Begin);
        }


        //
        // Write businesses index
        // 
        // write binary file for business index
        // (The file names are like BusinessesIndex_0.bin, BusinessesIndex_1.bin etc)
        //
        // Binary data structure of BusinessesIndexFile_N
        // -------------------------------------------------------
        // numberOfBytesForHeader - general header (see description below) 
        // byte array of business index values
        // -------------------------------------------------------
        public void WriteBusinessIndex(BusinessIndexFieldInfo[] fieldsInfos, string directory, string prefixOfFileNameBeforePotionIndex, int numberOfIODsInOnePortion)
        {
            // Writes one fixed-width record per row position: each field's value number,
            // little-endian, in header order. With 250,000 rows and 100,000 rows per portion, the
            // files are _0, _1 and _2, holding 100k, 100k and 50k records. Row 150,000 is then
            // record 50,000 of file _1.
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }


            // The row count is taken from the first field, so every field's map must have the same
            // length.
            if (fieldsInfos[0].OidToIndexValue == null)
            {
                InitFromSerializedData(fieldsInfos[0]);
            }

            int countOfValuesInOneField = fieldsInfos[0].OidToIndexValue.Length;
            BinaryWriter bwOIDPortion = null;

            int numberOfCurrentPortion = -1;
            for (int i = 0; i < countOfValuesInOneField; i++)
            {
                // Integer division maps a row to its portion, and a change of portion number opens
                // the next file.
                int curNumberOfPortion = i / numberOfIODsInOnePortion;
                if (curNumberOfPortion > numberOfCurrentPortion)
                {
                    // Closing the previous writer flushes and releases its file before the next
                    // one is created.
                    if (bwOIDPortion != null) bwOIDPortion.Close();

                    // Keeps the calling Windows Forms UI responsive while files are switched.
                    Application.DoEvents();

                    string fileNameBusinessIndexOIDPortion = Path.Combine(directory,
                                                                                prefixOfFileNameBeforePotionIndex + curNumberOfPortion +
                                                                                ".bin");
                    // The StreamWriter serves only to open and truncate the file; all bytes go
                    // through the BinaryWriter on its stream.
                    StreamWriter swBusinessIndexOIDPortion = new StreamWriter(fileNameBusinessIndexOIDPortion);
                    bwOIDPortion = new BinaryWriter(swBusinessIndexOIDPortion.BaseStream);

                    //
                    // header for every file
                    //
                    WriteBusinessesIndexHeader(bwOIDPortion, fieldsInfos);
                }

                foreach (BusinessIndexFieldInfo fieldInfo in fieldsInfos)
                {
                    if (fieldInfo.OidToIndexValue == null)
                    {
                        InitFromSerializedData(fieldInfo);
                    }

                    int idx = fieldInfo.OidToIndexValue[i];

                    //
                    // Write business index value to current file of index portion
                    //
                    if (fieldInfo.NumberOfBytesOfIndexValue == 1)
                    {
                        bwOIDPortion.Write((byte)idx);
                    }
                    else if (fieldInfo.NumberOfBytesOfIndexValue == 2)
                    {
                        bwOIDPortion.Write((byte)idx);
                        bwOIDPortion.Write((byte)(idx >> 8));
                    }
                    else if (fieldInfo.NumberOfBytesOfIndexValue == 3)
                    {
                        bwOIDPortion.Write((byte)idx);
                        bwOIDPortion.Write((byte)(idx >> 8));
                        bwOIDPortion.Write((byte)(idx >> 16));
                    }
                }

                // Records which portion is open so the next row only switches files when its
                // portion number grows.
                numberOfCurrentPortion = curNumberOfPortion;
            }

            if (bwOIDPortion != null) bwOIDPortion.Close();

            // Releases the maps loaded for writing, so later passes reload them from disk only if
            // needed.
            foreach (var fieldInfo in fieldsInfos)
            {
                fieldInfo.OidToIndexValue = null;
                fieldInfo.OidToIndexInSortingOrder = null;
            }

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        //
        // Every business index value is included in a file for index to value relationships
        // This file includes every unique value
        // So, business index value is the index of a string in this index to values file
        // 
        // Build index to value lists for every field (and does XOR with 186 value for every character). The XOR operation is performed for privacy reasons.
        // If XOR is removed, "strings" in the command prompt shows all strings included in the index to value file, which is not the best way to hide this data. 
        //
        // Binary data structure of the TOC file for index-to-value relationships
        // ---------------------------------------------------------------
        // numberOfFields: UInt16
        // for every field: 
        //               nameLength: byte
        //               nameInIndex: UTF8, length read in prev byte 
        //               valueType: UInt32
        // numberOfDistinctValues: UInt32
        // offset of every value in the index-to-value file: UInt32
        // ------------------------------------------------------------------------
        public static void WriteIndexToValueForField(BusinessIndexFieldInfo fieldInfo, string directory, string baseFileName)
        {
            // Writes the value of each distinct value number: value i is the value at the
            // representative position IndexValueToOidForExctractingRealValue[i]. The data file
            // holds the values back to back, and the TOC holds the field header, the count and one
            // 4-byte offset per value.
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            UTF8Encoding utf8Encoding = new UTF8Encoding();

            string fileIndexToValueRelsPath = Path.Combine(directory, baseFileName);

            //
            //  Create binary file for index to value relationships
            //
            string fileForIndexToValueRelsTocPath = Path.Combine(directory, "TOC_" + baseFileName);

            //
            // TOC = Table Of Content: general information about file
            //
            StreamWriter swTOCForIndexToValueRels = new StreamWriter(fileForIndexToValueRelsTocPath);
            BinaryWriter bwTOCForIndexToValueRels = new BinaryWriter(swTOCForIndexToValueRels.BaseStream);

            // One field per file, although the TOC layout allows several.
            int numberOfFieldsInIndexes = 1;

            bwTOCForIndexToValueRels.Write((UInt16)numberOfFieldsInIndexes);

            for (int field = 0; field < numberOfFieldsInIndexes; field++)
            {
                //
                // fieldInfo can be unique coordinates, country GUID, or sort1 field value, etc
                //

                UInt32 [] fieldValueType = new UInt32[numberOfFieldsInIndexes];

                // A variant type of 0 means the value type could not be determined, and that field
                // cannot be written.
                fieldValueType[field] = (UInt32)fieldInfo.VariantTypeOfValue;
                if (fieldValueType[field] == 0)
                {
                    throw new Exception("Incorrect variant type of field value: " + fieldValueType[field]);
                }

                if (fieldInfo.IsClassifiedByRanges)
                {
                    // Range-classified fields store range titles, so the TOC declares them as
                    // strings.
                    fieldValueType[field] = 8; // convert to string type
                }


                byte[] bytesWithFieldName = Encoding.UTF8.GetBytes(fieldInfo.FieldNameInIndex);
                byte sizeInBytesOfFieldName = Convert.ToByte(bytesWithFieldName.Length);
                bwTOCForIndexToValueRels.Write(Convert.ToByte(sizeInBytesOfFieldName));
                bwTOCForIndexToValueRels.Write(bytesWithFieldName);
                bwTOCForIndexToValueRels.Write(fieldValueType[field]);

            }

            uint numberOfDistinctValues = (uint)fieldInfo.IndexValueToOidForExctractingRealValue.Count;

            bwTOCForIndexToValueRels.Write(numberOfDistinctValues);


            // create binary file for index to value relationships
            StreamWriter swForIndexToValueRels = new StreamWriter(fileIndexToValueRelsPath);
            BinaryWriter bwForIndexToValueRels = new BinaryWriter(swForIndexToValueRels.BaseStream);

            byte[] bytesForIndexToValueValue = new byte[1024];
            // Offsets are collected in memory, 4 bytes per distinct value, and appended to the TOC
            // after all values are written.
            byte[] arrOffsets = new byte[numberOfDistinctValues * 4];

            // Values are buffered and flushed in groups of 100000, and the buffer is reused for
            // each group.
            Int32 numberOfIndicesInPortion = 100000;

            byte[] bufferOfIndexToValuePortion = null;
            UInt32 valueOfShiftInBufferForIndexToValueSubportion = 0; // bufferOfIndexToValuePortion is filled by subportion with size = numberOfIndicesInPortion
            UInt32 currentOffsetInFile = 0;

            bufferOfIndexToValuePortion = new byte[numberOfIndicesInPortion*10];

            for (int indexOfPortionInArray = 0; indexOfPortionInArray < fieldInfo.IndexValueToOidForExctractingRealValue.Count; indexOfPortionInArray++)
            {
                // At the start of each group the buffer position resets, since the previous group
                // has already been flushed to the file.
                if (indexOfPortionInArray % numberOfIndicesInPortion == 0)
                {
                    valueOfShiftInBufferForIndexToValueSubportion = 0;
                }

                // Absolute offset = bytes already flushed + position within the current group. If
                // the first group flushed 700,000 bytes, value 100000 gets offset 700,000.
                UInt32 curOffsetForOIDFieldValue = currentOffsetInFile + valueOfShiftInBufferForIndexToValueSubportion;
                arrOffsets[indexOfPortionInArray * 4] = (byte)curOffsetForOIDFieldValue;
                arrOffsets[indexOfPortionInArray * 4 + 1] = (byte)(curOffsetForOIDFieldValue >> 8);
                arrOffsets[indexOfPortionInArray * 4 + 2] = (byte)(curOffsetForOIDFieldValue >> 16);
                arrOffsets[indexOfPortionInArray * 4 + 3] = (byte)(curOffsetForOIDFieldValue >> 24);

                int oid = fieldInfo.IndexValueToOidForExctractingRealValue[indexOfPortionInArray];
                Int32 numberOfBytesForValue = 0;

                // Copies the packed bytes of the representative row into the scratch buffer and
                // reports their length.
                fieldInfo.OidToValue.FillBufferByValue(oid, bytesForIndexToValueValue, out numberOfBytesForValue);


                // For a ranged field the packed value is a range index. It is replaced by the
                // UTF-8 title of that range, so code 2 with Ranges[2].Title "10-19" becomes 5
                // bytes.
                if (fieldInfo.IsClassifiedByRanges)
                {
                    object value = fieldInfo.FieldValueProvider.GetValue(oid);
                    
                    int valueCode = Convert.ToInt32(value);
                    value = fieldInfo.Ranges[valueCode].Title;

                    bytesForIndexToValueValue = utf8Encoding.GetBytes((string)value);
                    numberOfBytesForValue = bytesForIndexToValueValue.Length;
                }

                //
                // resize buffer if needed
                //
                if (valueOfShiftInBufferForIndexToValueSubportion + 1 + numberOfBytesForValue >= bufferOfIndexToValuePortion.Length)
                {
                    // Grows to 1.5 times the old length plus the needed bytes. A 1,000,000-byte
                    // buffer and a 200-byte value give 1,500,301 bytes, and the existing contents
                    // are copied over.
                    byte[] arrx = new byte[(int)(1.5 * (bufferOfIndexToValuePortion.Length + 1 + numberOfBytesForValue))];
                    Array.Copy(bufferOfIndexToValuePortion, arrx, bufferOfIndexToValuePortion.Length);
                    bufferOfIndexToValuePortion = arrx;
                }



                // Strings and range titles have variable length and get a one-byte length prefix,
                // which limits a value to 255 bytes, so a longer one is cut there. Fixed-size
                // numeric values are written bare, and a reader knows their size from the variant
                // type in the TOC.
                if ((fieldInfo.VariantTypeOfValue == 8) || fieldInfo.IsClassifiedByRanges)
                {
                    //
                    // Write length marker that the values have variable length.
                    // The non-index fields with PackedValues values have also such length marker
                    //
                    numberOfBytesForValue = Math.Min(numberOfBytesForValue, 255);
                    bufferOfIndexToValuePortion[valueOfShiftInBufferForIndexToValueSubportion++] = (byte)numberOfBytesForValue;
                }

                // Numeric values are copied at their packed length, which stays fixed per type, so
                // a reader can step through them without a length marker.
                Array.Copy(bytesForIndexToValueValue, 0, bufferOfIndexToValuePortion, valueOfShiftInBufferForIndexToValueSubportion, numberOfBytesForValue);
                valueOfShiftInBufferForIndexToValueSubportion += (UInt32)numberOfBytesForValue;



                int numberOfOIDsPassed = (indexOfPortionInArray + 1);
                // Pumps UI messages every millionth value during long writes.
                if (indexOfPortionInArray % 1000000 == 0)
                {
                    Application.DoEvents();
                }


                // A group is flushed when it is full or when the last value has been added; only
                // the filled part of the buffer is XORed and written.
                if ((numberOfOIDsPassed % numberOfIndicesInPortion == 0) || (indexOfPortionInArray == fieldInfo.IndexValueToOidForExctractingRealValue.Count - 1))
                {
                    int numberOfBytesBeingWrittenInBinaryStreamForIndexToValue = (int)valueOfShiftInBufferForIndexToValueSubportion;

                    // do XOR
                    DoXOR(bufferOfIndexToValuePortion, numberOfBytesBeingWrittenInBinaryStreamForIndexToValue);

                    bwForIndexToValueRels.Write(bufferOfIndexToValuePortion, 0, numberOfBytesBeingWrittenInBinaryStreamForIndexToValue);
                    // Advances the file position by the group just written, so the next group's
                    // offsets continue from there.
                    currentOffsetInFile += valueOfShiftInBufferForIndexToValueSubportion;
                }
            }

            // The TOC size is 2 + (1 + name bytes + 4) + 4 + 4 × the number of distinct values.
            bwTOCForIndexToValueRels.Write(arrOffsets, 0, (int)numberOfDistinctValues * 4);
            
            bwTOCForIndexToValueRels.Close();
            bwForIndexToValueRels.Close();

        }

        /// <summary>
        /// Flips the first size bytes in place. Applying it twice restores the original bytes.
        /// </summary>
        private static void DoXOR(byte[] bufferOfIndexToValuePortion, int size)
        {
            for (int i = 0; i < size; i++)
            {
                bufferOfIndexToValuePortion[i] ^= 0xBA;
            }
        }

        //
        //
        // Write file with non-indexed fields
        // 
        //
        // Binary data structure of the TOC file for non-indexed fields
        // ----------------------------------------------------------------------------------
        // numberOfFields: UInt16
        // for every field: 
        //               fieldNameLength
        //               fieldNameInIndex
        //               variant type for field value (see ValueTypes.cs)
        // numberOfValues: UInt32
        // 
        // pointers to every value in the array
        // -----------------------------------------------------------------------------------
        private void WriteTableWithNonIndexedFields(BusinessIndexFieldInfo[] nonIndexedFieldsInfos, string directoryOfNonIndexedFieldsData, string baseFileName, Int32 numberOfFeaturesInOnePortionOfPackedValuesFile)
        {
            // Writes one record per row position, in position order. Each record concatenates
            // every non-indexed field's value, with a length byte for strings and shapes. The TOC
            // holds field names, variant types, the row count and each record's 4-byte offset.
            // Values come from the saved packed files, which are read one portion at a time.
            if (!Directory.Exists(directoryOfNonIndexedFieldsData))
            {
                Directory.CreateDirectory(directoryOfNonIndexedFieldsData);
            }

            //
            // This funciton is called for all fields, so in few cases could 0 non-indexed fields in the dataset
            // So, this function should do nothing if such situation occurs
            //
            if (nonIndexedFieldsInfos.Length == 0)
            {
                // The directory has already been created at this point, so an empty list leaves
                // just an empty directory.
                return;
            }



            foreach (var fieldInfo in nonIndexedFieldsInfos)
            {
                // The sorting order is reloaded here only to learn the row count.
                if (fieldInfo.OidToIndexInSortingOrder == null)
                {
                    InitFromSerializedData(fieldInfo);
                }
            }
            // The row count is taken from the first field, so every non-indexed field must cover
            // the same rows.
            int countOfValuesInOneField = nonIndexedFieldsInfos[0].OidToIndexInSortingOrder.Length;


            string fileNameNonIndexedFields = Path.Combine(directoryOfNonIndexedFieldsData, baseFileName);

            //
            //  Create binary file for index non-indexed fields
            //
            string fileNameNonIndexedFieldsTOC = Path.Combine(directoryOfNonIndexedFieldsData, "TOC_" + baseFileName);

            //
            // TOC = Table Of Content: general information about file
            //
            StreamWriter swTOCForNonIndexedFields = new StreamWriter(fileNameNonIndexedFieldsTOC);
            BinaryWriter bwTOCForNonIndexedFields = new BinaryWriter(swTOCForNonIndexedFields.BaseStream);

            int numberOfNonIndexedFields = nonIndexedFieldsInfos.Length;

            bwTOCForNonIndexedFields.Write((UInt16)numberOfNonIndexedFields);

            // Used to recognise the shape field by schema position throughout this method.
            int indexOfShapeFieldInSchema = m_featureClass.Fields.FindField(m_featureClass.ShapeFieldName);
            foreach (var fieldInfo in nonIndexedFieldsInfos)
            {
                if (fieldInfo.FieldIndex == indexOfShapeFieldInSchema)
                {
                    // The shape field is declared as type 30 in the TOC, and the writing loop
                    // gives type 30 a length marker.
                    fieldInfo.VariantTypeOfValue = 30;
                }

                //
                // fieldInfo can be unique coordinates, country GUID, or sort1 field value, etc
                //
                byte[] bytesWithFieldName = Encoding.UTF8.GetBytes(fieldInfo.FieldNameInIndex);
                byte sizeInBytesOfFieldName = Convert.ToByte(bytesWithFieldName.Length);
                bwTOCForNonIndexedFields.Write(Convert.ToByte(sizeInBytesOfFieldName));
                bwTOCForNonIndexedFields.Write(bytesWithFieldName);
                bwTOCForNonIndexedFields.Write((UInt32)fieldInfo.VariantTypeOfValue);
            }

            uint numberOfDistinctValues = (uint)countOfValuesInOneField;

            bwTOCForNonIndexedFields.Write(numberOfDistinctValues);
            bwTOCForNonIndexedFields.Flush();

            // Offsets are kept in memory and appended to the TOC after every record has been
            // written.
            byte[] arrOffsets = new byte[numberOfDistinctValues * 4];

            //
            // create binary file for non-indexed fields
            //
            StreamWriter swForNonIndexedFields = new StreamWriter(fileNameNonIndexedFields);
            BinaryWriter bwForNonIndexedFields = new BinaryWriter(swForNonIndexedFields.BaseStream);

            UInt32 currentOffsetInBinaryStreamForNonIndexedFields = 0;
            UInt32 valueOfShiftInBufferForNonIndexedFieldSubportion = 0;

            byte[] bytesForNonIndexedFieldValue = new byte[1024];
            int curPortionOfPackedValuesFileInMemory = 0;

            byte[] bufferOfNonIndexedValues = null;

            for (int indexOfSortingOrder = 0; indexOfSortingOrder < countOfValuesInOneField; indexOfSortingOrder++)
            {
                // At each portion boundary, every field's packed values for rows [i, i + portion)
                // are loaded, so only one portion per field is in memory at a time.
                if (indexOfSortingOrder % numberOfFeaturesInOnePortionOfPackedValuesFile == 0)
                {
                    //
                    // load the packed values of the current portion into memory
                    //
                    curPortionOfPackedValuesFileInMemory = indexOfSortingOrder / numberOfFeaturesInOnePortionOfPackedValuesFile; // number of current portion

                    if (bufferOfNonIndexedValues == null)
                    {
                        // Sized at 15 bytes per value as a starting estimate; it is reallocated
                        // here after each flush sets it to null, and grows below if a record does
                        // not fit.
                        bufferOfNonIndexedValues = new byte[numberOfFeaturesInOnePortionOfPackedValuesFile*numberOfNonIndexedFields * 15];
                    }

                    valueOfShiftInBufferForNonIndexedFieldSubportion = 0;

                    foreach (var fieldInfo in nonIndexedFieldsInfos)
                    {
                        // The name must match the file saved by
                        // CreatePackedValuesFromValuesInFeatureClassForField, which builds it from
                        // the same prefix and FieldName.
                        string nameOfFileWithPackedValues = Path.Combine(m_directoryOfPackedValues, "PackedValues_" + fieldInfo.FieldName + ".bin");

                        if (fieldInfo.OidToValue != null)
                        {
                            // Disposes the previous portion before the next one replaces it.
                            fieldInfo.OidToValue.Dispose();
                        }

                        fieldInfo.OidToValue = PackedValues.ReadPortionOfPackedValues(nameOfFileWithPackedValues,
                                indexOfSortingOrder, numberOfFeaturesInOnePortionOfPackedValuesFile);

                        fieldInfo.FieldValueProvider = new FieldValueProvider(fieldInfo.OidToValue, fieldInfo.FieldType);
                    }

                    // With 100000 rows per portion, this collects memory at every second portion
                    // boundary.
                    if (indexOfSortingOrder % (200000) == 0)
                    {
                        System.GC.Collect();
                        System.GC.WaitForPendingFinalizers();
                        System.GC.Collect();
                    }
                }

                // Absolute record offset = bytes already flushed + position within the current
                // portion's buffer.
                UInt32 curOffset = currentOffsetInBinaryStreamForNonIndexedFields + valueOfShiftInBufferForNonIndexedFieldSubportion;
                arrOffsets[indexOfSortingOrder * 4 + 0] = (byte)curOffset;
                arrOffsets[indexOfSortingOrder * 4 + 1] = (byte)(curOffset >> 8);
                arrOffsets[indexOfSortingOrder * 4 + 2] = (byte)(curOffset >> 16);
                arrOffsets[indexOfSortingOrder * 4 + 3] = (byte)(curOffset >> 24);

                foreach (var fieldInfo in nonIndexedFieldsInfos)
                {
                    PackedValues oidToValue = fieldInfo.OidToValue;
                    var fieldValueProvider = fieldInfo.FieldValueProvider; // it is created automatically when we get oidToValue from disk

                    Int32 numberOfBytesForCurrentNonIndexedFieldValue = 0;

                    // Portions hold rows relative to their start, so row 250,123 with a portion
                    // size of 100000 is local index 50,123 of portion 2.
                    int oidAtPortionStart = curPortionOfPackedValuesFileInMemory * numberOfFeaturesInOnePortionOfPackedValuesFile;
                    int oid = indexOfSortingOrder - oidAtPortionStart;

                    oidToValue.FillBufferByValue(oid, bytesForNonIndexedFieldValue, out numberOfBytesForCurrentNonIndexedFieldValue);

                    // A shape value must be exactly two doubles, the 16 bytes written by
                    // CreatePackedValuesFromValuesInFeatureClassForField.
                    if ((fieldInfo.FieldIndex == indexOfShapeFieldInSchema) && numberOfBytesForCurrentNonIndexedFieldValue != 16) //shape
                    {
                        throw new Exception("WRONG NUMBER OF BYTES IN VALUE FOR " + fieldInfo.FieldName + " FIELD (oid = " + indexOfSortingOrder + ")");
                    }


                    //
                    // resize if buffer is not big enough
                    //
                    if (valueOfShiftInBufferForNonIndexedFieldSubportion + 2 + numberOfBytesForCurrentNonIndexedFieldValue >= bufferOfNonIndexedValues.Length)
                    {
                        // Grows by the same 1.5 rule as the index-to-value writer, allowing for
                        // the 2 extra bytes reserved by the check above.
                        byte[] arrx = new byte[(int)(1.5 * (bufferOfNonIndexedValues.Length + 2 + numberOfBytesForCurrentNonIndexedFieldValue))];
                        Array.Copy(bufferOfNonIndexedValues, arrx, bufferOfNonIndexedValues.Length);
                        bufferOfNonIndexedValues = arrx;
                    }

                    // Strings and shapes get a length byte; numeric types are written at their
                    // fixed packed size without one.
                    if (fieldInfo.VariantTypeOfValue == 8 || fieldInfo.VariantTypeOfValue == 30)
                    {
                        //
                        // Write length marker that the values have variable length.
                        // The index attributes to value relationships have also such length marker
                        //

                        if (fieldInfo.FieldIndex == indexOfShapeFieldInSchema && numberOfBytesForCurrentNonIndexedFieldValue != 16)
                        {
                            throw new Exception("Incorrect number of bytes in value (must be 16): " + numberOfBytesForCurrentNonIndexedFieldValue);
                        }

                        // The length byte holds at most 255, so a longer string is cut there.
                        numberOfBytesForCurrentNonIndexedFieldValue = Math.Min(numberOfBytesForCurrentNonIndexedFieldValue, 255);
                        bufferOfNonIndexedValues[valueOfShiftInBufferForNonIndexedFieldSubportion++] =
                            (byte)numberOfBytesForCurrentNonIndexedFieldValue;
                    }

                    Array.Copy(bytesForNonIndexedFieldValue, 0, bufferOfNonIndexedValues, valueOfShiftInBufferForNonIndexedFieldSubportion,
                        numberOfBytesForCurrentNonIndexedFieldValue);
                    valueOfShiftInBufferForNonIndexedFieldSubportion += (uint)numberOfBytesForCurrentNonIndexedFieldValue;
                }

                // Zero means the current row closes a full portion.
                int numberOfObjectIDsPassed = (indexOfSortingOrder+1)%numberOfFeaturesInOnePortionOfPackedValuesFile;


                // A portion is flushed at its end or after the last row; only the filled bytes are
                // XORed and written.
                if ((numberOfObjectIDsPassed == 0) || (indexOfSortingOrder == countOfValuesInOneField - 1))
                {
                    int numberOfBytesBeingWrittenInBinaryStreamForNonIndexedFields = (int)valueOfShiftInBufferForNonIndexedFieldSubportion;
                    
                    // do XOR
                    DoXOR(bufferOfNonIndexedValues, numberOfBytesBeingWrittenInBinaryStreamForNonIndexedFields);

                    bwForNonIndexedFields.Write(bufferOfNonIndexedValues, 0, numberOfBytesBeingWrittenInBinaryStreamForNonIndexedFields);

                    // Advances the offset base so that records in the next portion point past the
                    // bytes already written.
                    currentOffsetInBinaryStreamForNonIndexedFields += valueOfShiftInBufferForNonIndexedFieldSubportion;

                    // created a new subportion
                    bufferOfNonIndexedValues = null;

                }

            }

            // Appends the record offsets, which completes the TOC layout described above.
            bwTOCForNonIndexedFields.Write(arrOffsets, 0, countOfValuesInOneField * 4);

            bwTOCForNonIndexedFields.Close();
            bwForNonIndexedFields.Close();


            // Releases the reloaded sorting maps once every record has been written.
            foreach (var fieldInfo in nonIndexedFieldsInfos)
            {
                fieldInfo.OidToIndexValue = null;
                fieldInfo.OidToIndexInSortingOrder = null;
            }

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        //
        // arrays with fixed size = 4-byte integers with sorting order of values that also can be used as inverted index for initial order of values
        //
        //
        // Index is used for sorting recordets
        //
        public void WriteFileWithSortingWeights(BusinessIndexFieldInfo nonIndexedFieldInfo, string filePath)
        {
            // Writes one 4-byte little-endian rank per row position, so the file size is 4 × the
            // number of rows. The sorting order [1,0,2] gives 01 00 00 00, 00 00 00 00, 02 00 00
            // 00.
            string pathOfDirectory = Path.GetDirectoryName(filePath);
            if (!Directory.Exists(pathOfDirectory))
            {
                Directory.CreateDirectory(pathOfDirectory);
            }


            // Reloads the serialized sorting order when ProcessField did not leave it in memory.
            if (nonIndexedFieldInfo.OidToIndexInSortingOrder == null)
            {
                InitFromSerializedData(nonIndexedFieldInfo);
            }

            OidToIndexValue indexInited = nonIndexedFieldInfo.OidToIndexInSortingOrder;
            
            int numberOfValues = indexInited.Length;

            // The whole file is built in memory first and then written in a single call.
            byte[] bytes = new byte[indexInited.Length * 4];

            for (int i = 0; i < numberOfValues; i++)
            {
                UInt32 val = (uint)indexInited[i];

                bytes[i*4] = (byte)val;
                bytes[i * 4 + 1] = (byte)(val >> 8);
                bytes[i * 4 + 2] = (byte)(val >> 16);
                bytes[i * 4 + 3] = (byte)(val >> 24);
            }

            //
            // write file for current index portion
            //
            StreamWriter swForCurrentOidValuesPortion = new StreamWriter(filePath);
            BinaryWriter bwForCurrentOidValuesPortion = new BinaryWriter(swForCurrentOidValuesPortion.BaseStream);
            // Writes the ranks built above in one call.
            bwForCurrentOidValuesPortion.Write(bytes);

            bwForCurrentOidValuesPortion.Close();

            indexInited = null;
            bytes = null;



            // Releases both maps and the byte array before the next field is processed.
            nonIndexedFieldInfo.OidToIndexValue = null;
            nonIndexedFieldInfo.OidToIndexInSortingOrder = null;

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }


        //
        // Sorting of all OIDs according to values in 
        //
        // no matter what the sort order is, the results shoudl be always the same on different machines (32bit and 64 bit).
        // So, we can sort simultaneously (!) arrays with index values of some field and get n-tuple of sorted field values (and these values do not fit in memory).
        //
        private void SortValuesOfNumericFields(PackedValues packedValues, FieldValueProvider fieldValueProvider, ref int[] oidToIndexInSortingOrder, ref int[] indexInSortingOrderToOID)
        {
            // Pairs each row position with its value and sorts positions by value. The result
            // fills position-to-rank when that array is given and rank-to-position always. Indexed
            // fields pass a null rank array, so only indexToOID is filled for them.
            IComparable[] values = new IComparable[packedValues.Count];
            int[] oids = new int[packedValues.Count];

            for (int i = 0; i < packedValues.Count; i++)
            {
                oids[i] = i;
                values[i] = fieldValueProvider.GetValue(i);
            }

            // The values array is used as the sort keys and the positions move with them;
            // NullComparer puts null values after all others.
            Array.Sort(values, oids, new NullComparer());

            for (int i = 0; i < oids.Length; i++)
            {
                if (oidToIndexInSortingOrder != null)
                {
                    oidToIndexInSortingOrder[oids[i]] = i;
                }

                indexInSortingOrderToOID[i] = oids[i];
            }

            values = null;
            oids = null;

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// Orders nulls after every non-null value and otherwise defers to the value's own
        /// CompareTo; for example, [3, null, 1] sorts to [1, 3, null].
        /// </summary>
        public class NullComparer : IComparer<IComparable>
        {
            public int Compare(IComparable x, IComparable y)
            {
                if (x == null && y == null)
                {
                    return 0;
                }

                if (x == null && y != null)
                {
                    return 1;
                }

                if (x != null && y == null)
                {
                    return -1;
                }

                // CompareTo of the built-in numeric and DateTime types throws when the two values
                // differ in type, so all values in one sort must share a type.
                return x.CompareTo(y);
            }
        }
        
        /// <summary>
        /// Pairs a key with an index and orders pairs by key, with nulls last, matching
        /// NullComparer.
        /// </summary>
        private class FieldValueForOIDItem : IComparable<FieldValueForOIDItem>
        {
            public int Index;
            public IComparable Key;

            public FieldValueForOIDItem(IComparable key, int idx)
            {
                Key = key;
                Index = idx;
            }


            #region IComparable<Item Members>

            public int CompareTo(FieldValueForOIDItem other)
            {
                if (Key == null && other.Key != null)
                {
                    return 1;
                }

                if (Key == null && other.Key == null)
                {
                    return 0;
                }

                if (Key != null && other.Key == null)
                {
                    return -1;
                }

                return Key.CompareTo(other.Key);
            }

            #endregion
        }

        /// <summary>
        /// Returns the key of a pair, in a form usable as a delegate for a projection.
        /// </summary>
        public static TKey GetKey<TKey, TValue>(KeyValuePair<TKey, TValue> pair)
        {
            return pair.Key;
        }

        /// <summary>
        /// Returns the value of a pair, in a form usable as a delegate for a projection.
        /// </summary>
        public static TValue GetValue<TKey, TValue>(KeyValuePair<TKey, TValue> pair)
        {
            return pair.Value;
        }
        #endregion

        #region Extract information about index and non-indexed fields from the dataset

        /// <summary>
        /// Reads the OID and the field through one cursor and appends one packed entry per row in
        /// cursor order, so entry i belongs to row position i. Entries are encoded by field type.
        /// Non-indexed and range-classified fields are also saved to disk. For ranged fields the
        /// range-index values are returned in place of the raw ones.
        /// </summary>
        private PackedValues CreatePackedValuesFromValuesInFeatureClassForField(
            BusinessIndexFieldInfo fieldInfo,
            string directory, string prefixToFieldNameInFileName,
            Int32 numberOfFeaturesInOnePortion)
        {
            string fieldName = fieldInfo.FieldName;
            IFeatureClass fc = this.m_featureClass;
            int numberOfOIDs = fc.FeatureCount(null);

            int fieldIndex = fc.FindField(fieldName);
            esriFieldType fieldType = fc.Fields.get_Field(fieldIndex).Type;

            string subFields = fc.OIDFieldName + "," + fieldName;
            // SubFields limits the fetch to the OID and this one field, which cuts the cost of
            // reading every row.
            IQueryFilter qf = new QueryFilterClass { SubFields = subFields };

            // A recycling cursor reuses one feature object, so each value is copied out before
            // NextFeature is called again.
            IFeatureCursor fcursor = fc.Search(qf, true);

            PackedValues packedValues = null;
            byte[] bytesForOneValue = new byte[1024];

            string fileWithPackedValues = Path.Combine(directory, prefixToFieldNameInFileName + fieldName + ".bin");

            int packedValuesCapacity = numberOfOIDs;
            // Capacity is set to the row count so that the list does not regrow while being
            // filled.
            packedValues = new PackedValues(packedValuesCapacity, 10);


            IFeature f;
            while ( (f = fcursor.NextFeature()) != null)
            {
                int oid = f.OID;
                object val = f.get_Value(fieldIndex);

                byte[] curBytes = null;

                // A null attribute becomes an empty entry of length 0, keeping the entry count
                // equal to the row count.
                if (val is DBNull)
                {
                    packedValues.Add(null, 0);
                }
                else if (fieldType == esriFieldType.esriFieldTypeInteger)
                {
                    // BitConverter uses the machine's byte order, and readers decode the bytes the
                    // same way.
                    curBytes = BitConverter.GetBytes((int)val);
                    packedValues.Add(curBytes, curBytes.Length);
                }
                else if (fieldType == esriFieldType.esriFieldTypeSmallInteger)
                {
                    curBytes = BitConverter.GetBytes((short)val);
                    packedValues.Add(curBytes, curBytes.Length);
                }
                else if (fieldType == esriFieldType.esriFieldTypeDouble)
                {
                    curBytes = BitConverter.GetBytes((double)val);
                    packedValues.Add(curBytes, curBytes.Length);
                }
                else if (fieldType == esriFieldType.esriFieldTypeSingle)
                {
                    curBytes = BitConverter.GetBytes((float)val);
                    packedValues.Add(curBytes, curBytes.Length);
                }
                else if (fieldType == esriFieldType.esriFieldTypeDate)
                {
                    // Dates are stored as OLE Automation doubles, so they sort and compare as
                    // plain numbers.
                    curBytes = BitConverter.GetBytes(((DateTime)val).ToOADate());
                    packedValues.Add(curBytes, curBytes.Length);
                }
                else if (fieldType == esriFieldType.esriFieldTypeGeometry)
                {
                    // Geometry is read as a point and stored as X then Y, 16 bytes in all. An
                    // empty point, or a failing QueryCoords, gives two NaN values.
                    IPoint pntGeom = (IPoint)val;
                    byte[] bytesX = null;
                    byte[] bytesY = null;

                    double x = Double.NaN;
                    double y = Double.NaN;
                    if (!pntGeom.IsEmpty)
                    {
                        try
                        {
                            pntGeom.QueryCoords(out x, out y);
                        }
                        catch { }
                    }

                    bytesX = BitConverter.GetBytes(x);
                    bytesY = BitConverter.GetBytes(y);

                    Array.Copy(bytesX, 0, bytesForOneValue, 0, bytesX.Length);
                    Array.Copy(bytesY, 0, bytesForOneValue, bytesX.Length, bytesY.Length);

                    packedValues.Add(bytesForOneValue, (bytesX.Length + bytesY.Length));
                }
                else if (fieldType == esriFieldType.esriFieldTypeString)
                {
                    if (val is DBNull) val = "";

                    string sVal = (string)val;
                    // The string is encoded into the 1024-byte scratch buffer; Encoding.GetBytes
                    // throws ArgumentException when the UTF-8 form needs more room than that.
                    int nNumberOfBytes = m_utf8Encoder.GetBytes(sVal, 0, sVal.Length, bytesForOneValue, 0);

                    packedValues.Add(bytesForOneValue, nNumberOfBytes);
                }
                else
                {
                    throw new Exception("Field " + fieldName + " has unsupported type " + fieldType);
                }

                // Collects memory and pumps UI messages whenever the OID value reaches a multiple
                // of 100000, as in OID 99999.
                if ((oid + 1) % 100000 == 0)
                {
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                    System.GC.Collect();
                    
                    Application.DoEvents();

                }
            }

            // Releases the COM cursor straight away, rather than leaving it for finalization.
            Marshal.ReleaseComObject(fcursor);
            fcursor = null;


            //
            // There is no sense to store uniqueValuesInIndex of classified fields, because these unique values are classified by ranges in any case
            //
            if (packedValues != null)
            {
                // Indexed, non-ranged fields keep their values only in memory; the writers reread
                // from disk only the non-indexed fields.
                if (fieldInfo.IsNonIndexed || fieldInfo.IsClassifiedByRanges)
                {
                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    packedValues.Save(fileWithPackedValues);
                }
            }

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();


            if (fieldInfo.IsClassifiedByRanges)
            {
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // Replaces the raw values with the range index of each row, so value numbering
                // groups rows by range.
                packedValues = CreatePackedValuesForIndexFieldClassifiedByRanges(fieldInfo, packedValues, prefixToFieldNameInFileName);
            }

            return packedValues;
        }

        /// <summary>
        /// Maps each row's integer value to its range index via GetRangeIndex and saves the result
        /// to the _Ranges file. The result becomes the field's packed values.
        /// </summary>
        private PackedValues CreatePackedValuesForIndexFieldClassifiedByRanges(BusinessIndexFieldInfo fieldInfo, 
            PackedValues packedUniqueValues,
            string prefixToFieldNameInFileName)
        {
            PackedValues packedValuesOut = null;


            string fileWithOrderedRanges = Path.Combine(m_directoryOfPackedValues, prefixToFieldNameInFileName + fieldInfo.FieldName + "_Ranges.bin");

            if (!File.Exists(fileWithOrderedRanges))
            {
                FieldValueProvider fvp = new FieldValueProvider(packedUniqueValues, fieldInfo.FieldType);

                // Entries are 2 bytes for small integers and 4 for integers; only these two types
                // add entries in the loop.
                int sizeOfValue = (fieldInfo.FieldType == esriFieldType.esriFieldTypeSmallInteger)
                                      ? 2
                                      : (fieldInfo.FieldType == esriFieldType.esriFieldTypeInteger) ? 4 : 10;
                packedValuesOut = new PackedValues(packedUniqueValues.Count, sizeOfValue);

                for (int i = 0; i < packedUniqueValues.Count; i++)
                {
                    // Values are converted to Int32 before lookup, so ranges are matched on whole
                    // numbers.
                    Int32 val = Convert.ToInt32(fvp.GetValue(i));
                    Int32 idxRange = fieldInfo.GetRangeIndex(val);
                    if (fieldInfo.FieldType == esriFieldType.esriFieldTypeInteger)
                    {
                        packedValuesOut.Add(BitConverter.GetBytes(idxRange));
                    }
                    else if (fieldInfo.FieldType == esriFieldType.esriFieldTypeSmallInteger)
                    {
                        packedValuesOut.Add(BitConverter.GetBytes((Int16)idxRange));
                    }
                }

                packedValuesOut.Save(fileWithOrderedRanges);
            }

            return packedValuesOut;
        }


        #endregion

        /// <summary>
        /// Removes the packed values and serialized data directories with everything in them.
        /// Errors such as a missing directory or a locked file are ignored, and the final output
        /// directories are left untouched.
        /// </summary>
        public void DeleteTemporaryFiles()
        {
            try
            {
                Directory.Delete(m_directoryOfPackedValues, recursive: true);
            }
            catch { }

            try
            {
                Directory.Delete(m_directoryOfSerializedFiles, recursive: true);
            }
            catch { }
        }
    }
}

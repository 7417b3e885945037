/*
 * Builds on-disk Lucene indexes of a table's searchable text values, with one index per field,
 * plus a binary side file that maps each Lucene document back to the table rows holding that
 * value. The static entry point groups row OIDs by distinct field value and hands each field's
 * values and OID lists to BuildIndex. BuildIndex turns them into a lazy sequence of document
 * records and passes that to the static CreateLuceneIndex overload. That overload writes the
 * index, in one directory or in fixed-size portions, and then writes the OID map. The document
 * sequence is enumerated several times, so it is regenerated on each pass and must give the same
 * order every time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Lucene.Net.Index;
using Lucene.Net.Analysis;
using Lucene.Net.Store;
using Lucene.Net.Documents;
using Lucene.Net.QueryParsers;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;
using BABusinessObjectsLib;
using Lucene.Net.Util;
using Field = Lucene.Net.Documents.Field;

namespace dalraRa.BAAddBusinessListings.BusinessIndexBuilder
{
    /// <summary>
    /// Exposed to COM with no generated class interface, so COM clients reach only the public
    /// static and instance methods through late binding or explicit interfaces.
    /// </summary>
    [Guid("5EABB71D-28FE-446B-9730-01683B44EB18")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class LuceneIndexBuilder
    {
        /// <summary>
        /// Composite format for portion subdirectory names; {0} receives the zero-based portion
        /// number, so the first portion lands in "IndexPart_0".
        /// </summary>
        public const string DefaultFormatOfDirNameOfIndexPortion = "IndexPart_{0}";
        public const int DefaultRAMBufferSizeMB = 100;

        /// <summary>
        /// Builds one index per searchable, non-type field under LuceneIndexPath/&lt;field
        /// name&gt;, choosing the analyzer from a marker file beside the standard search metadata.
        /// </summary>
        public static void CreateLuceneIndex(IABLMainDatasetInfo businessDataInfo)
        {
            var schemaPath = Path.Combine(Path.GetDirectoryName(
                SearchFactory.StandardSearchMetadata), "LuceneIndex");

            var snowballFilePath = Path.Combine(schemaPath, "SnowballAnalyzer");
            // The presence of a "SnowballAnalyzer" file switches on stemming, and its trimmed text
            // is passed on as the Snowball stemmer language.
            var useSnowballAnalyzer = File.Exists(snowballFilePath);
            var snowballLanguage = useSnowballAnalyzer ? File.ReadAllText(snowballFilePath).Trim() : null;

            for (int i = 0; i < ((IABLMainDataFieldInfos)businessDataInfo.FieldInfos).Count; i++)
            {
                var field = ((IABLMainDataFieldInfos)businessDataInfo.FieldInfos)[i];
                // Non-searchable fields and type fields get no index directory at all.
                if (!field.Searchable || field is IABLMainDataTypeFieldInfo) continue;

                // Every value is converted to string, so numeric fields are indexed by their
                // string form.
                var valueToOIDs = GetValueToOIDs<string>((ITable)businessDataInfo.FeatureClass, field.Name);
                // Keys and the key/value pairs come from the same unchanged dictionary, so
                // position i of indexToValue lines up with array i of indexToOIDs.
                var indexToValue = valueToOIDs.Keys.Cast<object>();
                var indexToOIDs = new ArrayOfArrays<int>();
                foreach (var kvp in valueToOIDs)
                {
                    indexToOIDs.AddArray(kvp.Value);
                }

                var builder = new LuceneIndexBuilder();
                // Passes no additional values and a portion size of 0, so each field's index is
                // written as a single unportioned directory.
                builder.BuildIndex(indexToValue, indexToOIDs, null, 
                    Path.Combine(businessDataInfo.LuceneIndexPath, field.Name),
                    useSnowballAnalyzer, snowballLanguage,
                    field.Name, 0, DefaultFormatOfDirNameOfIndexPortion, DefaultRAMBufferSizeMB);
            }
        }

        /// <summary>
        /// Groups row OIDs by field value, for example rows 1, 2 and 3 with values "A", "B", "A"
        /// give {"A": [1, 3], "B": [2]}; a missing field gives an empty dictionary.
        /// </summary>
        public static Dictionary<T, List<int>> GetValueToOIDs<T>(ITable table, string fieldName)
        {
            var result = new Dictionary<T, List<int>>();

            var fieldId = table.FindField(fieldName);
            if (fieldId >= 0)
            {
                var queryFilter = new QueryFilterClass();
                // Only the OID and the requested field are fetched, which keeps the scan over
                // large tables light.
                queryFilter.SubFields = table.OIDFieldName + "," + fieldName;
                // A recycling cursor may reuse one row object, so each row's value and OID are
                // read at once, before the next NextRow call.
                var cursor = table.Search(queryFilter, true);
                IRow row;

                while ((row = cursor.NextRow()) != null)
                {
                    var value = row.get_Value(fieldId);
                    // Null and DBNull values are dropped, so rows without a value never appear in
                    // any OID list.
                    if (value == null || value is DBNull) continue;
                    // Values that are not already T are converted with Convert.ChangeType, which
                    // throws if a value cannot become T.
                    var key = value is T ? (T)value : (T)Convert.ChangeType(value, typeof(T));
                    List<int> list = null;
                    if (result.TryGetValue(key, out list))
                    {
                        list.Add(row.OID);
                    }
                    else
                    {
                        list = new List<int>();
                        list.Add(row.OID);
                        result.Add(key, list);
                    }
                }
            }

            return result;
        }

        public LuceneIndexBuilder()
        {
        }

        /// <summary>
        /// Indexes values under the given Lucene field and always writes the OID map as
        /// "DocIndexToOIDs.bin" inside indexDirectory; no additional stored field is written
        /// because its field name is passed as null.
        /// </summary>
        public void BuildIndex(IEnumerable<object> uniqueIndexToValue, ArrayOfArrays<int> uniqueIndexToOIDs,
            IEnumerable<string> valuesOfAdditionalLuceneField, string indexDirectory,
            bool useSnowballAnalyzer, string stemmerLanguageForSnowbalAnalyzer, string luceneField, 
            int maxNumberOfDocsInOnePortionOfIndex, string formatOfDirNameOfIndexPortion, int RAMBufferSizeMB)
        {
            // Nothing is read yet; the returned sequence is lazy and runs only when
            // CreateLuceneIndex enumerates it.
            var documentsData = GetLuceneDocuments(uniqueIndexToValue, uniqueIndexToOIDs, valuesOfAdditionalLuceneField);
            CreateLuceneIndex(documentsData, indexDirectory, "DocIndexToOIDs.bin",
                useSnowballAnalyzer, stemmerLanguageForSnowbalAnalyzer, luceneField, null, maxNumberOfDocsInOnePortionOfIndex,
                formatOfDirNameOfIndexPortion, RAMBufferSizeMB);
        }

        #region Get Lucene Documents

        /// <summary>
        /// Yields one record per non-null value, pairing it with the OID array at the same position
        /// and, when given, the next additional string.
        /// </summary>
        public IEnumerable<ABLLuceneDocumentData> GetLuceneDocuments(IEnumerable<object> indexToValue, ArrayOfArrays<int> indexToOIDs,
            IEnumerable<string> valuesOfAdditionalLuceneField)
        {
            // A single record instance is reused and overwritten for each value, so a consumer
            // must take what it needs before advancing the sequence.
            ABLLuceneDocumentData lastDocumentData = null;
            var count = 0; var realUniqueCount = 0;

            IEnumerator<string> enumeratorOfAdditionalStrings = null;
            if (valuesOfAdditionalLuceneField != null)
            {
                enumeratorOfAdditionalStrings = valuesOfAdditionalLuceneField.GetEnumerator();
                enumeratorOfAdditionalStrings.Reset();
            }

            count = indexToOIDs.Count;

            foreach (var cValue in indexToValue)
            {
                // A null entry still advances the position, so later values keep their match with
                // the OID array at the same index.
                if (cValue is DBNull || cValue == null)
                {
                    realUniqueCount++;
                    continue;
                }

                string strValue = "";
                if (enumeratorOfAdditionalStrings != null)
                {
                    // The additional strings advance only for non-null values, so they must be
                    // listed once per non-null value, in the same order.
                    enumeratorOfAdditionalStrings.MoveNext();
                    strValue = enumeratorOfAdditionalStrings.Current;
                }

                var curOIDs = indexToOIDs[realUniqueCount];
                var value2 = (string)cValue;

                if (lastDocumentData == null)
                {
                    lastDocumentData = new ABLLuceneDocumentData(value2, strValue, curOIDs);
                }
                else
                {
                    // reuse previous document
                    lastDocumentData.Name = value2;
                    lastDocumentData.AdditionalInfo = strValue;
                    lastDocumentData.IDs = curOIDs;
                }

                yield return lastDocumentData;

                realUniqueCount++;
            }
        }
        #endregion

        #region Create Lucene index

        /// <summary>
        /// Writes documents into indexDir, or into numbered portion subdirectories when
        /// numberOfDocumentsInOnePortion is positive, and then records the analyzer choice and the
        /// document-to-OID map.
        /// </summary>
        public static void CreateLuceneIndex(IEnumerable<ABLLuceneDocumentData> documentsData,
            string indexDir,
            string docIndexToOIDsBaseFileName, bool useSnowballAnalyzer,
            string stemmerLanguageForSnowballAnalyser,
            string luceneFieldForName, string luceneFieldForAdditionalData,
            int numberOfDocumentsInOnePortion, string formatOfDirNameOfIndexPortion, int RAMBufferSizeMB)
        {
            if (!System.IO.Directory.Exists(indexDir)) System.IO.Directory.CreateDirectory(indexDir);

            // Both analyzers target LuceneVersion.LUCENE_30; the Snowball one also stems with the
            // given language.
            Analyzer localAnalyzer = null;
            if (!useSnowballAnalyzer)
            {
                localAnalyzer = new Lucene.Net.Analysis.Standard.StandardAnalyzer(Lucene.Net.Util.LuceneVersion.LUCENE_30);
            }
            else
            {
                localAnalyzer = new Lucene.Net.Analysis.Snowball.SnowballAnalyzer(Lucene.Net.Util.LuceneVersion.LUCENE_30, stemmerLanguageForSnowballAnalyser);
            }

            Lucene.Net.Store.Directory localDirectory = null;
            IndexWriter localIndexWriter = null;

            // for mulitple portions
            string curPortionIndexDir = null;
            // With no portion size, one writer over indexDir is opened up front and kept open for
            // the whole loop; OpenMode.CREATE replaces any index already there.
            if (numberOfDocumentsInOnePortion <= 0)
            {
                //create single directory
                curPortionIndexDir = indexDir;
                localDirectory = Lucene.Net.Store.FSDirectory.Open(new System.IO.DirectoryInfo(indexDir));

                localIndexWriter = new IndexWriter(localDirectory, new IndexWriterConfig(Lucene.Net.Util.LuceneVersion.LUCENE_30, localAnalyzer) { OpenMode = 
                    OpenMode.CREATE });
                localIndexWriter.Config.RAMBufferSizeMB = RAMBufferSizeMB;
            }

            // Count() runs through the whole lazy sequence once more before the write loop starts.
            var totalCount = documentsData.Count();
            var index = 0;
            foreach (var documentData in documentsData)
            {
                // for multiple index part support
                if (numberOfDocumentsInOnePortion > 0 && index % numberOfDocumentsInOnePortion == 0)
                {
                    // With a portion size of 3 and 7 documents, indexes 0, 3 and 6 open
                    // IndexPart_0, IndexPart_1 and IndexPart_2, and each portion gets its own new
                    // writer.
                    var portionIndex = index / numberOfDocumentsInOnePortion;
                    var curPortionIndexDirname = Path.Combine(indexDir, 
                        string.Format(formatOfDirNameOfIndexPortion, portionIndex));
                    curPortionIndexDir = curPortionIndexDirname;

                    if (!System.IO.Directory.Exists(curPortionIndexDirname))
                    {
                        System.IO.Directory.CreateDirectory(curPortionIndexDirname);
                    }

                    localDirectory = Lucene.Net.Store.FSDirectory.Open(curPortionIndexDirname);
                    localIndexWriter = new IndexWriter(localDirectory, new IndexWriterConfig(Lucene.Net.Util.LuceneVersion.LUCENE_30, localAnalyzer) { OpenMode = OpenMode.CREATE });
                    localIndexWriter.Config.RAMBufferSizeMB = RAMBufferSizeMB;

                    // free previously used resources
                    GC.Collect();
                    // A forced full collection runs after each new portion writer opens, and again
                    // every 250000 documents.
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                }

                var luceneDoc = new Document();
                // The name is stored and analyzed so it can be searched and returned; term vectors
                // are not kept.
                luceneDoc.Add(new Field(luceneFieldForName, documentData.Name,
                    Field.Store.YES, Field.Index.ANALYZED, Field.TermVector.NO));

                // Additional data is stored for retrieval but not indexed, and a null becomes an
                // empty string.
                if (!String.IsNullOrEmpty(luceneFieldForAdditionalData))
                {
                    luceneDoc.Add(new Field(luceneFieldForAdditionalData,
                        documentData.AdditionalInfo ?? "",
                        Field.Store.YES, Field.Index.NO, Field.TermVector.NO));
                }

                localIndexWriter.AddDocument(luceneDoc);

                // write index data
                if (numberOfDocumentsInOnePortion > 0 && (index + 1) % numberOfDocumentsInOnePortion == 0)
                {
                    // A portion is closed as soon as it holds exactly the portion size; clearing
                    // the references makes the final FinishIndexWriting a no-op when the count
                    // divides evenly.
                    FinishIndexWriting(localIndexWriter, localDirectory, curPortionIndexDir);
                    localIndexWriter = null;
                    localDirectory = null;
                }

                index++;

                if (index % 250000 == 0)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                }
            }

            // Closes the single writer or the last partial portion; Lucene document numbers follow
            // the order of addition, which the OID map relies on.
            FinishIndexWriting(localIndexWriter, localDirectory, curPortionIndexDir);
            localIndexWriter = null;
            localDirectory = null;

            if (useSnowballAnalyzer)
            {
                // The marker file written here is the one the static entry point looks for to pick
                // the Snowball analyzer.
                File.WriteAllText(Path.Combine(indexDir, "SnowballAnalyzer"), stemmerLanguageForSnowballAnalyser);
            }

            // The map is built from another pass over the same sequence, so document order must
            // match the order used for writing.
            CreateIndexToOIDsFile(indexDir, docIndexToOIDsBaseFileName, documentsData);
        }

        /// <summary>
        /// Merges into one segment, closes the writer and, for an in-memory directory, copies its
        /// files into outputIndexDir; a null writer or directory makes it do nothing.
        /// </summary>
        public static void FinishIndexWriting(IndexWriter indexWriter, Lucene.Net.Store.Directory directory, string outputIndexDir)
        {
            if (indexWriter == null || directory == null) return;

            indexWriter.ForceMerge(1);
            indexWriter.Dispose();

            if (directory is RAMDirectory)
            {
                //save to hard drive
                var fsDirectory = FSDirectory.Open(outputIndexDir);
                foreach (var file in directory.ListAll()) directory.Copy(fsDirectory, file, file, IOContext.DEFAULT);
                fsDirectory.Dispose();
            }

            directory.Dispose();
        }
        #endregion

        #region Create Index to OIDs file
        /// <summary>
        /// Writes the document-to-OID map in two passes, first sizing the arrays, then filling
        /// them, and stores every number in three bytes.
        /// </summary>
        public static void CreateIndexToOIDsFile(string directory, string baseFileName, IEnumerable<ABLLuceneDocumentData> documentsData)
        {
            var N = 0;
            var count = 0;
            foreach (var docData in documentsData)
            {
                N += docData.IDs.Length;
                count++;
            }

            var indexesArray= new byte[count * 3];
            var idsArray = new byte[N * 3];
            var bytesOfInt32 = new byte[4];

            N = 0;
            var docIndex = 0;
            // For documents with OIDs [5, 9] and [7], the start offsets are 0 and 2 and the ID
            // bytes hold 5, 9, 7; a reader takes offset i and offset i+1 to get document i's OIDs.
            foreach (var docData in documentsData)
            {
                // AddOIDsMap
                bytesOfInt32 = BitConverter.GetBytes(N);
                // write three bytes to indexesOfIDs...
                indexesArray[docIndex * 3] = bytesOfInt32[0];
                // Only the first three bytes from BitConverter are kept, so offsets and OIDs
                // round-trip only below 16,777,216.
                indexesArray[docIndex * 3 + 1] = bytesOfInt32[1];
                indexesArray[docIndex * 3 + 2] = bytesOfInt32[2];

                foreach (var id in docData.IDs)
                {
                    bytesOfInt32 = BitConverter.GetBytes(id);
                    idsArray[N * 3] = bytesOfInt32[0];
                    idsArray[N * 3 + 1] = bytesOfInt32[1];
                    idsArray[N * 3 + 2] = bytesOfInt32[2];
                    N ++;
                }
                docIndex++;
            }


            var fileName = Path.Combine(directory, baseFileName);
            // The StreamWriter's base stream creates or overwrites the file, and BinaryWriter
            // writes the raw bytes to it.
            using (var writer = new BinaryWriter((new StreamWriter(fileName)).BaseStream))
            {
                // Layout: an Int32 byte length of the offset block, then the offset block, then
                // the ID block filling the rest of the file.
                writer.Write(indexesArray.Length);
                writer.Write(indexesArray);
                writer.Write(idsArray);
                writer.Close();
            }
        }
        #endregion

        #region Does Index Exist
        /// <summary>
        /// Reports whether the folder holds a readable Lucene index, opening it as a file-system
        /// directory.
        /// </summary>
        public static bool DoesIndexExist(string indexPath)
        {
            return DirectoryReader.IndexExists(FSDirectory.Open(new DirectoryInfo(indexPath)));
        }
        #endregion
    }
}

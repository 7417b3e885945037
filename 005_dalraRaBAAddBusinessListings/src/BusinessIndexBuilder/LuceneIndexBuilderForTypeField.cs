/*
 * Builds a Lucene index of business types, passing each type's name, code and the feature OIDs
 * that carry that code to LuceneIndexBuilder.CreateLuceneIndex. BuildIndex groups the feature
 * class's unique values and their OIDs by code. GetBusinessTypesFromBizGDB reads a name and code
 * from every row of the lookup table. CreateIndexForBusinessType joins the two on the code and
 * indexes only the types present in both. The index goes into a subfolder of the index directory
 * named after the feature class field. BusinessTypeInfo carries one type through the join, and
 * SettingsForBusinessType bundles the table, field names and unique values the builder reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using dalraRa.BAAddBusinessListings.LuceneIndexService;
using Lucene.Net.Store;
using Lucene.Net.Documents;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.QueryParsers;
using Lucene.Net.Search;
using Lucene.Net.Index;
using dalraRa.Common;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using System.Windows.Forms;

namespace dalraRa.BAAddBusinessListings.BusinessIndexBuilder
{
    public class LuceneIndexBuilderForTypeField
    {
        /// <summary>
        /// Table, field names and unique values for the single type field this builder indexes.
        /// </summary>
        SettingsForBusinessType m_settingsForSIC;

        string m_indexDir;

        /// <summary>
        /// Passed unchanged to CreateLuceneIndex.
        /// </summary>
        bool m_useSnowballAnalyzer;
        string m_stemmerLanguage;

        public LuceneIndexBuilderForTypeField(string indexDir, 
            SettingsForBusinessType settingsForSIC,
            bool useSnowballAnalyzer, 
            string stemmerLanguage)
        {
            m_indexDir = indexDir;
            m_settingsForSIC = settingsForSIC;

            m_useSnowballAnalyzer = useSnowballAnalyzer;
            m_stemmerLanguage = stemmerLanguage;
        }

        public void BuildIndex()
        {

            // Points the debug log's relative-path base at the directory two levels above the file
            // name that DebugLog_.GetCallerFileName(1) returns.
            Debug_.DebugLogInstance.PathToFormRelativeFilePath
                = Path.GetDirectoryName(Path.GetDirectoryName(
                    DebugLog_.GetCallerFileName(1)));

            
            BusinessTypeInfo[] businessTypesFromBizGdb = GetBusinessTypesFromBizGDB(m_settingsForSIC);

            Dictionary<String, BusinessTypeInfo> businessTypeCodeToInfoFromFC
                    = new Dictionary<String, BusinessTypeInfo>();


            // Unique values with the same code share one BusinessTypeInfo, and their OID lists are
            // appended in enumeration order. For example, null with OIDs {1,2} and "" with {5} end
            // up as one "" entry holding {1,2,5}.
            foreach (UniqueValueInfo uniqueValueInfo in m_settingsForSIC.UniqueValuesWithOIDs)
            {
                // The cast needs every unique value to be a string or null; any other type throws
                // InvalidCastException here.
                String key = (String)uniqueValueInfo.UniqueValue;

                BusinessTypeInfo businessTypeInfo = null;
                if (key == null)
                {
                    // Null codes are keyed as "" because Dictionary rejects null keys.
                    key = "";
                }

                if (businessTypeCodeToInfoFromFC.TryGetValue(key, out businessTypeInfo) == false)
                {
                    // Feature-class entries get an empty name; the join later takes the name from
                    // the lookup table instead.
                    businessTypeInfo = new BusinessTypeInfo("", key);
                    businessTypeCodeToInfoFromFC.Add(key, businessTypeInfo);
                }

                if (businessTypeInfo == null)
                {
                    throw new Exception("Exception in LuceneIndexBuilderForSICandNAICS#ProcessBusinessTypeValue(): businessTypeInfo == null");
                }

                businessTypeInfo.OIDs.AddRange(uniqueValueInfo.OIDs);
            }

            // Example: indexDir "idx" and FieldNameInFC "SIC" give the index directory "idx\SIC".
            CreateIndexForBusinessType(businessTypesFromBizGdb, businessTypeCodeToInfoFromFC,
                Path.Combine(m_indexDir, m_settingsForSIC.FieldNameInFC));
        }

        private void CreateIndexForBusinessType(BusinessTypeInfo[] businessTypesFromBizGdb, 
                                                    Dictionary<String, BusinessTypeInfo> businessTypeCodeToInfoFromFC,
                                                    String luceneIndexDirectory)
        {
            List<ABLLuceneDocumentData> usedBusinessTypeData
                        = new List<ABLLuceneDocumentData>();

            // Only codes found both in the lookup table and among the feature class values become
            // documents. Table codes with no features, and feature codes missing from the table,
            // are dropped.
            foreach (BusinessTypeInfo businessTypeFromBizGDB in businessTypesFromBizGdb)
            {
                if (businessTypeFromBizGDB == null)
                {
                    // Null slots are table rows that could not be read in
                    // GetBusinessTypesFromBizGDB.
                    continue;
                }

                String digitalCode = businessTypeFromBizGDB.DigitalCode;

                BusinessTypeInfo businessTypeFromFC;
                if (businessTypeCodeToInfoFromFC.TryGetValue(digitalCode, out businessTypeFromFC) &&
                    businessTypeFromFC != null)
                {
                    ABLLuceneDocumentData businessTypeData 
                        = new ABLLuceneDocumentData(businessTypeFromBizGDB.Name, digitalCode, 
                        businessTypeFromFC.OIDs.ToArray());

                    usedBusinessTypeData.Add(businessTypeData);
                }
            }

            // The bin file name, field names and numeric arguments are passed as they stand.
            LuceneIndexBuilder.CreateLuceneIndex(
                  usedBusinessTypeData,        
                  luceneIndexDirectory,
                  "DocIndexToOIDs.bin",
                  m_useSnowballAnalyzer,
                  m_stemmerLanguage,
                  "DESCRIPTION",
                  "DIGITAL_CODE",
                  0,
                  "",
                  100
                );
        }

        private BusinessTypeInfo[] GetBusinessTypesFromBizGDB(
            SettingsForBusinessType settingsForBusinessType)
        {

            ITable bizGdbTable = settingsForBusinessType.BizGdbTable;

            int rowsCount = bizGdbTable.RowCount(null);

            // Sized from RowCount(null) before the cursor runs; slot i holds the i-th row the
            // cursor returns.
            BusinessTypeInfo[] businessTypesFromBizGDB
                                    = new BusinessTypeInfo[rowsCount];

            // A null filter visits every row. The true argument requests a recycling cursor, which
            // reuses one row object, so each row's values are read before the next NextRow call.
            ICursor cursor = bizGdbTable.Search(null, true);

            int i = 0; IRow row = null;
            // As named here, indexOfFieldSIC is the description column and indexOfFieldNAICS the
            // code column.
            int indexOfFieldSIC = bizGdbTable.FindField(
                settingsForBusinessType.DescriptionFieldNameInBizGdbTable);

            int indexOfFieldNAICS = bizGdbTable.FindField(
                settingsForBusinessType.ValueFieldNameInBizGdbTable);

            while ((row = cursor.NextRow()) != null)
            {
                try
                {
                    string key = row.get_Value(indexOfFieldNAICS).ToString();

                    // Both casts require string cells, so a null or numeric cell throws. The
                    // message box shows the error and the slot stays null, while i still advances
                    // so later rows keep their positions.
                    String Name = (String)row.get_Value(indexOfFieldSIC);
                    String digitalCode = (String)row.get_Value(indexOfFieldNAICS);
                    
                    businessTypesFromBizGDB[i] = new BusinessTypeInfo(Name, digitalCode);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                }

                i++;
            }
            return businessTypesFromBizGDB;
        }

    }

    /// <summary>
    /// OIDs grow in place during grouping, and a new instance always starts with an empty list.
    /// </summary>
    [Serializable()]
    public class BusinessTypeInfo
    {

        public String Name;
        public String DigitalCode;

        public List<int> OIDs;

        public BusinessTypeInfo(String name, String digitalCode)
        {
            Name = name;
            DigitalCode = digitalCode;
            OIDs = new List<int>();
        }

        /// <summary>
        /// Static form of reading Name, usable where a method taking a BusinessTypeInfo is
        /// expected.
        /// </summary>
        public static String GetName(BusinessTypeInfo businessTypeInfo)
        {
            return businessTypeInfo.Name;
        }

        override public String ToString()
        {
            // Example: Name "Bakery", code "5461" and 3 OIDs give "Bakery(5461): 3 ids". An empty
            // name gives "5461: 3 ids", and an empty code gives "Bakery: 3 ids".
            bool bNameExists = !String.IsNullOrEmpty(Name);
            return Name
                + ((!String.IsNullOrEmpty(DigitalCode)) ? 
                         ((bNameExists ? "(" : "") + DigitalCode + (bNameExists ? ")" : "")) : "")
                + ": " + OIDs.Count + " ids";
        }
    }

    /// <summary>
    /// A struct, so copies duplicate the fields but still refer to the same table and enumerable.
    /// </summary>
    public struct SettingsForBusinessType
    {
        public string FieldNameInFC;
        public string ValueFieldNameInBizGdbTable;
        public string DescriptionFieldNameInBizGdbTable;

        public ITable BizGdbTable;

        /// <summary>
        /// Enumerated once per BuildIndex call to build the code-to-OIDs grouping.
        /// </summary>
        public IEnumerable<UniqueValueInfo> UniqueValuesWithOIDs;

        public SettingsForBusinessType(string fieldNameInFC,
            string valueFieldNameInBizGdbTable,
            string descriptionFieldNameInBizGdbTable,
            ITable bizGdbTable,
            IEnumerable<UniqueValueInfo> uniqueValuesWithOIDs)
        {
            FieldNameInFC = fieldNameInFC;
            ValueFieldNameInBizGdbTable = valueFieldNameInBizGdbTable;
            DescriptionFieldNameInBizGdbTable = descriptionFieldNameInBizGdbTable;
            BizGdbTable = bizGdbTable;
            UniqueValuesWithOIDs = uniqueValuesWithOIDs;
        }
    }
}

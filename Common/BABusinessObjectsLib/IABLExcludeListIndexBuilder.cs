using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.Geodatabase;

namespace BABusinessObjectsLib
{
    /// <summary>
    /// Builds the exclude list of a standard data update: the OIDs of the standard listings
    /// whose ID is also found in the user's table, so that the update's rows replace them.
    /// </summary>
    public interface IABLExcludeListIndexBuilder
    {
        void BuildIndex(ITable table, string idField, string standardMetadataPath, string datasetID, string excludeListFilePath);
    }

    public class ABLExcludeListIndexBuilderClass : IABLExcludeListIndexBuilder
    {
        /// <summary>
        /// The standard listings are read through their metadata; their ID field has the same
        /// name as the user's. The file holds the count (int32) then the sorted OIDs (int32 each).
        /// </summary>
        public void BuildIndex(ITable table, string idField, string standardMetadataPath, string datasetID, string excludeListFilePath)
        {
            var ids = new HashSet<string>();
            int idIndex = table.FindField(idField);
            if (idIndex < 0)
                throw new System.ArgumentException("Field not found: " + idField);
            ICursor cursor = table.Search(null, false);
            IRow row;
            while ((row = cursor.NextRow()) != null)
            {
                object value = row.get_Value(idIndex);
                if (value != null && !(value is System.DBNull))
                    ids.Add(value.ToString());
            }

            var standard = new ABLMainDatasetInfoClass();
            standard.Load(standardMetadataPath);
            var standardTable = (ITable)standard.FeatureClass;
            if (standardTable == null)
                throw new FileNotFoundException("The business listings data is not found", standardMetadataPath);
            int standardIdIndex = standardTable.FindField(idField);
            if (standardIdIndex < 0)
                throw new System.ArgumentException("Field not found in the business listings: " + idField);

            var oids = new List<int>();
            cursor = standardTable.Search(null, false);
            while ((row = cursor.NextRow()) != null)
            {
                object value = row.get_Value(standardIdIndex);
                if (value != null && !(value is System.DBNull) && ids.Contains(value.ToString()))
                    oids.Add(row.OID);
            }
            oids.Sort();

            using (var writer = new BinaryWriter(File.Create(excludeListFilePath)))
            {
                writer.Write(oids.Count);
                foreach (int oid in oids)
                    writer.Write(oid);
            }
        }
    }
}

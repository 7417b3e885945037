/*
 * Builds, for each additional table, a map from ID text to row OIDs, then walks the main feature
 * class and adds one Relation element for each feature whose ID has matching rows. Everything is
 * gathered under a BDR root, which the returned file object writes out. SetMainLayer must be
 * called before BuildBDR. AddAdditionalTable calls accumulate, and their order becomes each Table
 * element's Index. The builder keeps the main layer and tables between builds, so BuildBDR can run
 * again and yields a fresh tree each time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace BDSLib
{
    /// <summary>The relations of a BDS layer's main layer to its additional tables, as built.</summary>
    public interface IBDRFile
    {
        void WriteFile(string fileName);
    }

    /// <summary>
    /// Builds the relation file (.bdr) of a BDS layer: for each feature of the main layer (by its ID
    /// field), the rows of each additional table with the same ID (by the table's ID field).
    /// </summary>
    public interface IBDRBuilder
    {
        void SetMainLayer(IFeatureClass mainClass, string idField);
        void AddAdditionalTable(ITable table, string idField);
        IBDRFile BuildBDR(ITrackCancel trackCancel);
    }

    public class BDRBuilderClass : IBDRBuilder
    {
        private IFeatureClass m_mainClass;
        private string m_mainIdField;
        /// <summary>
        /// Each table with the name of its ID field, in the order added; the position in this list
        /// is written as the Table element's Index.
        /// </summary>
        private readonly List<KeyValuePair<ITable, string>> m_tables = new List<KeyValuePair<ITable, string>>();

        private class BDRFile : IBDRFile
        {
            /// <summary>
            /// Set by BuildBDR; WriteFile saves it as the document root, replacing any existing
            /// file of that name.
            /// </summary>
            public XElement Root;

            public void WriteFile(string fileName)
            {
                new XDocument(Root).Save(fileName);
            }
        }

        public void SetMainLayer(IFeatureClass mainClass, string idField)
        {
            m_mainClass = mainClass;
            m_mainIdField = idField;
        }

        public void AddAdditionalTable(ITable table, string idField)
        {
            m_tables.Add(new KeyValuePair<ITable, string>(table, idField));
        }

        public IBDRFile BuildBDR(ITrackCancel trackCancel)
        {
            if (m_mainClass == null)
                throw new InvalidOperationException("The main layer is not set.");
            // A null main ID field name is written as an empty attribute rather than left out.
            XElement root = new XElement("BDR", new XAttribute("IDField", m_mainIdField ?? ""));
            for (int t = 0; t < m_tables.Count; t++)
            {
                ITable table = m_tables[t].Key;
                // FindField gives a negative index for an unknown name, which stops the whole
                // build; Table elements built for earlier tables are dropped along with it.
                int idIndex = table.FindField(m_tables[t].Value);
                if (idIndex < 0)
                    throw new ArgumentException("Field " + m_tables[t].Value + " is not found in the additional table.");
                // Row OIDs of the table by ID.
                Dictionary<string, List<int>> rowsById = new Dictionary<string, List<int>>(StringComparer.Ordinal);
                ICursor cursor = table.Search(null, false);
                for (IRow row = cursor.NextRow(); row != null; row = cursor.NextRow())
                {
                    // IDs are compared as invariant-culture text with ordinal, case-sensitive
                    // keys, so an integer 5 in one table matches the text "5" in the other, while
                    // "a1" and "A1" do not; a null value becomes an empty string.
                    string id = Convert.ToString(row.get_Value(idIndex), CultureInfo.InvariantCulture);
                    List<int> list;
                    if (!rowsById.TryGetValue(id, out list))
                        rowsById[id] = list = new List<int>();
                    list.Add(row.OID);
                }

                XElement tableElement = new XElement("Table", new XAttribute("Index", t), new XAttribute("IDField", m_tables[t].Value));
                // When the main layer has no field of that name, each feature's OID is used as its
                // ID instead.
                int mainIdIndex = m_mainClass.FindField(m_mainIdField);
                IFeatureCursor features = m_mainClass.Search(null, false);
                for (IFeature feature = features.NextFeature(); feature != null; feature = features.NextFeature())
                {
                    // Cancellation is checked once per main feature, for every table; it surfaces
                    // as OperationCanceledException, and no file object is returned.
                    if (trackCancel != null && !trackCancel.Continue())
                        throw new OperationCanceledException();
                    string id = mainIdIndex < 0 ? feature.OID.ToString(CultureInfo.InvariantCulture)
                        : Convert.ToString(feature.get_Value(mainIdIndex), CultureInfo.InvariantCulture);
                    List<int> rows;
                    // Example: rows with OIDs 3 and 7 have ID "A"; a feature with OID 12 and ID
                    // "A" gets Relation FID="12" Rows="3,7". A feature with no matching rows gets
                    // no element at all.
                    if (rowsById.TryGetValue(id, out rows))
                        tableElement.Add(new XElement("Relation", new XAttribute("FID", feature.OID),
                            new XAttribute("Rows", string.Join(",", rows))));
                }
                root.Add(tableElement);
            }
            return new BDRFile { Root = root };
        }
    }
}

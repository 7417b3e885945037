/*
 * Holds a business search's result as an ordered list of OIDs into one feature class and answers
 * each question by fetching features again by OID: filter categories with counts, histograms of a
 * field, pages of rows, re-sorting, and export to a new feature class. SortByField replaces the
 * OID list, so the order it sets carries into later GetRows pages and exports, while the filter
 * counts and histograms come out the same in any order. DBNull values from the table are turned
 * into null and treated as missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace BABusinessObjectsLib
{
    /// <summary>
    /// The businesses a search found: OIDs of the business feature class, in the order shown.
    /// </summary>
    public interface ABLSearchResults
    {
        /// <summary>The business feature class (as a table).</summary>
        ITable Table { get; }
        int Count { get; }
        IABLClassificatorResults ClassificatorResults { get; }

        /// <summary>gridCount counts of the field's values between min and max, in equal steps.</summary>
        void GetHistogram(string fieldName, int gridCount, out double min, out double max, out int[] values);

        /// <summary>Rows startIndex.. (at most numberOfRows); only the fields of subfieldIndices are read (null = all).</summary>
        ABLSetOfRows GetRows(int startIndex, int numberOfRows, ABLSetOfIDs subfieldIndices);

        void SortByField(string fieldName, bool descending);

        /// <summary>
        /// Writes the results into a new feature class named by featureClassName (in its workspace)
        /// and returns a layer of it. excludeList = OIDs of the rows left out;
        /// or includeList = the only rows kept. A page size above 0 writes that page only.
        /// </summary>
        IFeatureLayer CreateFeatureLayer(IFeatureClassName featureClassName, string layerName, int[] excludeList, int[] includeList,
            int pageNumber, int pageSize, string providerName, ITrackCancel trackCancel, out string providerConnectionString);
    }

    public class ABLSearchResultsClass : ABLSearchResults
    {
        private readonly IFeatureClass m_featureClass;
        private readonly IABLMainDatasetInfo m_info;
        /// <summary>
        /// Not readonly because SortByField swaps in a new list; the constructor copies the given
        /// sequence, so later changes to that sequence do not reach the results.
        /// </summary>
        private List<int> m_oids;

        public ABLSearchResultsClass(IFeatureClass featureClass, IABLMainDatasetInfo info, IEnumerable<int> oids)
        {
            m_featureClass = featureClass;
            m_info = info;
            m_oids = oids.ToList();
        }

        /// <summary>The OIDs found, in the order shown.</summary>
        public IList<int> OIDs
        {
            get { return m_oids; }
        }

        public ITable Table
        {
            get { return (ITable)m_featureClass; }
        }

        public int Count
        {
            get { return m_oids.Count; }
        }

        private object Value(int oid, int fieldIndex)
        {
            // Each call fetches the whole feature again; DBNull becomes null so callers can test
            // for a missing value with one check.
            object value = m_featureClass.GetFeature(oid).get_Value(fieldIndex);
            return value is DBNull ? null : value;
        }

        private static bool IsNumeric(esriFieldType type)
        {
            // Only these four types count as numeric; every other type, dates included, gets value
            // filters.
            return type == esriFieldType.esriFieldTypeDouble || type == esriFieldType.esriFieldTypeSingle
                || type == esriFieldType.esriFieldTypeInteger || type == esriFieldType.esriFieldTypeSmallInteger;
        }

        /// <summary>
        /// One category per field of the dataset that allows filtering: ranges for a numeric field
        /// (its classification ranges, or one range from the lowest to the highest value found),
        /// values for the others; each filter counts the results it keeps.
        /// </summary>
        public IABLClassificatorResults ClassificatorResults
        {
            get
            {
                var categories = new List<ABLFilterCategory>();
                // Without dataset info there are no categories, and an empty result set is
                // returned rather than null.
                if (m_info != null)
                {
                    for (int i = 0; i < m_info.FieldInfos.Count; i++)
                    {
                        IABLMainDataFieldInfo fieldInfo = m_info.FieldInfos[i];
                        int fieldIndex = m_featureClass.FindField(fieldInfo.Name);
                        // Fields that forbid filtering or that the feature class lacks are
                        // skipped, so category positions need not match the dataset's field list.
                        if (!fieldInfo.AllowFilter || fieldIndex < 0)
                            continue;
                        // Values are read once per field, in result order, and reused for both
                        // building and counting the filters.
                        var values = m_oids.Select(oid => Value(oid, fieldIndex)).ToList();
                        var filters = new List<ABLFilter>();
                        bool numeric = IsNumeric(m_featureClass.Fields.get_Field(fieldIndex).Type);
                        if (numeric)
                        {
                            var ranged = fieldInfo as IABLMainDataRangedFieldInfo;
                            var ranges = new List<Tuple<double, double>>();
                            // Predefined ranges are used when the field info is ranged and has at
                            // least one; otherwise a single range spans the values found.
                            if (ranged != null && ranged.SetOfRanges != null && ranged.SetOfRanges.Count > 0)
                            {
                                for (int k = 0; k < ranged.SetOfRanges.Count; k++)
                                    ranges.Add(Tuple.Create(ranged.SetOfRanges.GetAt(k).Min, ranged.SetOfRanges.GetAt(k).Max));
                            }
                            else
                            {
                                // Example: values 3, 7, null and 5 give one range from 3 to 7; a
                                // field whose results are all null gets no range and an empty
                                // category.
                                var numbers = values.Where(v => v != null).Select(Convert.ToDouble).ToList();
                                if (numbers.Count > 0)
                                    ranges.Add(Tuple.Create(numbers.Min(), numbers.Max()));
                            }
                            foreach (var range in ranges)
                            {
                                var filter = new ABLFilterClass();
                                filter.InitRange(fieldIndex, range.Item1, range.Item2);
                                // Counts use the filter's own test, so both ends are included and
                                // nulls never count; each range is counted on its own, so
                                // overlapping predefined ranges can count the same row twice.
                                filter.NumberOfFeatures = values.Count(filter.Passes);
                                filters.Add(filter);
                            }
                        }
                        else
                        {
                            // Values are grouped by their text form, so 1 and "1" fall together;
                            // groups are ordered by that text, and the null group comes first
                            // under the default string ordering.
                            foreach (var group in values.GroupBy(v => v == null ? null : Convert.ToString(v)).OrderBy(g => g.Key))
                            {
                                var filter = new ABLFilterClass();
                                // The key is stored as text, and Passes compares text forms, so
                                // the filter matches the same rows it was counted on.
                                filter.InitValue(fieldIndex, group.Key, group.Count());
                                filters.Add(filter);
                            }
                        }
                        categories.Add(new ABLFilterCategoryClass(new ABLBusinessIndexFieldInfoClass(fieldInfo.Name, numeric), fieldIndex, filters));
                    }
                }
                return new ABLClassificatorResultsClass(categories);
            }
        }

        public void GetHistogram(string fieldName, int gridCount, out double min, out double max, out int[] values)
        {
            // A missing field gives no numbers, so min and max are 0 and every count is 0.
            int fieldIndex = m_featureClass.FindField(fieldName);
            var numbers = fieldIndex < 0 ? new List<double>()
                : m_oids.Select(oid => Value(oid, fieldIndex)).Where(v => v != null).Select(Convert.ToDouble).ToList();
            // At least one cell, so a gridCount of 0 or less still yields a one-element array.
            values = new int[Math.Max(gridCount, 1)];
            min = numbers.Count > 0 ? numbers.Min() : 0;
            max = numbers.Count > 0 ? numbers.Max() : 0;
            foreach (double n in numbers)
            {
                // Example: min 0, max 10, five cells: 4 maps to cell 2, and 10 maps to cell 5,
                // which is clamped to the last cell, 4. When all values are equal, every one lands
                // in cell 0.
                int cell = max > min ? (int)((n - min) / (max - min) * values.Length) : 0;
                values[Math.Min(cell, values.Length - 1)]++;
            }
        }

        public ABLSetOfRows GetRows(int startIndex, int numberOfRows, ABLSetOfIDs subfieldIndices)
        {
            int fieldCount = m_featureClass.Fields.FieldCount;
            var wanted = new HashSet<int>();
            // With no subfield list every field is read; with a list, only listed indices are
            // filled and the rest stay null in each row.
            if (subfieldIndices != null)
                for (int i = 0; i < subfieldIndices.Count; i++)
                    wanted.Add(subfieldIndices.GetAt(i));
            var rows = new List<ABLRowValues>();
            // The end stays at startIndex + numberOfRows even when a negative start is raised to
            // 0: start -2 with 5 rows returns rows 0 to 2. A start past the end of the results
            // gives an empty set.
            for (int r = Math.Max(startIndex, 0); r < m_oids.Count && r < startIndex + numberOfRows; r++)
            {
                IFeature feature = m_featureClass.GetFeature(m_oids[r]);
                var values = new object[fieldCount];
                for (int i = 0; i < fieldCount; i++)
                    if (subfieldIndices == null || wanted.Contains(i))
                        values[i] = feature.get_Value(i);
                rows.Add(new ABLRowValuesClass(feature.OID, values));
            }
            return new ABLSetOfRowsClass(rows);
        }

        /// <summary>Stable: rows of equal values keep their order; rows without a value come first (ascending).</summary>
        public void SortByField(string fieldName, bool descending)
        {
            int fieldIndex = m_featureClass.FindField(fieldName);
            if (fieldIndex < 0)
                throw new ArgumentException("Field not found: " + fieldName);
            var keyed = m_oids.Select(oid => new KeyValuePair<int, object>(oid, Value(oid, fieldIndex))).ToList();
            Comparison<object> compare = (a, b) =>
            {
                // Nulls compare lowest, so they lead an ascending sort and trail a descending one.
                if (a == null || b == null)
                    return a == null ? (b == null ? 0 : -1) : 1;
                // If either value is text, both are compared as text, ignoring case, in the
                // current culture; otherwise both are converted to double, which throws for values
                // that cannot convert.
                if (a is string || b is string)
                    return string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCultureIgnoreCase);
                return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
            };
            // LINQ ordering is stable, so equal keys keep their previous order in both directions.
            var ordered = descending
                ? keyed.OrderByDescending(p => p.Value, Comparer<object>.Create(compare))
                : keyed.OrderBy(p => p.Value, Comparer<object>.Create(compare));
            m_oids = ordered.Select(p => p.Key).ToList();
        }

        public IFeatureLayer CreateFeatureLayer(IFeatureClassName featureClassName, string layerName, int[] excludeList, int[] includeList,
            int pageNumber, int pageSize, string providerName, ITrackCancel trackCancel, out string providerConnectionString)
        {
            providerConnectionString = null;
            // These are positions in the OID list, not OIDs, so paging follows the current sort
            // order.
            IEnumerable<int> indices = Enumerable.Range(0, m_oids.Count);
            if (pageSize > 0)
                indices = indices.Skip(pageNumber * pageSize).Take(pageSize);
            // includeList takes precedence; when it is given, excludeList is ignored.
            if (includeList != null)
            {
                var kept = new HashSet<int>(includeList);
                indices = indices.Where(i => kept.Contains(m_oids[i]));
            }
            else if (excludeList != null)
            {
                var removed = new HashSet<int>(excludeList);
                indices = indices.Where(i => !removed.Contains(m_oids[i]));
            }

            var workspace = (IFeatureWorkspace)((IName)featureClassName.WorkspaceName).Open();
            IFieldsEdit fields = new FieldsClass();
            IFields sourceFields = m_featureClass.Fields;
            // Every field but the OID is copied into the new schema; the workspace assigns its own
            // OIDs.
            for (int i = 0; i < sourceFields.FieldCount; i++)
                if (sourceFields.get_Field(i).Type != esriFieldType.esriFieldTypeOID)
                    fields.AddField(sourceFields.get_Field(i));
            IFeatureClass output = workspace.CreateFeatureClass(featureClassName.Name, (IFields)fields, null, null,
                esriFeatureType.esriFTSimple, m_featureClass.ShapeFieldName, "");

            foreach (int index in indices)
            {
                // Checked before each row; cancelling throws with the abort code, and the rows
                // stored so far stay in the new feature class.
                if (trackCancel != null && !trackCancel.Continue())
                    throw new System.Runtime.InteropServices.COMException("Cancelled", ABLEngineClass.E_ABORT);
                IFeature source = m_featureClass.GetFeature(m_oids[index]);
                IFeature feature = output.CreateFeature();
                feature.Shape = source.ShapeCopy;
                for (int i = 0; i < sourceFields.FieldCount; i++)
                {
                    IField field = sourceFields.get_Field(i);
                    if (field.Type == esriFieldType.esriFieldTypeOID || field.Type == esriFieldType.esriFieldTypeGeometry)
                        continue;
                    // Values are matched by name because the output's field order can differ; a
                    // source field with no same-named field in the output is skipped.
                    int target = output.FindField(field.Name);
                    if (target >= 0)
                        feature.set_Value(target, source.get_Value(i));
                }
                feature.Store();
            }

            IFeatureLayer layer = new FeatureLayerClass();
            layer.FeatureClass = output;
            layer.Name = layerName;
            return layer;
        }
    }
}

/*
 * Searches the business dataset loaded by Init through per-field Lucene indexes and narrows the
 * hits in a fixed order. First come the type-code constraints queued by PutBusinessTypeCodes (this
 * search uses them up), then the exclude lists read by AddCustomBusinessData, then the area chosen
 * by the location filter, then the count limit. The result wraps the surviving OIDs with the
 * feature class and dataset info. ApplyFilters re-checks such a result row by row against value
 * filters grouped by field. Between fields and index portions, TrackCancel is polled, and a cancel
 * throws a COMException carrying E_ABORT.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.TokenAttributes;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Store;
using Lucene.Net.Util;

namespace BABusinessObjectsLib
{
    /// <summary>
    /// The local business-listings search: finds businesses of a dataset (described by its
    /// metadata file) by the words of their searchable fields, in the Lucene indexes built for
    /// them, limited to an area, to business type codes and to a number of businesses.
    /// </summary>
    public interface IABLEngine
    {
        /// <summary>
        /// Must precede Search, which throws while no dataset is loaded.
        /// </summary>
        void Init(string metadataFilePath);
        IABLMainDatasetInfo BusinessDatasetInfo { get; }
        IFeatureClass BusinessesFeatureClass { get; }
        ITrackCancel TrackCancel { get; set; }
        /// <summary>
        /// Write-only; read back only when a location filter asks for the analysis extent.
        /// </summary>
        IGeometry CurrentAnalysisExtent { set; }
        IGeometry CurrentMapExtent { set; }

        /// <summary>Keeps the next searches to rows whose type field holds one of the codes (And), or adds those rows (Or).</summary>
        void PutBusinessTypeCodes(string businessTypeFieldName, string businessTypeCodesSeparatedByComma, bablBooleanOperator boolOperatorToCombine);

        ABLSearchResults Search(string keywords, bool exactMatch, bool searchInCompanyNameOnly, ABLLocationFilter locationFilter,
            int maxNumberOfBusinesses, bool recycledSearchResult);

        /// <summary>The input rows that pass the value filters (any value of a field, every field) and the range constraints.</summary>
        ABLSearchResults ApplyFilters(ABLSearchResults inputSearchResults, ABLSetOfFilters setOfAppliedFilters, ABLSetOfFilters setOfConstraints);

        /// <summary>Forgets the data updates and exclude lists added.</summary>
        void ClearCustomBusinessData();

        /// <summary>A data update or exclude list of the dataset: the businesses of its exclude list are no longer found.</summary>
        void AddCustomBusinessData(ABLCustomBusinessDataInfo customBusinessDataInfo);

        void _InitCppDebugLog(IABLDebugLog externalDebugLogImpl);
    }

    public class ABLEngineClass : IABLEngine
    {
        /// <summary>The error code of a cancelled operation (E_ABORT).</summary>
        public const int E_ABORT = unchecked((int)0x80004004);

        /// <summary>
        /// The file in each field's index folder that maps Lucene document numbers to feature OIDs.
        /// </summary>
        private const string DocIndexToOIDsFileName = "DocIndexToOIDs.bin";

        private IABLMainDatasetInfo m_info;
        private IGeometry m_analysisExtent;
        private IGeometry m_mapExtent;
        private IABLDebugLog m_debugLog;
        /// <summary>
        /// The union of every exclude list added since the last ClearCustomBusinessData.
        /// </summary>
        private readonly HashSet<int> m_excluded = new HashSet<int>();
        /// <summary>
        /// Type-code constraints in the order they were added. The next Search applies them one
        /// after another and then empties the list.
        /// </summary>
        private readonly List<Tuple<string, HashSet<string>, bablBooleanOperator>> m_typeCodes = new List<Tuple<string, HashSet<string>, bablBooleanOperator>>();

        public void Init(string metadataFilePath)
        {
            var info = new ABLMainDatasetInfoClass();
            // m_info changes only after Load succeeds, so a failing Init keeps the previous
            // dataset.
            info.Load(metadataFilePath);
            m_info = info;
        }

        public IABLMainDatasetInfo BusinessDatasetInfo
        {
            get { return m_info; }
        }

        public IFeatureClass BusinessesFeatureClass
        {
            get { return m_info == null ? null : m_info.FeatureClass; }
        }

        public ITrackCancel TrackCancel { get; set; }

        public IGeometry CurrentAnalysisExtent
        {
            set { m_analysisExtent = value; }
        }

        public IGeometry CurrentMapExtent
        {
            set { m_mapExtent = value; }
        }

        public void PutBusinessTypeCodes(string businessTypeFieldName, string businessTypeCodesSeparatedByComma, bablBooleanOperator boolOperatorToCombine)
        {
            // Null is read as no codes. Entries are trimmed and blanks dropped, so "01, 02,,03 "
            // gives {"01","02","03"}. An empty set under And removes every row.
            var codes = new HashSet<string>((businessTypeCodesSeparatedByComma ?? "").Split(',').Select(c => c.Trim()).Where(c => c.Length > 0));
            m_typeCodes.Add(Tuple.Create(businessTypeFieldName, codes, boolOperatorToCombine));
        }

        public void ClearCustomBusinessData()
        {
            // Pending type-code constraints are not touched here.
            m_excluded.Clear();
        }

        /// <summary>The exclude list file holds the count (int32) then the OIDs (int32 each).</summary>
        public void AddCustomBusinessData(ABLCustomBusinessDataInfo customBusinessDataInfo)
        {
            string path = customBusinessDataInfo.ExcludeListPath;
            // A missing path or file adds nothing, silently.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return;
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                // Little-endian int32 values; a file holding fewer OIDs than its count throws
                // EndOfStreamException.
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                    m_excluded.Add(reader.ReadInt32());
            }
        }

        public void _InitCppDebugLog(IABLDebugLog externalDebugLogImpl)
        {
            m_debugLog = externalDebugLogImpl;
        }

        private void CheckCancel()
        {
            // With no TrackCancel set, a search is never cancelled.
            if (TrackCancel != null && !TrackCancel.Continue())
                throw new System.Runtime.InteropServices.COMException("The search was cancelled.", E_ABORT);
        }

        private void Log(string message)
        {
            if (m_debugLog != null && m_debugLog.SwitchedOn)
                m_debugLog.RawWriteLine(message);
        }

        /// <summary>
        /// Blank keywords find every business. Otherwise each searchable field's index is asked
        /// (only the first searchable field, the company name, with searchInCompanyNameOnly) for
        /// documents holding all the words (as a phrase with exactMatch); a business is found when
        /// one of its fields matches. The results keep the dataset's order.
        /// </summary>
        public ABLSearchResults Search(string keywords, bool exactMatch, bool searchInCompanyNameOnly, ABLLocationFilter locationFilter,
            int maxNumberOfBusinesses, bool recycledSearchResult)
        {
            if (m_info == null)
                throw new InvalidOperationException("The engine has no business dataset (Init).");
            IFeatureClass featureClass = BusinessesFeatureClass;
            Log("ABL search: " + keywords);

            SortedSet<int> found;
            if (string.IsNullOrWhiteSpace(keywords))
            {
                found = new SortedSet<int>(AllOIDs(featureClass));
            }
            else
            {
                found = new SortedSet<int>();
                for (int i = 0; i < m_info.FieldInfos.Count; i++)
                {
                    IABLMainDataFieldInfo field = m_info.FieldInfos[i];
                    // Type fields are skipped even when searchable. With searchInCompanyNameOnly,
                    // the loop stops after the first field actually searched.
                    if (!field.Searchable || field is IABLMainDataTypeFieldInfo)
                        continue;
                    CheckCancel();
                    // Each field's index lies in a subfolder named after the field. The SortedSet
                    // merges OIDs found through several fields and keeps them ascending.
                    found.UnionWith(SearchField(Path.Combine(m_info.LuceneIndexPath, field.Name), field.Name, keywords, exactMatch));
                    if (searchInCompanyNameOnly)
                        break;
                }
            }

            IEnumerable<int> oids = found;
            // Example: found {3,5,8} and matching {5,9}. And keeps [5]; Or gives {3,5,8,9}. Each
            // constraint scans the whole feature class.
            foreach (var constraint in m_typeCodes)
            {
                var matching = new HashSet<int>(OIDsWithValues(featureClass, constraint.Item1, constraint.Item2));
                oids = constraint.Item3 == bablBooleanOperator.bablBooleanOperatorOr
                    ? new SortedSet<int>(oids.Concat(matching))
                    : (IEnumerable<int>)oids.Where(matching.Contains).ToList();
            }
            // Constraints apply to one search only. If an earlier step throws, for example on
            // cancel, they stay for the next search.
            m_typeCodes.Clear();

            // Exclusion comes after the type codes, so an Or constraint cannot bring back an
            // excluded business.
            oids = oids.Where(oid => !m_excluded.Contains(oid));

            IGeometry area = AreaOf(locationFilter);
            // A null area, or a geometry that is not an IRelationalOperator, skips location
            // filtering. Features with no shape are dropped. ToList fetches every feature now, not
            // later.
            if (area is IRelationalOperator)
            {
                var relation = (IRelationalOperator)area;
                oids = oids.Where(oid =>
                {
                    IGeometry shape = featureClass.GetFeature(oid).Shape;
                    return shape != null && !relation.Disjoint(shape);
                }).ToList();
            }

            // Zero or a negative limit means no limit. Take keeps the lowest OIDs, since every
            // step above keeps ascending order.
            if (maxNumberOfBusinesses > 0)
                oids = oids.Take(maxNumberOfBusinesses);
            var results = new ABLSearchResultsClass(featureClass, m_info, oids);
            Log("ABL search found " + results.Count);
            return results;
        }

        private IGeometry AreaOf(IABLLocationFilter locationFilter)
        {
            if (locationFilter == null)
                return null;
            switch (locationFilter.Type)
            {
                case bablTypeOfLocation.bablTOLCurrentAnalysisExtent:
                    return m_analysisExtent;
                case bablTypeOfLocation.bablTOLCurrentDataFrameExtent:
                    return m_mapExtent;
                case bablTypeOfLocation.bablTOLPolygonalFeatures:
                    return locationFilter.GeometryOfPolygonalFeatures;
                // Any other location type gives no area, so Search does not filter by place.
                default:
                    return null;
            }
        }

        private static IEnumerable<int> AllOIDs(IFeatureClass featureClass)
        {
            var oids = new List<int>();
            IFeatureCursor cursor = featureClass.Search(null, false);
            IFeature feature;
            while ((feature = cursor.NextFeature()) != null)
                oids.Add(feature.OID);
            return oids;
        }

        private static IEnumerable<int> OIDsWithValues(IFeatureClass featureClass, string fieldName, HashSet<string> values)
        {
            int fieldIndex = featureClass.FindField(fieldName);
            if (fieldIndex < 0)
                throw new ArgumentException("Field not found: " + fieldName);
            var oids = new List<int>();
            IFeatureCursor cursor = featureClass.Search(null, false);
            IFeature feature;
            while ((feature = cursor.NextFeature()) != null)
                if (values.Contains(Convert.ToString(feature.get_Value(fieldIndex)).Trim()))
                    oids.Add(feature.OID);
            return oids;
        }

        /// <summary>
        /// The OIDs of the documents of one field's index that match the words. The index is the
        /// folder itself or its portions (subfolders, in name order, numbering documents on);
        /// DocIndexToOIDs.bin maps document numbers to OIDs (3 bytes each, after a table of
        /// 3-byte starts). A "SnowballAnalyzer" file names the stemmer language the index was made with.
        /// </summary>
        private List<int> SearchField(string indexDir, string luceneField, string keywords, bool exactMatch)
        {
            var oids = new List<int>();
            string mapPath = Path.Combine(indexDir, DocIndexToOIDsFileName);
            // A field index without the map contributes no OIDs.
            if (!File.Exists(mapPath))
                return oids;
            byte[] map = File.ReadAllBytes(mapPath);
            // The first int32 is the byte length of the starts table. For example, startsLength 6
            // means 2 documents, and a 19-byte file then holds (19-4-6)/3 = 3 OIDs.
            int startsLength = BitConverter.ToInt32(map, 0);
            int documentCount = startsLength / 3;
            int oidCount = (map.Length - 4 - startsLength) / 3;

            string snowballFile = Path.Combine(indexDir, "SnowballAnalyzer");
#pragma warning disable 618
            // The keywords must go through the same analyzer the index was built with, or the
            // terms would not match the indexed ones.
            Analyzer analyzer = File.Exists(snowballFile)
                ? (Analyzer)new Lucene.Net.Analysis.Snowball.SnowballAnalyzer(LuceneVersion.LUCENE_30, File.ReadAllText(snowballFile).Trim())
                : new Lucene.Net.Analysis.Standard.StandardAnalyzer(LuceneVersion.LUCENE_30);
#pragma warning restore 618
            var words = new List<string>();
            // Reset must come before IncrementToken and End after it, as TokenStream requires.
            using (TokenStream tokens = analyzer.GetTokenStream(luceneField, new StringReader(keywords)))
            {
                var term = tokens.AddAttribute<ICharTermAttribute>();
                tokens.Reset();
                while (tokens.IncrementToken())
                    words.Add(term.ToString());
                tokens.End();
            }
            // Keywords that analyze to nothing, such as only punctuation, find nothing in this
            // field.
            if (words.Count == 0)
                return oids;
            Query query;
            if (exactMatch)
            {
                // The words must appear next to each other and in this order.
                var phrase = new PhraseQuery();
                foreach (string word in words)
                    phrase.Add(new Term(luceneField, word));
                query = phrase;
            }
            else
            {
                // Every word must occur, in any order.
                var all = new BooleanQuery();
                foreach (string word in words)
                    all.Add(new TermQuery(new Term(luceneField, word)), Occur.MUST);
                query = all;
            }

            var parts = new List<string>();
            using (var directory = FSDirectory.Open(new DirectoryInfo(indexDir)))
            {
                // If the folder itself holds an index, it is the only portion. Otherwise
                // subfolders are read in ordinal order, so "p10" comes before "p2".
                if (DirectoryReader.IndexExists(directory))
                    parts.Add(indexDir);
            }
            if (parts.Count == 0)
                parts.AddRange(System.IO.Directory.GetDirectories(indexDir).OrderBy(d => d, StringComparer.Ordinal));

            int firstDocument = 0;
            foreach (string part in parts)
            {
                CheckCancel();
                using (var directory = FSDirectory.Open(new DirectoryInfo(part)))
                {
                    // A subfolder that is not an index is skipped and does not advance the
                    // numbering.
                    if (!DirectoryReader.IndexExists(directory))
                        continue;
                    using (var reader = DirectoryReader.Open(directory))
                    {
                        if (reader.MaxDoc > 0)
                        {
                            var searcher = new IndexSearcher(reader);
                            // Asking for MaxDoc hits returns every match in this portion.
                            foreach (ScoreDoc hit in searcher.Search(query, reader.MaxDoc).ScoreDocs)
                            {
                                // Documents are numbered across portions. If the first portion has
                                // MaxDoc 100, hit 7 in the second is document 107.
                                int document = firstDocument + hit.Doc;
                                // Document numbers beyond the starts table map to no OIDs.
                                if (document >= documentCount)
                                    continue;
                                // A document owns the OIDs from its start up to the next
                                // document's start, or up to oidCount for the last one. With
                                // starts [0,2] and oidCount 3, document 0 gives OID slots 0 and 1,
                                // and document 1 gives slot 2.
                                int start = Read3(map, 4 + document * 3);
                                int end = document + 1 < documentCount ? Read3(map, 4 + (document + 1) * 3) : oidCount;
                                for (int i = start; i < end; i++)
                                    oids.Add(Read3(map, 4 + startsLength + i * 3));
                            }
                        }
                        firstDocument += reader.MaxDoc;
                    }
                }
            }
            return oids;
        }

        private static int Read3(byte[] bytes, int offset)
        {
            // A little-endian unsigned 24-bit value: bytes 01 02 00 give 1 + 2×256 = 513.
            return bytes[offset] | bytes[offset + 1] << 8 | bytes[offset + 2] << 16;
        }

        public ABLSearchResults ApplyFilters(ABLSearchResults inputSearchResults, ABLSetOfFilters setOfAppliedFilters, ABLSetOfFilters setOfConstraints)
        {
            // Only results built by this engine class can be filtered; other implementations throw
            // InvalidCastException.
            var input = (ABLSearchResultsClass)inputSearchResults;
            // Applied filters and constraints share one grouping by field index. With A and B on
            // field 2 and C on field 5, a row passes when (A or B) and C.
            var byField = new Dictionary<int, List<ABLFilter>>();
            foreach (ABLSetOfFilters set in new[] { setOfAppliedFilters, setOfConstraints })
            {
                if (set == null)
                    continue;
                for (int i = 0; i < set.Count; i++)
                {
                    ABLFilter filter = set.GetAt(i);
                    List<ABLFilter> list;
                    if (!byField.TryGetValue(filter.FieldIndex, out list))
                        byField[filter.FieldIndex] = list = new List<ABLFilter>();
                    list.Add(filter);
                }
            }
            IFeatureClass featureClass = BusinessesFeatureClass;
            // Each row is fetched again and the input order is kept. With no filters at all, every
            // row passes.
            var kept = input.OIDs.Where(oid =>
            {
                IFeature feature = featureClass.GetFeature(oid);
                return byField.All(f => f.Value.Any(filter => filter.Passes(feature.get_Value(f.Key))));
            }).ToList();
            return new ABLSearchResultsClass(featureClass, m_info, kept);
        }
    }
}

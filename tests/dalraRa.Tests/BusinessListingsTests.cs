using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BABusinessObjectsLib;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using dalraRa.Common;
using Xunit;
using BusinessIndexBuilderClass = dalraRa.BAAddBusinessListings.BusinessIndexBuilder.BusinessIndexBuilder;

namespace dalraRa.Tests
{
    /// <summary>
    /// Business listings (part 005): building the business index of a dataset, customizing
    /// business data. The commands in front of them check the licence, which stays in force,
    /// so the tests call the component and the builder directly.
    /// </summary>
    [Collection("Repository")]
    public class BusinessListingsTests
    {
        #region Helpers

        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "abl_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>businesses.shp: four business points with a name, a city and sales.</summary>
        private static IFeatureClass WriteBusinesses(string folder)
        {
            IFeatureWorkspace workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(folder, 0);
            IFieldsEdit fields = new FieldsClass();
            IGeometryDefEdit geometryDef = new GeometryDefClass();
            geometryDef.GeometryType_2 = esriGeometryType.esriGeometryPoint;
            IFieldEdit shape = new FieldClass();
            shape.Name_2 = "Shape";
            shape.Type_2 = esriFieldType.esriFieldTypeGeometry;
            shape.GeometryDef_2 = geometryDef;
            fields.AddField(shape);
            foreach (string name in new[] { "CONAME", "CITY" })
            {
                IFieldEdit field = new FieldClass();
                field.Name_2 = name;
                field.Type_2 = esriFieldType.esriFieldTypeString;
                field.Length_2 = 40;
                fields.AddField(field);
            }
            IFieldEdit sales = new FieldClass();
            sales.Name_2 = "SALES";
            sales.Type_2 = esriFieldType.esriFieldTypeDouble;
            fields.AddField(sales);
            IFeatureClass businesses = workspace.CreateFeatureClass("businesses", (IFields)fields, null, null, esriFeatureType.esriFTSimple, "Shape", "");
            object[][] rows =
            {
                new object[] { "Blue Cafe", "Redlands", 120000.0, -117.18, 34.05 },
                new object[] { "Corner Bakery", "Riverside", 80000.0, -117.39, 33.95 },
                new object[] { "Green Cafe", "Redlands", 95000.0, -117.17, 34.06 },
                new object[] { "Hardware Depot", "Riverside", 450000.0, -117.40, 33.96 }
            };
            foreach (object[] values in rows)
            {
                IFeature feature = businesses.CreateFeature();
                IPoint point = new PointClass();
                point.PutCoords((double)values[3], (double)values[4]);
                feature.Shape = point;
                feature.set_Value(businesses.FindField("CONAME"), values[0]);
                feature.set_Value(businesses.FindField("CITY"), values[1]);
                feature.set_Value(businesses.FindField("SALES"), values[2]);
                feature.Store();
            }
            return businesses;
        }

        private static IABLMainDataFieldInfo Field(IABLMainDataFieldInfo field, string name, IFeatureClass featureClass, bool searchable)
        {
            field.Init(name, name, featureClass);
            field.Searchable = searchable;
            field.AllowFilter = true;
            field.IsIndexed = true;
            return field;
        }

        /// <summary>The OIDs of the Lucene documents of the field's index whose names hold the word.</summary>
        private static List<int> SearchLuceneIndex(string fieldIndexDirectory, string field, string word)
        {
            var oids = new List<int>();
            byte[] oidsFile = File.ReadAllBytes(Path.Combine(fieldIndexDirectory, "DocIndexToOIDs.bin"));
            int offsetsLength = BitConverter.ToInt32(oidsFile, 0);
            using (var directory = Lucene.Net.Store.FSDirectory.Open(new DirectoryInfo(Path.Combine(fieldIndexDirectory, "IndexPart_0"))))
            using (var reader = Lucene.Net.Index.DirectoryReader.Open(directory))
            {
                var searcher = new Lucene.Net.Search.IndexSearcher(reader);
                var hits = searcher.Search(new Lucene.Net.Search.TermQuery(new Lucene.Net.Index.Term(field, word)), 100);
                foreach (var hit in hits.ScoreDocs)
                {
                    // 3 bytes per document: where its OIDs begin; 3 bytes per OID.
                    int start = Read3(oidsFile, 4 + hit.Doc * 3);
                    int end = (hit.Doc + 1) * 3 < offsetsLength ? Read3(oidsFile, 4 + (hit.Doc + 1) * 3) : (oidsFile.Length - 4 - offsetsLength) / 3;
                    for (int i = start; i < end; i++)
                        oids.Add(Read3(oidsFile, 4 + offsetsLength + i * 3));
                }
            }
            oids.Sort();
            return oids;
        }

        private static int Read3(byte[] bytes, int offset)
        {
            return bytes[offset] | bytes[offset + 1] << 8 | bytes[offset + 2] << 16;
        }

        private static List<int> OidsWhere(IFeatureClass featureClass, string whereClause)
        {
            var oids = new List<int>();
            IFeatureCursor cursor = featureClass.Search(new QueryFilterClass { WhereClause = whereClause }, false);
            IFeature feature;
            while ((feature = cursor.NextFeature()) != null)
                oids.Add(feature.OID);
            oids.Sort();
            return oids;
        }

        #endregion

        #region Job 21: business index builder

        [Fact]
        public void MakeIndexBuildsPackedValuesAndSearchableNameIndex()
        {
            string folder = NewFolder();
            IFeatureClass businesses = WriteBusinesses(folder);
            var dataset = new ABLMainDatasetInfoClass { Name = "Businesses", Title = "Businesses" };
            dataset.FeatureClass = businesses;
            dataset.BusinessIndexPath = Path.Combine(folder, "Index");
            dataset.FieldInfos.Add(Field(new ABLMainDataFieldInfoClass(), "CONAME", businesses, true));
            dataset.FieldInfos.Add(Field(new ABLMainDataFieldInfoClass(), "CITY", businesses, false));
            var sales = (ABLMainDataRangedFieldInfoClass)Field(new ABLMainDataRangedFieldInfoClass(), "SALES", businesses, false);
            var ranges = new ABLSetOfRangesClass();
            ranges.Add(new ABLRangeClass { Min = 0, Max = 100000, Title = "Small" });
            ranges.Add(new ABLRangeClass { Min = 100000, Max = double.MaxValue, Title = "Large" });
            sales.SetOfRanges = ranges;
            dataset.FieldInfos.Add(sales);

            var messages = new List<string>();
            double lastPercents = -1;
            var progress = new TaskProgress((percents, message) => { lastPercents = percents; messages.Add(message); });
            new BusinessIndexBuilderClass(dataset).MakeIndex(progress);

            Assert.Equal(100.0, lastPercents);
            Assert.Contains(messages, m => m != null && m.Contains("CONAME"));
            string index = dataset.BusinessIndexPath;
            Assert.True(File.Exists(Path.Combine(index, "BusinessesIndex_0.bin")));
            Assert.True(File.Exists(Path.Combine(index, "NonIndexedFields", "NonIndexedFields")));
            // Each field's unique values, and the sales ranges, are kept for the search to show.
            foreach (string field in new[] { "CONAME", "CITY", "SALES", "SALES_Ranges" })
                Assert.True(new FileInfo(Path.Combine(index, "IndexToValue", "IndexToValue_" + field + ".bin")).Length > 0, field);
            // Only the searchable field gets a Lucene index; a search for "cafe" finds both cafes.
            Assert.False(Directory.Exists(Path.Combine(dataset.LuceneIndexPath, "CITY")));
            Assert.Equal(OidsWhere(businesses, "CONAME LIKE '%Cafe'"), SearchLuceneIndex(Path.Combine(dataset.LuceneIndexPath, "CONAME"), "CONAME", "cafe"));
        }

        [Fact]
        public void MakeIndexRefusesAnUnknownField()
        {
            string folder = NewFolder();
            IFeatureClass businesses = WriteBusinesses(folder);
            var dataset = new ABLMainDatasetInfoClass { Name = "Businesses" };
            dataset.FeatureClass = businesses;
            dataset.BusinessIndexPath = Path.Combine(folder, "Index");
            dataset.FieldInfos.Add(Field(new ABLMainDataFieldInfoClass(), "NOSUCHFIELD", businesses, true));

            Exception ex = Assert.ThrowsAny<Exception>(() => new BusinessIndexBuilderClass(dataset).MakeIndex(null));
            Assert.Contains("NOSUCHFIELD", ex.Message);
        }

        #endregion
    }
}

using System;
using System.IO;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;

namespace dalraRa.ReportingRuntime
{
    /// <summary>
    /// Helpers of the segmentation study books and reports that need no desktop: renaming a study,
    /// describing a segmentation analysis, and filling report tables.
    /// </summary>
    public abstract class SSUtilities
    {
        /// <summary>
        /// Renames the study's folder to newName (a sibling of its folder) and stores the comments;
        /// the table of contents, held apart while the study is loaded, is stored as its last
        /// chapter again.
        /// </summary>
        public static void RenameItem(SegStudyMetadata metadata, string newName, string comments, SubReport tableOfContents)
        {
            if (string.IsNullOrEmpty(newName) || newName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                throw new BAUserInfoException("Invalid segmentation study name: " + newName);
            string folder = metadata.FolderPath.TrimEnd('\\', '/');
            string newFolder = Path.Combine(Path.GetDirectoryName(folder), newName);
            if (!string.Equals(folder, newFolder, StringComparison.Ordinal))
            {
                if (Directory.Exists(newFolder))
                    throw new BAUserInfoException("A segmentation study named " + newName + " already exists.");
                Directory.Move(folder, newFolder);
            }
            metadata.Comments = comments ?? "";
            bool addContents = tableOfContents != null && !metadata.SubReports.Contains(tableOfContents);
            if (addContents)
                metadata.SubReports.Add(tableOfContents);
            try
            {
                metadata.Serialize(newFolder);
            }
            finally
            {
                if (addContents)
                    metadata.SubReports.Remove(tableOfContents);
            }
        }

        /// <summary>The analysis made in outputDir: the metadata of its report and the wizard parameters.</summary>
        public static SegAnalysisMetadata CreateSegAnalysisMetadata(string outputDir, IPropertySet wizardParams)
        {
            return new SegAnalysisMetadata(ReportMetadata.Deserialize(outputDir), wizardParams);
        }

        /// <summary>Sets a field of the row buffer; a field the table lacks (index -1) is skipped.</summary>
        public static void SetValue(IRowBuffer buffer, int fieldIndex, object value)
        {
            if (buffer != null && fieldIndex >= 0)
                buffer.set_Value(fieldIndex, value);
        }

        /// <summary>Inserts the buffer as a new row of the table.</summary>
        public static void InsertRow(ITable table, IRowBuffer buffer)
        {
            ICursor cursor = table.Insert(true);
            try
            {
                cursor.InsertRow(buffer);
                cursor.Flush();
            }
            finally
            {
                Marshal.ReleaseComObject(cursor);
            }
        }

        /// <summary>
        /// The report template the current data set's segmentation system names for the report
        /// function (a property of its Segmentation task); empty without one.
        /// </summary>
        public static string GetTemplateSourceFromDataset(string gpFunctionName)
        {
            return DatasetUtilities.ReadSegmentationUIValue(gpFunctionName);
        }

        /// <summary>
        /// The segmentation study task of the current data set (Segmentation.SegmentationStudy);
        /// a task without properties when the data set has none.
        /// </summary>
        public static BACommonInterfacesLib.IDSTask GetSegmentationStudyTask()
        {
            BACommonInterfacesLib.IDSDataset dataset = DatasetUtilities.CurrentDataset;
            BACommonInterfacesLib.IDSTask task = dataset == null ? null : dataset.Tasks.FindTaskByID("Segmentation");
            task = task == null || task.SubTasks == null ? null : task.SubTasks.FindTaskByID("Segmentation.SegmentationStudy");
            return task ?? new EmptyTask();
        }

        private class EmptyTask : BACommonInterfacesLib.IDSTask, BACommonInterfacesLib.IDSArrayProperties
        {
            public string ID { get { return "Segmentation.SegmentationStudy"; } }
            public string Caption { get { return ""; } }
            public BACommonInterfacesLib.IDSSimpleProperties SimpleProperties { get { return null; } }
            public BACommonInterfacesLib.IDSComplexProperties ComplexProperties { get { return null; } }
            public BACommonInterfacesLib.IDSArrayProperties ArrayProperties { get { return this; } }
            public BACommonInterfacesLib.IDSTasks SubTasks { get { return null; } }
            public int Count { get { return 0; } }
            public BACommonInterfacesLib.IDSArrayProperty GetPropertyByName(string name) { return null; }
        }

        /// <summary>
        /// The chart data (a SegChartData XML) with each profile's weights as shares (% of the
        /// profile's total), so that count and share profiles are drawn alike.
        /// </summary>
        public static string NormalizeDataForChart(string xml)
        {
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            document.LoadXml(xml);
            foreach (System.Xml.XmlElement profile in document.SelectNodes("//Profiles/Profile"))
            {
                System.Xml.XmlNodeList clusters = profile.SelectNodes("Clusters/Cluster");
                double total = 0;
                foreach (System.Xml.XmlElement cluster in clusters)
                    total += System.Xml.XmlConvert.ToDouble(cluster.GetAttribute("Weight"));
                foreach (System.Xml.XmlElement cluster in clusters)
                {
                    double weight = System.Xml.XmlConvert.ToDouble(cluster.GetAttribute("Weight"));
                    cluster.SetAttribute("Weight", System.Xml.XmlConvert.ToString(total > 0 ? weight / total * 100 : 0));
                }
            }
            return document.OuterXml;
        }
    }
}

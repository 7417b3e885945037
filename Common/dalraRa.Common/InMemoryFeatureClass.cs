using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
    /// <summary>
    /// Copies of features in an in-memory workspace (for temporary layers such as search
    /// results).
    /// </summary>
    public static class InMemoryFeatureClass
    {
        /// <summary>
        /// Gives each call a workspace of its own: BAInMemory1, BAInMemory2, …
        /// </summary>
        private static int s_count;

        /// <summary>
        /// A new in-memory feature class with the source's shape type and spatial reference and
        /// the named fields, filled with the cursor's features. Stops with CancelException when
        /// the user cancels.
        /// </summary>
        public static IFeatureClass Fill(IFeatureClass source, IFeatureCursor cursor, IList<string> fieldNames, ITrackCancel trackCancel)
        {
            IWorkspaceFactory factory = new ESRI.ArcGIS.DataSourcesGDB.InMemoryWorkspaceFactoryClass();
            string name = "BAInMemory" + (++s_count);
            factory.Create(System.IO.Path.GetTempPath(), name, null, 0);
            IFeatureWorkspace workspace = (IFeatureWorkspace)factory.OpenFromFile(System.IO.Path.Combine(System.IO.Path.GetTempPath(), name), 0);

            IFields sourceFields = source.Fields;
            IFieldsEdit fields = new FieldsClass();
            // The shape field goes first so the target has the source's geometry type and spatial
            // reference.
            fields.AddField(sourceFields.get_Field(sourceFields.FindField(source.ShapeFieldName)));
            List<KeyValuePair<int, int>> copied = new List<KeyValuePair<int, int>>();
            foreach (string fieldName in fieldNames)
            {
                int index = sourceFields.FindField(fieldName);
                // Names the source lacks are skipped.
                if (index >= 0)
                    fields.AddField(sourceFields.get_Field(index));
            }

            IFeatureClass target = workspace.CreateFeatureClass(((IDataset)source).Name, fields, null, null, esriFeatureType.esriFTSimple, source.ShapeFieldName, "");
            // Field positions differ between source and target because the shape field comes first
            // in the target, so each name is mapped from its source index to its target index.
            foreach (string fieldName in fieldNames)
            {
                int from = sourceFields.FindField(fieldName);
                int to = target.FindField(fieldName);
                if (from >= 0 && to >= 0)
                    copied.Add(new KeyValuePair<int, int>(from, to));
            }

            // The insert cursor buffers its writes, and Flush writes out the rest. The single
            // buffer is refilled for every feature.
            IFeatureCursor insert = target.Insert(true);
            IFeatureBuffer buffer = target.CreateFeatureBuffer();
            for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
            {
                // A cancel leaves the target holding the features inserted so far.
                ProgressorUtilities.CheckCancel(trackCancel);
                buffer.Shape = feature.ShapeCopy;
                foreach (KeyValuePair<int, int> pair in copied)
                    buffer.set_Value(pair.Value, feature.get_Value(pair.Key));
                insert.InsertFeature(buffer);
            }
            insert.Flush();
            return target;
        }
    }
}

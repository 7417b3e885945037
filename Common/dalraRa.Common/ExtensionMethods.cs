using System;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
    /// <summary>
    /// Conveniences on the host's data objects.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>Adds the items at the end of the collection, one by one (each raises its change event).</summary>
        public static void AddRange<T>(this System.Collections.ObjectModel.Collection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
                collection.Add(item);
        }

        /// <summary>The fields in order.</summary>
        public static IEnumerable<IField> AsEnumerable(this IFields fields)
        {
            for (int i = 0; i < fields.FieldCount; i++)
                yield return fields.get_Field(i);
        }

        /// <summary>Whether the field holds user data (not the object ID, shape, or shape length/area).</summary>
        public static bool IsFieldNonSystem(this IField field)
        {
            return DBUtilities.IsFieldNonSystem(field);
        }

        /// <summary>The file or folder of the dataset's data (see DBUtilities.GetDatasetFilePath).</summary>
        public static string GetDatasetFilePath(this IDataset dataset)
        {
            return DBUtilities.GetDatasetFilePath(dataset);
        }

        /// <summary>Builds the spatial index of the feature class's shapes.</summary>
        public static void CreateSpatialIndex(this IFeatureClass featureClass)
        {
            GPFunctionUtilities.CreateSpatialIndex(featureClass);
        }
    }
}

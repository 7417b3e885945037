/*
 * Static helpers shared through inheritance. They cover string formatting with a null marker,
 * sequence helpers, DataContract file serialization, JSON conversion through Utilities, message
 * boxes, and builders for ArcObjects field and geometry definitions. None of them keeps state.
 */
using System;
using System.IO;
using System.Web;
using System.Linq;
using System.Collections;
using System.Net.Mime;
using System.Windows;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using dalraRa.Common;


using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;


namespace dalraRa.BAAddBusinessListings
{
    using MB = System.Windows.Forms.MessageBox;

    internal class Utils
    {
        /// <summary>
        /// Returned by str, repr and the collection repr for null, so a null value stays visible in
        /// logs and message boxes.
        /// </summary>
        public const string NullStrRepr = "<!null!>";

        public static Counter<T> getCounter<T>(IList<T> elems)
            { return new Counter<T>(elems); }

        /// <summary>
        /// Any exception thrown by getter is swallowed and replaced by defaultAtException, which is
        /// default(T) unless given.
        /// </summary>
        public static T tryGet<T>(Func<T> getter, T defaultAtException = default(T))
        {
            try
            {
                return getter();
            }
            catch
            {
                return defaultAtException;
            }
        }

        /// <summary>
        /// Turns columns into rows, where row i holds element i of every column. Only as many rows
        /// as the shortest column are produced, so columns of lengths 3 and 2 give 2 rows. With
        /// recycling, one array is overwritten for every row, so a caller that keeps rows must copy
        /// them. Without recycling, each row is a new array.
        /// </summary>
        public static IEnumerable<T[]> zip<T>(IList<T[]> columnIndexToValuesInIt, bool recycling)
        {
            int lenOfAggregatedArray = columnIndexToValuesInIt.Count;

            if (lenOfAggregatedArray<=0 )
                yield break;

            int iElem = columnIndexToValuesInIt.Select(it => it.Length).Min();
            var current = recycling ? new T[lenOfAggregatedArray] : null;

            for (int iRow = 0; iRow < iElem; iRow++)
            {
                var elems = recycling ? current : new T[columnIndexToValuesInIt.Count];
                for (int c = 0; c < columnIndexToValuesInIt.Count; c++)
                    elems[c] = columnIndexToValuesInIt[c][iRow];
                yield return elems;
            }
        }

        /// <summary>
        /// Serializes with the object's runtime type, or with object when obj is null; loadObj must
        /// be given a matching type to read the file back.
        /// </summary>
        public static void dumpObj(object obj, string filePath)
        {
            var formattor = new DataContractSerializer(obj == null ? typeof(object) : obj.GetType());
            using (Stream output = new StreamWriter(filePath).BaseStream)
                formattor.WriteObject(output , obj);
        }

        public static T loadObj<T>(string filePath)
        {
            var formatter = new DataContractSerializer(typeof(T));
            using (var input = new StreamReader(filePath).BaseStream)
                return (T)formatter.ReadObject(input);
        }

        /// <summary>
        /// ToArray runs f on every item at once instead of during enumeration.
        /// </summary>
        public static IEnumerable<R> map<T, R>(IEnumerable<T> items, Func<T, R> f)
            { return items.Select(it => f(it)).ToArray(); }

        /// <summary>
        /// Yields iFrom up to but not including iTo_exc, so range(2,5) gives 2, 3, 4; when iFrom
        /// &gt;= iTo_exc it gives nothing.
        /// </summary>
        public static IEnumerable<int> range(int iFrom, int iTo_exc)
            {   for(int i= iFrom;i<iTo_exc;i++)
                    yield return i; }

        public static string str(object o)
            {   return o==null? NullStrRepr : o.ToString();  }

        public static string repr(object o)
        { return o == null ? NullStrRepr : o.ToString(); }

        /// <summary>
        /// Joins each element's repr() with commas and no spaces.
        /// </summary>
        public static string repr<T>(IEnumerable<T> o)
        {
           return o == null ? NullStrRepr : String.Join(",", o.Select(c => c.repr()));
        }

        public static string repr<K, V>(KeyValuePair<K, V> kvp) 
            { return kvp.Key + ": " + kvp.Value; }

        public static string NewLine 
            { get { return Environment.NewLine; } }

        public static KeyValuePair<K, V> pair<K, V>(K key, V value)
            { return new KeyValuePair<K, V>(key, value); }

        /// <summary>
        /// Each argument is formatted with the repr() extension when showElementsOfCollections is
        /// set, and with str otherwise, before the pieces are joined with sep.
        /// </summary>
        public static string joinToString(object[] args, string sep = " ", bool showElementsOfCollections = false)
        {
            return String.Join(sep, args.Select(
                arg => showElementsOfCollections ? arg.repr() : str(arg)
                ));
        }

        public static string toJson<K, V>(IDictionary<K, V> dict)
           { return Utilities.SerializeToJson(dict); }

        public static IDictionary<string, object> parseJson(string jsonStr)
            { return Utilities.DeserializeFromJson<IDictionary<string, object>>(jsonStr); }

        public static void mbox (params object[] args)
           {MB.Show(joinToString(args, " ", false),
               res.localization.IDS_BA); }

        /////////////////////////////////////////////Table
        public static esriFieldType parseFieldType(string fieldTypeName)
        {
            // Expects a member name such as esriFieldTypeString; Enum.Parse is case-sensitive here
            // and throws on an unknown name.
            return (esriFieldType)(Enum.Parse(typeof(esriFieldType), fieldTypeName));
        }
        /////////////////////////////////////////////Table
        public static T[] makeArray<T>(params T[] elems) { return elems; }

        /// <summary>
        /// Length and precision default to -1 and are passed on to Set with the other settings.
        /// </summary>
        public static IField makeField(string name, esriFieldType type, string alias, bool isNullable, bool editable
            , int length = -1, int precision = -1)
        {
            IFieldEdit fe = new FieldClass() as IFieldEdit;
            return fe.Set(name, type, alias, isNullable, editable, length, precision);
        }

        public static IGeometryDef makeGeomDef(esriGeometryType geometryType
            , ISpatialReference spatialReference, int gridCount = 1
            , KeyValuePair<int, int>? gridSize = null
            , int avgNumPoints = 2, bool hasM = false, bool hasZ = false)
        {
            // Without a grid size, grid index 0 gets size 10, because the pair's Key is used as
            // the grid index and its Value as the size.
            if ((gridSize==null))
                gridSize = new KeyValuePair<int,int>(0,10);
            IGeometryDef geomDef = new GeometryDefClass();
            IGeometryDefEdit geomDefEdit = geomDef as IGeometryDefEdit;
            geomDefEdit.GeometryType_2 = geometryType;
            geomDefEdit.SpatialReference_2 = spatialReference;
            geomDefEdit.GridCount_2 = gridCount;
            geomDefEdit.set_GridSize(((KeyValuePair<int, int>)gridSize).Key, ((KeyValuePair<int, int>)gridSize).Value);
            geomDefEdit.AvgNumPoints_2 = avgNumPoints;
            geomDefEdit.HasM_2 = hasM;
            geomDefEdit.HasZ_2 = hasZ;
            return geomDef;
        }
    }
}

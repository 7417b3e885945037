/*
 * Stateless extension helpers used across the add-in. They cover Python-like string joining and
 * slicing, debugging text built on Utils, index searches over lists, and dictionary get-or-add.
 * They also include null-guarded callbacks and ArcGIS geodatabase shortcuts that cast IField and
 * IFields to their editable interfaces. Iterator methods such as eachWithIndex, mapWithIndex and
 * AsEnumerable run their bodies only when enumerated, while map runs at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using dalraRa.Common;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.BAAddBusinessListings {
  internal static class StrExt {
    /// <summary>
    /// Extends the separator rather than the values, so ", ".join(a, b) reads like Python's
    /// str.join.
    /// </summary>
    public static string join(this string sep, params object[] args) {
      return string.Join(sep, args);
    }
    public static string join(this string sep, IEnumerable<object> args) {
      return string.Join(sep, args);
    }
  }

  internal static class CollectionExt {
    public static string join(this IEnumerable<object> args, string sep) {
      return string.Join(sep, args);
    }
    public static string repr<T>(this IEnumerable<T> o) {
      return Utils.repr(o);
    }
    /// <summary>
    /// Prefixes the runtime type name and Count, so a List&lt;int&gt; holding 1 and 2 yields
    /// "List`1 of size 2: [" plus the Utils text plus "]".
    /// </summary>
    public static string repr<T>(this ICollection<T> o) {
      if (o == null) return "<!null!>";
      return o.GetType().Name + " of size " + o.Count + ": [" + Utils.repr(o) + "]";
    }
    public static string repr<K, V>(this IDictionary<K, V> o) {
      if (o == null) return "<!null!>";
      // Values go through the object repr below, so null values print as <!null!>.
      return o.GetType().Name + " of size " + o.Count + ": {" + string.Join(",", o.Select(kvp => kvp.Key + ": " + kvp.Value.repr())) + "}";
    }
    /// <summary>
    /// Pairs each element, as Key, with its zero-based position, as Value; the counter restarts on
    /// each new enumeration.
    /// </summary>
    public static IEnumerable<KeyValuePair<T, int>> eachWithIndex<T>(this IEnumerable<T> elems) {
      var i = 0;
      foreach (var e in elems)
        yield return Utils.pair(e, i++);
    }
    public static void eachWithIndex<T>(this IEnumerable<T> this_, Action<T, int> action) {
      var i = 0;
      foreach (var o in this_)
        action(o, i++);
    }

    public static int findFirstIndex<T>(this IList<T> list, Func<T, bool> condition) {
      foreach (KeyValuePair<T, int> o in list.eachWithIndex())
        if (condition(o.Key)) return o.Value;
      // Returned when no element satisfies condition, including on an empty list.
      return -1;
    }
    /// <summary>
    /// Limited to value types so a miss can be signalled with null, keeping a matching default such
    /// as 0 distinct from no match.
    /// </summary>
    public static T? findFirstElement<T>(this IEnumerable<T> elems, Func<T, bool> predicate) where T : struct {
      foreach (var e in elems)
        if (predicate(e)) return e;
      return null;
    }
    public static int findIndexInSortedArrayByBisection(this IList<double> array, double closestValueEqualOrLess) {
      return findIndexInSortedArrayByBisection(array, closestValueEqualOrLess, 0, -1);
    }
    // NB: sorted in increasing order (from index 0 at the min value to index .Length-1 at the max)
    public static int findIndexInSortedArrayByBisection(this IList<double> array, double closestValueEqualOrLess, int startIndex = 0, int endIndex = -1) {
      // Returns the index of the smallest value that is >= closestValueEqualOrLess, or -1 if every
      // value is smaller; with [1,3,5,7] and 4, mid 1 (3 < 4) goes right to 2..3, mid 2 (5 >= 4
      // and nearer than 7) goes left to 2..2, and 5 >= 4 returns 2, while 8 ends at 3..3 and
      // returns -1.
      if (endIndex >= array.Count)
        throw new ArgumentException("length");
      if (startIndex < 0 || (startIndex >= array.Count && array.Count > 0))
        throw new ArgumentException("startIndex");
      // An empty list passes the checks above with startIndex 0 and returns -1 here.
      if (endIndex < 0) endIndex = array.Count-1;
      if (array.Count == 0) return -1;
      if (endIndex == startIndex) // also handles the case where there is 1 element
        if (!(array[startIndex] >= closestValueEqualOrLess)) return -1;
        else return startIndex;

      var midIndex = (startIndex + endIndex) / 2;
      // In an increasing list, once array[midIndex] reaches the target array[midIndex+1] does too,
      // so the distance test stays left unless both are equal; midIndex stays below endIndex, so
      // midIndex+1 is a valid index.
      var recurseToLeftSubrange = array[midIndex] >= closestValueEqualOrLess
        ? midIndex+1 > array.Count
          ? true
          : array[midIndex + 1] >= closestValueEqualOrLess
            ? Math.Abs(closestValueEqualOrLess - array[midIndex]) <
              Math.Abs(closestValueEqualOrLess - array[midIndex + 1])
            : true
        : false;
      return recurseToLeftSubrange
        ? findIndexInSortedArrayByBisection(array, closestValueEqualOrLess, startIndex, midIndex)
        : findIndexInSortedArrayByBisection(array, closestValueEqualOrLess, midIndex + 1, endIndex);
    }
    /// <summary>
    /// Python-style slice where negative indexes count from the end and bounds are clamped: on 5
    /// items, slice(-2) gives items 3 and 4, slice(1, -1) gives 1 to 3, and slice(0, int.MinValue,
    /// 2) gives 0, 2 and 4; int.MinValue marks an omitted end.
    /// </summary>
    public static IList<T> slice<T>(this IList<T> this_, int idxStart, int idxAfterLast = int.MinValue, int step = 1) {
      if (step <= 0) throw new ArgumentOutOfRangeException("step");
      if (idxAfterLast == int.MinValue) idxAfterLast = this_.Count;
      if (idxStart < 0) {
        idxStart = this_.Count - (-idxStart);
        if (idxStart < 0) idxStart = 0;
      }
      if (idxAfterLast < 0) {
        idxAfterLast = this_.Count - (-idxAfterLast);
      }
      if (idxAfterLast > this_.Count) idxAfterLast = this_.Count;
      // Empty or reversed ranges yield a new empty list instead of throwing.
      if (idxStart >= this_.Count || idxAfterLast <= 0 || idxAfterLast <= idxStart)
        return new List<T>();

      var newList = new List<T>(idxAfterLast - idxStart);
      for (int k = idxStart; k < idxAfterLast; k += step)
        newList.Add(this_[k]);
      return newList;
    }
    public static IEnumerable<R> map<T, R>(this IEnumerable<T> items, Func<T, R> f) {
      // ToArray makes f run on every item at the call, unlike the lazy mapWithIndex.
      return items.Select(it => f(it)).ToArray();
    }
    public static IEnumerable<R> mapWithIndex<T, R>(this IEnumerable<T> items, Func<T, int, R> f) {
      int i = 0;
      foreach (var it in items)
        yield return f(it, i++);
    }
    public static IList<R> map<T, R>(this IList<T> items, Func<T, R> f) {
      // The result is an array, so Add on the returned IList throws NotSupportedException.
      return items.Select(it => f(it)).ToArray();
    }
    public static IDictionary<K, V> ToDictionary<K, V>(this IEnumerable<KeyValuePair<K, V>> kvps) {
      var dict = new Dictionary<K, V>();
      foreach (var kvp in kvps)
        dict.Add(kvp.Key, kvp.Value);
      return dict;
    }
    public static HashSet<T> ToHashSet<T>(this IEnumerable<T> elems) {
      return new HashSet<T>(elems);
    }
    public static T[] SetAll<T>(this T[] arr, T value) {
      for (int k = 0; k < arr.Length; k++)
        arr[k] = value;
      return arr;
    }
  }

  internal static class ObjExt {
    public static bool isIn<T>(this T obj, ICollection<T> collection) {
      return collection.Contains(obj);
    }
    public static T castTo<T>(this object o) {
      return (T) o;
    }
    public static string repr(this object o) { // used for strings, for example
      return o != null ? o.ToString() : "<!null!>";
    }
    public static void tryCast<T>(this object o, Action<T> action) where T : class {
      var t = o as T;
      if (t != null) action(t);
    }
    public static void ifNotNull<T>(this T o, Action<T> action) { safeDo(o, action); }

    public static void safeDo<T>(this T obj, Action<T> action) { if (obj != null && action != null) action(obj); }
    /// <summary>
    /// Returns defaultResult without calling func when obj or func is null.
    /// </summary>
    public static R safeDo<T, R>(this T obj, Func<T, R> func, R defaultResult = default(R)) { if (obj == null || func == null) return defaultResult; return func(obj); }
  }

  internal static class DictExt {
    /// <summary>
    /// The provider runs only on a miss, and its result is stored, so later calls with that key
    /// return the same value.
    /// </summary>
    public static V get<K, V>(this IDictionary<K, V> dict, K key, Func<V> providerOfNewValueIfMissing) {
      V v;
      if (dict.TryGetValue(key, out v)) return v;
      var v2 = providerOfNewValueIfMissing();
      dict.Add(key, v2);
      return v2;
    }
  }

  internal static class StringBuilderExt {
    /// <summary>
    /// Instance methods win over extensions, so a single string argument still calls
    /// StringBuilder.AppendLine; other argument lists reach this method, which space-joins them
    /// through Utils and uses Append.
    /// </summary>
    public static StringBuilder AppendLine(this StringBuilder sb, params object[] args) {
      return sb.Append(Utils.joinToString(args, " ", true));
    }
  }

  internal static class FieldTypeExt {
    /// <summary>
    /// OID counts as an integer type, so object-ID fields pass IsNumeric.
    /// </summary>
    public static bool IsOneOfIntegerTypes(this esriFieldType fieldType) {
      return fieldType == esriFieldType.esriFieldTypeSmallInteger ||
             fieldType == esriFieldType.esriFieldTypeInteger ||
             fieldType == esriFieldType.esriFieldTypeOID;
    }
    public static bool IsOneOfFloatingPointTypes(this esriFieldType fieldType) {
      return fieldType == esriFieldType.esriFieldTypeSingle ||
             fieldType == esriFieldType.esriFieldTypeDouble;
    }
    public static bool IsNumeric(this esriFieldType fieldType) {
      return IsOneOfIntegerTypes(fieldType) || IsOneOfFloatingPointTypes(fieldType);
    }
  }

  internal static class FieldExt {
    public static IField Set(this IField field, string name = null, esriFieldType? type = null, string alias = null, bool isNullable = true, bool isEditable = true, int length = -1, int precision = -1) {
      return Set((IFieldEdit)field, name, type, alias, isNullable, isEditable, length, precision);
    }
    public static IFieldEdit Set(this IFieldEdit fieldEdit, string name = null, esriFieldType? type = null, string alias = null, bool isNullable = true, bool isEditable = true, int length = -1, int precision = -1) {
      if (name != null) fieldEdit.Name = name;
      if (type != null) fieldEdit.Type = type.Value;
      // Without an alias the new name is reused as alias; an alias given without a name is still
      // applied.
      if (alias == null && name != null) alias = name; // common case
      if (alias != null) fieldEdit.AliasName = alias;

      // Both flags are set on every call, so omitting them resets them to true.
      fieldEdit.IsNullable = isNullable;
      fieldEdit.Editable = isEditable;

      // A length of 0 or less and a negative precision leave those properties unchanged.
      if (length > 0) fieldEdit.Length = length;
      if (precision >= 0) fieldEdit.Precision = precision;
      return fieldEdit;
    }

    public static IField Clone(this IField field) {
      return (IField) ((ESRI.ArcGIS.esriSystem.IClone) field).Clone();
    }

  }

  internal static class FieldsExt {
    public static void Add(this IFields fields, IField field) {
      if (fields == null)
        throw new ArgumentNullException("fields");
      ((IFieldsEdit) fields).AddField(field);
    }
    public static IEnumerable<IField> AsEnumerable(this IFields fields) {
      // As an iterator, this null check runs only when enumeration starts, not at the call.
      if (fields == null)
        throw new ArgumentNullException("fields");
      for (int i = 0; i < fields.FieldCount; i++)
        yield return fields.get_Field(i);
    }
  }

  internal static class GeometryDefExt {
    public static string folderExtension(this DBUtilities.WorkspaceType wsType) {
      return DBUtilities.GetWorkspaceFolderExtention(wsType);
    }
  }
}

using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.BAAddBusinessListings {
    
    /// <summary>
    /// Values of one field in row storage order, plus a sorted index over them used for sorting,
    /// exact-value lookup, range lookup and histograms.
    /// </summary>
    internal class OnlineABLFieldValues : OnlineABLCommon {
        object[] fieldValuesInStorageOrder_;

        /// <summary>
        /// Returns an array of indices pointing to the values array in order of
        /// ascending sorting of values that they point to
        /// </summary>
        internal int[] StorageRowIndicesInOrderOfAscendingSortingByValue { get; private set; }
        public FieldWrapper FieldInfo { get; private set; }

        public int Count { get; private set; }

        // This is an array: shares the indices with sortedUniqueValuesInAscendingOrder and shows for any given
        // index of a value in sortedUniqueValuesInAscendingOrder, what is the start index of that value
        // in the valuesSortedByTheirOwnValues
        List<int> indexOfSortedUniqueValueToStartIndexOfItsStorageIndices_ = new List<int>();

        /// <summary>
        /// Since all the values are unique, it is also a map from value to its index in sortedUniqueValuesInAscendingOrder
        /// </summary>
        Dictionary<object, int> valueToItsIndexInSortedUniqueValues_
            = new Dictionary<object, int>();
        List<object> sortedUniqueValuesInAscendingOrder_ = new List<object>();

        public OnlineABLFieldValues(object[] fieldValuesInStorageOrder, FieldWrapper fieldInfo) {
            fieldValuesInStorageOrder_ = fieldValuesInStorageOrder;
            FieldInfo = fieldInfo;
            Count = fieldValuesInStorageOrder.Length;

            // Geometry fields get no sort index, so the sorted and lookup members stay empty or
            // null for them.
            if (fieldInfo.Type != esriFieldType.esriFieldTypeGeometry) {
                int count = 0;
                StorageRowIndicesInOrderOfAscendingSortingByValue = new int[Count];
                int storageArrayIndex = 0;
                // Numeric fields sort as doubles so mixed integer and floating types compare by
                // value; DBNull sorts as null, which OrderBy puts first.
                System.Func<object, object> toSortingKey = (object val) => Convert.IsDBNull(val) ? null : (FieldInfo.IsNumeric ? (object)Convert.ToDouble(val) : val);               
                object valueAtPrevStorageArrayIndex = null;
                foreach (KeyValuePair<object, int> pair 
                        in CollectionExt.eachWithIndex(fieldValuesInStorageOrder_).OrderBy(kvp => toSortingKey(kvp.Key))) 
                {

                    object value = pair.Key;
                    int storageIndex = pair.Value;
                    // Rows arrive grouped by equal value, so a new unique value starts whenever
                    // the value differs from the previous row. Example: values 5,3,5 sort to
                    // 3,5,5, giving unique values 3 and 5 with start positions 0 and 1.
                    if (storageArrayIndex == 0 || !value.Equals(valueAtPrevStorageArrayIndex)) {
                        // Equality here is on the raw value, not the sorting key, so a value equal
                        // in double form but of another type would add a duplicate key and throw.
                        valueToItsIndexInSortedUniqueValues_.Add(value, count);
                        sortedUniqueValuesInAscendingOrder_.Add(value);
                        indexOfSortedUniqueValueToStartIndexOfItsStorageIndices_.Add(storageArrayIndex);
                        count++;
                    }
                    StorageRowIndicesInOrderOfAscendingSortingByValue[storageArrayIndex] = storageIndex;
                    valueAtPrevStorageArrayIndex = value;
                    storageArrayIndex++;
                }
            }
        }

        public object[] FieldValuesInStorageOrder {  get { return fieldValuesInStorageOrder_; } }

        public IEnumerable<int> StorageRowIndicesInDescendingSortingByValueOrder {
            get {
                for (int i = StorageRowIndicesInOrderOfAscendingSortingByValue.Length - 1; i >= 0; i--)
                    yield return StorageRowIndicesInOrderOfAscendingSortingByValue[i];
            }
        }

        /// <summary>
        /// Returns a histogram of numerical values.
        /// </summary>
        /// <param name="nBins">number of bins</param>
        /// <param name="min">min of all non-null numerical values. 
        /// If all values are DBNull, returns min greater than max.</param>
        /// <param name="max">max of all non-null numerical values.
        /// If all values are DBNull, returns max less than min.</param>
        /// <param name="values">histogram values</param>
        public void getHistogram(int nBins, out double min, out double max, out int[] values) {
            // Bins must be positive because values are divided into nBins equal intervals.
            if (nBins <= 0) {
                throw new ArgumentOutOfRangeException("nBins");
            }
            // min greater than max marks that no histogram was made, with values left null.
            min = 1;
            max = -1;
            values = null;
            int numRows = StorageRowIndicesInOrderOfAscendingSortingByValue.Length;
            if (numRows == 0) {
                return;
            }

            // DBNull sorts first, so the first non-null in ascending order is the minimum and the
            // first non-null from the end is the maximum.
            int? minRowIndex = StorageRowIndicesInOrderOfAscendingSortingByValue.findFirstElement(
                                                                        storageIndex => !Convert.IsDBNull(fieldValuesInStorageOrder_[storageIndex]));
            if (!(minRowIndex != null)) { // all values are DBNull
                return;
            }
            min = Convert.ToDouble(fieldValuesInStorageOrder_[minRowIndex.Value]);

            int? maxPosRowIndex = StorageRowIndicesInOrderOfAscendingSortingByValue.Reverse().findFirstElement(
                                                                       storageIndex => !Convert.IsDBNull(fieldValuesInStorageOrder_[storageIndex]));
            if (!(maxPosRowIndex != null)) { // all values are DBNull
                return;
            }
            max = Convert.ToDouble(fieldValuesInStorageOrder_[maxPosRowIndex.Value]);

            values = new int[nBins];
            if (max > min) {
                double interval = (max - min) / nBins;

                foreach (object val in fieldValuesInStorageOrder_.Where(v => !Convert.IsDBNull(v))) {
                    double valDbl = Convert.ToDouble(val);
                    // Example: min 0, max 10, 5 bins gives interval 2; value 7 goes to bin 3 and
                    // value 10 computes bin 5, which is clamped to bin 4.
                    int bin = (int)((valDbl - min) / interval);
                    if (bin == nBins) // top limit - special case, shall go to the last bin; e.g. if nBins = 1, then bin = 1 exactly would put it off-boundary.
                        bin = nBins - 1;
                    (values[bin])++;
                }
            } else if (min == max) {
                // When every non-null value is equal, all of them fall into the first bin.
                values[0] = fieldValuesInStorageOrder_.Count(v => !Convert.IsDBNull(v));
            } else {
                throw new Exception("min > max, where min = " + min + " and max = " + max);
            }
        }

        /// <summary>
        /// Throws when the value never occurs in the field; the result lists the storage rows
        /// holding it in sorted order.
        /// </summary>
        public IList<int> getStorageIndicesForUniqueValue(object value) {
            int indexOfSortedUniqueValues;
            if (valueToItsIndexInSortedUniqueValues_.TryGetValue(value, out indexOfSortedUniqueValues) == false) {
                throw new ArgumentOutOfRangeException("value");
            }
            var range = getStartAndEndIndicesInStorageIndicesArray(indexOfSortedUniqueValues);
            return StorageRowIndicesInOrderOfAscendingSortingByValue.slice(range.StartIndex, range.EndIndex + 1, 1);
        }

        private struct RangeInfo {
            public RangeInfo(int startIndex, int endIndex) {
                StartIndex = startIndex;
                EndIndex = endIndex;
            }

            public int StartIndex;
            public int EndIndex;
        }
        
        /// <summary>
        /// Returns an inclusive range of positions in the sorted index; the last unique value runs
        /// to the end of the index.
        /// </summary>
        private RangeInfo getStartAndEndIndicesInStorageIndicesArray(int indexOfUniqueValue) {
            int startSearchIndex = indexOfSortedUniqueValueToStartIndexOfItsStorageIndices_[indexOfUniqueValue];
            int endSearchIndex = indexOfUniqueValue + 1 < indexOfSortedUniqueValueToStartIndexOfItsStorageIndices_.Count
                // endsearchindex is inclusive => -1
                ? indexOfSortedUniqueValueToStartIndexOfItsStorageIndices_[indexOfUniqueValue + 1] - 1
                : Count - 1;

            return new RangeInfo(startSearchIndex, endSearchIndex);
        }

        private IList<double> DblSortedUniqueValuesInAscendingOrder {
            get;
            set;
        }

        /// <summary>
        /// The method gets indices of storage such that the corresponding values would lie in given
        /// min-max range.
        /// </summary>
        /// <param name="min">range min</param>
        /// <param name="max">range max</param>
        /// The method returns an array of indices pointing to the storage values.
        /// Empty array is returned if either sortedUniqueValuesInAscendingOrder_.Count == 0
        ///                             or the range [min,max] does not intersects
        ///                             [minInValuesArray, maxInValuesArray].
        public IList<int> getStorageIndicesForRange(double min, double max) {
            // Returns rows whose values lie in [min,max] inclusive.
            if (min > max) {
                throw new ArgumentException("min <= max expected");
            }
            try {
                if (sortedUniqueValuesInAscendingOrder_.Count == 0) {
                    return new int[0];
                }

                if (DblSortedUniqueValuesInAscendingOrder == null) {
                    // The double copy is built once on first range query and reused; a DBNull
                    // unique value becomes negative infinity so the copy stays in ascending order.
                    DblSortedUniqueValuesInAscendingOrder = sortedUniqueValuesInAscendingOrder_.ConvertAll((c) => Convert.IsDBNull(c) ? double.NegativeInfinity : Convert.ToDouble(c));
                }

                int minIndexInSortedUniqueValues = DblSortedUniqueValuesInAscendingOrder.findIndexInSortedArrayByBisection(min);
                // A negative result means min is not present; below the smallest value the range
                // starts at the first value, otherwise nothing is returned.
                if (minIndexInSortedUniqueValues < 0) {
                    if (min < (double)DblSortedUniqueValuesInAscendingOrder[0])
                        minIndexInSortedUniqueValues = 0;
                    else {
                        return new int[0];
                    }
                }

                int maxIndexInSortedUniqueValues = DblSortedUniqueValuesInAscendingOrder.findIndexInSortedArrayByBisection(max);
                if (maxIndexInSortedUniqueValues < 0) {
                    if (max > (double)DblSortedUniqueValuesInAscendingOrder.Last())
                        maxIndexInSortedUniqueValues = DblSortedUniqueValuesInAscendingOrder.Count - 1;
                    else {
                        return new int[0];
                    }
                }
                // When the value at the found index exceeds max, the index is stepped back one so
                // values above max are excluded.
                Boolean valueMax = DblSortedUniqueValuesInAscendingOrder[maxIndexInSortedUniqueValues] <= max;
                if (!valueMax)
                {
                    maxIndexInSortedUniqueValues = maxIndexInSortedUniqueValues - 1;
                    if (maxIndexInSortedUniqueValues == -1)
                    {
                        return new int[0];
                    }
                }

                var startEndIndex1 =
                    getStartAndEndIndicesInStorageIndicesArray(minIndexInSortedUniqueValues);
                var startEndIndex2 =
                    getStartAndEndIndicesInStorageIndicesArray(maxIndexInSortedUniqueValues);

                // Unique values are contiguous in the sorted index, so one slice from the first
                // group's start to the last group's end covers the whole range.
                var uniqueValues = StorageRowIndicesInOrderOfAscendingSortingByValue.slice(
                                                            startEndIndex1.StartIndex, startEndIndex2.EndIndex + 1, 1);
                return uniqueValues;
            }
            catch (Exception) {
                throw;
            }
        }

        public IEnumerable<object> getAt(IEnumerable<int> indicesInStorageOrder) {
            foreach (int storageIndex in indicesInStorageOrder)
                yield return fieldValuesInStorageOrder_[storageIndex];
        }

    }
}

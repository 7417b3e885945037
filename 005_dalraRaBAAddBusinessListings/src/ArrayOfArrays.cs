using System;
using System.Collections.Generic;
using System.Linq;

namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// Array of arrays
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ArrayOfArrays<T>
    {
        /// <summary>
        /// Indices to shift for each inner array
        /// </summary>
        List<int> m_indexToShift;

        /// <summary>
        /// Raw data
        /// </summary>
        List<T> m_data;

        /// <summary>
        /// Constructs new array
        /// </summary>
        /// <param name="approxNumberOfArrays">approximate number of arrays to add</param>
        /// <param name="approxTotalNumberOfElements">approximate total number of elements of all arrays to add</param>
        public ArrayOfArrays(int approxNumberOfArrays, int approxTotalNumberOfElements)
        {
            // All inner arrays are stored back to back in one list. m_indexToShift holds each
            // array's start offset in that list.
            m_indexToShift = new List<int>(approxNumberOfArrays);
            m_data = new List<T>(approxTotalNumberOfElements);
        }

        public ArrayOfArrays()
            :
            this(0, 0)
        {
        }

        /// <summary>
        /// Add an inner array
        /// </summary>
        /// <param name="list">an array to add</param>
        public void AddArray(IEnumerable<T> list)
        {
            if (list == null)
                throw new Exception("list is null");

            // The offset is recorded before appending, so an empty array gets the same offset as
            // the next array.
            m_indexToShift.Add(m_data.Count);
            m_data.AddRange(list);
        }

        /// <summary>
        /// Total number of arrays
        /// </summary>
        public int Count
        {
            get { return m_indexToShift.Count; }
        }

        /// <summary>
        /// Get the i-th array
        /// </summary>
        /// <param name="i">index in the range [0, Count)</param>
        /// <returns>i-th array</returns>
        public T[] this[int i]
        {
            get
            {
                if (i < 0 || i >= m_indexToShift.Count)
                    throw new Exception("i < 0 || i >= Count, where i = " + i + " and Count = " + m_indexToShift.Count);

                int start = m_indexToShift[i];
                // An array ends one before the next array's offset, and the last one ends at the
                // data count. For offsets {0,3,3} and 4 elements, array 1 is 3..2 and array 2 is
                // 3..3.
                int end = (i < m_indexToShift.Count - 1 ? m_indexToShift[i + 1] : m_data.Count) - 1;
                // end - start + 1 is 0 for an empty array, which gives a zero-length result.
                T[] result = new T[end - start + 1];

                // Copies the elements, so changing the returned array does not affect the stored
                // data.
                for (int j = start; j <= end; ++j)
                    result[j - start] = m_data[j];

                return result;
            }
        }

        /// <summary>
        /// Shift all elements of all arrays
        /// </summary>
        /// <param name="shift">value to add to each element</param>
        /// <example>
        /// ArrayOfArrays&lt;int&gt; a = new ArrayOfArrays&lt;int&gt;(4, 100);
        /// a.AddArray(new int[] { 3, 4, 1 });
        /// a.AddArray(new int[] { });
        /// a.AddArray(new int[] { -3 });
        /// a.Shift(3);
        /// => a[0] == { 6, 7, 4 }, a[1] == {}, a[2] == { 0 }
        /// </example>
        public ArrayOfArrays<T> Shift(int shift)
        {
            // Requires T to be int. For any other T the as-cast yields null, and the first element
            // access throws.
            ArrayOfArrays<int> aa = this as ArrayOfArrays<int>;
            for (int i = 0; i < m_data.Count; ++i)
                aa.m_data[i] += shift;

            // Returns this so that calls can be chained.
            return this;
        }
    }
}

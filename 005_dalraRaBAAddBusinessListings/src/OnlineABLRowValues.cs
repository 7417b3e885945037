/*
 * Holds one result row as an object array, together with the positions of its OID and address
 * fields inside that array.
 */
using System;

namespace dalraRa.BAAddBusinessListings {
    using BABusinessObjectsLib;

    class OnlineABLRowValues : OnlineABLCommon, IBaseABLRowValues {
        object[] rowData_;
        int oidFieldIndex_;
        int addrFieldIndex_;
        public int Count { get; private set; }

        public OnlineABLRowValues(object[] rowData, int oidFieldIndex, int addrFieldIndex) {
            rowData_ = rowData;
            Count = rowData.Length;
            oidFieldIndex_ = oidFieldIndex;
            addrFieldIndex_ = addrFieldIndex;
        }

        public void Dispose() { }

        public object[] Values { get { return rowData_; } }

        /// <summary>
        /// Unboxes the value at the OID position as int, so that value must be a boxed int.
        /// </summary>
        public int OID { get { return (int)rowData_[oidFieldIndex_]; } }

        /// <summary>
        /// Valid indices run from 0 to Count - 1; anything else throws ArgumentOutOfRangeException.
        /// </summary>
        public object GetAt(int fieldIndex) {
            if (fieldIndex < 0 || fieldIndex >= Count) {
                throw new ArgumentOutOfRangeException("fieldIndex");
            }
            return rowData_[fieldIndex];
        }

        internal int AddrFieldIndex { get { return addrFieldIndex_; } }
    }
}

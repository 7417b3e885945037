using System.Collections.Generic;

namespace dalraRa.BAAddBusinessListings {
    using BABusinessObjectsLib;

    /// <summary>
    /// Forward-only cursor over a fixed list of rows; the row count is fixed at construction.
    /// </summary>
    internal class OnlineABLSetOfRows : OnlineABLCommon, IBaseABLSetOfRows {
        IList<IBaseABLRowValues> rowsObjs_;
        // -1 before the first row
        int curRowIndex_; 

        public int Count { get; private set; }

        public OnlineABLSetOfRows(IList<IBaseABLRowValues> rowsObjs) {
            rowsObjs_ = rowsObjs;
            Count = rowsObjs.Count;
            Reset();
        }

        public void Dispose() { }

       /// <summary>
        /// Returns a in enumerable of all the rows stored in this object (regardless of the cursor position)
        /// </summary>
        public IEnumerable<IBaseABLRowValues> Rows {
            get { return rowsObjs_; }
        }

        /// <summary>
        /// Returns the current object or null if MoveNext() was not called yet or we reached the end of data.
        /// </summary>
        public IBaseABLRowValues Current {
            get {
                return isInValidPos() ? rowsObjs_[curRowIndex_] : null;
            }
        }

        /// <summary>
        /// Returns the OID of the current object or -1 if MoveNext() was not called yet or
        /// we reached the end of data.
        /// </summary>
        public int CurrentOID {
            get {
                return Current == null ? -1 : Current.OID;
            }
        }

        public bool MoveNext() {
            // Moving past the end keeps increasing the index, so Current stays null and MoveNext
            // stays false until Reset.
            curRowIndex_ += 1;
            return isInValidPos();
        }

        public void Reset() {
            curRowIndex_ = -1;
        }

        bool isInValidPos() {
            return curRowIndex_ >= 0 && curRowIndex_ < Count;
        }
    }
}

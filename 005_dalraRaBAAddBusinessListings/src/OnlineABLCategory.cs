/*
 * Wraps one field and an array of filters as a filter category, exposing the field's index and
 * name and indexed access to the filters.
 */
using ESRI.ArcGIS.Geodatabase;
using System;


namespace dalraRa.BAAddBusinessListings {
	/// <summary>Filters category for web BA solution results.</summary>
	internal class OnlineABLCategory : IBaseABLFilterCategory {
		#region IBaseABLFilterCategory

		public OnlineABLCategory(FieldWrapper fieldInfo, IBaseABLFilter[] filters) {
			fieldInfo_ = fieldInfo;
			filters_   = filters;
		}

		#region IDisposable Members
		/// <summary>
		/// Nothing is released here; the category does not dispose its filters.
		/// </summary>
		public void                Dispose() {
		}
		#endregion IDisposable Members
		
		/// <summary>
		/// Numeric fields other than the object ID make range-filter categories, e.g. a double
		/// field qualifies but the OID field does not.
		/// </summary>
		public static bool         IsFieldOfRangeFilters(FieldWrapper fieldInfo){
			return fieldInfo.IsNumeric && fieldInfo.Type != esriFieldType.esriFieldTypeOID;
		}

        public bool                IsCategoryOfRangeFilters { get { return IsFieldOfRangeFilters(fieldInfo_); } }
		
		public int                 FieldIndex               { get { return fieldInfo_.FieldIndex; } }

        public string              FieldName                { get { return fieldInfo_.Name; } }

        public int                 NumberOfFilters { get { return filters_.Length; } }

        /// <summary>
        /// filterIndex must lie from 0 to NumberOfFilters - 1; anything else fails on the array
        /// access.
        /// </summary>
        public IBaseABLFilter      GetFilter(int filterIndex) {
			return filters_[filterIndex];
		}

		#endregion IBaseABLFilterCategory
		
		IBaseABLFilter[] filters_;
		FieldWrapper     fieldInfo_;
	}
}

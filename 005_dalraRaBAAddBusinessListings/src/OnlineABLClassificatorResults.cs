using ESRI.ArcGIS.Geodatabase;
using System.Collections.Generic;
using System.Linq;



namespace dalraRa.BAAddBusinessListings {
	/// <summary>Responce adapter for GEClassificator and ALB.</summary>
	internal class OnlineABLClassificatorResults : OnlineABLCommon, IBaseABLClassificatorResults {

		public OnlineABLClassificatorResults(OnlineABLSearchResults ablSearchResults) {
			ablSearchResults_ = ablSearchResults;
		}

		#region IDisposable Members
		/// <summary>
		/// Holds no unmanaged resources; nothing to release.
		/// </summary>
		public void Dispose() {
		}
		#endregion IDisposable Members

		#region IBaseABLClassificatorResults interface
		
		public IBaseABLFilterCategory GetCategory(int lCategoryIndex) {
			return Categories[lCategoryIndex];
		}

        public int NumberOfCategories { get { return Categories.Length; } }
		
		/// <summary>
		/// Built lazily on first access and cached; later changes to the search results are not
		/// reflected.
		/// </summary>
		public IBaseABLFilterCategory[] Categories {
			get {
				if (categories_ == null) {
					if (IsLogOn) {
						log("<<<<<<< BUILDING CATEGORIES OF FILTERS <<<<<<<");
                    }
					
					List<IBaseABLFilterCategory> cats = new List<IBaseABLFilterCategory>();
					var fieldsInfos = ((OnlineABLFields)ablSearchResults_.Fields).Items;
					
					if (IsLogOn) 
						log("fieldsInfos:", fieldsInfos.repr());
					
					// Object IDs, geometry, blobs, rasters, GUIDs and XML get no category at all.
					var fields = fieldsInfos.Where(fieldInfo => !unsupportedFieldTypesForFiltering.Contains(fieldInfo.Type)) ;
					
					foreach (var fieldInfo in fields) {
						string fieldName = fieldInfo.Name ;
						
						if (IsLogOn)
							log("fieldName:", fieldName);
						
						var values = ablSearchResults_[fieldName];
						List<IBaseABLFilter> filters = new List<IBaseABLFilter>();
						// Numeric fields get a category with an empty filter list here; only other
						// fields get value filters.
						if (!OnlineABLCategory.IsFieldOfRangeFilters((FieldWrapper)fieldInfo)) {
							// not a range filter, but list category filter
							var counter = values.getCounter();
							var allCounterItemsSortedFromMostCommon = counter.ElementsWithCountsStartingFromMostCommon;
							if (IsLogOn)
								log("allCounterItemsSorted:", allCounterItemsSortedFromMostCommon.repr());
							
							// only first maxCategories elements are becoming filters
							// and the rest of the elements is folded ("Other" filter)
							var maxCategories = 5;
							// Takes the five most common values; e.g. counts 9,7,4,3,2,1,1 give
							// five value filters and an Other filter of count 2.
							List<KeyValuePair<object, int>> separateValueFilters = allCounterItemsSortedFromMostCommon.slice(      0, maxCategories, 1).ToList();
							
							// add filters for separate values
							filters.AddRange(separateValueFilters
								.map(valueAndCount =>
									new OnlineABLValueFilter (valueAndCount.Key, valueAndCount.Value, (FieldWrapper)fieldInfo)
							));
						
							// create filter for "other values", which also must be treated
							// as a category filter on the field, and its values must be
							// *these left values only*, so searching in the field listed
							// by this filter would yield *the same set* as without it
							bool isThereMoreThanMaxCategories = allCounterItemsSortedFromMostCommon.Count > maxCategories ;
							// Other is added only when there are more than five distinct values,
							// so it is never empty.
							if (isThereMoreThanMaxCategories) {
								var foldedTotalCount = allCounterItemsSortedFromMostCommon.slice(maxCategories).map(c => c.Value)
									.Sum(it => it);
								// Other lists the five shown values as exclusions, so it matches
								// exactly the rows not covered by the value filters.
								var otherValueFilter = new OnlineABLOtherValuesFilter (
									"Other"                      , foldedTotalCount    , (FieldWrapper)fieldInfo,
									separateValueFilters.map(c => c.Key)
								);
								filters.Add(otherValueFilter);
							}
							
							if (IsLogOn)
								foreach(var filter in filters)
									log("   " + filter);
							
						}
						
						// completing of the filter..
						var category = new OnlineABLCategory((FieldWrapper)fieldInfo, filters.ToArray());
						cats.Add(category);
					}

					categories_ = cats.ToArray();
					if (IsLogOn)
						log(">>>>>>> end of BUILDING CATEGORIES OF FILTERS >>>>>>>>");
				}
				return categories_;
			}
		}
		#endregion IBaseABLClassificatorResults interface

		private                     OnlineABLSearchResults                ablSearchResults_;
		private                     IBaseABLFilterCategory[]              categories_;
		private static              HashSet<esriFieldType>                unsupportedFieldTypesForFiltering = new HashSet<esriFieldType> {
				esriFieldType.esriFieldTypeOID,
				esriFieldType.esriFieldTypeGeometry,
				esriFieldType.esriFieldTypeBlob,
				esriFieldType.esriFieldTypeRaster,
				esriFieldType.esriFieldTypeGUID,
				esriFieldType.esriFieldTypeGlobalID,
				esriFieldType.esriFieldTypeXML
			};
	}
}

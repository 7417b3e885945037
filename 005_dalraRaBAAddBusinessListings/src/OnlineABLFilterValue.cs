/*
 * Filter objects carrying one field value, its feature count and the field's wrapper, with
 * OnlineABLOtherValuesFilter also holding the values left out of another filter.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using BABusinessObjectsLib;
using BAGeneralLib;

using dalraRa.BAClientCommon;

namespace dalraRa.BAAddBusinessListings {
  // used in both of the domain values filter and the custom single value filter
  internal class OnlineABLValueFilter : OnlineABLCommon, IBaseABLFilter, IDisposable {
    public object SingleValue { get; protected set; }
    public FieldWrapper FieldInfo { get; protected set; }
    public int NumberOfFeatures { get; protected set; }
    /// <summary>
    /// Arguments are stored as given, so a null fieldInfo makes FieldIndex throw
    /// NullReferenceException.
    /// </summary>
    public OnlineABLValueFilter(object value, int numberOfFeatures, FieldWrapper fieldInfo) {
      SingleValue = value;
      NumberOfFeatures = numberOfFeatures;
      FieldInfo = fieldInfo;
    }
    public int FieldIndex {
      get { return FieldInfo.FieldIndex; }
    }
    public override string ToString() {
      return string.Format("(" + GetType().Name + ": value = {0}, field = {1}, number of features = {2})", SingleValue, FieldInfo, NumberOfFeatures);
    }

    /// <summary>
    /// Nothing to release; the empty body only satisfies IDisposable so filters can sit in using
    /// blocks.
    /// </summary>
    public void Dispose() {
    }

  }

  internal class OnlineABLOtherValuesFilter : OnlineABLValueFilter {
    public IEnumerable<object> ValuesNotIncludedInOtherFilter { get; private set; }
    public OnlineABLOtherValuesFilter(object value, int numberOfFeatures, FieldWrapper fieldInfo, IEnumerable<object> valuesNotIncludedInOtherFilter) : base(value, numberOfFeatures, fieldInfo) {
      ValuesNotIncludedInOtherFilter = valuesNotIncludedInOtherFilter;
    }
  }
}

/*
 * Location filters that turn a location choice into JSON text in RESTParamValue, along with its
 * spatial reference. The specific-locations filter lists state, city and value triplets. The
 * polygonal filter writes the geometry through BoundariesBuilder inside a RecordSet wrapper. The
 * extent filter writes the four envelope bounds. Each builds its text once, in its constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.Geometry;
using BABusinessObjectsLib;
using BAGeneralLib;

using dalraRa.BAOClient;

namespace dalraRa.BAAddBusinessListings {
  internal abstract class OnlineABLLocationFilter : OnlineABLCommon {
    public string RESTParamValue { get; protected set; }

    public ISpatialReference SpatialReference { get; protected set; }
  }

  internal class OnlineABLSpecificLocationsFilter : OnlineABLLocationFilter {
    private string[] geoLevelTripletsForGE_;
    public OnlineABLSpecificLocationsFilter(IABLLocationFilter ablLocationFilter) {
      SpatialReference = ablLocationFilter.GeometryOfPolygonalFeatures.SpatialReference;
      // Triplets use * for unused levels: ZIP code 12345 becomes 12345,*,*, a locality becomes
      // State,Value,* and a neighborhood State,City,Value; any other item type leaves null, which
      // Init writes as an empty quoted string.
      geoLevelTripletsForGE_ = new string[ablLocationFilter.SpecificLocations.Count];
      for (int c = 0; c < ablLocationFilter.SpecificLocations.Count; c++) {
        ABLSpecificLocationItem ablSpecificLocationItem = ablLocationFilter.SpecificLocations.GetAt(c);
        if (ablSpecificLocationItem.Type == bablSpecificLocationType.bablSpecificLocationZipCode)
          geoLevelTripletsForGE_[c] = ablSpecificLocationItem.Value + ",*,*";
        else if (ablSpecificLocationItem.Type == bablSpecificLocationType.bablSpecificLocationLocality)
          geoLevelTripletsForGE_[c] = ablSpecificLocationItem.State + "," + ablSpecificLocationItem.Value + ",*";
        else if (ablSpecificLocationItem.Type == bablSpecificLocationType.bablSpecificLocationNbr)
          geoLevelTripletsForGE_[c] = ablSpecificLocationItem.State + "," + ablSpecificLocationItem.City + "," + ablSpecificLocationItem.Value;
      }
      Init(geoLevelTripletsForGE_);
    }

    private void Init(IEnumerable<string> geoLevelTripletsForGE) {
      geoLevelTripletsForGE_ = geoLevelTripletsForGE != null ? geoLevelTripletsForGE.ToArray() : new string[] { };
      // Each triplet is quoted, so one ZIP code gives {"Locations":["12345,*,*"]}.
      RESTParamValue = "{\"Locations\":[" + geoLevelTripletsForGE.map(c => "\"" + c + "\"").join(",") + "]}";
    }
  }

  internal class OnlineABLPolygonalFilter : OnlineABLLocationFilter {
    public OnlineABLPolygonalFilter(IGeometry simpleOrCompoundPolygon) {
      if (simpleOrCompoundPolygon == null)
        throw new ArgumentNullException("simpleOrCompoundPolygon");

      int simpleOrMultiple = ((IGeometryCollection)simpleOrCompoundPolygon).GeometryCount;
      // An empty geometry returns here, leaving RESTParamValue and SpatialReference null.
      if (simpleOrMultiple == 0)
        return;

      SpatialReference = simpleOrCompoundPolygon.SpatialReference;
      // The wkid comes from the first part's spatial reference and fills both spatialReference
      // entries.
      int srFactoryCode = ((IGeometryCollection)simpleOrCompoundPolygon).get_Geometry(0).SpatialReference.FactoryCode;

      StringBuilder sb = new StringBuilder();
      // The writer is built over this same builder, so the prefix must be appended before
      // WritePolygons and the closing text after it; EncodeForUrl is set only on the writer, not
      // on the literal parts.
      var bro = new JsonWriter(sb) { EncodeForUrl = true };
      sb.Append("{\"Boundaries\":{\"RecordSet\":{\"geometryType\":\"esriGeometryPolygon\",\"spatialReference\":{\"wkid\":" + srFactoryCode + "},\"features\":[{\"geometry\":{");
      BoundariesBuilder.WritePolygons(bro, simpleOrCompoundPolygon, simpleOrCompoundPolygon.SpatialReference, simpleOrCompoundPolygon.SpatialReference, GeneralizationOptions.Default);
      sb.Append(",\"spatialReference\":{\"wkid\":" + srFactoryCode + "}},\"attributes\":{}}]}}}");
      RESTParamValue = sb.ToString();
    }
  }
  internal class OnlineABLExtentFilter : OnlineABLLocationFilter
  {
    public OnlineABLExtentFilter(IEnvelope envelope) {
      if (envelope == null)
        throw new ArgumentNullException("envelope");
      SpatialReference = envelope.SpatialReference;
      // Invariant formatting keeps '.' as the decimal separator, so 12.5 is not written as 12,5
      // under a comma-decimal culture.
      var doubleToString = new Func<double, string>(v => v.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
      string
        xmin = doubleToString(envelope.XMin),
        ymin = doubleToString(envelope.YMin),
        xmax = doubleToString(envelope.XMax),
        ymax = doubleToString(envelope.YMax);
      int wkid = envelope.SpatialReference.FactoryCode;
      RESTParamValue = "{\"AnalysisExtent\": {\"Extent\":{\"xmin\":"+xmin+",\"ymin\":"+ymin+",\"xmax\":"+xmax+",\"ymax\":"+ymax+",\"spatialReference\":{\"wkid\":" +wkid+ "}}}}";
    }
  }
}

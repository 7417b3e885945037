using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesGDB;

using dalraRa.Common;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Steps that the trade-area functions share: reading the chosen stores, converting distances
	/// to map units, cutting an area to the part nearest its store, and writing the output feature
	/// class that the trade-area reports read (AREA_ID, the store ID field, RING).
	/// </summary>
	public static class TradeAreaFunctionUtilities
	{
		public const string AREA_ID_FIELD = "AREA_ID";
		public const string RING_FIELD = "RING";

		/// <summary>
		/// Values of the sites filter parameter "All_Or_Single_Or_Selected".
		/// </summary>
		public const string SITES_ALL = "ALL";
		public const string SITES_SELECTED = "SELECTED";
		public const string SITES_SINGLE = "SINGLE";

		/// <summary>
		/// Meters per degree along a great circle; used when the data are in geographic coordinates.
		/// </summary>
		private const double METERS_PER_DEGREE = 111319.49;

		/// <summary>
		/// One store (or any point feature) taking part in a trade-area function.
		/// </summary>
		public class Site
		{
			public int OID;
			public string ID;
			public IPoint Location;
			public IFeature Feature;
		}

		/// <summary>
		/// Reads the stores that the sites filter chooses: all of them, the selected ones (selection
		/// given), or the single one whose ID field equals siteId. Stores without a shape are skipped.
		/// </summary>
		public static List<Site> ReadSites(IFeatureClass featureClass, ISelectionSet selection,
			string idFieldName, string sitesFilter, string siteId)
		{
			int idIndex = featureClass.FindField(idFieldName);
			if (idIndex < 0)
			{
				throw new BAException(string.Format("Field '{0}' is not found in the store layer.", idFieldName));
			}

			HashSet<int> selectedOIDs = null;
			if (string.Equals(sitesFilter, SITES_SELECTED, StringComparison.OrdinalIgnoreCase))
			{
				selectedOIDs = new HashSet<int>();
				if (selection != null)
				{
					IEnumIDs ids = selection.IDs;
					ids.Reset();
					for (int oid = ids.Next(); oid >= 0; oid = ids.Next())
					{
						selectedOIDs.Add(oid);
					}
				}
			}
			bool single = string.Equals(sitesFilter, SITES_SINGLE, StringComparison.OrdinalIgnoreCase);

			List<Site> sites = new List<Site>();
			IFeatureCursor cursor = featureClass.Search(null, false);
			try
			{
				for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
				{
					if (selectedOIDs != null && !selectedOIDs.Contains(feature.OID))
						continue;

					string id = Convert.ToString(feature.get_Value(idIndex), CultureInfo.InvariantCulture);
					// The single store is compared in code, so no SQL is built from the typed ID.
					if (single && !string.Equals(id, siteId, StringComparison.Ordinal))
						continue;

					IGeometry shape = feature.ShapeCopy;
					if (shape == null || shape.IsEmpty)
						continue;

					IPoint location = shape as IPoint;
					if (location == null)
					{
						location = ((IArea)shape).Centroid;
					}
					// Solvers read the store's coordinate system from its point.
					if (location.SpatialReference == null)
					{
						location.SpatialReference = ((IGeoDataset)featureClass).SpatialReference;
					}

					Site site = new Site();
					site.OID = feature.OID;
					site.ID = id;
					site.Location = location;
					site.Feature = feature;
					sites.Add(site);
				}
			}
			finally
			{
				Marshal.ReleaseComObject(cursor);
			}

			if (sites.Count == 0)
			{
				throw new BAException(single
					? string.Format("Store '{0}' is not found in the store layer.", siteId)
					: "There are no stores to build trade areas for.");
			}
			return sites;
		}

		/// <summary>
		/// Converts a distance in the given units to the units of the spatial reference: degrees for
		/// a geographic coordinate system, meters otherwise.
		/// </summary>
		public static double ToMapUnits(double distance, esriUnits units, ISpatialReference spatialReference)
		{
			// esriUnknownUnits counts as meters (map units).
			double meters = units == esriUnits.esriUnknownUnits ? distance : new UnitConverterClass().ConvertUnits(distance, units, esriUnits.esriMeters);
			if (spatialReference is IGeographicCoordinateSystem)
			{
				return meters / METERS_PER_DEGREE;
			}
			return meters;
		}

		/// <summary>
		/// Parses the radii as the pages store them (strings or numbers); the result is sorted,
		/// innermost first. An empty list, a value that isn't a number, zero or a negative value is
		/// an error.
		/// </summary>
		public static List<double> ParseRadii(IEnumerable<object> values)
		{
			List<double> radii = new List<double>();
			foreach (object value in values)
			{
				if (value == null)
					continue;
				string text = Convert.ToString(value, CultureInfo.CurrentCulture).Trim();
				if (text.Length == 0)
					continue;
				double radius;
				if (!double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out radius) &&
					!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out radius))
				{
					throw new BAException(string.Format("Ring radius '{0}' is not a number.", text));
				}
				if (radius <= 0)
				{
					throw new BAException(string.Format("Ring radius {0} must be greater than zero.", text));
				}
				radii.Add(radius);
			}
			if (radii.Count == 0)
			{
				throw new BAException("No ring radius is given.");
			}
			radii.Sort();
			return radii;
		}

		/// <summary>
		/// The circle of the given radius (map units) around a point. In a geographic coordinate
		/// system the radius is in degrees of latitude; a degree of longitude is shorter on the
		/// ground by the cosine of the latitude, so the circle is wider in degrees east-west.
		/// </summary>
		public static IGeometry Circle(IPoint center, double radius)
		{
			if (!(center.SpatialReference is IGeographicCoordinateSystem))
				return ((ITopologicalOperator)center).Buffer(radius);
			const int vertices = 72;
			double stretch = 1 / Math.Max(Math.Cos(center.Y * Math.PI / 180), 1e-6);
			double[] coordinates = new double[2 * vertices];
			for (int i = 0; i < vertices; i++)
			{
				// Clockwise, as an outer ring.
				double angle = -2 * Math.PI * i / vertices;
				coordinates[2 * i] = center.X + radius * stretch * Math.Cos(angle);
				coordinates[2 * i + 1] = center.Y + radius * Math.Sin(angle);
			}
			return Polygon(coordinates, center.SpatialReference);
		}

		/// <summary>
		/// The parts of the other sites' areas (each site's areas as one shape in 'extents') that
		/// are nearer to their own site than to this one: where areas overlap, each point goes to
		/// its nearest store, and what no other site's area covers stays with this one. Null when
		/// no other site has any.
		/// </summary>
		public static IGeometry NearerSitesShare(Site site, IList<Site> sites, IList<IGeometry> extents, double reach)
		{
			IGeometry taken = null;
			for (int j = 0; j < sites.Count; j++)
			{
				Site other = sites[j];
				IGeometry extent = extents[j];
				if (ReferenceEquals(other, site) || extent == null || extent.IsEmpty)
					continue;
				double dx = site.Location.X - other.Location.X;
				double dy = site.Location.Y - other.Location.Y;
				double length = Math.Sqrt(dx * dx + dy * dy);
				// Stores at one place share the area.
				if (length == 0)
					continue;
				dx /= length;
				dy /= length;

				// The half plane on the other store's side of the bisector, as a large rectangle.
				double mx = (site.Location.X + other.Location.X) / 2;
				double my = (site.Location.Y + other.Location.Y) / 2;
				double far = reach * 4 + length;
				double nx = -dy;
				double ny = dx;
				IPolygon halfPlane = Polygon(new double[]
				{
					mx + nx * far, my + ny * far,
					mx + nx * far - dx * far, my + ny * far - dy * far,
					mx - nx * far - dx * far, my - ny * far - dy * far,
					mx - nx * far, my - ny * far
				}, site.Location.SpatialReference);

				IGeometry part = ((ITopologicalOperator)extent).Intersect(halfPlane, esriGeometryDimension.esriGeometry2Dimension);
				taken = taken == null ? part : ((ITopologicalOperator)taken).Union(part);
			}
			return taken;
		}

		/// <summary>
		/// Writes the areas of each site (innermost first) into the output feature class. With
		/// removeOverlap each area gives up the parts that another site's areas cover and that are
		/// nearer to that site; with donut each
		/// area loses the area inside it, so the rings of a site don't overlap either.
		/// </summary>
		public static void WriteAreas(IList<Site> sites, IList<IList<IGeometry>> areasOfSites,
			bool removeOverlap, bool donut, IFeatureClass output, string storeIdFieldName, ITrackCancel trackCancel)
		{
			double reach = 0;
			List<IGeometry> extents = new List<IGeometry>();
			if (removeOverlap)
			{
				double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
				foreach (IList<IGeometry> areas in areasOfSites)
				{
					IGeometry extent = null;
					foreach (IGeometry area in areas)
					{
						if (area == null || area.IsEmpty)
							continue;
						extent = extent == null ? area : ((ITopologicalOperator)extent).Union(area);
						IEnvelope envelope = area.Envelope;
						minX = Math.Min(minX, envelope.XMin);
						minY = Math.Min(minY, envelope.YMin);
						maxX = Math.Max(maxX, envelope.XMax);
						maxY = Math.Max(maxY, envelope.YMax);
					}
					extents.Add(extent);
				}
				reach = (maxX - minX) + (maxY - minY) + 1;
			}

			int storeIdIndex = -1;
			IFeatureCursor insertCursor = output.Insert(true);
			try
			{
				for (int i = 0; i < sites.Count; i++)
				{
					Site site = sites[i];
					if (storeIdIndex < 0 && storeIdFieldName != null)
					{
						storeIdIndex = site.Feature.Fields.FindField(storeIdFieldName);
					}
					object storeId = storeIdIndex >= 0 ? site.Feature.get_Value(storeIdIndex) : site.ID;

					IGeometry taken = removeOverlap ? NearerSitesShare(site, sites, extents, reach) : null;
					IGeometry inner = null;
					IList<IGeometry> areas = areasOfSites[i];
					for (int ring = 0; ring < areas.Count; ring++)
					{
						CheckCancel(trackCancel);
						IGeometry area = areas[ring];
						if (area == null)
							continue;
						if (taken != null && !taken.IsEmpty)
						{
							area = ((ITopologicalOperator)area).Difference(taken);
						}
						IGeometry shape = area;
						if (donut && inner != null && !inner.IsEmpty)
						{
							shape = ((ITopologicalOperator)area).Difference(inner);
						}
						inner = inner == null ? area : ((ITopologicalOperator)inner).Union(area);
						insertCursor.InsertFeature(CreateArea(output, shape, site.Feature, storeId, ring + 1));
					}
				}
				insertCursor.Flush();
			}
			finally
			{
				Marshal.ReleaseComObject(insertCursor);
			}
		}

		/// <summary>
		/// Reads the positive values of a numeric field with the features' shapes (population,
		/// households ...). A missing field is an error.
		/// </summary>
		public static List<KeyValuePair<IGeometry, double>> ReadCounts(IFeatureClass featureClass, string fieldName)
		{
			int fieldIndex = featureClass.FindField(fieldName);
			if (fieldIndex < 0)
			{
				throw new BAException(string.Format("Field '{0}' is not found.", fieldName));
			}
			List<KeyValuePair<IGeometry, double>> counts = new List<KeyValuePair<IGeometry, double>>();
			IFeatureCursor cursor = featureClass.Search(null, false);
			try
			{
				for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
				{
					IGeometry shape = feature.ShapeCopy;
					object value = feature.get_Value(fieldIndex);
					if (shape == null || shape.IsEmpty || value == null || value is DBNull)
						continue;
					double count = Convert.ToDouble(value, CultureInfo.InvariantCulture);
					if (count > 0)
					{
						counts.Add(new KeyValuePair<IGeometry, double>(shape, count));
					}
				}
			}
			finally
			{
				Marshal.ReleaseComObject(cursor);
			}
			return counts;
		}

		/// <summary>
		/// Sum of the counts inside the area: whole points inside it, and of each polygon the share
		/// of its area inside it.
		/// </summary>
		public static double CountWithin(IGeometry area, IList<KeyValuePair<IGeometry, double>> counts)
		{
			IEnvelope areaExtent = area.Envelope;
			double sum = 0;
			foreach (KeyValuePair<IGeometry, double> item in counts)
			{
				IGeometry shape = item.Key;
				IEnvelope extent = shape.Envelope;
				if (extent.XMin > areaExtent.XMax || extent.XMax < areaExtent.XMin ||
					extent.YMin > areaExtent.YMax || extent.YMax < areaExtent.YMin)
					continue;

				if (shape.GeometryType == esriGeometryType.esriGeometryPolygon)
				{
					double size = ((IArea)shape).Area;
					if (size <= 0)
						continue;
					IGeometry inside = ((ITopologicalOperator)shape).Intersect(area, esriGeometryDimension.esriGeometry2Dimension);
					if (!inside.IsEmpty)
					{
						sum += item.Value * ((IArea)inside).Area / size;
					}
				}
				else if (!((IRelationalOperator)area).Disjoint(shape))
				{
					sum += item.Value;
				}
			}
			return sum;
		}

		/// <summary>
		/// Stops the function when the user cancels it.
		/// </summary>
		public static void CheckCancel(ITrackCancel trackCancel)
		{
			if (trackCancel != null && !trackCancel.Continue())
			{
				throw new CancelException();
			}
		}

		public static IPolygon Rectangle(double xMin, double yMin, double xMax, double yMax, ISpatialReference spatialReference)
		{
			return Polygon(new double[] { xMin, yMin, xMin, yMax, xMax, yMax, xMax, yMin }, spatialReference);
		}

		/// <summary>
		/// A closed polygon through the given x,y pairs.
		/// </summary>
		public static IPolygon Polygon(double[] coordinates, ISpatialReference spatialReference)
		{
			object missing = Type.Missing;
			IPointCollection ring = new RingClass();
			for (int i = 0; i + 1 < coordinates.Length; i += 2)
			{
				IPoint point = new PointClass();
				point.PutCoords(coordinates[i], coordinates[i + 1]);
				ring.AddPoint(point, ref missing, ref missing);
			}
			IPoint first = new PointClass();
			first.PutCoords(coordinates[0], coordinates[1]);
			ring.AddPoint(first, ref missing, ref missing);

			IGeometryCollection polygon = new PolygonClass();
			polygon.AddGeometry((IGeometry)ring, ref missing, ref missing);
			((IGeometry)polygon).SpatialReference = spatialReference;
			return (IPolygon)polygon;
		}

		/// <summary>
		/// Fields of a trade-area output: OBJECTID, Shape (polygons), AREA_ID, the attribute fields
		/// of the source (the stores: each area carries its store's attributes) and RING.
		/// </summary>
		public static IFields OutputFields(IFields sourceFields, ISpatialReference spatialReference)
		{
			return OutputFields(sourceFields, spatialReference, true);
		}

		/// <summary>
		/// Fields of a polygon output: OBJECTID, Shape, the attribute fields of the source and, for
		/// trade areas, AREA_ID and RING.
		/// </summary>
		public static IFields OutputFields(IFields sourceFields, ISpatialReference spatialReference, bool tradeAreaFields)
		{
			IFieldsEdit fields = OidAndShapeFields(esriGeometryType.esriGeometryPolygon, spatialReference);

			if (tradeAreaFields)
			{
				IFieldEdit areaIdField = new FieldClass();
				areaIdField.Name_2 = AREA_ID_FIELD;
				areaIdField.Type_2 = esriFieldType.esriFieldTypeString;
				areaIdField.Length_2 = 64;
				fields.AddField(areaIdField);
			}

			for (int i = 0; sourceFields != null && i < sourceFields.FieldCount; i++)
			{
				IField source = sourceFields.get_Field(i);
				if (source.Type == esriFieldType.esriFieldTypeOID || source.Type == esriFieldType.esriFieldTypeGeometry ||
					string.Equals(source.Name, AREA_ID_FIELD, StringComparison.OrdinalIgnoreCase) ||
					string.Equals(source.Name, RING_FIELD, StringComparison.OrdinalIgnoreCase) ||
					string.Equals(source.Name, "OBJECTID", StringComparison.OrdinalIgnoreCase) ||
					string.Equals(source.Name, "Shape", StringComparison.OrdinalIgnoreCase))
					continue;
				IFieldEdit copy = (IFieldEdit)((IClone)source).Clone();
				copy.Editable_2 = true;
				copy.Required_2 = false;
				fields.AddField(copy);
			}

			if (tradeAreaFields)
			{
				IFieldEdit ringField = new FieldClass();
				ringField.Name_2 = RING_FIELD;
				ringField.Type_2 = esriFieldType.esriFieldTypeInteger;
				fields.AddField(ringField);
			}
			return (IFields)fields;
		}

		/// <summary>
		/// The first fields of an output feature class: OBJECTID and Shape of the given type and
		/// spatial reference.
		/// </summary>
		public static IFieldsEdit OidAndShapeFields(esriGeometryType geometryType, ISpatialReference spatialReference)
		{
			IFieldsEdit fields = new FieldsClass();

			IFieldEdit oidField = new FieldClass();
			oidField.Name_2 = "OBJECTID";
			oidField.Type_2 = esriFieldType.esriFieldTypeOID;
			fields.AddField(oidField);

			IGeometryDefEdit geometryDef = new GeometryDefClass();
			geometryDef.GeometryType_2 = geometryType;
			geometryDef.SpatialReference_2 = spatialReference;
			IFieldEdit shapeField = new FieldClass();
			shapeField.Name_2 = "Shape";
			shapeField.Type_2 = esriFieldType.esriFieldTypeGeometry;
			shapeField.GeometryDef_2 = geometryDef;
			fields.AddField(shapeField);
			return fields;
		}

		/// <summary>
		/// Creates (or replaces) the feature class with the given fields at the output path:
		/// a shapefile in a folder, or a feature class in a file (.gdb) or personal (.mdb)
		/// geodatabase.
		/// </summary>
		public static IFeatureClass CreateOutputFeatureClass(string path, IFields fields)
		{
			string name;
			IFeatureWorkspace workspace = OpenOutputWorkspace(path, out name);
			if (((IWorkspace2)workspace).get_NameExists(esriDatasetType.esriDTFeatureClass, name))
			{
				((IDataset)workspace.OpenFeatureClass(name)).Delete();
			}
			return workspace.CreateFeatureClass(name, fields, null, null,
				esriFeatureType.esriFTSimple, "Shape", "");
		}

		/// <summary>
		/// Opens the workspace that holds the feature class path and returns the class's name in it.
		/// </summary>
		public static IFeatureWorkspace OpenOutputWorkspace(string path, out string name)
		{
			if (string.IsNullOrEmpty(path))
			{
				throw new BAException("The output feature class is not set.");
			}
			string folder = Path.GetDirectoryName(path);
			name = Path.GetFileName(path);
			string folderExtension = Path.GetExtension(folder).ToLowerInvariant();

			IWorkspaceFactory factory;
			if (folderExtension == ".gdb")
			{
				factory = new FileGDBWorkspaceFactoryClass();
			}
			else if (folderExtension == ".mdb")
			{
				factory = new AccessWorkspaceFactoryClass();
			}
			else
			{
				factory = new ShapefileWorkspaceFactoryClass();
				if (name.EndsWith(".shp", StringComparison.OrdinalIgnoreCase))
				{
					name = name.Substring(0, name.Length - ".shp".Length);
				}
				Directory.CreateDirectory(folder);
			}

			if (factory.WorkspaceType != esriWorkspaceType.esriFileSystemWorkspace && !factory.IsWorkspace(folder))
			{
				factory.Create(Path.GetDirectoryName(folder), Path.GetFileName(folder), null, 0);
			}
			return (IFeatureWorkspace)factory.OpenFromFile(folder, 0);
		}

		/// <summary>
		/// A new area of the output with the attributes of its source feature (the store; fields
		/// matched by name): AREA_ID is "storeId_ring", RING counts from 1 (the innermost ring).
		/// </summary>
		public static IFeatureBuffer CreateArea(IFeatureClass output, IGeometry shape, IFeature source, object storeId, int ring)
		{
			IFeatureBuffer buffer = CreateFeature(output, shape, source);
			buffer.set_Value(output.FindField(AREA_ID_FIELD), Convert.ToString(storeId, CultureInfo.InvariantCulture) + "_" + ring.ToString(CultureInfo.InvariantCulture));
			buffer.set_Value(output.FindField(RING_FIELD), ring);
			return buffer;
		}

		/// <summary>
		/// A new feature of the output with the shape and the attributes of the source feature
		/// (fields matched by name).
		/// </summary>
		public static IFeatureBuffer CreateFeature(IFeatureClass output, IGeometry shape, IFeature source)
		{
			IFeatureBuffer buffer = output.CreateFeatureBuffer();
			buffer.Shape = shape;
			IFields fields = output.Fields;
			for (int i = 0; i < fields.FieldCount; i++)
			{
				IField field = fields.get_Field(i);
				if (field.Type == esriFieldType.esriFieldTypeOID || field.Type == esriFieldType.esriFieldTypeGeometry)
					continue;
				int sourceIndex = source == null ? -1 : source.Fields.FindField(field.Name);
				if (sourceIndex >= 0 && source.Fields.get_Field(sourceIndex).Type != esriFieldType.esriFieldTypeGeometry)
				{
					buffer.set_Value(i, source.get_Value(sourceIndex));
				}
			}
			return buffer;
		}
	}
}

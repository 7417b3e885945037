using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using dalraRa.Common;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Customer and store setup helpers shared by the setup GP functions and the desktop pages:
	/// the geocoder installation paths, and the point feature class that every setup writes (one
	/// feature per input row, the input's attribute fields copied).
	/// </summary>
	public abstract class CSSUtilities
	{
		/// <summary>Registry key (under LocalMachine) where the Centrus geocoder records its installation.</summary>
		public const string CENTRUS_KEY_PATH = BARegistryUtilities.BA_KEY_PATH + @"\Centrus";

		/// <summary>The value given to a field parameter that names no field.</summary>
		public const string NONE_FIELD = "<none>";

		/// <summary>
		/// Folder of the Centrus desktop geocoder, or "" when it is not installed.
		/// </summary>
		public static string GetCentrusDesktopPath()
		{
			return ReadCentrusPath("DesktopPath");
		}

		/// <summary>
		/// Folder of the Centrus geocoding data, or "" when it is not installed.
		/// </summary>
		public static string GetCentrusDataPath()
		{
			return ReadCentrusPath("DataPath");
		}

		/// <summary>
		/// Path of the Centrus ZIP+4 (USZ9) file, or "" when it is not installed.
		/// </summary>
		public static string GetUSZ9Path()
		{
			return ReadCentrusPath("USZ9Path");
		}

		private static string ReadCentrusPath(string valueName)
		{
			object value = BARegistryUtilities.GetValue(RegistryRoots.LocalMachine, CENTRUS_KEY_PATH, valueName);
			string path = value as string;
			if (string.IsNullOrEmpty(path) || !(Directory.Exists(path) || File.Exists(path)))
				return "";
			return path;
		}

		/// <summary>
		/// A marker symbol showing the picture (a .bmp, .png, .jpg, .gif or .emf file) at the size
		/// in points.
		/// </summary>
		public static IPictureMarkerSymbol CreatePictureMarkerSymbol(string imagePath, int size)
		{
			esriIPictureType type;
			switch ((Path.GetExtension(imagePath) ?? "").ToLowerInvariant())
			{
				case ".png": type = esriIPictureType.esriIPicturePNG; break;
				case ".jpg":
				case ".jpeg": type = esriIPictureType.esriIPictureJPG; break;
				case ".gif": type = esriIPictureType.esriIPictureGIF; break;
				case ".emf": type = esriIPictureType.esriIPictureEMF; break;
				default: type = esriIPictureType.esriIPictureBitmap; break;
			}
			IPictureMarkerSymbol symbol = new PictureMarkerSymbolClass();
			symbol.CreateMarkerSymbolFromFile(type, imagePath);
			symbol.Size = size;
			return symbol;
		}

		/// <summary>
		/// True when the text names a field: not empty and not the "&lt;none&gt;" marker.
		/// </summary>
		public static bool IsFieldGiven(string fieldName)
		{
			return !string.IsNullOrEmpty(fieldName) && string.Compare(fieldName.Trim(), NONE_FIELD, StringComparison.OrdinalIgnoreCase) != 0
				&& string.Compare(fieldName.Trim(), "none", StringComparison.OrdinalIgnoreCase) != 0;
		}

		/// <summary>
		/// The attribute fields of a table or feature class: every field but the object ID and the
		/// geometry (and the shapefile's own length/area fields, which the output makes itself).
		/// </summary>
		public static List<IField> GetAttributeFields(IFields fields)
		{
			List<IField> result = new List<IField>();
			for (int i = 0; i < fields.FieldCount; i++)
			{
				IField field = fields.get_Field(i);
				if (field.Type == esriFieldType.esriFieldTypeOID || field.Type == esriFieldType.esriFieldTypeGeometry)
					continue;
				result.Add(field);
			}
			return result;
		}

		/// <summary>
		/// A new field definition (name, type, length) made from an existing field or from scratch.
		/// </summary>
		public static IField MakeField(string name, esriFieldType type, int length = 0)
		{
			IFieldEdit field = new FieldClass();
			field.Name_2 = name;
			field.Type_2 = type;
			if (type == esriFieldType.esriFieldTypeString)
				field.Length_2 = length > 0 ? length : 50;
			return field;
		}

		/// <summary>
		/// A copy of the field for the output: the same name, type and length; an OID becomes an
		/// integer, and the copy is editable and optional.
		/// </summary>
		public static IField CopyField(IField source)
		{
			IFieldEdit field = (IFieldEdit)((IClone)source).Clone();
			if (source.Type == esriFieldType.esriFieldTypeOID)
				field.Type_2 = esriFieldType.esriFieldTypeInteger;
			field.Editable_2 = true;
			field.Required_2 = false;
			return field;
		}

		/// <summary>
		/// Creates (or replaces) the point feature class at the output path (a shapefile in a
		/// folder, or a feature class in a .gdb/.mdb geodatabase) with OBJECTID, Shape and the given
		/// attribute fields, in that order.
		/// </summary>
		public static IFeatureClass CreatePointFeatureClass(string path, IList<IField> attributeFields, ISpatialReference spatialReference)
		{
			IFieldsEdit fields = TradeAreaFunctionUtilities.OidAndShapeFields(esriGeometryType.esriGeometryPoint, spatialReference);

			foreach (IField field in attributeFields)
			{
				if (((IFields)fields).FindField(field.Name) < 0)
					fields.AddField(field);
			}

			return TradeAreaFunctionUtilities.CreateOutputFeatureClass(path, (IFields)fields);
		}

		/// <summary>
		/// Copies the values of the output's fields that the input row also has (by name).
		/// </summary>
		public static void CopyValues(IRow source, IFields sourceFields, IFeatureBuffer target, IFields targetFields)
		{
			for (int i = 0; i < targetFields.FieldCount; i++)
			{
				IField field = targetFields.get_Field(i);
				if (field.Type == esriFieldType.esriFieldTypeOID || field.Type == esriFieldType.esriFieldTypeGeometry)
					continue;
				int sourceIndex = sourceFields.FindField(field.Name);
				if (sourceIndex < 0)
					continue;
				object value = source.get_Value(sourceIndex);
				if (value == null || value is DBNull)
					continue;
				target.set_Value(i, value);
			}
		}

		/// <summary>
		/// Reads a coordinate from a numeric or text value; null when it is empty or not a number
		/// or outside the range of the kind (latitude within ±90, longitude within ±180).
		/// </summary>
		public static double? ReadCoordinate(object value, bool latitude)
		{
			if (value == null || value is DBNull)
				return null;
			double result;
			if (value is string)
			{
				if (!double.TryParse(((string)value).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
					return null;
			}
			else
			{
				try
				{
					result = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				}
				catch
				{
					return null;
				}
			}
			double limit = latitude ? 90 : 180;
			if (double.IsNaN(result) || result < -limit || result > limit)
				return null;
			return result;
		}

		/// <summary>
		/// The geographic coordinate system (WGS 1984) in which latitude and longitude are given.
		/// </summary>
		public static ISpatialReference CreateGeographicSpatialReference()
		{
			ISpatialReferenceFactory factory = new SpatialReferenceEnvironmentClass();
			return factory.CreateGeographicCoordinateSystem(SRUtilities.WGS84);
		}
	}
}

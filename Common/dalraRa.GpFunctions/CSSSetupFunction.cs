using System;
using System.Collections.Generic;
using System.Globalization;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Location;
using dalraRa.Common;
using dalraRa.Common.GPParamsUtilities;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Base of the customer and store setup functions: each makes a point feature class at the
	/// OutputFeatureClass path with one feature per input row (or none, for an empty layer). The
	/// derived function declares its parameters (<see cref="CreateParameters"/>), checks them
	/// (<see cref="ValidateParameters"/>) and writes the output (<see cref="ExecuteFunction"/>).
	/// Parameter values are read by name from the array the function is given.
	/// </summary>
	public abstract class CSSSetupFunction : BaseGPFunction
	{
		/// <summary>The parameters, newly made, in the order the tool lists them.</summary>
		protected abstract IEnumerable<IGPParameter> CreateParameters();

		/// <summary>Adds an error for each wrong value.</summary>
		protected abstract void ValidateParameters(IGPMessages messages);

		/// <summary>Writes the output.</summary>
		protected abstract void Run(IGPMessages messages);

		public override IArray ParameterInfo
		{
			get
			{
				IArray parameters = base.ParameterInfo;
				foreach (IGPParameter parameter in CreateParameters())
					parameters.Add(parameter);
				return parameters;
			}
		}

		public override IGPMessages Validate(IArray paramvalues, bool updateValues, IGPEnvironmentManager envMgr)
		{
			IGPMessages messages = base.Validate(paramvalues, updateValues, envMgr);
			ValidateParameters(messages);
			return messages;
		}

		/// <summary>Checks the values again before the run; the errors stop it.</summary>
		protected override bool InitFunction(IGPMessages messages)
		{
			IGPMessages errors = new GPMessagesClass();
			ValidateParameters(errors);
			bool ok = true;
			for (int i = 0; i < errors.Count; i++)
			{
				IGPMessage error = errors.GetMessage(i);
				if (error.IsError())
				{
					messages.AddError(error.ErrorCode, error.Description);
					ok = false;
				}
			}
			return ok;
		}

		protected override void ExecuteFunction(IGPMessages messages)
		{
			Run(messages);
		}

		#region Parameters

		protected static IGPParameter InputParameter(string name, string displayName, IGPDataType type, string defaultText = null, bool required = true)
		{
			IGPParameterEdit parameter = new GPParameterClass();
			parameter.Name = name;
			parameter.DisplayName = displayName;
			parameter.DataType = type;
			parameter.Value = type.CreateValue(defaultText ?? "");
			if (defaultText == null)
				parameter.Value.Empty();
			parameter.Direction = esriGPParameterDirection.esriGPParameterDirectionInput;
			parameter.ParameterType = required ? esriGPParameterType.esriGPParameterTypeRequired : esriGPParameterType.esriGPParameterTypeOptional;
			return (IGPParameter)parameter;
		}

		protected static IGPParameter OutputParameter(string name, string displayName)
		{
			IGPParameterEdit parameter = new GPParameterClass();
			parameter.Name = name;
			parameter.DisplayName = displayName;
			parameter.DataType = new GPStringTypeClass();
			parameter.Value = new GPStringClass();
			parameter.Direction = esriGPParameterDirection.esriGPParameterDirectionOutput;
			parameter.ParameterType = esriGPParameterType.esriGPParameterTypeRequired;
			return (IGPParameter)parameter;
		}

		/// <summary>A parameter holding a table or a layer (set with ParamsSupport.SetTable, SetFeatureClass or SetFeatureLayer).</summary>
		protected static IGPParameter TableParameter(string name, string displayName)
		{
			return InputParameter(name, displayName, new GPFeatureLayerTypeClass());
		}

		/// <summary>The parameter of this name, or null.</summary>
		protected IGPParameter Parameter(string name)
		{
			return ParamsSupport.Name2Parameter(name);
		}

		/// <summary>The text of the parameter's value ("" when it is empty or missing).</summary>
		protected string Text(string name)
		{
			IGPParameter parameter = Parameter(name);
			if (parameter == null || parameter.Value == null || parameter.Value.IsEmpty())
				return "";
			return parameter.Value.GetAsText() ?? "";
		}

		protected bool Bool(string name)
		{
			string text = Text(name).Trim();
			return string.Equals(text, "true", StringComparison.OrdinalIgnoreCase) || text == "1"
				|| string.Equals(text, "CREATE_NEW", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The field named by the parameter, or null for none ("" or "&lt;none&gt;").</summary>
		protected string FieldName(string name)
		{
			string text = Text(name).Trim();
			return CSSUtilities.IsFieldGiven(text) ? text : null;
		}

		protected ITable InputTable(string name)
		{
			return ParamsSupport.DecodeTable(name);
		}

		#endregion

		#region Checks

		protected void Error(IGPMessages messages, string text)
		{
			messages.AddError(1, text);
		}

		/// <summary>An error when the field given by the parameter is missing from the fields.</summary>
		protected void CheckField(IGPMessages messages, IFields fields, string name, string what, bool required)
		{
			string field = FieldName(name);
			if (field == null)
			{
				if (required)
					Error(messages, what + " is not set.");
				return;
			}
			if (fields != null && fields.FindField(field) < 0)
				Error(messages, what + " '" + field + "' is not a field of the input.");
		}

		/// <summary>The output path must be set and its folder (or geodatabase's folder) must be named.</summary>
		protected void CheckOutput(IGPMessages messages)
		{
			string path = Text("OutputFeatureClass").Trim();
			if (path.Length == 0 || string.IsNullOrEmpty(System.IO.Path.GetDirectoryName(path)))
				Error(messages, "The output feature class is not set.");
		}

		#endregion


		#region Kinds of input

		/// <summary>Table set, latitude and longitude fields set, present and different.</summary>
		protected void ValidateXY(IGPMessages messages)
		{
			ITable table = InputTable("Table");
			if (table == null)
			{
				Error(messages, "The input table is not set.");
				return;
			}
			CheckField(messages, table.Fields, "LatitudeField", "The latitude field", true);
			CheckField(messages, table.Fields, "LongitudeField", "The longitude field", true);
			string lat = FieldName("LatitudeField"), lon = FieldName("LongitudeField");
			if (lat != null && lon != null && string.Equals(lat, lon, StringComparison.OrdinalIgnoreCase))
				Error(messages, "The latitude and longitude fields must be different fields.");
		}

		/// <summary>One point per row at the row's longitude and latitude (WGS 1984).</summary>
		protected IFeatureClass WriteXY(string newIdField, IGPMessages messages)
		{
			ITable table = InputTable("Table");
			int latIndex = table.FindField(FieldName("LatitudeField"));
			int lonIndex = table.FindField(FieldName("LongitudeField"));
			return WriteFeatures(table, null, newIdField, CSSUtilities.CreateGeographicSpatialReference(), row =>
			{
				double? lat = CSSUtilities.ReadCoordinate(row.get_Value(latIndex), true);
				double? lon = CSSUtilities.ReadCoordinate(row.get_Value(lonIndex), false);
				if (lat == null || lon == null)
					return null;
				IPoint point = new PointClass();
				point.PutCoords(lon.Value, lat.Value);
				return point;
			}, null, messages);
		}


		/// <summary>
		/// Table set, locator found, and every address field mapped to a field of the table, the
		/// first address field (the street address) at least.
		/// </summary>
		protected void ValidateGeocoding(IGPMessages messages)
		{
			ITable table = InputTable("Table");
			if (table == null)
			{
				Error(messages, "The input table is not set.");
				return;
			}
			ILocator locator = new LocatorManager().GetLocator(Text("Locator").Trim());
			if (!(locator is IAddressGeocoding) || !(locator is IAddressInputs))
			{
				Error(messages, "The address locator '" + Text("Locator") + "' can't be found.");
				return;
			}
			Dictionary<string, string> map = AddressFieldsParam.Parse(Text("MatchFields"));
			IFields addressFields = ((IAddressInputs)locator).AddressFields;
			if (addressFields.FieldCount > 0 && !map.ContainsKey(addressFields.get_Field(0).Name))
				Error(messages, "No field of the table is given for the locator's " + addressFields.get_Field(0).Name + " field.");
			foreach (KeyValuePair<string, string> pair in map)
			{
				if (addressFields.FindField(pair.Key) < 0)
					Error(messages, "The locator has no address field " + pair.Key + ".");
				else if (table.FindField(pair.Value) < 0)
					Error(messages, "The address field '" + pair.Value + "' is not a field of the input.");
			}
		}

		/// <summary>
		/// One feature per row at the point the locator matches for the row's address, with the
		/// locator's match fields; the locator is attached to the output so that its geocoding can be
		/// reviewed.
		/// </summary>
		protected IFeatureClass WriteGeocoded(string newIdField, IGPMessages messages)
		{
			ITable table = InputTable("Table");
			ILocatorManager manager = new LocatorManager();
			ILocator locator = manager.GetLocator(Text("Locator").Trim());
			IAddressGeocoding geocoding = (IAddressGeocoding)locator;
			Dictionary<string, int> inputs = new Dictionary<string, int>();
			foreach (KeyValuePair<string, string> pair in AddressFieldsParam.Parse(Text("MatchFields")))
				inputs[pair.Key] = table.FindField(pair.Value);

			List<IField> matchFields = new List<IField>();
			IFields locatorFields = geocoding.MatchFields;
			for (int i = 0; i < locatorFields.FieldCount; i++)
			{
				if (table.FindField(locatorFields.get_Field(i).Name) < 0)
					matchFields.Add(locatorFields.get_Field(i));
			}

			IPropertySet match = null;
			IFeatureClass output = WriteFeatures(table, matchFields, newIdField, CSSUtilities.CreateGeographicSpatialReference(), row =>
			{
				IPropertySet address = new PropertySetClass();
				foreach (KeyValuePair<string, int> input in inputs)
					address.SetProperty(input.Key, row.get_Value(input.Value));
				match = geocoding.MatchAddress(address);
				return match.GetProperty("Shape") as IGeometry;
			}, (row, buffer) =>
			{
				foreach (IField field in matchFields)
				{
					int index = buffer.Fields.FindField(field.Name);
					object value = match.GetProperty(field.Name);
					if (index >= 0 && value != null)
						buffer.set_Value(index, value);
				}
			}, messages);

			List<string> inputNames = new List<string>(inputs.Keys);
			List<string> outputNames = new List<string> { "Shape" };
			foreach (IField field in matchFields)
				outputNames.Add(field.Name);
			manager.AttachLocator((IDataset)output, new AttachedLocator
			{
				Locator = locator,
				InputTable = table,
				InputFieldNamesList = string.Join(",", inputNames.ToArray()),
				InputJoinFieldName = table.OIDFieldName,
				OutputTable = output,
				OutputFieldNamesList = string.Join(",", outputNames.ToArray()),
				OutputJoinFieldName = output.OIDFieldName
			});
			return output;
		}


		/// <summary>The input point feature class of a by-layer setup, or null.</summary>
		protected IFeatureClass InputFeatureClass()
		{
			return ParamsSupport.GetFeatureClass("InputFeatureLayer");
		}

		/// <summary>Input set and made of points.</summary>
		protected void ValidateLayer(IGPMessages messages)
		{
			IFeatureClass input = InputFeatureClass();
			if (input == null)
				Error(messages, "The input layer is not set.");
			else if (input.ShapeType != esriGeometryType.esriGeometryPoint)
				Error(messages, "The input layer is not a point layer.");
		}

		/// <summary>One feature per input feature, at a copy of its point, in its spatial reference.</summary>
		protected IFeatureClass WriteLayer(string newIdField, IGPMessages messages)
		{
			IFeatureClass input = InputFeatureClass();
			ISpatialReference spatialReference = ((IGeoDataset)input).SpatialReference;
			int shapeIndex = input.FindField(input.ShapeFieldName);
			return WriteFeatures((ITable)input, null, newIdField, spatialReference, row =>
			{
				IGeometry shape = row.get_Value(shapeIndex) as IGeometry;
				return shape == null || shape.IsEmpty ? null : (IGeometry)((IClone)shape).Clone();
			}, null, messages);
		}

		/// <summary>The fields of an empty layer: the FldsCollection text (see BA9Fields).</summary>
		protected List<IField> EmptyLayerFields()
		{
			BA9Fields fields = new BA9Fields();
			fields.SetAsText(Text("FldsCollection"));
			return new List<IField>(fields.Fields);
		}

		/// <summary>At least one field, names unique; the named fields must be among them.</summary>
		protected void ValidateEmpty(IGPMessages messages, params string[] fieldParameters)
		{
			List<IField> fields = EmptyLayerFields();
			if (fields.Count == 0)
				Error(messages, "No fields are given for the new layer.");
			IFieldsEdit all = new FieldsClass();
			foreach (IField field in fields)
			{
				if (((IFields)all).FindField(field.Name) >= 0)
					Error(messages, "The field '" + field.Name + "' is given twice.");
				else
					all.AddField(field);
			}
			foreach (string parameter in fieldParameters)
			{
				string name = FieldName(parameter);
				if (name != null && ((IFields)all).FindField(name) < 0)
					Error(messages, "'" + name + "' is not one of the new layer's fields.");
			}
		}

		/// <summary>
		/// Store ID: a new field (WayToSpecifyStoreIDField true) must be named and must not be a
		/// field of the input; an existing one must be a field of the input.
		/// </summary>
		protected void ValidateStoreID(IGPMessages messages, IFields fields)
		{
			string idField = FieldName("StoreIDField");
			if (idField == null)
			{
				Error(messages, "The store ID field is not set.");
				return;
			}
			if (Bool("WayToSpecifyStoreIDField"))
			{
				if (fields != null && fields.FindField(idField) >= 0)
					Error(messages, "The input already has a field named '" + idField + "'.");
			}
			else
				CheckField(messages, fields, "StoreIDField", "The store ID field", true);
		}

		/// <summary>The store ID field to create and number, or null when an existing field is used.</summary>
		protected string NewStoreIDField()
		{
			return Bool("WayToSpecifyStoreIDField") ? FieldName("StoreIDField") : null;
		}

		/// <summary>The store functions' parameters for the ID and the picture symbol.</summary>
		protected static IEnumerable<IGPParameter> StoreParameters()
		{
			yield return InputParameter("WayToSpecifyStoreIDField", "Create New Store ID Field", new GPBooleanTypeClass(), "false", false);
			yield return InputParameter("StoreIDField", "Store ID Field", new GPStringTypeClass());
		}

		protected static IEnumerable<IGPParameter> PictureSymbolParameters()
		{
			yield return InputParameter("UsePictureSymbol", "Use Picture Symbol", new GPBooleanTypeClass(), "false", false);
			yield return InputParameter("ImagePath", "Image Path", new GPStringTypeClass(), "", false);
			yield return InputParameter("PictureSymbolSize", "Picture Symbol Size", new GPLongTypeClass(), "32", false);
		}

		/// <summary>A picture symbol, when asked for, needs an existing image and a positive size.</summary>
		protected void ValidatePictureSymbol(IGPMessages messages)
		{
			if (!Bool("UsePictureSymbol"))
				return;
			string image = Text("ImagePath").Trim();
			if (image.Length == 0 || !System.IO.File.Exists(image))
				Error(messages, "The picture symbol's image file does not exist.");
			int size;
			if (!int.TryParse(Text("PictureSymbolSize"), out size) || size <= 0)
				Error(messages, "The picture symbol size should be positive.");
		}

		#endregion

		#region Output

		/// <summary>
		/// Writes one feature per input row: the input's attribute fields (and the extra fields)
		/// copied, the shape from shapeOf (null: a feature without a shape), and the new ID field,
		/// when one is named, numbered from 1 in row order. Returns the output.
		/// </summary>
		protected IFeatureClass WriteFeatures(ITable input, IList<IField> extraFields, string newIdField,
			ISpatialReference spatialReference, Func<IRow, IGeometry> shapeOf, Action<IRow, IFeatureBuffer> setExtra, IGPMessages messages)
		{
			List<IField> fields = new List<IField>();
			foreach (IField field in CSSUtilities.GetAttributeFields(input.Fields))
				fields.Add(CSSUtilities.CopyField(field));
			if (newIdField != null)
				fields.Insert(0, CSSUtilities.MakeField(newIdField, esriFieldType.esriFieldTypeInteger));
			if (extraFields != null)
				fields.AddRange(extraFields);

			IFeatureClass output = CSSUtilities.CreatePointFeatureClass(Text("OutputFeatureClass").Trim(), fields, spatialReference);
			IFields outFields = output.Fields;
			int idIndex = newIdField == null ? -1 : output.FindField(newIdField);

			int count = 0, located = 0;
			IFeatureCursor insert = output.Insert(true);
			ICursor rows = input.Search(null, false);
			try
			{
				IRow row;
				while ((row = rows.NextRow()) != null)
				{
					if (m_trackCancel != null && !m_trackCancel.Continue())
						throw new CancelException();
					IFeatureBuffer buffer = output.CreateFeatureBuffer();
					CSSUtilities.CopyValues(row, input.Fields, buffer, outFields);
					IGeometry shape = shapeOf(row);
					if (shape != null)
					{
						shape.SpatialReference = spatialReference;
						buffer.Shape = shape;
						located++;
					}
					count++;
					if (idIndex >= 0)
						buffer.set_Value(idIndex, count);
					if (setExtra != null)
						setExtra(row, buffer);
					insert.InsertFeature(buffer);
				}
				insert.Flush();
			}
			finally
			{
				Marshal.ReleaseComObject(rows);
				Marshal.ReleaseComObject(insert);
			}
			messages.AddMessage(string.Format(CultureInfo.InvariantCulture, "{0} features written, {1} of them located.", count, located));
			if (located < count)
				messages.AddWarning(string.Format(CultureInfo.InvariantCulture, "{0} rows could not be located; their features have no shape.", count - located));
			return output;
		}

		/// <summary>A new feature class at the output path with the given attribute fields and no features.</summary>
		protected IFeatureClass WriteEmpty(IList<IField> fields, ISpatialReference spatialReference)
		{
			return CSSUtilities.CreatePointFeatureClass(Text("OutputFeatureClass").Trim(), fields, spatialReference);
		}

		#endregion
	}
}

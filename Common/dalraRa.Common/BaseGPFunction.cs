/*
 * Base of the product's geoprocessing functions, plus a helper that reads and writes the values of
 * a parameter array by parameter name. Reading ParameterInfo replaces the helper's array with an
 * empty one, which a derived function fills; the component then sets values through ParamsSupport,
 * which works on that same array. Execute binds the array it gets, keeps the cancel tracker and
 * environment, then runs InitFunction and, only when that returns true, ExecuteFunction.
 * Exceptions from either step do not leave Execute: they become an abort or error message, and
 * LastException keeps them for BaseComponent.ExecuteGPFunction to rethrow or report. LastException
 * is meaningful only after Execute has run.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.Common
{
    /// <summary>
    /// Base of the product's geoprocessing functions. A function declares its parameters in
    /// ParameterInfo through m_paramsSupport; a component takes that array, fills it through
    /// ParamsSupport (the same array) and hands it to Execute, which binds it, then runs
    /// InitFunction (read and check the values) and ExecuteFunction (do the work). Failures go to
    /// the messages as errors.
    /// </summary>
    [ComVisible(true)]
    public abstract class BaseGPFunction : IGPFunction
    {
        protected string m_name = "";
        protected string m_displayName = "";
        protected string m_description = "";
        protected string m_metadataFile = "";
        protected int m_helpContext;
        /// <summary>
        /// Set by each Execute; null when the caller passes no tracker, as the two-argument
        /// ExecuteGPFunction of BaseComponent does.
        /// </summary>
        protected ITrackCancel m_trackCancel;
        /// <summary>
        /// Written by both Validate and Execute, so it holds the environment of whichever ran last.
        /// </summary>
        protected IGPEnvironmentManager m_envMgr;
        /// <summary>
        /// The one helper shared by declaring, filling and executing; its array is replaced by
        /// ParameterInfo and by any non-null array passed to Validate or Execute.
        /// </summary>
        protected GPParametersSupport m_paramsSupport;
        /// <summary>
        /// Cleared at the start of every Execute, so it never reports a failure from an earlier
        /// run.
        /// </summary>
        private Exception m_lastException;

        protected BaseGPFunction()
        {
            // A null array becomes an empty ArrayClass, so the helper is usable before
            // ParameterInfo is read.
            m_paramsSupport = new GPParametersSupport(null);
        }

        #region IGPFunction

        public virtual string Name
        {
            get { return m_name; }
        }

        public virtual string DisplayName
        {
            get { return m_displayName; }
        }

        public virtual string Description
        {
            get { return m_description; }
        }

        public virtual string MetadataFile
        {
            get { return m_metadataFile; }
        }

        public virtual int HelpContext
        {
            get { return m_helpContext; }
        }

        /// <summary>A new parameter array; derived functions add their parameters to it.</summary>
        public virtual IArray ParameterInfo
        {
            get
            {
                // Clear swaps in a new array instead of emptying the old one, so an array handed
                // out by an earlier call keeps its parameters, while ParamsSupport now points at
                // the array returned here.
                m_paramsSupport.Clear();
                return m_paramsSupport.Parameters;
            }
        }

        /// <summary>
        /// Binds the values and checks each against its parameter's data type; derived functions
        /// add their own checks to ParamMessages.
        /// </summary>
        public virtual IGPMessages Validate(IArray paramvalues, bool updateValues, IGPEnvironmentManager envMgr)
        {
            // With a null array the last bound array is validated again.
            if (paramvalues != null)
                m_paramsSupport.Parameters = paramvalues;
            m_envMgr = envMgr;
            // ParamMessages is one object for the helper's lifetime, so it is emptied here;
            // otherwise errors from an earlier validation would still be returned.
            m_paramsSupport.ParamMessages.Clear();
            IArray parameters = m_paramsSupport.Parameters;
            for (int i = 0; i < parameters.Count; i++)
            {
                IGPParameter parameter = parameters.get_Element(i) as IGPParameter;
                // Parameters with no value or no data type are skipped, so an empty required
                // parameter gets no message here.
                if (parameter == null || parameter.Value == null || parameter.DataType == null)
                    continue;
                IGPMessage message = parameter.DataType.ValidateValue(parameter.Value, parameter.Domain);
                // Only errors are kept, warnings are dropped; the text is prefixed with the
                // parameter name, e.g. "Distance: " followed by the data type's description.
                if (message != null && message.IsError())
                    m_paramsSupport.ParamMessages.AddError(message.ErrorCode, parameter.Name + ": " + message.Description);
            }
            return m_paramsSupport.ParamMessages;
        }

        public virtual void Execute(IArray paramvalues, ITrackCancel trackcancel, IGPEnvironmentManager envMgr, IGPMessages message)
        {
            m_lastException = null;
            if (paramvalues != null)
                m_paramsSupport.Parameters = paramvalues;
            m_trackCancel = trackcancel;
            m_envMgr = envMgr;
            // Without a messages object a local one collects the failure, which then reaches the
            // caller only through LastException.
            if (message == null)
                message = new GPMessagesClass();
            try
            {
                // InitFunction returning false ends the run without adding any message.
                if (InitFunction(message))
                    ExecuteFunction(message);
            }
            catch (CancelException ex)
            {
                // The abort message makes the message loop of BaseComponent.ExecuteGPFunction
                // throw CancelException; it also rethrows LastException itself when that is a
                // CancelException.
                m_lastException = ex;
                message.AddAbort(ex.Message);
            }
            catch (Exception ex)
            {
                // Every other failure becomes error code 1 with only the exception's message; the
                // full stack goes to the trace log.
                m_lastException = ex;
                Logger.Trace(ex.ToString());
                message.AddError(1, ex.Message);
            }
        }

        #endregion

        /// <summary>The support over the function's current parameter array.</summary>
        public GPParametersSupport ParamsSupport
        {
            get { return m_paramsSupport; }
        }

        /// <summary>The exception that stopped the last Execute, if any.</summary>
        public Exception LastException
        {
            get { return m_lastException; }
        }

        /// <summary>Reads and checks the parameter values; false stops the run.</summary>
        protected virtual bool InitFunction(IGPMessages messages)
        {
            // Accepts by default, so a function without checks goes straight to ExecuteFunction.
            return true;
        }

        /// <summary>Does the function's work.</summary>
        protected virtual void ExecuteFunction(IGPMessages messages)
        {
        }

        /// <summary>The fields the function's output gets for the given input; null when it doesn't say.</summary>
        public virtual IFields GetOutputFields(IFeatureClass inputFeatureClass)
        {
            // The base function declares no output schema.
            return null;
        }

        /// <summary>
        /// Reads and writes the values of a parameter array by parameter name.
        /// </summary>
        public class GPParametersSupport
        {
            /// <summary>
            /// Parameter names the sites-filter methods read and write; a trade area function has
            /// to declare them under these names.
            /// </summary>
            public const string SITES_FILTER = "All_Or_Single_Or_Selected";
            public const string SITE_ID = "SiteID";

            private IArray m_parameters;
            /// <summary>
            /// Readonly and kept across array swaps, which is why Validate clears it before use.
            /// </summary>
            private readonly IGPMessages m_paramMessages = new GPMessagesClass();

            public GPParametersSupport(IArray parameters)
            {
                // Null becomes an empty array so no method has to check for a missing array.
                m_parameters = parameters ?? new ArrayClass();
            }

            /// <summary>The parameter array (IGPParameter objects).</summary>
            public IArray Parameters
            {
                get { return m_parameters; }
                // Same rule as the constructor: assigning null leaves an empty array, never null.
                set { m_parameters = value ?? new ArrayClass(); }
            }

            public IGPMessages ParamMessages
            {
                get { return m_paramMessages; }
            }

            /// <summary>Starts a new, empty parameter array (the old one is left as it is).</summary>
            public void Clear()
            {
                // Whoever still holds the old array keeps its parameters unchanged.
                m_parameters = new ArrayClass();
            }

            public void AddParameter(object parameter)
            {
                // No check for duplicate names; Name2Parameter later finds the first parameter
                // with a given name.
                m_parameters.Add(parameter);
            }

            public void AddRangeParameters(IArray parameters)
            {
                // A null array adds nothing.
                if (parameters == null)
                    return;
                for (int i = 0; i < parameters.Count; i++)
                    m_parameters.Add(parameters.get_Element(i));
            }

            #region Declaring parameters

            public IGPParameterEdit CreateInputParam(string name, string displayName, IGPDataType dataType, object defaultValue)
            {
                // Parameters made by this overload are required.
                return CreateInputParam(name, displayName, dataType, defaultValue, true);
            }

            public IGPParameterEdit CreateInputParam(string name, string displayName, IGPDataType dataType, object defaultValue, bool required)
            {
                GPParameterClass parameter = new GPParameterClass();
                parameter.Name = name;
                parameter.DisplayName = displayName;
                parameter.DataType = dataType;
                parameter.Direction = esriGPParameterDirection.esriGPParameterDirectionInput;
                // Only the kind changes between the two overloads; direction is always input.
                parameter.ParameterType = required ? esriGPParameterType.esriGPParameterTypeRequired : esriGPParameterType.esriGPParameterTypeOptional;
                // The default is turned into a value of the data type by MakeValue, so a plain
                // string or number works as a default.
                parameter.Value = MakeValue(dataType, defaultValue);
                return parameter;
            }

            public IGPParameterEdit CreateInputStringParam(string name, string displayName, string defaultValue)
            {
                return CreateInputParam(name, displayName, new GPStringTypeClass(), defaultValue);
            }

            public IGPParameterEdit CreateOutputParam(string name, string displayName, IGPDataType dataType)
            {
                GPParameterClass parameter = new GPParameterClass();
                parameter.Name = name;
                parameter.DisplayName = displayName;
                parameter.DataType = dataType;
                parameter.Direction = esriGPParameterDirection.esriGPParameterDirectionOutput;
                parameter.ParameterType = esriGPParameterType.esriGPParameterTypeRequired;
                // An output starts with an empty value of its data type, which the caller later
                // fills, e.g. with a path.
                parameter.Value = MakeValue(dataType, null);
                return parameter;
            }

            private static IGPValue MakeValue(IGPDataType dataType, object value)
            {
                // A ready IGPValue is used as given, even when its type differs from dataType.
                if (value is IGPValue)
                    return (IGPValue)value;
                if (dataType == null)
                    return null;
                // A new empty value of the type, filled from the object's text; a null object
                // leaves it empty.
                IGPValue gpValue = dataType.CreateValue(null);
                if (gpValue != null && value != null)
                    gpValue.SetAsText(ToText(value));
                return gpValue;
            }

            private static string ToText(object value)
            {
                if (value == null)
                    return "";
                // Lowercase text, where bool.ToString would give "True" and "False".
                if (value is bool)
                    return (bool)value ? "true" : "false";
                if (value is IGPValue)
                    return ((IGPValue)value).GetAsText();
                // Invariant culture keeps numbers machine-readable: 1234.5 becomes "1234.5" even
                // where the UI culture writes "1234,5".
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }

            #endregion

            #region Parameters and raw values

            /// <summary>The parameter of that name (names compare case-insensitively); null when there is none.</summary>
            public IGPParameter Name2Parameter(string name)
            {
                // Linear search in array order; the first parameter with a matching name wins.
                for (int i = 0; i < m_parameters.Count; i++)
                {
                    IGPParameter parameter = m_parameters.get_Element(i) as IGPParameter;
                    // Case does not matter, e.g. "siteid" finds the parameter "SiteID".
                    if (parameter != null && string.Equals(parameter.Name, name, StringComparison.OrdinalIgnoreCase))
                        return parameter;
                }
                return null;
            }

            /// <summary>The parameter's value; null when there is no such parameter.</summary>
            public IGPValue UnpackGPValue(string name)
            {
                IGPParameter parameter = Name2Parameter(name);
                // Null covers both a missing parameter and a parameter without a value.
                return parameter == null ? null : parameter.Value;
            }

            /// <summary>Sets the parameter's value object.</summary>
            public void PackGPValue(IGPValue value, string name)
            {
                // A parameter that exists but isn't an IGPParameterEdit is treated like a missing
                // one.
                IGPParameterEdit parameter = Name2Parameter(name) as IGPParameterEdit;
                if (parameter == null)
                {
                    // An undeclared name is only traced; the caller gets no error and nothing
                    // changes.
                    Logger.Trace("GP parameter not found: " + name);
                    return;
                }
                parameter.Value = value;
            }

            public string GetGPValueAsText(string name)
            {
                IGPValue value = UnpackGPValue(name);
                // Null when the parameter or its value is missing, not an empty string.
                return value == null ? null : value.GetAsText();
            }

            /// <summary>Sets the value from text as the parameter's data type reads it; throws BAException when it can't.</summary>
            public void SetValueAsText(string name, string text)
            {
                IGPParameter parameter = Name2Parameter(name);
                if (parameter == null)
                {
                    Logger.Trace("GP parameter not found: " + name);
                    return;
                }
                // The existing value object is reused so it keeps its concrete type; one is
                // created from the data type only when the parameter has no value yet.
                IGPValue value = parameter.Value;
                if (value == null && parameter.DataType != null)
                    value = parameter.DataType.CreateValue(null);
                if (value == null)
                    throw new BAException("GP parameter " + name + " has no data type");
                // Null text is written as an empty string.
                IGPMessage message = value.SetAsText(text ?? "");
                // A rejected text stops with BAException prefixed by the parameter name instead of
                // leaving a silently wrong value.
                if (message != null && message.IsError())
                    throw new BAException(name + ": " + message.Description);
                ((IGPParameterEdit)parameter).Value = value;
            }

            #endregion

            #region Simple values

            public string GetStringValue(string name)
            {
                return GetGPValueAsText(name);
            }

            public void SetStringValue(string name, string value)
            {
                SetValueAsText(name, value);
            }

            /// <summary>Sets the default when the string parameter is empty.</summary>
            public void TestStringParam(string name, string defaultValue)
            {
                // A missing parameter also reads as empty here, and the following set is then only
                // traced.
                if (string.IsNullOrEmpty(GetStringValue(name)))
                    SetStringValue(name, defaultValue);
            }

            public bool GetBoolValue(string name)
            {
                IGPValue value = UnpackGPValue(name);
                // A typed boolean is read directly; otherwise the text is parsed, so "True" and
                // "false" work, while any other text, a missing value or a missing parameter gives
                // false.
                if (value is IGPBoolean)
                    return ((IGPBoolean)value).Value;
                string text = value == null ? null : value.GetAsText();
                bool result;
                return bool.TryParse(text, out result) && result;
            }

            public void SetBoolValue(string name, bool value)
            {
                SetValueAsText(name, value ? "true" : "false");
            }

            public double GetDoubleValue(string name)
            {
                IGPValue value = UnpackGPValue(name);
                // A typed double is read directly; otherwise the text is parsed in invariant
                // culture, so "1.5" gives 1.5 but "1,5" or a missing value throws.
                if (value is IGPDouble)
                    return ((IGPDouble)value).Value;
                string text = value == null ? null : value.GetAsText();
                double result;
                if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                    return result;
                throw new BAException("GP parameter " + name + " is not a number: " + text);
            }

            public void SetDoubleValue(string name, double value)
            {
                // Round-trip format, so GetDoubleValue reads back exactly the same double.
                SetValueAsText(name, value.ToString("R", CultureInfo.InvariantCulture));
            }

            /// <summary>The name of the field the parameter names.</summary>
            public string GetFieldValue(string name)
            {
                return GetGPValueAsText(name);
            }

            public void SetFieldValue(string name, string fieldName)
            {
                SetValueAsText(name, fieldName);
            }

            /// <summary>Distance units, written as the esriUnits name (e.g. esriMiles).</summary>
            public void SetMeasureUnitValue(string name, esriUnits units)
            {
                // The enum member name, e.g. esriUnits.esriMiles is written as "esriMiles".
                SetValueAsText(name, units.ToString());
            }

            /// <summary>
            /// Units of the drive-time units list: distance units as SetMeasureUnitValue writes them;
            /// esriUnknownUnits stands for drive-time minutes.
            /// </summary>
            public void SetDriveTimeMeasureUnitValue(string name, esriUnits units)
            {
                // Written the same way as distance units, so minutes go in as the text
                // "esriUnknownUnits".
                SetMeasureUnitValue(name, units);
            }

            /// <summary>Reads distance units written as an esriUnits name ("esriMiles" or "Miles") or number.</summary>
            public esriUnits GetMeasureUnitValue(string name)
            {
                string text = GetGPValueAsText(name);
                // Null and empty text both throw, so a caller never gets a guessed default.
                if (string.IsNullOrEmpty(text))
                    throw new BAException("GP parameter " + name + " has no units");
                text = text.Trim();
                int number;
                // Numeric text is cast as it is: "9" gives (esriUnits)9 without checking that 9 is
                // a defined member.
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                    return (esriUnits)number;
                // The text is tried as given and then with the prefix, case-insensitively: "miles"
                // matches no member, then "esrimiles" matches esriMiles.
                foreach (string candidate in new string[] { text, "esri" + text })
                {
                    foreach (string unitName in Enum.GetNames(typeof(esriUnits)))
                    {
                        if (string.Equals(unitName, candidate, StringComparison.OrdinalIgnoreCase))
                            return (esriUnits)Enum.Parse(typeof(esriUnits), unitName);
                    }
                }
                throw new BAException("GP parameter " + name + ": unknown units " + text);
            }

            #endregion

            #region Lists

            /// <summary>Sets a multivalue of the member type from the values (each written as text).</summary>
            public void SetMultiValue(string name, IGPDataType memberDataType, IList values)
            {
                GPMultiValueClass multiValue = new GPMultiValueClass();
                // The member type must be set before members are added.
                multiValue.MemberDataType = memberDataType;
                if (values != null)
                {
                    foreach (object o in values)
                    {
                        IGPValue member = MakeValue(memberDataType, o);
                        // MakeValue returns null only when the member type is null and the item is
                        // not already an IGPValue.
                        if (member == null)
                            throw new BAException("GP parameter " + name + ": can't read " + o);
                        multiValue.AddValue(member);
                    }
                }
                // Packed even when values is null, giving an empty multivalue.
                PackGPValue(multiValue, name);
            }

            /// <summary>Sets a multivalue of the feature classes' paths (workspace path and name).</summary>
            public void PackFeatureClassArrayToMultiValue(string name, IFeatureClass[] featureClasses)
            {
                ArrayList paths = new ArrayList();
                if (featureClasses != null)
                {
                    foreach (IFeatureClass featureClass in featureClasses)
                    {
                        IDataset dataset = featureClass as IDataset;
                        // Objects that aren't datasets are skipped, so the list can be shorter
                        // than the array passed in.
                        if (dataset != null)
                            paths.Add(System.IO.Path.Combine(dataset.Workspace.PathName, dataset.Name));
                    }
                }
                // The members are strings, so the feature classes travel as path text only.
                SetMultiValue(name, new GPStringTypeClass(), paths);
            }

            /// <summary>The members of a multivalue: numbers, booleans and strings as such, others as text; null when not a multivalue.</summary>
            public ArrayList GetMultiValue(string name)
            {
                IGPMultiValue multiValue = UnpackGPValue(name) as IGPMultiValue;
                // A value that isn't a multivalue is read as semicolon-separated text: "'a';b; ;c"
                // gives a, b and c, with blanks dropped and single quotes trimmed; null means no
                // parameter or no value.
                if (multiValue == null)
                {
                    string text = GetGPValueAsText(name);
                    if (text == null)
                        return null;
                    ArrayList items = new ArrayList();
                    foreach (string part in text.Split(';'))
                        if (part.Trim().Length > 0)
                            items.Add(part.Trim().Trim('\''));
                    return items;
                }
                ArrayList result = new ArrayList();
                for (int i = 0; i < multiValue.Count; i++)
                {
                    IGPValue member = multiValue.get_Value(i);
                    // Typed members come back as CLR values, so a long member is an int and a
                    // double member a double; any other member is added as its text.
                    if (member is IGPDouble)
                        result.Add(((IGPDouble)member).Value);
                    else if (member is IGPLong)
                        result.Add(((IGPLong)member).Value);
                    else if (member is IGPBoolean)
                        result.Add(((IGPBoolean)member).Value);
                    else if (member is IGPString)
                        result.Add(((IGPString)member).Value);
                    else
                        result.Add(member == null ? null : member.GetAsText());
                }
                return result;
            }

            #endregion

            #region Sites filter

            /// <summary>
            /// The stores a trade area function works on: way "All_Sites", "Selected_Sites" or
            /// "Single_Site" (as the store page writes it) becomes ALL, SELECTED or SINGLE; the
            /// store's ID goes with SINGLE.
            /// </summary>
            public void SetSitesFilterValue(string way, string siteId)
            {
                string filter;
                // The match is case-sensitive and null counts as empty: "All_Sites",
                // "selected_sites" and any unknown text all give ALL, and already-converted values
                // pass through.
                switch ((way ?? "").Trim())
                {
                    case "Selected_Sites":
                    case "SELECTED":
                        filter = "SELECTED";
                        break;
                    case "Single_Site":
                    case "SINGLE":
                        filter = "SINGLE";
                        break;
                    default:
                        filter = "ALL";
                        break;
                }
                SetStringValue(SITES_FILTER, filter);
                // The site ID parameter is optional; when declared it is cleared for ALL and
                // SELECTED so an old ID can't linger.
                if (Name2Parameter(SITE_ID) != null)
                    SetStringValue(SITE_ID, filter == "SINGLE" ? (siteId ?? "") : "");
            }

            public void GetSitesFilterValue(out string way, out string siteId)
            {
                way = GetStringValue(SITES_FILTER);
                // A missing or empty filter reads as ALL; a missing site ID reads as an empty
                // string.
                if (string.IsNullOrEmpty(way))
                    way = "ALL";
                siteId = GetStringValue(SITE_ID) ?? "";
            }

            #endregion

            #region Layers and datasets

            /// <summary>Sets a feature layer value that carries the layer itself (text: the layer's name).</summary>
            public void SetFeatureLayer(string name, IFeatureLayer layer)
            {
                GPFeatureLayerClass value = new GPFeatureLayerClass();
                // The text is only the layer's display name; the layer object itself travels in
                // the value.
                value.Text = layer == null ? "" : ((ILayer)layer).Name;
                value.Layer = layer;
                PackGPValue(value, name);
            }

            /// <summary>The layer a feature layer value carries; null when the value names a path.</summary>
            public IFeatureLayer GetFeatureLayer(string name)
            {
                GPFeatureLayer value = UnpackGPValue(name) as GPFeatureLayer;
                // Null unless the value is a GPFeatureLayer whose carried object is a feature
                // layer.
                return value == null ? null : value.Layer as IFeatureLayer;
            }

            /// <summary>The feature class of the layer the value carries (or the feature class itself, see SetFeatureClass).</summary>
            public IFeatureClass GetFeatureClass(string name)
            {
                IFeatureLayer layer = GetFeatureLayer(name);
                if (layer != null)
                    return layer.FeatureClass;
                // SetFeatureClass puts a feature class in the Layer slot, which the layer cast
                // above rejects, so it is read here instead.
                GPFeatureLayer value = UnpackGPValue(name) as GPFeatureLayer;
                return value == null ? null : value.Layer as IFeatureClass;
            }

            /// <summary>Sets a value that carries the feature class itself (text: its path).</summary>
            public void SetFeatureClass(string name, IFeatureClass featureClass)
            {
                GPFeatureLayerClass value = new GPFeatureLayerClass();
                // The Layer slot carries the feature class object itself, not a layer.
                value.Text = DatasetPath(featureClass as IDataset);
                value.Layer = featureClass;
                PackGPValue(value, name);
            }

            /// <summary>Sets a value that carries the table itself (text: its path).</summary>
            public void SetTable(string name, ITable table)
            {
                GPFeatureLayerClass value = new GPFeatureLayerClass();
                value.Text = DatasetPath(table as IDataset);
                value.Layer = table;
                PackGPValue(value, name);
            }

            /// <summary>The table the value carries (a table, a map table, or a layer's feature class); null when none.</summary>
            public ITable DecodeTable(string name)
            {
                GPFeatureLayer value = UnpackGPValue(name) as GPFeatureLayer;
                object o = value == null ? null : value.Layer;
                // A map table is checked first, then a layer's feature class, and last the object
                // itself as a table, which covers feature classes set by SetFeatureClass.
                if (o is IStandaloneTable)
                    return ((IStandaloneTable)o).Table;
                if (o is IFeatureLayer)
                    return ((IFeatureLayer)o).FeatureClass as ITable;
                return o as ITable;
            }

            private static string DatasetPath(IDataset dataset)
            {
                if (dataset == null)
                    return "";
                // With no workspace only the dataset name is written; otherwise the workspace path
                // and name are joined, e.g. "Data.gdb" and "Stores" give "Data.gdb\Stores" on
                // Windows.
                return dataset.Workspace == null ? dataset.Name : System.IO.Path.Combine(dataset.Workspace.PathName, dataset.Name);
            }

            /// <summary>Sets a dataset path as an output or input feature class.</summary>
            public void SetDEFeatureClassValue(string name, string path)
            {
                // This and the two folder and file setters below all write the path as text, so
                // they throw when the parameter's data type rejects it.
                SetValueAsText(name, path);
            }

            public void SetDEFolderValue(string name, string path)
            {
                SetValueAsText(name, path);
            }

            public void SetDEFileValue(string name, string path)
            {
                SetValueAsText(name, path);
            }

            #endregion
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.Common.GPParamsUtilities
{
	/// <summary>
	/// A tool's parameters bound to the wizard's result properties: each parameter (a
	/// <see cref="BaseToolParam"/>) reads its value from its result property when it is made and,
	/// when a GP function is given, sets the function's parameter of the same name. The same set
	/// gives the values for the script tool that runs the function in the background.
	/// </summary>
	public abstract class BaseToolParameters : IToolParams
	{
		private readonly IPropertySet m_resultProperties;
		private readonly IResultPropertyProvider m_component;
		private readonly BaseGPFunction m_function;
		private readonly List<BaseToolParam> m_params = new List<BaseToolParam>();

		protected BaseToolParameters(IPropertySet resultProperties, IResultPropertyProvider component = null, BaseGPFunction function = null)
		{
			m_resultProperties = resultProperties;
			m_component = component;
			m_function = function;
		}

		/// <summary>The function whose parameters are set, or null.</summary>
		public BaseGPFunction Function
		{
			get { return m_function; }
		}

		public IList<BaseToolParam> Params
		{
			get { return m_params; }
		}

		internal void Register(BaseToolParam param)
		{
			m_params.Add(param);
		}

		/// <summary>
		/// The result property's value, or null when the name is null or the property is missing.
		/// </summary>
		public object ReadResult(string propertyName)
		{
			if (string.IsNullOrEmpty(propertyName) || m_resultProperties == null)
				return null;
			try
			{
				if (m_component != null)
					return m_component.GetProperty(propertyName, m_resultProperties);
				return m_resultProperties.GetProperty(propertyName);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// The function's parameter of this name in its current parameter array (the one its
		/// ParameterInfo gave last), or null when there is no function or it has no such parameter.
		/// </summary>
		public IGPParameter FindFunctionParameter(string name)
		{
			if (m_function == null || string.IsNullOrEmpty(name))
				return null;
			return m_function.ParamsSupport.Name2Parameter(name);
		}

		/// <summary>Sets the function's parameter of this name (if any) from its text.</summary>
		public void SetFunctionParameterText(string name, string text)
		{
			IGPParameter parameter = FindFunctionParameter(name);
			if (parameter == null)
				return;
			if (text == null)
				parameter.Value.Empty();
			else
				parameter.Value.SetAsText(text);
		}

		public abstract string ScriptToolName { get; }

		public abstract object[] GetScriptParameters();

		/// <summary>
		/// Values as a script tool takes them: null or empty becomes "#" (the tool's default),
		/// booleans "true"/"false", numbers in the invariant culture.
		/// </summary>
		protected object[] NormalizeValuesForScript(params object[] values)
		{
			object[] result = new object[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				object value = values[i];
				if (value == null || (value is string && ((string)value).Length == 0))
					result[i] = "#";
				else if (value is bool)
					result[i] = (bool)value ? "true" : "false";
				else if (value is IFormattable)
					result[i] = ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
				else
					result[i] = value.ToString();
			}
			return result;
		}
	}
}

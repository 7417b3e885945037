/*
 * Adds the assign page on Init. On Execute it turns the wizard's result properties into the
 * parameters of a geoprocessing function and runs it. The assign type picks the function and the
 * layer and ID field that feed it: trade areas for ByTradeAreas, stores otherwise. Validation and
 * run errors are both raised as BAUserInfoException with the first error message's text, while a
 * cancellation is rethrown as the function recorded it.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.Common;
using dalraRa.GpFunctions;

namespace dalraRa.AssignCS
{
	/// <summary>
	/// Assigns customers to stores: each customer gets, in its link field, the ID of the nearest
	/// store (ByClosestLocation) or of the trade area it lies in (ByTradeAreas); ByExistingField
	/// leaves the customers as they are. Reads the results "AssignPageSelected", "AssignField"
	/// (FieldNameWithCreationFlagParameter XML), "CustomersLayer", "StoresLayer", "StoresIDField",
	/// "TradeAreaLayer", "TradeAreaLayerIDField" and "UseSelectedCustomers", which its page
	/// (AssignCSPage) or the caller's pages write.
	/// </summary>
	[Guid("3B7C1E52-90D4-4A6F-8E2B-5C9D71A4F036")]
	[ClassInterface(ClassInterfaceType.None)]
	public class AssignCSComponent : BaseComponent
	{
		public const string COMPONENT_NAME = "AssignCS Name";

		public override string Name
		{
			get { return COMPONENT_NAME; }
		}

		public override string Caption
		{
			get { return "Assign Customers to Stores"; }
		}

		public override int Init(object Application, IPropertySet propertySet)
		{
			base.Init(Application, propertySet);
			AddPage(new AssignCSPage(), null, Caption);
			return 0;
		}

		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			object typeValue = GetProperty("AssignPageSelected", resultProperties);
			// A missing AssignPageSelected counts as ByClosestLocation, which is the value
			// AssignCSPage writes.
			AssignTypes assignType = typeValue == null ? AssignTypes.ByClosestLocation : (AssignTypes)Convert.ToInt32(typeValue);
			if (assignType == AssignTypes.ByExistingField)
				return;

			FieldNameWithCreationFlagParameter linkField = FieldNameWithCreationFlagParameter.FromXml(GetProperty("AssignField", resultProperties) as string);
			// Checked before any layer is read, so a missing link field stops the run before the
			// function is built.
			if (linkField == null || string.IsNullOrEmpty(linkField.FieldName))
				throw new BAUserInfoException("The customers' store ID field is not set.");
			IFeatureLayer customers = GetProperty("CustomersLayer", resultProperties) as IFeatureLayer;
			IFeatureLayer input;
			string idField;
			BaseGPFunction function;
			if (assignType == AssignTypes.ByTradeAreas)
			{
				input = GetProperty("TradeAreaLayer", resultProperties) as IFeatureLayer;
				idField = GetProperty("TradeAreaLayerIDField", resultProperties) as string;
				function = new GPTradeAreaAssign();
			}
			else
			{
				input = GetProperty("StoresLayer", resultProperties) as IFeatureLayer;
				idField = GetProperty("StoresIDField", resultProperties) as string;
				function = new GPAssignStoresByLocation();
			}
			object useSelected = GetProperty("UseSelectedCustomers", resultProperties);

			// The array is taken before the values are set through ParamsSupport, and that same
			// array goes to both Validate and Execute.
			IArray parameters = ((IGPFunction)function).ParameterInfo;
			BaseGPFunction.GPParametersSupport support = function.ParamsSupport;
			support.SetFeatureLayer(BaseAssignCustomersFunction.INPUT_FEATURE_LAYER, input);
			support.SetFieldValue(BaseAssignCustomersFunction.ID_FIELD, idField);
			support.SetFeatureLayer(BaseAssignCustomersFunction.CUSTOMER_LAYER, customers);
			support.SetBoolValue(BaseAssignCustomersFunction.WAY_TO_DEFINE_LINK_FIELD, linkField.CreateField);
			support.SetFieldValue(BaseAssignCustomersFunction.LINK_FIELD, linkField.FieldName);
			// Only a boxed true selects the selected customers; null or any other type counts as
			// false.
			support.SetBoolValue(BaseAssignCustomersFunction.USE_SELECTED_FEATURES, useSelected is bool && (bool)useSelected);

			IGPMessages messages = ((IGPFunction)function).Validate(parameters, false, null);
			ThrowOnError(messages);
			// A fresh message list lets Execute's errors be checked separately from the validation
			// messages.
			messages = new GPMessagesClass();
			((IGPFunction)function).Execute(parameters, null, null, messages);
			// The cancellation is checked first and rethrown as it is, so it is not turned into an
			// error message.
			if (function.LastException is CancelException)
				throw function.LastException;
			ThrowOnError(messages);
		}

		private static void ThrowOnError(IGPMessages messages)
		{
			// Throws on the first error message only. Warnings and informative messages pass, and
			// null messages throw nothing.
			for (int i = 0; messages != null && i < messages.Count; i++)
			{
				IGPMessage message = messages.GetMessage(i);
				if (message.IsError())
					throw new BAUserInfoException(message.Description);
			}
		}
	}
}

using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

using dalraRa.BAInterfaces;
using dalraRa.Common;
using dalraRa.Modeling;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Saves a Huff model (the modeling component's job, run at once or as a deferred task): the
	/// item ModelName of the active project's Models Parameters folder (an item of that name is
	/// replaced) with its Comments and the variables' text (HuffModelVariables.GetAsText) as its
	/// parameter HuffModelVariables.
	/// </summary>
	[Guid("EA113C4B-8AA9-4ACB-9BA5-ABF359000F72")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPSaveHuffModel : BaseGPFunction
	{
		public const string GPNAME = "SaveHuffModel";
		public const string MODEL_NAME = "ModelName";
		public const string COMMENTS = "Comments";
		public const string VARIABLES = "Variables";

		public GPSaveHuffModel()
		{
			m_name = GPNAME;
			m_displayName = "Save Huff Model";
			m_description = "Saves the parameters of a Huff model in the active project.";
			m_helpContext = 0;
		}

		public override IArray ParameterInfo
		{
			get
			{
				m_paramsSupport.Clear();
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(MODEL_NAME, "Model Name", ""));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(COMMENTS, "Comments", ""));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(VARIABLES, "Variables", ""));
				return m_paramsSupport.Parameters;
			}
		}

		protected override void ExecuteFunction(IGPMessages messages)
		{
			string name = m_paramsSupport.GetStringValue(MODEL_NAME);
			IBAFolder folder = Common.Utilities.GetActiveProject().ModelsParametersFolder;
			if (folder.ItemExists(name, ""))
				folder.DeleteItem(name, "");
			IBAFolderItem item = folder.CreateItem(name, "");
			if (item == null)
				throw new BAException("Failed to create the model " + name);

			IPropertySet parameters = new PropertySetClass();
			parameters.SetProperty(HuffModelUtilities.VariablesParameter, m_paramsSupport.GetStringValue(VARIABLES));
			item.Parameters = parameters;
			// The modeling component's category and name.
			((IBACategorizedItem)item).ItemTypeCategory = "Modeling";
			((IBACategorizedItem)item).ItemTypeName = "Huff Model";
			item.Comments = m_paramsSupport.GetStringValue(COMMENTS) ?? "";
			((IBAPersistentItem)item).Save();
			messages.AddMessage(string.Format("The model {0} is saved.", name));
		}
	}
}

/*
 * Base for study items that run the GPMRIquestions geoprocessing function. Each subclass passes a
 * report template name to the constructor. When the parameter array is built, the customer alias
 * and that template name are written into the parameters with the matching names, and derived
 * overrides can then adjust further ones.
 */
namespace dalraRa.BA9Segmentation
{
	using ESRI.ArcGIS.esriSystem;
	using ESRI.ArcGIS.Geoprocessing;

	using dalraRa.GpFunctions;
	using dalraRa.ReportingRuntime;
	using dalraRa.Controls;
	using dalraRa.Common;

	public abstract class MRIQuestionStudyItemBase : ProfileComparisonStudyItemBase
	{
		/// <summary>
		/// Written into the 'ReportTemplate' parameter. It is set only by the constructor.
		/// </summary>
		protected string m_templateName = "";

		protected MRIQuestionStudyItemBase(string templateName)
		{
			m_templateName = templateName;
		}

		#region DBA9StudyComponentBase
		protected override IArray CreateGPParameters(IPropertySet resultProperties)
		{
			// The base class builds the full array first. This override only overwrites values by
			// parameter name, so a name that is absent from the array is skipped without error.
			IArray paramArray = base.CreateGPParameters(resultProperties);
			string customerAlias = RMW.CustomerAlias;

			//
			//Update 'CustomerAlias' and 'ReportTemplate'
			//
			for (int i = 0; i < paramArray.Count; i++)
			{
				IGPParameter param = (IGPParameter)paramArray.get_Element(i);

				switch (param.Name)
				{
					case "CustomerAlias":
						param.Value.SetAsText(customerAlias);
						break;
					case "ReportTemplate":
						param.Value.SetAsText(m_templateName);
						break;
				}
			}

			return paramArray;
		}
	
		protected override IGPFunction CreateGPFunction()
		{
			// The function returned here is the one whose parameter array the override above fills
			// in.
			return new GPMRIquestions();
		}
		#endregion DBA9StudyComponentBase
	}
}

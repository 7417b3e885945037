using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common.GPParamsUtilities
{
	/// <summary>
	/// The input table chosen in the wizard (a table or a table of the map).
	/// </summary>
	public class StandaloneTableParam : BaseToolParam
	{
		public StandaloneTableParam(BaseToolParameters p, string name, string propertyName)
			: base(p, name, propertyName)
		{
			Table = ResultPropertiesHelper.ToTable(ReadResult());
			if (Table != null && m_parent.Function != null && m_parent.FindFunctionParameter(name) != null)
				m_parent.Function.ParamsSupport.SetTable(name, Table);
		}

		public ITable Table { get; private set; }

		/// <summary>The table's full path (workspace path and name), or null.</summary>
		public string Path
		{
			get { return Table == null ? null : System.IO.Path.Combine(((IDataset)Table).Workspace.PathName, ((IDataset)Table).Name); }
		}
	}
}

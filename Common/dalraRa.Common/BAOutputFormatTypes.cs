using System;

namespace dalraRa.Common
{
	/// <summary>
	/// The kinds of workspace the project's items write their data to. The global property
	/// "Data Format" holds the chosen kind's name (the extension sets file geodatabase when the
	/// user has none); a missing or unknown name means file geodatabase.
	/// </summary>
	public static class BAOutputFormatTypes
	{
		/// <summary>A kind of output workspace: its name and the workspace type.</summary>
		public class BAOutputFormatType
		{
			internal BAOutputFormatType(string name, DBUtilities.WorkspaceType workspace)
			{
				Name = name;
				Workspace = workspace;
			}

			public string Name { get; private set; }

			public DBUtilities.WorkspaceType Workspace { get; private set; }

			public override string ToString()
			{
				return Name;
			}
		}

		public static readonly BAOutputFormatType SHAPEFILE = new BAOutputFormatType("Shapefile", DBUtilities.WorkspaceType.Shape);
		public static readonly BAOutputFormatType FILE_GEODATABASE = new BAOutputFormatType("FileGeodatabase", DBUtilities.WorkspaceType.FileGdb);
		public static readonly BAOutputFormatType PERSONAL_GEODATABASE = new BAOutputFormatType("PersonalGeodatabase", DBUtilities.WorkspaceType.PersonalGdb);

		public static BAOutputFormatType GetCurrentFormat()
		{
			string format = BARegistryUtilities.GetGlobalProperty("Data Format") as string;
			if (string.Equals(format, SHAPEFILE.Name, StringComparison.OrdinalIgnoreCase))
				return SHAPEFILE;
			if (string.Equals(format, PERSONAL_GEODATABASE.Name, StringComparison.OrdinalIgnoreCase))
				return PERSONAL_GEODATABASE;
			return FILE_GEODATABASE;
		}
	}
}

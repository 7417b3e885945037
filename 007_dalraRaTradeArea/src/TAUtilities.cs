using System;

using BAInterfaces;
using ESRI.ArcGIS.Framework;

using dalraRa.Common;

namespace dalraRa.TradeArea
{
	/// <summary>Operations on the trade areas of a project.</summary>
	public static class TAUtilities
	{
		/// <summary>Takes the named trade areas of the project out of the map and deletes them.</summary>
		public static void DeleteTAs(string[] names, string projectName, IApplication application)
		{
			IBAProject project = Utilities.GetRepository().GetProject(projectName);
			if (project == null)
				return;
			foreach (string name in names)
			{
				MultiLayerItemUtilities.DeleteItem(name, project.TradeAreasFolder, application);
			}
		}
	}
}

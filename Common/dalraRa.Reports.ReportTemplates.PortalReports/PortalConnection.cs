using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Script.Serialization;

namespace dalraRa.Reports.ReportTemplates.PortalReports
{
	/// <summary>
	/// Reads the descriptions that a portal's services publish (their REST JSON, "?f=json").
	/// </summary>
	public class PortalConnection
	{
		/// <summary>
		/// A feature service as its JSON describes it: its layers and its tables.
		/// </summary>
		public class ServiceInfo
		{
			public LayerInfo[] layers { get; set; }
			public LayerInfo[] tables { get; set; }

			public class LayerInfo
			{
				public int id { get; set; }
				public string name { get; set; }
			}
		}

		/// <summary>A portal item as the portal's searches list it.</summary>
		public class UserItem
		{
			public string id { get; set; }
			public string owner { get; set; }
			public string title { get; set; }
			public string type { get; set; }
			public string url { get; set; }
		}

		/// <summary>The signed-in user as the portal describes them: their groups.</summary>
		public class UserInfo
		{
			public string username { get; set; }
			public GroupInfo[] groups { get; set; }

			public class GroupInfo
			{
				public string id { get; set; }
				public string title { get; set; }
			}
		}

		/// <summary>The signed-in user (no one is signed in: the task fails).</summary>
		public Task<UserInfo> SelfInfo()
		{
			return dalraRa.Common.Portal.Connection.NotSignedIn<UserInfo>();
		}

		/// <summary>The statistical data collections shared on the portal (sign-in needed).</summary>
		public Task<IList<UserItem>> SearchSharedDataCollectionsAsync()
		{
			return dalraRa.Common.Portal.Connection.NotSignedIn<IList<UserItem>>();
		}

		/// <summary>The feature services the search finds (sign-in needed).</summary>
		public Task<IList<UserItem>> GetSharedFeatureServicesAsync(SearchParameters parameters)
		{
			return dalraRa.Common.Portal.Connection.NotSignedIn<IList<UserItem>>();
		}

		/// <summary>
		/// The layer (or table) of the feature service that a dataset of that name shows: the
		/// dataset is named after the layer's name or its id. Null when the service has none.
		/// </summary>
		public async Task<ServiceInfo.LayerInfo> GetLayerInfoAsync(string serviceUrl, string layerName)
		{
			string json;
			using (HttpClient client = new HttpClient())
				json = await client.GetStringAsync(serviceUrl.TrimEnd('/') + "?f=json").ConfigureAwait(false);

			ServiceInfo info = new JavaScriptSerializer().Deserialize<ServiceInfo>(json);
			if (info == null)
				return null;
			foreach (ServiceInfo.LayerInfo[] list in new[] { info.layers, info.tables })
			{
				if (list == null)
					continue;
				foreach (ServiceInfo.LayerInfo layer in list)
					if (string.Equals(layer.name, layerName, StringComparison.OrdinalIgnoreCase) || layer.id.ToString() == layerName)
						return layer;
			}
			return null;
		}
	}
}

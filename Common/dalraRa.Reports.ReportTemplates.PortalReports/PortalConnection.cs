using System;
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

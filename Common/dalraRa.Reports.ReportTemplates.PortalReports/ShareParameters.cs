using System.Collections.Generic;
using System.Linq;

namespace dalraRa.Reports.ReportTemplates.PortalReports
{
	/// <summary>With whom a portal item is shared: everyone, the organization, and groups (by ID).</summary>
	public class ShareParameters
	{
		public ShareParameters(bool everyone, bool organization, IEnumerable<string> groups)
		{
			Everyone = everyone;
			Organization = organization;
			Groups = groups == null ? new List<string>() : groups.ToList();
		}

		public bool Everyone { get; private set; }
		public bool Organization { get; private set; }
		public IList<string> Groups { get; private set; }
	}
}

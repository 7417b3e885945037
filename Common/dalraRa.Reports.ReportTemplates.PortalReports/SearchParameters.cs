namespace dalraRa.Reports.ReportTemplates.PortalReports
{
	/// <summary>What a portal search looks for: the items of an owner.</summary>
	public class SearchParameters
	{
		public SearchParameters(string owner)
		{
			Owner = owner;
		}

		public string Owner { get; private set; }
	}
}

using System.Threading.Tasks;

namespace dalraRa.Reports.ReportTemplates.PortalReports
{
	/// <summary>
	/// Shares the product's items on the user's portal (files are staged in workFolder). Sharing needs
	/// an organizational sign-in, and no one is signed in here: every call's task fails.
	/// </summary>
	public class PortalSharingService
	{
		public PortalSharingService(string workFolder, object connection)
		{
			WorkFolder = workFolder;
		}

		public string WorkFolder { get; private set; }

		/// <summary>Shares a published feature service (by its item ID).</summary>
		public Task<bool> SharePublishedFeatureService(string itemId, ShareParameters share)
		{
			return dalraRa.Common.Portal.Connection.NotSignedIn<bool>();
		}

		/// <summary>Uploads a data collection's description and shares it; the task gives the new item's ID.</summary>
		public Task<string> ShareDataCollectionAsync(string xmlPath, ShareParameters share = null)
		{
			return dalraRa.Common.Portal.Connection.NotSignedIn<string>();
		}
	}
}

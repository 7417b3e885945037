using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using ESRI.ArcGIS.Catalog;

using dalraRa.BAExtension.res;

namespace dalraRa.BAExtension.ProjectSharing
{
    /// <summary>
    /// Shares project items on the user's portal through ProjectConnection: the portal project is
    /// a private group tagged as a project, the data go to the user's project-data folder. The
    /// portal refuses every call until the user is signed in, and the answer says so.
    /// </summary>
    public class ArcGisShare
    {
        public class ShareResult
        {
            public bool IsSucceeded { get; set; }
            public string Error { get; set; }
        }

        public async Task<ShareResult> ShareProjectServiceAsync(IEnumerable<IGxObject> items, ProjectParameters parameters)
        {
            try
            {
                if (!items.Any())
                    return Failed(localization.IDS_SHARE_DLG_VALIDATE_NO_PROJECT_ITEMS_SELECTED);
                ProjectConnection connection = new ProjectConnection();
                if ((await connection.GetOwnGroupsAsync().ConfigureAwait(false)).Any(g => g.title == parameters.ProjectName))
                    return Failed(localization.IDS_SHARE_DLG_VALIDATE_GROUP_ALREADY_EXISTS);
                if ((await connection.GetOwnServicesAsync().ConfigureAwait(false)).Any(s => s.title == parameters.ProjectServiceName))
                    return Failed(localization.IDS_SHARE_DLG_VALIDATE_SERVICE_ALREADY_EXISTS_ON_PORTAL);
                await connection.GetServicesFolderIDAsync().ConfigureAwait(false);
                var group = await connection.CreateProjectAsync(parameters.ProjectName).ConfigureAwait(false);
                if (!group.success)
                    return Failed(localization.IDS_SHARE_DLG_VALIDATE_GROUP_ALREADY_EXISTS);
                // Publishing the items as the project's service needs the portal's publishing
                // service, which the extension has no client for.
                return Failed("The project's items can't be published: the portal's publishing service isn't available.");
            }
            catch (Exception ex)
            {
                return Failed(ex.Message);
            }
        }

        private static ShareResult Failed(string error)
        {
            return new ShareResult { IsSucceeded = false, Error = error };
        }
    }
}

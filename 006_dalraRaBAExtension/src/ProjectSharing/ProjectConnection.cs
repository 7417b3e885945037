/*
 * Wraps portal content and community calls for sharing projects: it finds or creates a per-user
 * folder by title, creates private groups tagged as projects, searches the feature services and
 * groups owned by the user named in AGOUtilities.AGOUserName, and deletes items by ID. The folder
 * ID is cached on the instance after the first successful lookup, so later calls make no request.
 */
namespace dalraRa.BAExtension.ProjectSharing
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Threading.Tasks;
    using System.Linq;
    using Common;

    using dalraRa.Common.Portal;

    public class ProjectConnection
    {
        /// <summary>
        /// Added as the tags value of each group CreateProjectAsync creates.
        /// </summary>
        private const string PROJECT_TAG = "BAProject";
        public async Task<string> GetServicesFolderIDAsync()
        {
            // Null or empty both count as not yet resolved, so a failed earlier attempt leaves the
            // cache empty and the next call looks the folder up again.
            if (string.IsNullOrEmpty(this._servicesFolderID))
            {
                var content = await ContentAPI.GetUserContentAsync("").ConfigureAwait(false);
                var title = "BA - Project Data";
                // Title match is exact, and when several folders share the title the first one
                // listed wins.
                var folder = content.folders.FirstOrDefault(x => x.title == title);
                if (folder == null)
                {
                    var folderResult = await ContentAPI.CreateFolderAsync(title).ConfigureAwait(false);
                    if (folderResult.success)
                    {
                        folder = folderResult.folder;
                    }
                    else
                    {
                        // Throwing here skips the cache assignment, so no invalid ID is stored.
                        throw new Exception("Failed to create feature services folder");
                    }
                }
                this._servicesFolderID = folder.id;
            }
            return this._servicesFolderID;
        }
        private string _servicesFolderID;

        public async Task<CommunityAPI.CreateGroupResult> CreateProjectAsync(string projectTitle)
        {
            var data = new NameValueCollection();
            data.Add("title", projectTitle);
            data.Add("tags", PROJECT_TAG);
            // Access is fixed to private; callers cannot choose it.
            data.Add("access", "private");

            var result =
                await CommunityAPI.CreateGroupAsync(data).ConfigureAwait(false);

            return result;
        }

        public async Task<IList<dalraRa.Common.Portal.CommonAuxiliaryClasses.UserItem>> GetOwnServicesAsync()
        {
            var result =
                await Connection.Search(Connection.SearchUri,
                    string.Format("type:\"Feature Service\" AND owner:\"{0}\"", AGOUtilities.AGOUserName)).ConfigureAwait(false);
            return result;
        }

        public async Task<IList<dalraRa.Common.Portal.CommonAuxiliaryClasses.UserItem>> GetOwnGroupsAsync()
        {
            var result =
                await CommunityAPI.GroupSearchAsync("owner:\"" + AGOUtilities.AGOUserName + "\"").ConfigureAwait(false);
            return result;
        }


        #region DeleteUserItemAsync
        public async Task<bool> DeleteUserItemByIDAsync(string itemID)
        {   // first find item in  user content owner and folder ID
            // The item is fetched first because deletion needs its owner folder, not just its ID.
            ContentAPI.Item srcItem = await ContentAPI.GetItemAsync(itemID).ConfigureAwait(false);
            ContentAPI.DeleteItemResult result = await ContentAPI.DeleteUserItemAsync(itemID, srcItem.ownerFolder).ConfigureAwait(false);
            return result.success;
        }
        #endregion

        #region CreateServiceParameters
        public class CreateServiceParameters
        {
            public string name;
            public string serviceDescription;
            public string description;
        }
        #endregion

        #region CreateServiceResult
        public class CreateServiceResult
        {
            public string itemId;
            public string name;
            public bool success;
        }
        #endregion
    }
}

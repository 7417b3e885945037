using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace dalraRa.Common.Portal
{
    /// <summary>
    /// The connection to the user's portal (the online server or an on-premises portal). The product
    /// signs in to none here (AGOUtilities: not signed in), so every call fails with a message
    /// that asks the user to sign in.
    /// </summary>
    public static class Connection
    {
        /// <summary>The portal's item search, "&lt;portal&gt;/sharing/rest/search".</summary>
        public static string SearchUri
        {
            get { return "sharing/rest/search"; }
        }

        /// <summary>The portal items that the query finds (portal query syntax, e.g. owner:"name").</summary>
        public static Task<IList<CommonAuxiliaryClasses.UserItem>> Search(string searchUri, string query)
        {
            return NotSignedIn<IList<CommonAuxiliaryClasses.UserItem>>();
        }

        internal static Task<T> NotSignedIn<T>()
        {
            TaskCompletionSource<T> result = new TaskCompletionSource<T>();
            result.SetException(new BAUserInfoException("Sign in to the online server or your portal to share projects."));
            return result.Task;
        }
    }

    /// <summary>Classes the portal's answers are read into.</summary>
    public static class CommonAuxiliaryClasses
    {
        /// <summary>An item or group of the portal, as its search answer lists it.</summary>
        public class UserItem
        {
            public string id { get; set; }
            public string owner { get; set; }
            public string title { get; set; }
            public string type { get; set; }
            public string url { get; set; }
            public string[] tags { get; set; }
        }
    }

    /// <summary>The user's content on the portal: folders and items.</summary>
    public static class ContentAPI
    {
        public class Folder
        {
            public string id { get; set; }
            public string title { get; set; }
        }

        public class Item
        {
            public string id { get; set; }
            public string title { get; set; }
            public string ownerFolder { get; set; }
        }

        public class UserContent
        {
            public List<Folder> folders { get; set; }
            public List<Item> items { get; set; }
        }

        public class CreateFolderResult
        {
            public bool success { get; set; }
            public Folder folder { get; set; }
        }

        public class DeleteItemResult
        {
            public bool success { get; set; }
            public string itemId { get; set; }
        }

        /// <summary>The folders and items of the user's folder (root: "").</summary>
        public static Task<UserContent> GetUserContentAsync(string folderId)
        {
            return Connection.NotSignedIn<UserContent>();
        }

        public static Task<CreateFolderResult> CreateFolderAsync(string title)
        {
            return Connection.NotSignedIn<CreateFolderResult>();
        }

        public static Task<Item> GetItemAsync(string itemId)
        {
            return Connection.NotSignedIn<Item>();
        }

        public static Task<DeleteItemResult> DeleteUserItemAsync(string itemId, string folderId)
        {
            return Connection.NotSignedIn<DeleteItemResult>();
        }
    }

    /// <summary>The portal's groups.</summary>
    public static class CommunityAPI
    {
        public class CreateGroupResult
        {
            public bool success { get; set; }
            public CommonAuxiliaryClasses.UserItem group { get; set; }
        }

        /// <summary>Creates a group from its form fields (title, tags, access, ...).</summary>
        public static Task<CreateGroupResult> CreateGroupAsync(System.Collections.Specialized.NameValueCollection data)
        {
            return Connection.NotSignedIn<CreateGroupResult>();
        }

        /// <summary>The groups that the query finds.</summary>
        public static Task<IList<CommonAuxiliaryClasses.UserItem>> GroupSearchAsync(string query)
        {
            return Connection.NotSignedIn<IList<CommonAuxiliaryClasses.UserItem>>();
        }
    }
}

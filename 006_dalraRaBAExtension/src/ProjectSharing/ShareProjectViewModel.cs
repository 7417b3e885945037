using System.IO;
using System.Linq;
using System.Windows.Forms;

using dalraRa.BAExtension.res;
using dalraRa.Common;
using dalraRa.Controls;

namespace dalraRa.BAExtension.ProjectSharing
{
    /// <summary>
    /// What the share window asks: the items of the project tree to share and the new portal
    /// project (its name, and the name and alias of its service, made from the project's name).
    /// Validate applies the checks that need no portal; the portal's own checks (a group or a
    /// service of that name) are made when sharing.
    /// </summary>
    public class ShareProjectViewModel
    {
        /// <summary>Longest name that the portal takes for a group or a service.</summary>
        public const int MaxNameLength = 128;

        private readonly AdvancedProjectTreeView m_projectTree;
        private string m_newProjectName;

        public ShareProjectViewModel(AdvancedProjectTreeView projectTree)
        {
            m_projectTree = projectTree;
            IsCreateNewProjectSelected = true;
            NewProjectName = projectTree.Project != null ? projectTree.Project.ProjectName : "";
        }

        public bool IsCreateNewProjectSelected { get; set; }

        /// <summary>The portal project's name; the service's name and alias are made from it.</summary>
        public string NewProjectName
        {
            get { return m_newProjectName; }
            set
            {
                m_newProjectName = value ?? "";
                NewProjectServiceAlias = m_newProjectName;
                NewProjectServiceName = new string(m_newProjectName.Select(c => char.IsLetterOrDigit(c) ? c : '_').ToArray());
            }
        }

        public string NewProjectServiceAlias { get; set; }

        public string NewProjectServiceName { get; set; }

        /// <summary>Shows what is wrong and returns false; true when the choice can be shared.</summary>
        public bool Validate()
        {
            string error = null;
            string name = (NewProjectName ?? "").Trim();
            if (!m_projectTree.GetProjectNodes().Any())
                error = localization.IDS_SHARE_DLG_VALIDATE_NO_PROJECT_ITEMS_SELECTED;
            else if (IsCreateNewProjectSelected && name == "")
                error = localization.IDS_SHARE_DLG_VALIDATE_EMPTY_NAME;
            else if (IsCreateNewProjectSelected && string.IsNullOrEmpty(NewProjectServiceName))
                error = localization.IDS_SHARE_DLG_VALIDATE_EMPTY_SERVICE_NAME;
            else if (name.Length > MaxNameLength)
                error = localization.IDS_SHARE_DLG_VALIDATE_NAME_TOO_LONG;
            else if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                error = localization.IDS_SHARE_DLG_VALIDATE_PROJECT_NAME_CONTAINS_INVALID_CHARS;
            if (error == null)
                return true;
            MessageBox.Show(ArcGIS.Window, error, localization.IDS_SHARE_DLG_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }
    }
}

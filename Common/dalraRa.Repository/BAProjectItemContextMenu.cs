using dalraRa.Common;

namespace dalraRa.Repository
{
    /// <summary>
    /// The project explorer's context menu of a project: create a project, manage projects.
    /// </summary>
    public class BAProjectItemContextMenu : BABaseMenu
    {
        public BAProjectItemContextMenu()
        {
            m_caption = "Project";
            m_name = "BAProjectItemContextMenu";
            AddItem("dalraRa.BAExtension.BANewProjectCommand", false);
            AddItem("dalraRa.BAExtension.BAManageProjectsCommand", false);
        }
    }
}

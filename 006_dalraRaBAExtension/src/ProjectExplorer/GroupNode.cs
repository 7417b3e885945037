/*
 * A tree node for one group in the project explorer. It carries the group's Category, an item
 * count that starts at 0, and display text that defaults to the category's display name.
 */
using System.Windows.Forms;

namespace dalraRa.BAExtension.ProjectExplorer
{
    public class GroupNode : TreeNode
    {
        #region Public properties

        public Category NodeCategory { get; set; }

        public int ItemCount { get; set; }

        #endregion

        #region Construction

        public GroupNode(Category category, string displayName)
        {
            NodeCategory = category;
            ItemCount = 0;
            Text = displayName;
        }

        public GroupNode(Category category)
            : this(category, category.DisplayName)
        {
        }

        #endregion
    }
}

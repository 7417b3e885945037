using System.Windows.Forms;
using dalraRa.Shared;

namespace dalraRa.Controls.Controls
{
    /// <summary>
    /// The index base values to choose from: the variables of the current data set's standard BDS
    /// layer that keep an index base value, by category. A variable's node (a name node) has the
    /// variable's name as its Tag and its alias as its text.
    /// </summary>
    public class IndexBaseValueNameTreeView : TreeView
    {
        public void LoadIndexBaseValues()
        {
            Nodes.Clear();
            DesktopBdsService service = new DesktopBdsService();
            foreach (IBDSVariable variable in service.GetSummarizations(service.GetDefaultBds().Result).Result)
            {
                if (variable.IndexBaseValue == 0)
                    continue;
                string category = variable.Category ?? string.Empty;
                TreeNode categoryNode = Nodes[category] ?? Nodes.Add(category, category);
                categoryNode.Nodes.Add(new TreeNode(variable.Alias ?? variable.Name) { Tag = variable.Name });
            }
        }

        public bool IsNameNodeSelected
        {
            get { return SelectedNode != null && SelectedNode.Tag is string; }
        }

        /// <summary>The selected variable's name (null when no name node is selected); setting it selects that variable.</summary>
        public string SelectedIndexBaseValueName
        {
            get { return IsNameNodeSelected ? (string)SelectedNode.Tag : null; }
            set { SelectedNode = Find(node => value != null && value.Equals(node.Tag)); }
        }

        /// <summary>The selected variable's alias (null when no name node is selected); setting it selects that variable.</summary>
        public string SelectedIndexBaseValueAlias
        {
            get { return IsNameNodeSelected ? SelectedNode.Text : null; }
            set { SelectedNode = Find(node => node.Tag is string && node.Text == value); }
        }

        private TreeNode Find(System.Predicate<TreeNode> match)
        {
            foreach (TreeNode category in Nodes)
                foreach (TreeNode node in category.Nodes)
                    if (match(node))
                        return node;
            return null;
        }
    }
}

using System.Windows.Forms;
using dalraRa.Shared;

namespace dalraRa.SharedControls
{
    /// <summary>
    /// The BDS variables (BDSSummarizationsCollection) as a tree, one node per variable (its alias shown,
    /// its name kept), after a "&lt;none&gt;" node when UseNoneNode is set. SelectedNodeName is the name of
    /// the chosen variable ("" for none).
    /// </summary>
    public class FieldsTreeView : TreeView
    {
        private const string NoneName = "";
        private BDSVariableCollection m_variables = new BDSVariableCollection();
        private bool m_useNoneNode = true;

        public bool UseNoneNode
        {
            get { return m_useNoneNode; }
            set
            {
                m_useNoneNode = value;
                Fill();
            }
        }

        public BDSVariableCollection BDSSummarizationsCollection
        {
            get { return m_variables; }
            set
            {
                m_variables = value ?? new BDSVariableCollection();
                Fill();
            }
        }

        public string SelectedNodeName
        {
            get { return SelectedNode == null ? NoneName : (string)SelectedNode.Tag; }
            set
            {
                foreach (TreeNode node in Nodes)
                {
                    if ((string)node.Tag == (value ?? NoneName))
                    {
                        SelectedNode = node;
                        return;
                    }
                }
                SelectedNode = null;
            }
        }

        /// <summary>Whether a variable (not the none node) is chosen.</summary>
        public bool IsNameNodeSelected
        {
            get { return SelectedNode != null && !string.IsNullOrEmpty((string)SelectedNode.Tag); }
        }

        /// <summary>The text shown for the chosen node (the variable's alias), or ""; setting it chooses the node shown so.</summary>
        public string SelectedNodeAliasName
        {
            get { return SelectedNode == null ? "" : SelectedNode.Text; }
            set
            {
                foreach (TreeNode node in Nodes)
                {
                    if (node.Text == value)
                    {
                        SelectedNode = node;
                        return;
                    }
                }
                SelectedNode = null;
            }
        }

        private void Fill()
        {
            string selected = SelectedNodeName;
            BeginUpdate();
            Nodes.Clear();
            if (m_useNoneNode)
                Nodes.Add(new TreeNode(dalraRa.Common.WizardUtilities.NoneStringLowercased) { Tag = NoneName });
            foreach (IBDSVariable variable in m_variables)
                Nodes.Add(new TreeNode(string.IsNullOrEmpty(variable.Alias) ? variable.Name : variable.Alias) { Tag = variable.Name });
            EndUpdate();
            SelectedNodeName = selected;
        }
    }
}

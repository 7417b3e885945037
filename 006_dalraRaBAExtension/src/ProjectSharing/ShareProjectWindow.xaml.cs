/*
 * A WPF dialog that hosts a Windows Forms project tree and binds its controls to a view model
 * built around that tree. OK closes the window with a true DialogResult only after the model
 * validates. After that, callers read the outcome through GetProjectSelection and
 * GetSelectedProjectItems. Both read state the dialog left behind, so they belong after the window
 * has closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

using ESRI.ArcGIS.Catalog;

using dalraRa.Common;
using dalraRa.BABusinessObjects;
using dalraRa.Controls;
using dalraRa.SharedControls;

namespace dalraRa.BAExtension.ProjectSharing
{
    /// <summary>
    /// Displays selection wizard for the project sharing tool
    /// </summary>
    public partial class ShareProjectWindow : Window
    {

        static ShareProjectWindow()
        {
            ReportEditorControlUtilities.Ping();
        }

        public ShareProjectWindow(BAInterfaces.IBAProject project)
        {
            InitializeComponent();
            this._projectTree = new AdvancedProjectTreeView();
            this._projectTree.Filter = BAOutputData.AllNoRaw;
            this._projectTree.Project = project;
            m_projectTreeHost.Child = this._projectTree;
            // The model gets the tree only after its filter and project are set, so it sees a
            // populated tree.
            this._model = new ShareProjectViewModel(this._projectTree);
            this.DataContext = this._model;
        }

        public IEnumerable<IGxObject> GetSelectedProjectItems()
        {
            return GetSelectedProjectItems(this._projectTree.GetProjectNodes());
        }

        /// <summary>
        /// Walks the tree depth-first and lazily, yielding a parent's object before its
        /// descendants' objects. Every GxObjectNode contributes, whatever its level.
        /// </summary>
        private IEnumerable<IGxObject> GetSelectedProjectItems(TreeNode parentNode)
        {
            if (parentNode is GxObjectNode)
            {
                yield return (parentNode as GxObjectNode).GetGxObject;
            }

            var childrenNodes = Utilities.MakeSequence(x => parentNode.Nodes[x], parentNode.Nodes.Count);
            // SelectMany recurses into each child, so the whole subtree is flattened into one
            // sequence.
            foreach (var gxObject in childrenNodes.SelectMany(this.GetSelectedProjectItems))
            {
                yield return gxObject;
            }
        }

        private void Help_Click(object sender, RoutedEventArgs e)
        {
            ContextHelpUtilities.ShowPageHelp(this.GetType().ToString(), null);
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // On failed validation the window stays open and DialogResult remains unset.
            if (!this._model.Validate())
            {
                return;
            }

            this.DialogResult = true;
            this.Close();
        }     

        public ProjectParameters GetProjectSelection()
        {
            var returnValue = new ProjectParameters();

            // Throws unless the dialog was accepted through OK_Click.
            if (this.DialogResult != true)
            {
                throw new InvalidOperationException();
            }

            if (this._model.IsCreateNewProjectSelected)
            {
                returnValue.SelectionWay = ProjectSelectionWay.CreateNewProject;
                returnValue.ProjectName = this._model.NewProjectName;
                returnValue.ProjectServiceAlias = this._model.NewProjectServiceAlias;
                returnValue.ProjectServiceName = this._model.NewProjectServiceName;
                return returnValue;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        private AdvancedProjectTreeView _projectTree;
        private ShareProjectViewModel _model;
    }

    /// <summary>
    /// Carries the new-project name and service values that GetProjectSelection copies from the
    /// model.
    /// </summary>
    public class ProjectParameters
    {        
        public ProjectSelectionWay SelectionWay { get; set; }
        
        public string ProjectName { get; set; }
        public string ProjectServiceName { get; set; }
        public string ProjectServiceAlias { get; set; }       
    }
}

/*
 * Drives the manage-projects wizard and applies the chosen action. Init builds a project-list page
 * and a rename page, and attaches the rename page to the list page under the condition that
 * selAction equals Rename. Execute reads the action from the result properties. Activate renames
 * the project group layer and sets the project property. Rename updates the active project's layer
 * and property, saves the project's comments back, and renames the project in the repository when
 * the name changed. Afterwards the project explorer tree is reloaded, and exceptions are caught
 * without being shown.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;
using dalraRa.Repository;



namespace dalraRa.BAExtension
{
    [Guid("90AA4D12-4D31-4a5d-8FF5-A964B84D3CCE")]
    [ComVisible(true)]
    public class BAManageProjectsComponent : BaseComponent
    {
        #region Overridden Class Methods

        public override int Init(object Application, ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
        {
            base.Init(Application, propertySet);

            m_firstWizardPage = new BAManageProjectsPage();
            m_firstWizardPage.Caption = RMW.GetStr("IDS_MANAGE_PROJECTS", this);
            m_firstWizardPage.PageName = "BAManageProjectsPage.BAManageProjectsPage";
            m_firstWizardPage.Owner = this;

            BAInterfaces.IBA9WizardPage secondPage = new BAProjectNamePage();
            secondPage.Caption = RMW.GetStr("IDS_RENAME_PROJECT", this);
            secondPage.PageName = "BAManageProjectsPage.BAProjectNamePage";
            secondPage.Owner = this;

            // The condition key joins the page name and the property name, giving
            // BAManageProjectsPage.BAManageProjectsPage.selAction.
            string propertyName = m_firstWizardPage.PageName + ".selAction";
            object objValue = (int)ProjectActions.Rename;    // try to rename the connection that was clicked on first
            m_firstWizardPage.AddPage(secondPage, propertyName, objValue);

            return 0;
        }


        public override void Execute(ESRI.ArcGIS.esriSystem.IPropertySet resultProperties, 
            ESRI.ArcGIS.esriSystem.IPropertySet wizardParams)
        {
            try
            {
                System.GC.Collect();

                // selAction is read back as the integer stored for a ProjectActions value and cast
                // to the enum.
                ProjectActions action = (ProjectActions)GetProperty("selAction", resultProperties);

                switch (action)
                {
                    case ProjectActions.Activate:
                        {
                            string projName = (string)GetProperty("ExistingItemName", resultProperties);
                            Utilities.RenameProjectGroupLayer(m_application, projName);
                            UtilitiesDesktop.SetProjectProperty(m_application, projName);
                        }
                        break;
                    case ProjectActions.Rename:
                        {    // let them rename the projects
                            // Both names come from the rename page's properties, stored under its
                            // full page-name prefix.
                            string selectedProject = (string)wizardParams.GetProperty("BAManageProjectsPage.BAProjectNamePage.ExistingPrjName");
                            string newName = (string)wizardParams.GetProperty("BAManageProjectsPage.BAProjectNamePage.PrjName");

                            // Compares against the document's current project property; only the
                            // active project has its group layer and property updated.
                            bool isCurrentProject = Utilities.GetProjectProperty(m_application).Equals(selectedProject);
                            if (isCurrentProject)
                            {
                                Utilities.RenameProjectGroupLayer(m_application, newName);
                                UtilitiesDesktop.SetProjectProperty(m_application, newName);
                            }

                            // ensure the comments are not overwritten
                            BAInterfaces.IBARepository repos = BARepository.Default;
                            BAInterfaces.IBAPersistentItem project = (BAInterfaces.IBAPersistentItem)repos.GetProject(selectedProject);
                            string comments = null;
                            // If the comments cannot be read they become an empty string, and the
                            // value is written back to the metadata before Save.
                            try
                            {
                                comments = ((SessionParameters)project.Metadata).Comments;
                            }
                            catch
                            {
                                comments = "";
                            }
                            ((SessionParameters)project.Metadata).Comments = comments;

                            project.Save();

                            // The repository rename runs only when the name actually differs, and
                            // the active project's property is then set to the new name again.
                            if (selectedProject != newName)
                            {
                                BARepository.Default.RenameProject(selectedProject, newName);
                                if (isCurrentProject)
                                    UtilitiesDesktop.SetProjectProperty(m_application, newName);
                            }
                        }
                        break;
                }

                // refresh the catalog where the projects are located
                var ple = UtilitiesDesktop.ProjectExplorer;
                // The tree is reloaded after either action so it shows the activated or renamed
                // project.
                if (ple != null)
                    ple.ReloadTree();
            }
            catch (Exception ex)
            {
                string exTxt = ex.Message;
            }
        }


        /// <summary>
        /// This component supplies no bitmap and no default item name.
        /// </summary>
        public override int LoadBitmap
        {
            get { return 0; }
        }
        public override string DefaultItemName
        {
            get { return null; }
        }

        #endregion Overridden Class Methods
    }
}

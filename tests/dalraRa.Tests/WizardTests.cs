/*
 * Tests a two-page wizard from start to finish. A component builds a choice page and a name page,
 * and the name page is offered only when the choice page's Choice value is 1. BAManagedWizardImpl
 * drives the pages, reading from wizardParams and writing to results. Each test instance points
 * the global RepositoryFolder property at its own temporary folder in the constructor and deletes
 * that folder in Dispose.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using dalraRa.BAInterfaces;
using dalraRa.Common;
using dalraRa.CommonPages;
using Xunit;

namespace dalraRa.Tests
{
    public class WizardTests : IDisposable
    {
        private readonly TestData.UserSettings m_settings = new TestData.UserSettings();
        /// <summary>
        /// A new GUID for each test instance gives each test its own folder, so runs do not share a
        /// repository.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "wizard_" + Guid.NewGuid().ToString("N"));

        /// <summary>The name page looks the name up in the project: one of a repository in a temporary folder.</summary>
        public WizardTests()
        {
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(m_folder, "Repository"));
        }

        public void Dispose()
        {
            // Any error from the delete is swallowed, so a missing or locked folder does not fail
            // the test, and the settings are still disposed.
            try { Directory.Delete(m_folder, true); } catch { }
            m_settings.Dispose();
        }

        /// <summary>A first page whose choice decides whether the name page follows.</summary>
        public class ChoicePage : BaseWizardPage
        {
            /// <summary>
            /// The default of 1 is what the test reads when the wizard starts. LinkedTo copies the
            /// value into results under "Choice".
            /// </summary>
            [WizardParamProperty(DefaultValue = 1)]
            [ResultProperty(LinkedTo = "Choice")]
            public int Choice { get; set; }
        }

        public class NamedComponent : BaseComponent
        {
            public override string DefaultItemName
            {
                get { return "Rings"; }
            }

            public override int Init(object Application, IPropertySet propertySet)
            {
                base.Init(Application, propertySet);
                IBA9WizardPage first = AddPage(new ChoicePage(), null, "Test");
                // The name page follows the first page only while "<first page name>.Choice"
                // equals 1. With a choice of 2 there is no next page, so the wizard offers Finish
                // instead.
                AddPage(new BaseNamePage(), first, "Test", first.PageName + ".Choice", 1);
                return 0;
            }
        }

        private static TextBox NameBox(BaseWizardPage page)
        {
            // The search is recursive through child controls, and indexing [0] throws if no
            // control named "tbName" exists.
            return (TextBox)page.Controls.Find("tbName", true)[0];
        }

        [Fact]
        public void ConditionsValidationAndBack()
        {
            NamedComponent component = new NamedComponent();
            // Init adds both pages, so it runs before the wizard is constructed over the
            // component.
            component.Init(null, new PropertySetClass());
            IPropertySet wizardParams = new PropertySetClass();
            IPropertySet results = new PropertySetClass();
            using (BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, null, wizardParams, results))
            {
                Assert.True(wizard.Start());
                ChoicePage choicePage = (ChoicePage)wizard.CurrentPage;
                Assert.Equal(1, choicePage.Choice);

                // No page follows choice 2: Finish, not Next, is offered.
                choicePage.Choice = 2;
                Assert.False(wizard.CanGoNext);
                Assert.True(wizard.CanFinish);

                choicePage.Choice = 1;
                Assert.True(wizard.Next());
                BaseNamePage namePage = (BaseNamePage)wizard.CurrentPage;
                // The name box starts with the component's DefaultItemName.
                Assert.Equal("Rings", NameBox(namePage).Text);
                Assert.Equal(1, results.GetProperty("Choice"));

                // An empty or invalid name stops Finish.
                NameBox(namePage).Text = "";
                Assert.False(wizard.CanFinish);
                Assert.False(wizard.Finish());
                NameBox(namePage).Text = "a:b";
                // A name containing ':' fails validation, so ItemName is never written to results.
                Assert.False(wizard.Finish());
                Assert.Null(WizardUtilities.GetPropertyOrNull(results, "ItemName"));

                // Back keeps what was typed on the page left.
                NameBox(namePage).Text = "Stores";
                Assert.True(wizard.Back());
                Assert.Same(choicePage, wizard.CurrentPage);
                Assert.True(wizard.Next());
                Assert.Equal("Stores", NameBox(namePage).Text);

                Assert.True(wizard.Finish());
                Assert.True(wizard.Finished);
            }
            // Once the wizard is disposed, results hold the typed name.
            Assert.Equal("Stores", results.GetProperty("ItemName"));
            // The choice is also saved in wizardParams, under the page type's full name plus
            // ".Choice".
            Assert.Equal(1, wizardParams.GetProperty(typeof(ChoicePage).FullName + ".Choice"));
        }
    }
}

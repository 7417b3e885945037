using ESRI.ArcGIS.esriSystem;

namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// One page of a component's wizard. PageName keys the values the page writes into the
    /// wizard parameters; Owner is the component that added the page. Pages form a tree: a page's
    /// child pages are shown after it, each one only when its condition (a wizard parameter equal to
    /// a value) holds.
    /// </summary>
    public interface IBA9WizardPage
    {
        string PageName { get; set; }
        string Caption { get; set; }
        IBA9Component Owner { get; set; }

        /// <summary>The wizard that shows the page; set by the wizard before the page is loaded.</summary>
        IBA9Wizard Wizard { get; set; }

        /// <summary>
        /// Adds a child page. The child follows this page when the wizard parameter named
        /// propertyName equals propertyValue; an empty or null propertyName means always.
        /// </summary>
        void AddPage(IBA9WizardPage page, string propertyName, object propertyValue);

        /// <summary>Hands the page the application and the wizard's two property sets.</summary>
        void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties);

        /// <summary>Called each time the page is shown, before OnActivate.</summary>
        bool OnLoad();

        /// <summary>Called when the page becomes current; false makes the wizard skip the page.</summary>
        bool OnActivate();

        /// <summary>Called when the user leaves the page forward; false keeps the page current.</summary>
        bool OnNext();

        /// <summary>Called when the user leaves the page backward; false keeps the page current.</summary>
        bool OnBack();

        /// <summary>Called when the page stops being current.</summary>
        bool OnDeactivate();

        /// <summary>Called when the wizard closes.</summary>
        void OnUnload();

        /// <summary>True when the page builds child pages on demand (see BaseWizardPage.DefferedSubTreeLoading).</summary>
        bool HasChildPages();
    }
}

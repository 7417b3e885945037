using ESRI.ArcGIS.esriSystem;

namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// A component of the extension: a job that a command, a shortcut or a wizard page starts.
    /// Init hands it the application and its input properties and returns the number of wizard
    /// pages it added; Execute runs it with the values its wizard pages collected.
    /// </summary>
    public interface IBA9Component
    {
        int Init(object application, IPropertySet propertySet);
        void Execute(IPropertySet resultProperties, IPropertySet wizardParams);
        /// <summary>The first page of the component's wizard; null for a component without pages.</summary>
        IBA9WizardPage FirstWizardPage { get; }
        bool Enabled { get; }
    }
}

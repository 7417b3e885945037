using System.Collections.Generic;

namespace dalraRa.BDSWizard.BDSHierarchy
{
    /// <summary>
    /// Supplies the values of a named property.
    /// </summary>
    public interface PropertyValuesList<T>
    {
        /// <summary>
        /// Gets the propertyvalues.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        IEnumerable<T> GetPropertyvalues(string propertyName);
    }

    /// <summary>
    /// Handler for an event that reports a selected item through SelectedItemEventArgs.
    /// </summary>
    public delegate void SelectedItemEventHandler(object sender, SelectedItemEventArgs args);
}

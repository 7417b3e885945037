using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Common
{
    /// <summary>
    /// Typed reading of property sets.
    /// </summary>
    public static class PropertySetExtensions
    {
        /// <summary>
        /// The property's value when the set has it and it is of type T (value gets default(T)
        /// otherwise).
        /// </summary>
        public static bool TryGetProperty<T>(this IPropertySet propertySet, string name, out T value)
        {
            object property = WizardUtilities.GetPropertyOrNull(propertySet, name);
            if (property is T)
            {
                value = (T)property;
                return true;
            }
            value = default(T);
            return false;
        }
    }
}

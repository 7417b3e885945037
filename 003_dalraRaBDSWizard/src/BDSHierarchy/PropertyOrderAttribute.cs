using System;

namespace dalraRa.BDSWizard.BDSHierarchy
{
    /// <summary>
    /// The place of a property in a property grid whose type uses PropertySorter: lower orders come first.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        public PropertyOrderAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; private set; }
    }
}

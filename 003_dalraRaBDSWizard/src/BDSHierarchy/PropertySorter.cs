using System;
using System.ComponentModel;
using System.Linq;

namespace dalraRa.BDSWizard.BDSHierarchy
{
    /// <summary>
    /// Type converter that makes a property grid list the object's properties by their PropertyOrder
    /// (properties without one come last, by name) instead of alphabetically.
    /// </summary>
    public class PropertySorter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes);
            string[] order = properties.Cast<PropertyDescriptor>()
                .OrderBy(p =>
                {
                    PropertyOrderAttribute attribute = p.Attributes[typeof(PropertyOrderAttribute)] as PropertyOrderAttribute;
                    return attribute == null ? int.MaxValue : attribute.Order;
                })
                .ThenBy(p => p.Name, StringComparer.Ordinal)
                .Select(p => p.Name)
                .ToArray();
            return properties.Sort(order);
        }
    }
}

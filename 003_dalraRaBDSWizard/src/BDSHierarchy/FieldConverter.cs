/*
 * A string type converter that gives a property a fixed drop-down list, as used by editors such as
 * a property grid. It reports the list as supported and exclusive, so only listed values can be
 * chosen. The list is built by asking the edited PropertyValuesList<string> object for the values
 * registered under the edited property's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;


namespace dalraRa.BDSWizard.BDSHierarchy
{
    public class FieldConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true; //we have a list to show as a result
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true; //We require user to pick from list
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            object obj = context.PropertyDescriptor.GetValue(context.Instance);

            PropertyValuesList<string> values;

            // Any other instance type throws, so this converter works only for properties on a
            // PropertyValuesList<string>.
            if ((values = context.Instance as PropertyValuesList<string>) == null)
            {
                throw new Exception("This converter only suited for PropertyValuesList<string> properties");
            }

            // The values are copied into a new list before being wrapped for the caller.
            List<string> pList = new List<string>(values.GetPropertyvalues(context.PropertyDescriptor.Name));

            return new System.ComponentModel.TypeConverter.StandardValuesCollection(pList);
        }
    }
}

using System;

namespace dalraRa.Common
{
    /// <summary>
    /// Marks a public property of a wizard page whose value the page keeps in the wizard
    /// parameters: the base page writes it under "PageName.PropertyName" (or under CustomName as is)
    /// when the page is left and reads it back, or DefaultValue when it is absent, when the page
    /// is initialised.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class WizardParamPropertyAttribute : Attribute
    {
        public WizardParamPropertyAttribute()
        {
        }

        /// <summary>Keeps the property under this wizard parameter name itself (not prefixed by the page name), so other pages can read it.</summary>
        public WizardParamPropertyAttribute(string paramName)
        {
            ParamName = paramName;
        }

        /// <summary>Value set into the property when the wizard parameters hold none.</summary>
        public object DefaultValue { get; set; }

        public string ParamName { get; private set; }

        /// <summary>Wizard parameter name used as is (not prefixed by the page name), so other pages can read it.</summary>
        public string CustomName { get; set; }

        /// <summary>Names of the page's properties that must be restored before this one.</summary>
        public string[] Dependencies { get; set; }
    }
}

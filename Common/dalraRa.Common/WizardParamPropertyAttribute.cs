using System;

namespace dalraRa.Common
{
    /// <summary>
    /// Marks a public property of a wizard page whose value the page keeps in the wizard
    /// parameters: the base page writes it under "PageName.PropertyName" (or "PageName.CustomName")
    /// when the page is left and reads it back, or DefaultValue when it is absent, when the page
    /// is initialised.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class WizardParamPropertyAttribute : Attribute
    {
        /// <summary>Value set into the property when the wizard parameters hold none.</summary>
        public object DefaultValue { get; set; }

        /// <summary>Key used in place of the property's name.</summary>
        public string CustomName { get; set; }
    }
}

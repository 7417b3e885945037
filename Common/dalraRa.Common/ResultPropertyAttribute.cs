using System;

namespace dalraRa.Common
{
    /// <summary>
    /// Marks a public property of a wizard page whose value goes into the result properties
    /// under the LinkedTo name when the page writes its results.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ResultPropertyAttribute : Attribute
    {
        /// <summary>Name of the result property; the property's own name when empty.</summary>
        public string LinkedTo { get; set; }
    }
}

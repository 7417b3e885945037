using System;

namespace dalraRa.Common
{
    /// <summary>
    /// A result property that the pages of the other components of the same wizard can read
    /// too: besides the result properties it is written into the owner component's properties
    /// (BaseComponent.SetProperty).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class SharedResultPropertyAttribute : ResultPropertyAttribute
    {
    }
}

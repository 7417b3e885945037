using System;
using System.Runtime.InteropServices;

namespace dalraRa.Common.BASharedControls
{
    /// <summary>
    /// Component category registration helpers of the product's COM classes.
    /// </summary>
    public static class BACATIDs
    {
        /// <summary>The CLSID of a class, "{...}", from its Guid attribute.</summary>
        public static string GetCLSID(Type type)
        {
            GuidAttribute guid = (GuidAttribute)Attribute.GetCustomAttribute(type, typeof(GuidAttribute));
            return "{" + (guid != null ? guid.Value : type.GUID.ToString()) + "}";
        }
    }
}

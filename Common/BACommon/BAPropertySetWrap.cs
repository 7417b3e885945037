using ESRI.ArcGIS.esriSystem;
using dalraRa.BAInterfaces;
using dalraRa.Common;

namespace BACommon
{
    /// <summary>
    /// A product property set (IBA9PropertySet) read as host property sets: DatasetProperties are
    /// the current data set's properties.
    /// </summary>
    public class BAPropertySetWrap
    {
        private readonly IBA9PropertySet m_properties;

        public BAPropertySetWrap(IBA9PropertySet properties)
        {
            m_properties = properties;
        }

        /// <summary>The properties of the current data set.</summary>
        public static BAPropertySetWrap DatasetProperties
        {
            get { return new BAPropertySetWrap(new BADatasetProperties("")); }
        }

        /// <summary>The named properties that are set, as a property set.</summary>
        public IPropertySet GetSubset(string[] names)
        {
            IPropertySet subset = new PropertySetClass();
            foreach (string name in names)
            {
                object value = m_properties.GetProperty(name);
                if (value != null)
                    subset.SetProperty(name, value);
            }
            return subset;
        }
    }
}

using System.Collections.Generic;

namespace BABusinessObjectsLib
{
    public enum bablSpecificLocationType
    {
        bablSpecificLocationZipCode,
        bablSpecificLocationLocality,
        bablSpecificLocationNbr,
    }

    /// <summary>
    /// A place a search is limited to: a postal code, a locality (of a state) or a neighbourhood
    /// (of a city of a state); Value is its name or code.
    /// </summary>
    public class ABLSpecificLocationItem
    {
        public bablSpecificLocationType Type { get; set; }
        public string Value { get; set; }
        public string State { get; set; }
        public string City { get; set; }
    }

    /// <summary>The places of a search limited to specific locations.</summary>
    public class ABLSpecificLocations
    {
        private readonly List<ABLSpecificLocationItem> m_items = new List<ABLSpecificLocationItem>();

        public int Count
        {
            get { return m_items.Count; }
        }

        public ABLSpecificLocationItem GetAt(int index)
        {
            return m_items[index];
        }

        public void Add(ABLSpecificLocationItem item)
        {
            m_items.Add(item);
        }
    }
}

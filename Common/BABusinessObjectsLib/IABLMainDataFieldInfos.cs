/*
 * Keeps a dataset's field descriptions in a list in the order they are added. The indexer reads by
 * position and throws for an index outside 0 to Count - 1.
 */
using System.Collections.Generic;

namespace BABusinessObjectsLib
{
    /// <summary>The fields of a business-listings dataset, in order.</summary>
    public interface IABLMainDataFieldInfos
    {
        int Count { get; }
        IABLMainDataFieldInfo this[int index] { get; }
        void Add(IABLMainDataFieldInfo field);
    }

    public class ABLMainDataFieldInfosClass : IABLMainDataFieldInfos
    {
        private readonly List<IABLMainDataFieldInfo> m_fields = new List<IABLMainDataFieldInfo>();

        public int Count
        {
            get { return m_fields.Count; }
        }

        public IABLMainDataFieldInfo this[int index]
        {
            get { return m_fields[index]; }
        }

        /// <summary>
        /// Duplicates and null are kept as given.
        /// </summary>
        public void Add(IABLMainDataFieldInfo field)
        {
            m_fields.Add(field);
        }
    }
}

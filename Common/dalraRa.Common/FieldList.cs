/*
 * Holds a named, categorized list of field names behind the IFieldList interface; the name can
 * change after construction, but the category is set only by the constructor.
 */
using dalraRa.BAInterfaces;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Common
{
    /// <summary>
    /// A field list kept by the field list manager: a name, a category and the field names.
    /// </summary>
    public class FieldList : IFieldList
    {
        public enum FieldListCategory
        {
            PresetVariable = 0,
            Custom = 1,
            ReportTemplate = 2
        }

        private IArray m_fields = new ArrayClass();

        public FieldList(string name, FieldListCategory category)
        {
            Name = name;
            Category = category;
        }

        public string Name { get; set; }

        public FieldListCategory Category { get; private set; }

        /// <summary>
        /// The category as its integer value, e.g. Custom gives 1 and ReportTemplate gives 2.
        /// </summary>
        public int CategoryNumber
        {
            get { return (int)Category; }
        }

        public IArray ListVisibleFields
        {
            get { return m_fields; }
            // A null value becomes a new empty array, so ListVisibleFields never returns null.
            set { m_fields = value ?? new ArrayClass(); }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}

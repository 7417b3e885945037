using ESRI.ArcGIS.Geodatabase;

namespace BABusinessObjectsLib
{
    /// <summary>
    /// A field of a business-listings dataset: its name and description, and whether it is
    /// searched, filtered and kept in the business index.
    /// </summary>
    public interface IABLMainDataFieldInfo
    {
        string Name { get; set; }
        string Description { get; set; }
        bool Searchable { get; set; }
        bool AllowFilter { get; set; }
        bool IsIndexed { get; set; }
        esriFieldType Type { get; set; }

        /// <summary>Takes the field's name, description and type from the feature class.</summary>
        void Init(string name, string description, IFeatureClass featureClass);
    }

    public class ABLMainDataFieldInfoClass : IABLMainDataFieldInfo
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Searchable { get; set; }
        public bool AllowFilter { get; set; }
        public bool IsIndexed { get; set; }
        public esriFieldType Type { get; set; }

        public void Init(string name, string description, IFeatureClass featureClass)
        {
            Name = name;
            Description = string.IsNullOrEmpty(description) ? name : description;
            if (featureClass != null)
            {
                int index = featureClass.FindField(name);
                if (index >= 0)
                    Type = featureClass.Fields.get_Field(index).Type;
            }
        }
    }
}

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
        /// <summary>The name the user sees (the field's description).</summary>
        string Caption { get; set; }
        bool Searchable { get; set; }
        bool AllowFilter { get; set; }
        bool IsIndexed { get; set; }

        /// <summary>Takes the field's name and caption (and type) from the feature class.</summary>
        void Init(string name, string caption, IFeatureClass featureClass);
    }

    public class ABLMainDataFieldInfoClass : IABLMainDataFieldInfo
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public bool Searchable { get; set; }
        public bool AllowFilter { get; set; }
        public bool IsIndexed { get; set; }
        /// <summary>The field's type in the feature class.</summary>
        public esriFieldType Type { get; set; }

        public void Init(string name, string caption, IFeatureClass featureClass)
        {
            Name = name;
            Caption = string.IsNullOrEmpty(caption) ? name : caption;
            if (featureClass != null)
            {
                int index = featureClass.FindField(name);
                if (index >= 0)
                    Type = featureClass.Fields.get_Field(index).Type;
            }
        }
    }
}

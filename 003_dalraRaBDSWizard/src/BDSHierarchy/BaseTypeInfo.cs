/*
 * Describes one base type in the hierarchy. A simple type has a single base field and geography
 * level field, taken from the first possible level. A complex type has one BaseTypeFieldsInfo per
 * possible level. Switching BaseTypeType rebuilds or clears FieldsInfos, and the BaseField and
 * GLField setters push changes down to the sub-entries that still follow the parent value.
 * AppliesToModel checks whether the chosen base fields exist in a model's blocks layer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.BDSWizard.BDSHierarchy
{

    public class BaseTypeInfo : PropertyValuesList<string>
    {
        public enum BaseTypeTypeEnum
        {
            simple,
            complex
        }

        BaseTypeTypeEnum __baseTypeType;
        ReadOnlyObservableCollection<GeographyLevelInfo> _possibleLevels;

        [DisplayName("Base type type")]
        public BaseTypeTypeEnum BaseTypeType
        {
            get
            {
                return __baseTypeType;
            }
            set
            {
                if (value == __baseTypeType)
                    return;
                __baseTypeType = value;
                switch (__baseTypeType)
                {
                    case BaseTypeTypeEnum.simple:
                        // Returning to simple drops the per-level entries and re-seeds both
                        // fields. The type is already simple at this point, so GetPropertyvalues
                        // returns the first level's fields.
                        FieldsInfos.Clear();
                        BaseField = GetPropertyvalues("BaseField").FirstOrDefault();
                        GLField = GetPropertyvalues("GLField").FirstOrDefault();
                        break;
                    case BaseTypeTypeEnum.complex:
                        foreach (var levelInfo in _possibleLevels)
                        {
                            var info = new BaseTypeFieldsInfo(levelInfo);
                            info.BaseField = BaseField;
                            info.GLField = GLField;
                            FieldsInfos.Add(info);
                        }
                        // The backing fields are cleared directly. Going through the setters would
                        // push the empty value into every sub-entry just copied from the parent,
                        // because their values equal the old one.
                        __GLField = String.Empty;
                        __baseField = String.Empty;
                        break;
                }
            }
        }

        BaseTypeInfo() { }

        public BaseTypeInfo(string name, ReadOnlyObservableCollection<GeographyLevelInfo> possibleLevels)
        {
            // The order matters here: FieldsInfos must exist before the BaseField setter iterates
            // it, and _possibleLevels must be set before GetPropertyvalues reads it. With no
            // possible levels, both fields stay null.
            _possibleLevels = possibleLevels;
            FieldsInfos = new ObservableCollection<BaseTypeFieldsInfo>();
            Name = name;
            BaseField = GetPropertyvalues("BaseField").FirstOrDefault();
            GLField = GetPropertyvalues("GLField").FirstOrDefault();
        }
        public string Name
        {
            get;
            protected set;
        }

        public string Alias { get; set; }

        string __baseField;
        [DisplayName("Base field")]
        [TypeConverter(typeof(FieldConverter))]
        public string BaseField
        {
            get
            {
                return __baseField;
            }
            set
            {
                if (value == __baseField)
                    return;
                var oldBaseField = __baseField;
                __baseField = value;
                // Updates the sub-entries that still follow the parent: those with no base or GL
                // field, or whose base equals the old parent value. For example, changing POP to
                // HH updates a sub-entry holding POP but leaves one holding AREA. A weight-only
                // sub-entry also matches, and receiving a non-empty base clears its weight.
                foreach (var subInfo in FieldsInfos.Where(x => String.IsNullOrEmpty(x.BaseField + x.GLField) || x.BaseField == oldBaseField))
                {
                    subInfo.BaseField = BaseField;
                }
            }
        }

        string __GLField;
        [DisplayName("Geography level field")]
        [TypeConverter(typeof(FieldConverter))]
        public string GLField
        {
            get
            {
                return __GLField;
            }
            set
            {
                if (value == __GLField)
                    return;
                var oldGLField = __GLField;
                __GLField = value;
                // Applies the same rule to the GL field: a sub-entry follows the parent when its
                // own GL field is empty or equals the old parent value.
                foreach (var subInfo in FieldsInfos.Where(x => String.IsNullOrEmpty(x.GLField) || x.GLField == oldGLField))
                {
                    subInfo.GLField = GLField;
                }
            }
        }

        [Browsable(false)]
        public ObservableCollection<BaseTypeFieldsInfo> FieldsInfos
        {
            get;
            protected set;
        }

        public IEnumerable<string> GetPropertyvalues(string propertyName)
        {
            GeographyLevelInfo geoInfo;
            ITableFields tableFields = null;
            // Only simple types offer choices, taken from the first possible level. Complex types
            // yield no names here.
            switch (BaseTypeType)
            {
                case BaseTypeInfo.BaseTypeTypeEnum.simple:
                    geoInfo = _possibleLevels.FirstOrDefault();
                    break;
                case BaseTypeInfo.BaseTypeTypeEnum.complex:
                    geoInfo = null;
                    break;
                default:
                    geoInfo = null;
                    break;
            }

            if (geoInfo != null)
            {
                switch (propertyName)
                {
                    case "BaseField":
                        tableFields = geoInfo.BlocksLayer as ITableFields;
                        break;
                    case "GLField":
                        tableFields = geoInfo.BDSLayer as ITableFields;
                        break;
                    default:
                        throw new Exception("Wrong property name");
                }
            }
            if (tableFields != null)
                for (int i = 0; i < tableFields.FieldCount; i++)
                {
                    var f = tableFields.get_Field(i);
                    if (f.Type == esriFieldType.esriFieldTypeOID || f.Type == esriFieldType.esriFieldTypeGeometry)
                        continue;
                    yield return f.Name;
                }
        }

        /// <summary>
        /// Returns false when the base field, or in complex mode any sub-entry's base field, is
        /// missing from the model's blocks feature class, or when the lookup throws. Empty base
        /// fields count as applying, and GL fields are not checked.
        /// </summary>
        public bool AppliesToModel(HierarchyInfoViewModel model)
        {
            bool appliesToModel = true;

            if (!String.IsNullOrEmpty(BaseField))
            {
                try
                {
                    if (model.BlocksInfo.BlocksLayer.FeatureClass.FindField(BaseField) == -1)
                        appliesToModel = false;
                }
                catch
                {
                    appliesToModel = false;
                }
            }

            if (BaseTypeType == BaseTypeTypeEnum.complex)
            {
                foreach (var subInfo in FieldsInfos)
                {
                    if (!String.IsNullOrEmpty(subInfo.BaseField))
                        try
                        {
                            if (model.BlocksInfo.BlocksLayer.FeatureClass.FindField(subInfo.BaseField) == -1)
                                appliesToModel = false;
                        }
                        catch
                        {
                            appliesToModel = false;
                        }
                }
            }
            return appliesToModel;
        }
    }
}

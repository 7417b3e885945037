/*
 * Exposes the fields of online results by position and by name. The constructor builds a
 * name-to-field dictionary once, and FindField looks names up in it. OnlineABLMainDataFieldInfo
 * adapts a FieldWrapper to IABLMainDataFieldInfo, taking name and caption from it and always
 * reporting filterable, indexed and searchable. Its setters and Init discard their input.
 */
using System.Collections.Generic;
using BABusinessObjectsLib;
using ESRI.ArcGIS.Geodatabase;


namespace dalraRa.BAAddBusinessListings {
    /// <summary>
    /// It is not an online ABL analog of IFields (of COM ABL).
    /// This class is intended for internal purpose of showing fields only
    /// </summary>
    internal class OnlineABLFields : OnlineABLCommon, IFieldsInfo {
      
        IFieldWrapper[] fields_;
        IDictionary<string, IFieldWrapper> fieldNameToFieldInfo_;

        public OnlineABLFields(IFieldWrapper[] fields) {
            fields_ = fields;
            fieldNameToFieldInfo_ = fields.map(fi => Utils.pair(fi.Name, fi)).ToDictionary();
        }
        

        public int FieldCount {
            get {
                return fields_.Length;
            }
        }

        /// <summary>
        /// Null and unknown names give -1. A match returns the FieldIndex stored on the wrapper,
        /// not its position in fields_; the cast requires every entry to be a FieldWrapper.
        /// </summary>
        public int FindField(string name) {
            IFieldWrapper fi;
            if (name != null) {
                if (fieldNameToFieldInfo_.TryGetValue(name, out fi))
                    return ((FieldWrapper)fi).FieldIndex;
            }
            return -1;
        }

        /// <summary>
        /// idx is a position in fields_; a value outside the array throws IndexOutOfRangeException.
        /// </summary>
        public IFieldWrapper get_Field(int idx) {
            return fields_[idx];
        }

        public IFieldWrapper[] Items {
            get { return fields_; }
        }
    }


    class OnlineABLMainDataFieldInfo : IABLMainDataFieldInfo {
        FieldWrapper fieldInfo_;
        public OnlineABLMainDataFieldInfo(FieldWrapper fieldInfo) {
            fieldInfo_ = fieldInfo;
        }
        public void Init(string sFieldName, string sCaption, IFeatureClass pVal) {
        }

        public bool AllowFilter {
            get {
                return true;
            }
            set {
            }
        }

        public string Caption {
            get { return fieldInfo_.AliasName; }
            set {
            }
        }

        public bool IsIndexed {
            get {
                return true;
            }
            set {
            }
        }

        public string Name {
            get {
                return fieldInfo_.Name;
            }
            set {
            }
        }

        public bool Searchable {
            get {
                return true;
            }
            set {
            }
        }
    }
   
}

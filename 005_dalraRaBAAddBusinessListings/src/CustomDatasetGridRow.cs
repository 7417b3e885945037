/*
 * One field of the business dataset as shown in the grid, holding the flags the user edits and the
 * metadata used to index the field. Changes to Import, AllowSearch and AllowFilter raise
 * PropertyChanged. When this row is selected, those changes are also copied to every selected row
 * of the Owner collection. Properties marked XmlIgnore are left out of the saved XML.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;

namespace dalraRa.BAAddBusinessListings
{
	/// <summary>
	/// A single row in the business dataset field selection grid.
	/// </summary>
	public class CustomDatasetGridRow : ICustomDatasetFieldInfo, INotifyPropertyChanged
	{
		private bool import = true;
		private string name;
		private string description;
		private esriFieldType type = esriFieldType.esriFieldTypeString;
		private bool allowSearch;
		private bool allowFilter;
		public event PropertyChangedEventHandler PropertyChanged;

        public CustomDatasetGridRow()
		{ }

		/// <summary>
		/// Type is not a parameter and stays String here, so allowSearch true is kept. If import is
		/// false, Searchable is false and allowSearch true is dropped.
		/// </summary>
		public CustomDatasetGridRow(string name, bool import = true, string description = "", bool allowSearch = true, bool allowFilter = true)
		{
			this.Import = import;
		    this.Name = name;
			this.Description = description;
			this.AllowSearch = allowSearch;
			this.AllowFilter = allowFilter;
		}

		[XmlAttribute]
		public bool Import
		{
			get
			{
				return this.import;
			}
			set
			{
				if (this.import != value)
				{
					// The field is written before propagating. That way, when the action reaches
					// this row or loops back through siblings, the equality check stops the
					// recursion.
					this.import = value; 
					ForEachSelected(row => row.Import = value);
					NotifyPropertChanged("Import");
					// Searchable depends on import, so bindings to it must refresh too.
					NotifyPropertChanged("Searchable");
				}
			}
		}

		/// <summary>
		/// Runs the action on every selected row of Owner, this row included.
		/// </summary>
		private void ForEachSelected(Action<CustomDatasetGridRow> action)
		{
			// Only if self has been selected, all sibling will repeat the action
			if (Owner != null && this.IsSelected)
			{
				foreach (CustomDatasetGridRow row in Owner)
				{
					if (row.IsSelected)
					{
						action(row); 
					}
				}
			}
		}


		[XmlAttribute]
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		[XmlAttribute]
		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
				NotifyPropertChanged("Description");
			}
		}

        [XmlAttribute]
		public bool AllowSearch
		{
			get
			{
				return this.allowSearch;
			}
			set
			{
				if (this.allowSearch != value)
				{
					// Turning search on is silently refused for non-searchable rows, with no
					// change notification. Each selected sibling makes the same check for itself.
					if (value && !Searchable)
					{
						return;
					}
					this.allowSearch = value;
					ForEachSelected(row => row.AllowSearch = value);
					NotifyPropertChanged("AllowSearch");
				}
			}
		}

		[XmlAttribute]
		public bool AllowFilter
		{
			get
			{
				return this.allowFilter;
			}
			set
			{
				if (this.allowFilter != value)
				{
                    this.allowFilter = value;
					ForEachSelected(row => row.AllowFilter = value);
					NotifyPropertChanged("AllowFilter");
				}
			}
		}

		[XmlAttribute]
		public bool Searchable
		{
			get
			{
				// Example: an imported Integer field is not searchable, an imported String or Date
				// field is, and any field with Import off is not.
				if (!import)
				{
					return false;
				}

				switch (Type)
				{
				case esriFieldType.esriFieldTypeSmallInteger:
				case esriFieldType.esriFieldTypeInteger:
				case esriFieldType.esriFieldTypeSingle:
				case esriFieldType.esriFieldTypeDouble:
				case esriFieldType.esriFieldTypeOID:
					return false;
				case esriFieldType.esriFieldTypeString:
				case esriFieldType.esriFieldTypeDate:
				default:
					return true;
				}
			}
		}

		[XmlAttribute]
		public esriFieldType Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}

		[XmlIgnore]
		public KindOfFieldInABLIndex KindOfFieldForIndex
		{
			get
			{
				// A type table overrides the field type: an Integer field with TypeTable set is
				// indexed as Enum2ValueIdx_Str.
				if (this.TypeTable != null) 
				{
					return KindOfFieldInABLIndex.Enum2ValueIdx_Str;
				}
				switch (Type) 
				{
					case esriFieldType.esriFieldTypeSmallInteger:
					case esriFieldType.esriFieldTypeInteger:
					case esriFieldType.esriFieldTypeSingle:
					case esriFieldType.esriFieldTypeDouble:
						return KindOfFieldInABLIndex.Int_Dbl_Flt;
					default:
						return KindOfFieldInABLIndex.Str_Date;
				}
			}
		}

		[XmlIgnore]
		public ITable TypeTable
		{
			get; set;
		}

		[XmlIgnore]
		public string NameFieldInTypeTable
		{
			get; set;
		}

		[XmlIgnore]
		public string ValueFieldInTypeTable
		{
			get; set;
		}

		[XmlIgnore]
		public CustomDatasetGridRowCollection Owner
		{
			get; internal set;
		}

		[XmlIgnore]
		public bool IsSelected
		{
			get; set;
		}

		private void NotifyPropertChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}

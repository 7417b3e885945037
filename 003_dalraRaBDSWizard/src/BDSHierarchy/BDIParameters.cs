/*
 * Holds the settings for building a block index file and lets a bound view edit which block-layer
 * fields get indexed. The constructor wires the add and remove commands to this instance and sets
 * defaults. Changing SelectedBlockField makes both commands re-check whether they can run and
 * raises PropertyChanged. GetFreeIndexedFieldsNames lists the layer's fields that are not yet
 * indexed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.BDSWizard.BDSHierarchy
{
	public class BDIParameters : System.ComponentModel.INotifyPropertyChanged
	{
		public BDIParameters()
		{
			this.AddIndexedBlockField = new AddIndexedBlockFieldCommand(this);
			this.RemoveIndexedBlockField = new RemoveIndexedBlockFieldCommand(this);
			this.IndexFileName = "index.bdi";
			this.TimeToBuild = 10;
			this.DiskSpaceRequired = 600;
		}

		/// <summary>
		/// The indexed field list is refilled item by item because the collection has no setter, so
		/// observers of the same instance see the Clear and Add notifications.
		/// </summary>
		public void CopyFrom(BDIParameters other)
		{
			this.TimeToBuild = other.TimeToBuild;
			this.IndexFileName = other.IndexFileName;
			this.DiskSpaceRequired = other.DiskSpaceRequired;
			this.BlockPoints = other.BlockPoints;
			this.SelectedBlockField = other.SelectedBlockField;
			this.IndexedBlockFields.Clear();
			foreach (var field in other.IndexedBlockFields)
			{
				this.IndexedBlockFields.Add(field);
			}

		}

		public List<string> GetFreeIndexedFieldsNames()
		{
			var allFields = new List<string>();

			// BlockPoints must be set and its BlocksLayer must implement ITableFields, or
			// BAfeatLayer is null and FieldCount throws.
			var BAfeatLayer = this.BlockPoints.BlocksLayer as ITableFields;
			for (var i = 0; i < BAfeatLayer.FieldCount; i++)
			{
				var fld = BAfeatLayer.get_Field(i);
				if (fld.Type != esriFieldType.esriFieldTypeOID && fld.Type != esriFieldType.esriFieldTypeGeometry)
				{
					allFields.Add(fld.Name);
				}
				
			}

			// Names are compared exactly. For example, with fields A, B and C where B is indexed,
			// the result is A and C.
			var freeIndexedFieldsNames = allFields.Where(x => !IndexedBlockFields.Any(y => y.Name == x)).ToList();
			return freeIndexedFieldsNames;
		}

		public string IndexFileName { get; set; }

		public int TimeToBuild { get; set; }

		public int DiskSpaceRequired { get; set; }

		public BABlocksLayerInfo BlockPoints { get; set; }

		private IndexedBlockFieldInfo __selectedBlockField;
		public IndexedBlockFieldInfo SelectedBlockField
		{
			get
			{
				return __selectedBlockField;
			}

			set
			{
				// The command refresh and the event happen only when a different reference is
				// assigned.
				if (__selectedBlockField != value)
				{
					__selectedBlockField = value;
					(this.RemoveIndexedBlockField as RemoveIndexedBlockFieldCommand).OncanExecuteChanged();
					(this.AddIndexedBlockField as AddIndexedBlockFieldCommand).OncanExecuteChanged();

					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SelectedBlockField"));
					}
				}
			}
		}

		private ObservableCollection<IndexedBlockFieldInfo> __indexedBlockFields = new ObservableCollection<IndexedBlockFieldInfo>();
		public ObservableCollection<IndexedBlockFieldInfo> IndexedBlockFields
		{
			get
			{
				return __indexedBlockFields;
			}
		}

		public ICommand AddIndexedBlockField
		{
			get;
			set;
		}

		public ICommand RemoveIndexedBlockField
		{
			get;
			set;
		}

		#region INotifyPropertyChanged Members
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		#endregion
	}
}

/*
 * Describes one indexed block field for a property grid: four string properties ordered through
 * PropertySorter and PropertyOrder, plus GetPropertyvalues, which lists candidate values for each
 * of them. The layer and the free-name list are held as delegates, so the candidates reflect their
 * current state each time they are enumerated.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using System.ComponentModel;
using ESRI.ArcGIS.Geodatabase;
using Common.DataClasses;

namespace dalraRa.BDSWizard.BDSHierarchy
{
	[TypeConverter(typeof(PropertySorter))]
	public class IndexedBlockFieldInfo : PropertyValuesList<string>
	{
		private Func<ILayer> getBlocksLayer;
		private Func<List<string>> _allowedNames;

		public IndexedBlockFieldInfo(Func<ILayer> _getBlocksLayer, Func<List<string>> allowedNames)
		{
			getBlocksLayer = _getBlocksLayer;
			_allowedNames = allowedNames;
		}

		[PropertyOrder(10)]
		[Category("Indexed block fields")]
		[DisplayName("Name")]
		[TypeConverter(typeof(FieldConverter))]
		public string Name
		{ 
			get;
			set;
		}

		[PropertyOrder(20)]
		[Category("Indexed block fields")]
		[DisplayName("Difference field")]
		[TypeConverter(typeof(FieldConverter))]
		public string DifferenceField
		{
			get;
			set;
		}
		
		[PropertyOrder(30)]
		[DisplayName("Multiplicator field")]
		[Category("Indexed block fields")]
		[TypeConverter(typeof(FieldConverter))]
		public string MultiplicatorField
		{
			get;
			set;
		}

		[PropertyOrder(40)]
		[DisplayName("Base OID Field Name")]
		[Category("Indexed block fields")]
		[TypeConverter(typeof(FieldConverter))]
		public string BaseOIDFieldName
		{
			get;
			set;
		}

		#region Methods

		public IEnumerable<string> GetPropertyvalues(string propertyName)
		{
			ITableFields tableFields;

			// As an iterator, nothing runs until enumeration, so the delegates are called and the
			// wrong-name exception is thrown on the first MoveNext rather than at the call.
			if (propertyName == "Name")
			{
				foreach (string n in _allowedNames())
					yield return n;
				yield break;
			}
			else if (propertyName == "DifferenceField" || propertyName == "MultiplicatorField" || propertyName == "BaseOIDFieldName")
			{
				tableFields = getBlocksLayer() as ITableFields;
			}
			else
			{
				throw new Exception("Wrong property name");
			}

			if (tableFields != null)
			{
				// Field choices start with an empty entry and skip OID and geometry fields; a
				// layer that is not ITableFields yields nothing at all.
				yield return "";
				for (int i = 0; i < tableFields.FieldCount; i++)
				{
					IField field = tableFields.get_Field(i);
					if (field.Type != esriFieldType.esriFieldTypeOID && field.Type != esriFieldType.esriFieldTypeGeometry)
						yield return field.Name;
				}
			}
		} 

		#endregion

	}
}

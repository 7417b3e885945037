/*
 * Adds a new indexed block field entry to the shared BDIParameters and selects it. CanExecute
 * requires a blocks layer and at least one free indexed field name. Execute builds an
 * IndexedBlockFieldInfo over delegates to that layer and name list, then seeds it from the free
 * names. It appends the entry to IndexedBlockFields and raises CanExecuteChanged so bound controls
 * re-query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BDSHierarchy.DBLayer;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using Common.DataClasses;

namespace dalraRa.BDSWizard.BDSHierarchy
{
	public class AddIndexedBlockFieldCommand : ICommand
	{
		private BDIParameters _params;

		public AddIndexedBlockFieldCommand(BDIParameters bdiparams)
		{
			_params = bdiparams;
		}

		#region ICommand Members

		public bool CanExecute(object parameter)
		{
			bool result = true;
			result &= (_params != null && _params.BlockPoints != null && _params.BlockPoints.BlocksLayer != null);
			// Free names are only read once the parameters and blocks layer are known to be set.
			result = result && _params.GetFreeIndexedFieldsNames().Any();
			return result;
		}

		public event EventHandler CanExecuteChanged;

		public void OncanExecuteChanged()
		{
			if (CanExecuteChanged != null)
				CanExecuteChanged(this, new EventArgs());
		}

		public void Execute(object parameter)
		{
			if (_params != null)
			{
				IndexedBlockFieldInfo fieldInfo = new IndexedBlockFieldInfo(() => _params.BlockPoints.BlocksLayer, _params.GetFreeIndexedFieldsNames);

				IEnumerable<string> propVals = fieldInfo.GetPropertyvalues("Name");
				// Seeding only happens when a free name exists; otherwise the entry is added with
				// every property left null.
				if (propVals.Any())
				{
					fieldInfo.Name = _params.GetFreeIndexedFieldsNames().First();
					fieldInfo.BaseOIDFieldName = propVals.First();
					fieldInfo.DifferenceField = propVals.First();
					fieldInfo.MultiplicatorField = propVals.First();
				}

				_params.IndexedBlockFields.Add(fieldInfo);
				_params.SelectedBlockField = fieldInfo;

				OncanExecuteChanged();
			}
		}

		#endregion
	}
}

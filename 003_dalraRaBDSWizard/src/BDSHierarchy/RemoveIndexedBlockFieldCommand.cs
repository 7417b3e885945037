/*
 * Removes the selected indexed block field from the shared BDIParameters and moves the selection
 * to a neighbouring entry.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Common.DataClasses;

namespace dalraRa.BDSWizard.BDSHierarchy
{
	public class RemoveIndexedBlockFieldCommand : ICommand
	{
		private BDIParameters _params;

		public RemoveIndexedBlockFieldCommand(BDIParameters bdiparams)
		{
			_params = bdiparams;
		}

		#region ICommand Members

		public bool CanExecute(object parameter)
		{
			return (_params != null && _params.BlockPoints != null && _params.BlockPoints.BlocksLayer != null && _params.SelectedBlockField != null);
		}

		public event EventHandler CanExecuteChanged;

		public void OncanExecuteChanged()
		{
			if (CanExecuteChanged != null)
				CanExecuteChanged(this, new EventArgs());
		}

		public void Execute(object parameter)
		{
			if (_params != null && _params.SelectedBlockField != null)
			{
				int tempInd = _params.IndexedBlockFields.IndexOf(_params.SelectedBlockField);
				_params.IndexedBlockFields.RemoveAt(tempInd);

				// Keeps the same index so the next entry is selected, or steps back when the last
				// one was removed. With three entries, removing index 2 selects index 1; removing
				// the only entry gives -1 and clears the selection.
				if (_params.IndexedBlockFields.Count <= tempInd)
					tempInd--;
				if (tempInd >= 0)
					_params.SelectedBlockField = _params.IndexedBlockFields[tempInd];
				else
					_params.SelectedBlockField = null;
			}
		}

		#endregion
	}
}

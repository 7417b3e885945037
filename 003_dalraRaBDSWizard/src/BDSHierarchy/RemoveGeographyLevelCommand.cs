/*
 * Removes the selected geography level from the view model and moves the selection to a neighbour,
 * so a selection remains while any items are left.
 */
using System;
using System.Windows.Input;

namespace dalraRa.BDSWizard.BDSHierarchy
{
    public class RemoveGeographyLevelCommand : ICommand
    {
        private HierarchyInfoViewModel _model;

        public RemoveGeographyLevelCommand(HierarchyInfoViewModel model)
        {
            _model = model;
        }

        public bool CanExecute(object parameter)
        {
            return _model != null && _model.SelectedInfo != null;
        }

        public event EventHandler CanExecuteChanged;

        public void OnCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
                CanExecuteChanged(this, new EventArgs());
        }

        public void Execute(object parameter)
        {
            if (_model != null && _model.SelectedInfo != null)
            {
                var i = _model.GeographyLevelInfos.IndexOf(_model.SelectedInfo);

                _model.GeographyLevelInfos.RemoveAt(i);

                // Selects the item that slid into the removed slot, or the previous one if the
                // last item was removed. Removing index 2 of 3 leaves Count 2, so index 1 is
                // selected. Removing the only item gives -1 and clears the selection.
                if (_model.GeographyLevelInfos.Count <= i)
                    i--;

                if (i >= 0)
                    _model.SelectedInfo = _model.GeographyLevelInfos[i];
                else _model.SelectedInfo = null;
            }
        }
    }
}

/*
 * Adds a new geography level to the shared HierarchyInfoViewModel for the selected BDS file, names
 * it from the BDS reader's dataset ID, and makes it the current selection. CanExecute is
 * re-queried only when OncanExecuteChanged raises the event.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Input;
using ESRI.ArcGIS.Carto;
using dalraRa.Common;

namespace dalraRa.BDSWizard.BDSHierarchy
{
    public class AddGeographyLevelCommand : ICommand
    {
        private HierarchyInfoViewModel _model;

        public AddGeographyLevelCommand(HierarchyInfoViewModel model)
        {
            _model = model;
        }

        public bool CanExecute(object parameter)
        {
            return _model != null && _model.FreeBDSFilePaths().Count > 0 && !String.IsNullOrEmpty(_model.SelectedBDS);
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Call this after the free file list or the selected BDS changes, or bound controls keep a
        /// stale enabled state.
        /// </summary>
        public void OncanExecuteChanged()
        {
            if (CanExecuteChanged != null)
                CanExecuteChanged(this, new EventArgs());
        }

        public void Execute(object parameter)
        {
            if (_model == null) return;

            var BDSFilename = Path.GetFileName(_model.SelectedBDS);
            var info = new GeographyLevelInfo(
                 _model.BlocksInfo.BlocksLayer,
                  _model.FreeBDSFilePaths,
                  _model.IsGeographyLevelNameValid)
                    {
                        DisplayName = BDSFilename,
                        BDSFileName = BDSFilename
                    };

            var st = Utilities.GetBDSReader(info.BDSLayer);
            var name = st.StandardLayerDatasetID;
            var dn = name;
            int nm = 0;

            // Appends a growing suffix until the model accepts the name: if ID "X" is taken, it
            // tries "X1", then "X2".
            while (!_model.IsGeographyLevelNameValid(dn))
                dn = name + ++nm;
            info.Name = dn;

            _model.GeographyLevelInfos.Add(info);

            _model.SelectedInfo = info;
        }
    }
}

// Stand-in for the host GIS application's API (CatalogUI): the catalog's open dialog, a file dialog offering the
// files of its filters (shapefiles as datasets, .lyr files as layers).
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.CatalogUI
{
    public interface IGxDialog
    {
        bool AllowMultiSelect { get; set; }
        string Title { get; set; }
        string StartingLocation { get; set; }
        bool DoModalOpen(int parentWindow, out IEnumGxObject selection);
    }

    public interface IGxObjectFilterCollection
    {
        void AddFilter(IGxObjectFilter filter, bool defaultFilter);
        void RemoveAllFilters();
    }

    public class GxDialogClass : IGxDialog, IGxObjectFilterCollection
    {
        private readonly List<IGxObjectFilter> m_filters = new List<IGxObjectFilter>();
        private int m_defaultFilter;

        public bool AllowMultiSelect { get; set; }
        public string Title { get; set; }
        public string StartingLocation { get; set; }

        public void AddFilter(IGxObjectFilter filter, bool defaultFilter)
        {
            m_filters.Add(filter);
            if (defaultFilter)
                m_defaultFilter = m_filters.Count - 1;
        }

        public void RemoveAllFilters()
        {
            m_filters.Clear();
            m_defaultFilter = 0;
        }

        /// <summary>Shows the dialog; false when the user cancels. The chosen files come back as catalog objects.</summary>
        public bool DoModalOpen(int parentWindow, out IEnumGxObject selection)
        {
            selection = null;
            // parentWindow is ignored, and a standard Windows open-file dialog is shown instead of
            // the ArcObjects catalog browser. Each filter's pattern is cut from its description,
            // so "Layer files (*.lyr)" offers *.lyr.
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = Title;
                dialog.Multiselect = AllowMultiSelect;
                if (!string.IsNullOrEmpty(StartingLocation))
                    dialog.InitialDirectory = StartingLocation;
                List<string> filters = new List<string>();
                foreach (IGxObjectFilter f in m_filters)
                {
                    string description = f.Description;
                    int open = description.LastIndexOf('(');
                    string pattern = open >= 0 ? description.Substring(open + 1).TrimEnd(')') : "*.*";
                    filters.Add(description + "|" + pattern);
                }
                if (filters.Count > 0)
                {
                    dialog.Filter = string.Join("|", filters.ToArray());
                    dialog.FilterIndex = m_defaultFilter + 1;
                }
                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
                GxObjectArray chosen = new GxObjectArray();
                foreach (string path in dialog.FileNames)
                {
                    IGxObject gx;
                    if (new GxFilterLayersClass().CanChooseFile(path))
                        gx = new GxLayerClass { Path = path };
                    else if (new GxFilterFeatureClassesClass().CanChooseFile(path))
                        gx = new GxShapefileDataset { Path = path };
                    else
                        gx = new GxFileClass { Path = path };
                    chosen.Insert(-1, gx);
                }
                selection = chosen;
                return true;
            }
        }
    }
}

using System.Windows.Forms;
using dalraRa.BAAddBusinessListings;
using dalraRa.Common;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.LoadData
{
    /// <summary>
    /// Adds business listings to the map: it has no wizard pages; running it opens the search form
    /// (SearchQueryForm), which searches, shows what it found in the results form and adds the rows
    /// kept there as a layer.
    /// </summary>
    public class LoadDataComponent : BaseComponent
    {
        public override string Caption
        {
            get { return dalraRa.BAAddBusinessListings.res.localization.IDS_ABL_SEARCH_CAPTION; }
        }

        public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
        {
            using (var form = new SearchQueryForm())
            {
                form.ShowDialog(ArcGIS.Window);
            }
        }
    }
}

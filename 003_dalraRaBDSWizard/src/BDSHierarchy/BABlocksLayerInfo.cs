/*
 * Holds the blocks layer details for display in a property grid. The layer objects are hidden with
 * Browsable(false), and the text properties get labels and categories.
 */
using System.ComponentModel;
using ESRI.ArcGIS.Carto;

namespace dalraRa.BDSWizard.BDSHierarchy
{			

	public class BABlocksLayerInfo
	{
        [Browsable(false)]
        public BACommonInterfacesLib.IDSLayer DSBlocksLayer { get; set; }

        [Category("Blocks Layer")]
        [Browsable(false)]
        public IFeatureLayer BlocksLayer { get; set; }

        [DisplayName("Blocks layer name")]
        [Category("Blocks Layer")]
        public string Name { get; set; }

        [DisplayName("Blocks layer file name")]
        [Category("Blocks Layer")]
        public string Filename { get; set; }

        [DisplayName("FIPS field name")]
        [Category("Geography Level")]
        public string Fipsfield { get; set; }
	}
}

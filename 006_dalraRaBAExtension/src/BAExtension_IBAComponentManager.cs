/*
 * Exposes the component processor created with the extension and the network barrier layer,
 * fetched afresh from the application on every read.
 */
using ESRI.ArcGIS.Carto;

using BAInterfaces;
using dalraRa.Common;

namespace dalraRa.BAExtension
{
	public partial class BAExtension : IBAComponentManager
    {
		#region IBAComponentManagement Members

		public IBAComponentProcessor ComponentProcessor
		{
            get { return m_baComponentProcessror; }
		}

        public ICompositeLayer NetworkBarriers
        {
            get { return BABarrierWriter.GetBarrierLayer(m_App) as ICompositeLayer; }
        }

		#endregion
	}
}

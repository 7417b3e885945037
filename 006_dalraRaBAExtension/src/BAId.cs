/*
 * Holds a command or component identifier string plus an optional subtype number, and converts it
 * to and from an ArcGIS IUID. A SubItem of -1 means there is no subtype. GetUID returns null when
 * building the UID throws.
 */
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;

using System.Windows;
using System.Xml.Serialization;
using System.Windows.Interop;
using dalraRa.Common;
using System.Windows.Controls;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;


namespace dalraRa.BAExtension
{
    public class BAID
    {
        public BAID(string id)
        {
            ID = id;
            // -1 marks "no subtype", so GetUID never sets SubType for IDs built with this
            // constructor.
            SubItem = -1;
        }

        public BAID(string id, int sutItem)
        {
            ID = id;
            SubItem = sutItem;
        }

        public BAID(IUID id)
        {
            ID = id.Value.ToString();
            SubItem = id.SubType;
        }

        public IUID GetUID()
        {
            try
            {
                IUID uid = new UIDClass();
                uid.Value = ID;
                // Zero counts as a real subtype, so only negative values leave the UID's SubType
                // unset.
                if (SubItem >= 0)
                {
                    uid.SubType = SubItem;
                }

                return uid;
            }
            catch
            {
                return null;
            }
        }

        public string ID { get; set; }
        public int SubItem { get; set; }
    }
}

/*
 * Extends Utils with logging: log joins its arguments with spaces, showing collection elements,
 * and writes them only while LoggerOfABL is on.
 */
using System.Web;
using System.Net.Mime;
using System.Windows;
using System.Xml.Serialization;

using dalraRa.Common;

using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.BAAddBusinessListings
{
    internal class OnlineABLCommon: Utils
    {
        internal static bool IsLogOn { get { return LoggerOfABL.IsOn; } }

        public static void log(params object[] args)
            { if (LoggerOfABL.IsOn) LoggerOfABL.Write(OnlineABLCommon.joinToString(args, " ", showElementsOfCollections:true)); }
    }
}

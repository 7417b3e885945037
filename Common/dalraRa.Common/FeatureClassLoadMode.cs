using System;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
    /// <summary>
    /// Marks the span of a bulk insert into a feature class (load-only mode); the host's
    /// feature classes here take bulk inserts as they are, so nothing needs switching.
    /// </summary>
    public class FeatureClassLoadMode : IDisposable
    {
        private IFeatureClass m_featureClass;

        public FeatureClassLoadMode(IFeatureClass featureClass)
        {
            m_featureClass = featureClass;
        }

        public void Dispose()
        {
            m_featureClass = null;
        }
    }
}

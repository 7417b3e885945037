using System.Windows.Forms;
using ESRI.ArcGIS.Catalog;

namespace dalraRa.BABusinessObjects
{
    /// <summary>A tree node standing for an item of the repository (its IGxObject).</summary>
    public class GxObjectNode : TreeNode
    {
        private readonly IGxObject m_gxObject;

        public GxObjectNode(IGxObject gxObject) : base(gxObject.Name)
        {
            m_gxObject = gxObject;
            Tag = gxObject;
        }

        public IGxObject GetGxObject
        {
            get { return m_gxObject; }
        }
    }
}

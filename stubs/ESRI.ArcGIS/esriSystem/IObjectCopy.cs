// Stand-in for the host GIS application's API (esriSystem): copies objects that can copy themselves (IClone).
using System;

namespace ESRI.ArcGIS.esriSystem
{
    public interface IObjectCopy
    {
        object Copy(object inObject);
        void Overwrite(object inObject, ref object overwriteObject);
    }

    public class ObjectCopyClass : IObjectCopy
    {
        public object Copy(object inObject)
        {
            IClone clone = inObject as IClone;
            if (clone == null)
                throw new ArgumentException("The object can't be copied.");
            return clone.Clone();
        }

        /// <summary>Makes overwriteObject equal to inObject (IClone.Assign), keeping its identity.</summary>
        public void Overwrite(object inObject, ref object overwriteObject)
        {
            IClone target = overwriteObject as IClone;
            IClone source = inObject as IClone;
            if (target == null || source == null)
                throw new ArgumentException("The objects can't be copied.");
            target.Assign(source);
        }
    }
}

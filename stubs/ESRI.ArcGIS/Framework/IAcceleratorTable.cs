// Stand-in for the host GIS application's API (Framework): the key bindings (accelerators) that run commands.
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Framework
{
    public interface IAccelerator
    {
        UID CommandID { get; }
        int Key { get; }
        bool Ctrl { get; }
        bool Alt { get; }
        bool Shift { get; }
    }

    public interface IAcceleratorTable
    {
        int Count { get; }
        IAccelerator FindByKey(int key, bool ctrl, bool alt, bool shift);
        bool Add(UID commandID, int key, bool ctrl, bool alt, bool shift);
    }

    public interface IExtensionAccelerators
    {
        void CreateAccelerators();
    }

    public class Accelerator : IAccelerator
    {
        public UID CommandID { get; set; }
        public int Key { get; set; }
        public bool Ctrl { get; set; }
        public bool Alt { get; set; }
        public bool Shift { get; set; }
    }

    public class AcceleratorTable : IAcceleratorTable
    {
        private readonly List<Accelerator> m_items = new List<Accelerator>();

        public int Count
        {
            get { return m_items.Count; }
        }

        /// <summary>The binding of that key combination, or null when it is free.</summary>
        public IAccelerator FindByKey(int key, bool ctrl, bool alt, bool shift)
        {
            foreach (Accelerator a in m_items)
                if (a.Key == key && a.Ctrl == ctrl && a.Alt == alt && a.Shift == shift)
                    return a;
            return null;
        }

        /// <summary>Binds the key combination to the command; false when it is already bound.</summary>
        public bool Add(UID commandID, int key, bool ctrl, bool alt, bool shift)
        {
            if (FindByKey(key, ctrl, alt, shift) != null)
                return false;
            m_items.Add(new Accelerator { CommandID = commandID, Key = key, Ctrl = ctrl, Alt = alt, Shift = shift });
            return true;
        }
    }
}

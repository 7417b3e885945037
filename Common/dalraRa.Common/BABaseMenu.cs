using System.Collections.Generic;
using ESRI.ArcGIS.SystemUI;

namespace dalraRa.Common
{
    /// <summary>
    /// Base of the extension's menus: a caption, a name and the list of items (a command's
    /// GUID or ProgID, i.e. its full class name), which the application reads through IMenuDef.
    /// </summary>
    public abstract class BABaseMenu : IMenuDef
    {
        protected string m_caption;
        protected string m_name;

        private readonly List<Item> m_items = new List<Item>();

        private struct Item
        {
            public string ID;
            public int SubType;
            public bool BeginGroup;
        }

        /// <summary>
        /// Adds an item at the end; beginGroup puts a separator before it.
        /// </summary>
        protected void AddItem(string id, bool beginGroup)
        {
            AddItem(id, 0, beginGroup);
        }

        /// <summary>
        /// Adds one subtype of a command with subtypes (ICommandSubType).
        /// </summary>
        protected void AddItem(string id, int subType, bool beginGroup)
        {
            m_items.Add(new Item { ID = id, SubType = subType, BeginGroup = beginGroup });
        }

        public virtual string Caption
        {
            get { return m_caption; }
        }

        public virtual string Name
        {
            get { return m_name; }
        }

        public virtual int ItemCount
        {
            get { return m_items.Count; }
        }

        public virtual void GetItemInfo(int pos, IItemDef itemDef)
        {
            itemDef.ID = m_items[pos].ID;
            itemDef.SubType = m_items[pos].SubType;
            itemDef.Group = m_items[pos].BeginGroup;
        }
    }
}

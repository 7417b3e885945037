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

        private readonly List<KeyValuePair<string, bool>> m_items = new List<KeyValuePair<string, bool>>();

        /// <summary>
        /// Adds an item at the end; beginGroup puts a separator before it.
        /// </summary>
        protected void AddItem(string id, bool beginGroup)
        {
            m_items.Add(new KeyValuePair<string, bool>(id, beginGroup));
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
            itemDef.ID = m_items[pos].Key;
            itemDef.Group = m_items[pos].Value;
        }
    }
}

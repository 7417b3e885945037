using System;

namespace dalraRa.Repository
{
    /// <summary>
    /// A project folder whose items are of one kind (trade areas, territories).
    /// </summary>
    public class BAItemsFolder<TItem> : BAFolder where TItem : BAFolderItem
    {
        private readonly Func<string, BA9GxObject, TItem> m_create;

        public BAItemsFolder(string fullPath, BA9GxObject parent, Func<string, BA9GxObject, TItem> create) : base(fullPath, parent)
        {
            m_create = create;
        }

        protected override BAFolderItem CreateItemObject(string itemPath)
        {
            return m_create(itemPath, this);
        }
    }
}

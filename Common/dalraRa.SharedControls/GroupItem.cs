using dalraRa.Controls;

namespace dalraRa.SharedControls
{
    /// <summary>A group of the user's portal that a new item may be shared with.</summary>
    public class GroupItem : BasePropertyChangedObject
    {
        private bool m_isShared;

        public GroupItem(string name, string id)
        {
            Name = name;
            ID = id;
        }

        public string Name { get; private set; }
        public string ID { get; private set; }

        /// <summary>Whether the new item is shared with this group.</summary>
        public bool IsShared
        {
            get { return m_isShared; }
            set
            {
                if (m_isShared == value)
                    return;
                m_isShared = value;
                OnPropertyChanged("IsShared");
            }
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using dalraRa.Controls;

namespace dalraRa.SharedControls
{
    /// <summary>
    /// What ShareNewItemControl edits: the new portal item's name (not one of the names already taken),
    /// and with whom it is shared (the organization, groups). BusyMessage is shown while the portal is
    /// asked; the item is ready for sharing when no one is busy and the name has no error.
    /// </summary>
    public class ShareNewItemVM : BasePropertyChangedObject, INotifyDataErrorInfo
    {
        private readonly HashSet<string> m_restrictedNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private string m_itemName = string.Empty;
        private string m_busyMessage;
        private bool m_shareWithOrganization;
        private string m_nameError;

        public ShareNewItemVM()
        {
            Groups = new ObservableCollection<GroupItem>();
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public string NewItemNameLabel { get; set; }
        public string SharingOptionsLabel { get; set; }

        /// <summary>The message shown when the name is taken.</summary>
        public string RestrictedNameMessage { get; set; }

        public ObservableCollection<GroupItem> Groups { get; private set; }

        public string ItemName
        {
            get { return m_itemName; }
            set
            {
                m_itemName = value ?? string.Empty;
                OnPropertyChanged("ItemName");
                ValidateName();
            }
        }

        public bool ShareWithOrganization
        {
            get { return m_shareWithOrganization; }
            set
            {
                m_shareWithOrganization = value;
                OnPropertyChanged("ShareWithOrganization");
            }
        }

        /// <summary>Shown while the portal is asked for the groups and names; null when done.</summary>
        public string BusyMessage
        {
            get { return m_busyMessage; }
            set
            {
                m_busyMessage = value;
                OnPropertyChanged("BusyMessage");
                OnPropertyChanged("IsReadyForSharing");
            }
        }

        public bool IsReadyForSharing
        {
            get { return string.IsNullOrEmpty(m_busyMessage) && !HasErrors; }
        }

        /// <summary>The names of the items that exist already.</summary>
        public void LoadRestrictedNames(IEnumerable<string> names)
        {
            m_restrictedNames.Clear();
            foreach (string name in names.Where(n => n != null))
                m_restrictedNames.Add(name);
            ValidateName();
        }

        public bool HasErrors
        {
            get { return m_nameError != null; }
        }

        public IEnumerable GetErrors(string propertyName)
        {
            if (m_nameError != null && (string.IsNullOrEmpty(propertyName) || propertyName == "ItemName"))
                return new[] { m_nameError };
            return new string[0];
        }

        private void ValidateName()
        {
            string error = m_restrictedNames.Contains(m_itemName) ? (RestrictedNameMessage ?? "The name is taken.") : null;
            if (error == m_nameError)
                return;
            m_nameError = error;
            if (ErrorsChanged != null)
                ErrorsChanged(this, new DataErrorsChangedEventArgs("ItemName"));
            OnPropertyChanged("IsReadyForSharing");
        }
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace dalraRa.Controls
{
    /// <summary>Base of the view models: tells bound views which property changed.</summary>
    public class BasePropertyChangedObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Sets the field and, when the value changed, raises PropertyChanged for the property
        /// (given as () => Property); true when it changed.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, Expression<Func<T>> property)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            MemberExpression member = property.Body as MemberExpression;
            OnPropertyChanged(member == null ? null : member.Member.Name);
            return true;
        }
    }
}

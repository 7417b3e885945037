using System.ComponentModel;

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
    }
}

/*
 * Base for view models that tells bound user interfaces a property changed by raising
 * PropertyChanged with the given name; RaisePropertyChanged only forwards here.
 */
using System;
using System.ComponentModel;

namespace GalvoRo.MVVM
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The empty default name means every property changed.
        /// </summary>
        protected void NotifyPropertyChanged(String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected void RaisePropertyChanged(String propertyName = "")
        {
            NotifyPropertyChanged(propertyName);
        }
    }
}

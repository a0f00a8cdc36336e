using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace HeicConverter.ViewModels
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged for the calling property.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events

        #region Methods (Funcs)

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion Methods (Funcs)
    }
}

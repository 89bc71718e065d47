// Stand-in for Prism: the base types and services ViewModelBase names.
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}

namespace Prism.Navigation
{
    /// <summary>
    /// This is empty here, while Prism's INavigationParameters holds keyed values, so no parameter
    /// can pass through this one.
    /// </summary>
    public interface INavigationParameters { }
    public interface INavigationService { }
    public interface INavigationAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);
        void OnNavigatedTo(INavigationParameters parameters);
        void OnNavigatingTo(INavigationParameters parameters);
    }
    public interface IDestructible
    {
        void Destroy();
    }
}

namespace Prism.Services
{
    public interface IPageDialogService { }
    public interface IDependencyService { }
}

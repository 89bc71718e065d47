/*
 * Gives models a minimal INotifyPropertyChanged base: SetProperty stores a value and raises
 * PropertyChanged only when it differs by the type's default equality, running an optional
 * callback before the event.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;

namespace RenvoNor.Mobile.Helpers
{
    [Preserve]
    public class ObservableObject : INotifyPropertyChanged
    {
        protected bool SetProperty<T>(
            ref T backingStore, T value,
            [CallerMemberName]string propertyName = "",
            System.Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            // Copying the handler to a local means an unsubscribe between the null check and the
            // call cannot leave a null delegate to invoke.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

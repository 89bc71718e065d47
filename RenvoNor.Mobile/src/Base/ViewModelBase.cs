/*
 * Provides a base view model on Prism's BindableBase that keeps the injected navigation and dialog
 * services for subclasses and supplies empty virtual navigation and teardown hooks.
 */
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;

namespace RenvoNor.Mobile.Base
{
    public class ViewModelBase : BindableBase, INavigationAware, IDestructible
    {
        private string _title;
        public string Title
        {
            get { return _title; }
            // SetProperty stores the title and raises a change notification only when the new
            // value differs from the stored one.
            set { SetProperty(ref _title, value); }
        }

        protected INavigationService NavigationService { get; set; }
        protected IPageDialogService PageDialogService { get; set; }

        public ViewModelBase(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            this.NavigationService = navigationService;
            this.PageDialogService = pageDialogService;
        }

        /// <summary>
        /// Each hook is empty, so a subclass overrides only the ones it needs and need not call the
        /// base version.
        /// </summary>
        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {

        }

        public virtual void OnNavigatingTo(INavigationParameters parameters)
        {

        }

        public virtual void Destroy()
        {

        }
    }
}

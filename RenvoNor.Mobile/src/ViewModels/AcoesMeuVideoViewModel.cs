/*
 * Passes the navigation and dialog services to ViewModelBase and sets the page Title; the class
 * defines no other state or behavior.
 */
using RenvoNor.Mobile.Base;
using Prism.Navigation;
using Prism.Services;

namespace RenvoNor.Mobile.ViewModels
{
    public class AcoesMeuVideoViewModel : ViewModelBase
    {
        public AcoesMeuVideoViewModel(INavigationService navigationService,
            IPageDialogService pageDialogService,
            IDependencyService dependencyService) : base(navigationService, pageDialogService)
        {
            Title = "Ações Meu Video";
        }
    }
}

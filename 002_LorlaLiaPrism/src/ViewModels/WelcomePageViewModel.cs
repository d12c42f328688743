using Prism.Navigation;

namespace LorlaLia.Prism.ViewModels
{
    public class WelcomePageViewModel : ViewModelBase
    {
        public WelcomePageViewModel(INavigationService navigationService) : base(navigationService)
        {
            Title = "LorlaLia";
        }
    }
}

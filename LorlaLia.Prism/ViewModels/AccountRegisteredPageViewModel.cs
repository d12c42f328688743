/*
 * Shows the confirmation screen after sign-up: the constructor reads Email once from
 * Settings.RegisteredEmail, and LoginCommand sends the user on to the login page. A later change
 * to the stored email is not reflected here.
 */
using Prism.Commands;
using Prism.Navigation;
using LorlaLia.Common.Helpers;
using LorlaLia.Prism.Helpers;
using System;

namespace LorlaLia.Prism.ViewModels
{
    public class AccountRegisteredPageViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;

        private string _email;
        private DelegateCommand _loginCommand;

        public AccountRegisteredPageViewModel(INavigationService navigationService) : base(navigationService) {

            _navigationService = navigationService;
            Title = AppLanguages.TitleAccountRegisteredPage;
            Email = Settings.RegisteredEmail;


        }

        public string Email
        {
            get { return _email; }
            set { SetProperty(ref _email, value); }
        }
        /// <summary>
        /// The command is built on first access and the same instance is returned afterwards.
        /// </summary>
        public DelegateCommand LoginCommand => _loginCommand ?? (_loginCommand = new DelegateCommand(LoginAsync));

        private async void LoginAsync()
        {
            await _navigationService.NavigateAsync("LoginPage");
        }
    }
}

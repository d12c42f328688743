/*
 * Sends a password recovery request for the email the user types. Recover first validates the
 * email format, then sets the busy state, checks the connection and posts the request. The
 * server's own Message is shown whether the call succeeds or fails, as an info alert or as an
 * error alert.
 */
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Request;
using LorlaLia.Prism.Helpers;
using Prism.Commands;
using Prism.Navigation;
using System.Threading.Tasks;


namespace LorlaLia.Prism.ViewModels
{
    public class RememberPasswordPageViewModel : ProcessingViewModel
    {        
        // Variables*
        //###########
        private readonly INavigationService _navigationService;           
        private readonly IApiService _apiService;
        
        private DelegateCommand _recoverCommand;        
     
        // Constructors*
        //#############
        public RememberPasswordPageViewModel(INavigationService navigationService,                                            
                                      IApiService apiService) : base(navigationService, apiService)
        {                       
            _navigationService = navigationService;                        
            _apiService = apiService;
            Title = AppLanguages.TitleRememberPasswordPage;            
        }

        // Properties*
        //###########
        public string Email { get; set; }


        // Commands *
        //###########
        public DelegateCommand RecoverCommand => _recoverCommand ?? (_recoverCommand = new DelegateCommand(Recover));        

        // Methods *
        //##########
        private async void Recover()
        {
            bool isValid = await ValidateData();
            if (!isValid)
            {
                return;
            }

            Processing(true);

            // The request is built after the busy state starts but before the connection check; a
            // failed check returns below with CheckConnection having already cleared the busy
            // state.
            var request = new RecoverPasswordRequest
            {
                  Email = Email
            };

            string url = "https://api.lostpets.example";
            bool connection = await CheckConnection(url);
            if (!connection)
            {
                return;
            }

            var response = await _apiService.RecoverPasswordAsync(url, "/api/Account/RecoverPassword", request);
            // The busy state is cleared before the result is inspected, so both outcomes below
            // leave the page enabled.
            Processing(false);

            if (!response.IsSuccess)
            {
                await ShowErrorMessage(response.Message);
                return;
            }
           
            await ShowInfoMessage(response.Message);            
        }

        private async Task<bool> ValidateData()
        {
            // Empty addresses and badly formed ones get the same error message.
            if (string.IsNullOrEmpty(Email) || !RegexHelper.IsValidEmail(Email))
            {
                await ShowErrorMessage(AppLanguages.EmailInvalidError);
                return false;
            }            

            return true;
        }
    }
}

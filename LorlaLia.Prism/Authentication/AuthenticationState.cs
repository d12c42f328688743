using Xamarin.Auth;

namespace LorlaLia.Prism.Authentication
{
    /// <summary>
    /// The sign-in in progress, kept so the platform can hand the provider's answer back to it.
    /// </summary>
    public class AuthenticationState
    {
        public static OAuth2Authenticator Authenticator;
    }
}

// Stand-in for Xamarin.Auth (social sign-in through the provider's web page). The account that
// signs in is the JSON profile in LORLALIA_SIGNIN_PROFILE; unset, the sign-in is cancelled. The
// userinfo request answers with that profile.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Auth
{
    public class Account
    {
        public string Username { get; set; }

        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    public class AuthenticatorCompletedEventArgs : EventArgs
    {
        public AuthenticatorCompletedEventArgs(Account account)
        {
            Account = account;
        }

        public Account Account { get; }

        public bool IsAuthenticated => Account != null;
    }

    public class AuthenticatorErrorEventArgs : EventArgs
    {
    }

    public class OAuth2Authenticator
    {
        /// <summary>
        /// Only AuthorizeUrl is kept; the client, scope, the other URLs and the username callback
        /// are ignored, and Error is never raised here.
        /// </summary>
        public OAuth2Authenticator(string clientId, string clientSecret, string scope, Uri authorizeUrl, Uri redirectUrl,
            Uri accessTokenUrl, Func<IDictionary<string, string>, Task<string>> getUsernameAsync = null, bool isUsingNativeUI = false)
        {
            AuthorizeUrl = authorizeUrl;
        }

        public OAuth2Authenticator(string clientId, string scope, Uri authorizeUrl, Uri redirectUrl,
            Func<IDictionary<string, string>, Task<string>> getUsernameAsync = null, bool isUsingNativeUI = false)
        {
            AuthorizeUrl = authorizeUrl;
        }

        public Uri AuthorizeUrl { get; }

        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;

        public event EventHandler<AuthenticatorErrorEventArgs> Error;

        internal void OnCompleted(Account account) => Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(account));

    }

    public class AccountStore
    {
        private readonly Dictionary<string, List<Account>> _accounts = new Dictionary<string, List<Account>>();

        /// <summary>
        /// Each call gives a new, empty in-memory store, so accounts saved through one Create are
        /// not found through the next, unlike Xamarin.Auth's platform stores.
        /// </summary>
        public static AccountStore Create() => new AccountStore();

        public IEnumerable<Account> FindAccountsForService(string serviceId) =>
            _accounts.TryGetValue(serviceId, out List<Account> accounts) ? accounts.ToList() : new List<Account>();

        public void Delete(Account account, string serviceId)
        {
            if (_accounts.TryGetValue(serviceId, out List<Account> accounts))
            {
                accounts.Remove(account);
            }
        }

        public Task SaveAsync(Account account, string serviceId)
        {
            if (!_accounts.ContainsKey(serviceId))
            {
                _accounts[serviceId] = new List<Account>();
            }
            _accounts[serviceId].Add(account);
            return Task.CompletedTask;
        }
    }

    public class OAuth2Request
    {
        private readonly Account _account;

        public OAuth2Request(string method, Uri url, IDictionary<string, string> parameters, Account account)
        {
            _account = account;
        }

        /// <summary>
        /// Sends no request: whatever the method, URL and parameters, the answer is the account's
        /// profile property.
        /// </summary>
        public Task<Response> GetResponseAsync() => Task.FromResult(new Response(_account.Properties["profile"]));
    }

    public class Response
    {
        private readonly string _text;

        public Response(string text)
        {
            _text = text;
        }

        public Task<string> GetResponseTextAsync() => Task.FromResult(_text);
    }
}

namespace Xamarin.Auth.Presenters
{
    public class OAuthLoginPresenter
    {
        /// <summary>
        /// Shows the provider's sign-in page; here the profile in LORLALIA_SIGNIN_PROFILE signs in
        /// at once, or the user cancels when there is none.
        /// </summary>
        public void Login(OAuth2Authenticator authenticator)
        {
            string profile = Environment.GetEnvironmentVariable("LORLALIA_SIGNIN_PROFILE");
            Account account = null;
            if (!string.IsNullOrEmpty(profile))
            {
                account = new Account { Username = authenticator.AuthorizeUrl.Host };
                account.Properties["access_token"] = Guid.NewGuid().ToString("N");
                account.Properties["profile"] = profile;
            }
            authenticator.OnCompleted(account);
        }
    }
}

/*
 * Sends every server call through one private SendAsync that builds a fresh HttpClient per call,
 * adds a JSON body and an optional authorization header, and turns the answer into a Response. The
 * public methods only pick the verb, the body and the result type. Calls whose server answer is
 * itself a Response go through SendForResponseAsync, which unwraps it, and the object-typed get
 * calls pass through ToObject, so callers receive Response<object> whatever the list type.
 */
using LorlaLia.Dto.Request;
using LorlaLia.Dto.Response;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace LorlaLia.Common.Services
{
    /// <summary>
    /// Calls the web API with JSON bodies. A refused call gives IsSuccess false with the server's
    /// message, and a failed one gives IsSuccess false with the exception's message. When the
    /// LORLALIA_API_URL variable is set, it replaces the base address of every call.
    /// </summary>
    public class ApiService : IApiService
    {
        /// <summary>
        /// Any answer, whatever its status code, counts as reachable; only an exception such as a
        /// failed connection or the ten second timeout gives false.
        /// </summary>
        public async Task<bool> CheckConnection(string url)
        {
            try
            {
                // Uses the same base address override as SendAsync, so the check and the calls
                // reach the same host.
                using (HttpClient client = new HttpClient { BaseAddress = new Uri(GetUrlBase(url)), Timeout = TimeSpan.FromSeconds(10) })
                {
                    await client.GetAsync("/");
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public Task<Response<TokenResponse>> GetTokenAsync(string urlBase, string url, TokenRequest request)
            => SendAsync<TokenResponse>(HttpMethod.Post, urlBase, url, request, null, null);

        public Task<Response<object>> RegisterUserAsync(string urlBase, string url, RegisterUserRequest request)
            => SendForResponseAsync(HttpMethod.Post, urlBase, url, request, null, null);

        public Task<Response<TokenResponse>> RegisterSocialUserAsync(string urlBase, string url, RegisterSocialUserRequest request)
            => SendAsync<TokenResponse>(HttpMethod.Post, urlBase, url, request, null, null);

        public Task<Response<object>> RecoverPasswordAsync(string urlBase, string url, RecoverPasswordRequest request)
            => SendForResponseAsync(HttpMethod.Post, urlBase, url, request, null, null);

        /// <summary>
        /// The email goes in a POST body, wrapped in EmailRequest, rather than in the query string.
        /// </summary>
        public Task<Response<OwnerResponse>> GetOwnerByEmailAsync(string urlBase, string url, string tokenType, string accessToken, string email)
            => SendAsync<OwnerResponse>(HttpMethod.Post, urlBase, url, new EmailRequest { Email = email }, tokenType, accessToken);

        public Task<Response<OwnerResponse>> UpdateOwnerAsync<T>(string urlBase, string url, T model, string tokenType, string accessToken)
            => SendAsync<OwnerResponse>(HttpMethod.Put, urlBase, url, model, tokenType, accessToken);

        public Task<Response<object>> PutAsync<T>(string urlBase, string url, T model, string tokenType, string accessToken)
            => SendForResponseAsync(HttpMethod.Put, urlBase, url, model, tokenType, accessToken);

        public Task<Response<object>> ChangePasswordAsync(string urlBase, string url, ChangePasswordRequest changePasswordRequest, string tokenType, string accessToken)
            => SendForResponseAsync(HttpMethod.Post, urlBase, url, changePasswordRequest, tokenType, accessToken);

        /// <summary>
        /// ToObject rewraps the typed result, so the caller gets Response&lt;object&gt; and casts
        /// Result back to T itself.
        /// </summary>
        public async Task<Response<object>> GetAsync<T>(string urlBase, string url, string tokenType, string accessToken)
            => ToObject(await SendAsync<T>(HttpMethod.Get, urlBase, url, null, tokenType, accessToken));

        public async Task<Response<object>> GetListAsync<T>(string urlBase, string url, string tokenType, string accessToken)
            => ToObject(await SendAsync<List<T>>(HttpMethod.Get, urlBase, url, null, tokenType, accessToken));

        public Task<Response<object>> PostAsync<T>(string urlBase, string url, T model, string tokenType, string accessToken)
            => SendForResponseAsync(HttpMethod.Post, urlBase, url, model, tokenType, accessToken);

        public Task<Response<object>> DeleteAsync(string urlBase, string url, string tokenType, string accessToken)
            => SendForResponseAsync(HttpMethod.Delete, urlBase, url, null, tokenType, accessToken);

        /// <summary>
        /// Same as the other PostAsync, but sends no authorization header.
        /// </summary>
        public Task<Response<object>> PostAsync<T>(string urlBase, string url, T model)
            => SendForResponseAsync(HttpMethod.Post, urlBase, url, model, null, null);

        public async Task<Response<object>> GetListAsync<T>(string urlBase, string url)
            => ToObject(await SendAsync<List<T>>(HttpMethod.Get, urlBase, url, null, null, null));

        public Task<Response<PetAlertDetailResponse>> GetPetAlertDetailAsync(string urlBase, string url, PetAlertDetailRequest request)
            => SendAsync<PetAlertDetailResponse>(HttpMethod.Post, urlBase, url, request, null, null);

        private static string GetUrlBase(string urlBase)
        {
            // Read on every call, so a change to the variable takes effect on the next request.
            string apiUrl = Environment.GetEnvironmentVariable("LORLALIA_API_URL");
            // An empty variable counts as unset: unset gives back the passed urlBase, while any
            // set value replaces it for every call.
            return string.IsNullOrEmpty(apiUrl) ? urlBase : apiUrl;
        }

        private static Response<object> ToObject<T>(Response<T> response)
        {
            // Copies the three fields; Result keeps its runtime type, such as List<T>, typed as
            // object.
            return new Response<object> { IsSuccess = response.IsSuccess, Message = response.Message, Result = response.Result };
        }

        /// <summary>
        /// For the calls whose answer is the server's own Response, such as a saved record's
        /// message.
        /// </summary>
        private async Task<Response<object>> SendForResponseAsync(HttpMethod method, string urlBase, string url, object model, string tokenType, string accessToken)
        {
            // Two layers: the outer Response reports the HTTP exchange and the inner one is the
            // server's body. On success the inner one is returned as is, so its IsSuccess and
            // Message come from the server; on failure a new Response carries the outer message.
            Response<Response<object>> response = await SendAsync<Response<object>>(method, urlBase, url, model, tokenType, accessToken);
            return response.IsSuccess ? response.Result : new Response<object> { IsSuccess = false, Message = response.Message };
        }

        private async Task<Response<T>> SendAsync<T>(HttpMethod method, string urlBase, string url, object model, string tokenType, string accessToken)
        {
            try
            {
                // The url is resolved against the client's BaseAddress; a url starting with a
                // slash replaces any path in the base and keeps its scheme and host.
                HttpRequestMessage request = new HttpRequestMessage(method, url);
                // GET and DELETE pass null, so they go out with no body.
                if (model != null)
                {
                    request.Content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                }

                using (HttpClient client = new HttpClient { BaseAddress = new Uri(GetUrlBase(urlBase)) })
                {
                    // Without a token the header is left off, which the guest calls rely on.
                    if (!string.IsNullOrEmpty(accessToken))
                    {
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(tokenType, accessToken);
                    }

                    HttpResponseMessage response = await client.SendAsync(request);
                    // The body is read before the status check, so a refused call can return the
                    // server's text as Message.
                    string result = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        return new Response<T> { IsSuccess = false, Message = result };
                    }

                    // A body that does not parse as T throws here and lands in the catch, giving
                    // IsSuccess false with the parser's message.
                    return new Response<T> { IsSuccess = true, Result = JsonConvert.DeserializeObject<T>(result) };
                }
            }
            catch (Exception ex)
            {
                // Catches everything, including timeouts and a bad base address, so callers get
                // IsSuccess false instead of an exception.
                return new Response<T> { IsSuccess = false, Message = ex.Message };
            }
        }
    }
}

/*
 * Declares the client contract for backend HTTP calls. Each method takes a base address and a
 * relative path separately and returns a Response, typed where the payload is known and object
 * otherwise. Methods for authenticated endpoints also take a token type and an access token, while
 * the PostAsync and GetListAsync overloads with only urlBase and url carry no credentials.
 */
using LorlaLia.Dto.Request;
using LorlaLia.Dto.Response;
using System.Threading.Tasks;

namespace LorlaLia.Common.Services
{
    public interface IApiService
    {
        Task<bool> CheckConnection(string url);

        Task<Response<TokenResponse>> GetTokenAsync(string urlBase, string url, TokenRequest request);

        Task<Response<object>> RegisterUserAsync(string urlBase, string url, RegisterUserRequest request);

        Task<Response<TokenResponse>> RegisterSocialUserAsync(string urlBase, string url, RegisterSocialUserRequest request);

        Task<Response<object>> RecoverPasswordAsync(string urlBase, string url, RecoverPasswordRequest request);

        Task<Response<OwnerResponse>> GetOwnerByEmailAsync(string urlBase, string url, string tokenType, string accessToken,string email);

        Task<Response<OwnerResponse>> UpdateOwnerAsync<T>(string urlBase, string url, T model, string tokenType, string accessToken);

        Task<Response<object>> PutAsync<T>(string urlBase, string url, T model, string tokenType, string accessToken);

        Task<Response<object>> ChangePasswordAsync(string urlBase, string url, ChangePasswordRequest changePasswordRequest, string tokenType, string accessToken);

        /// <summary>
        /// T appears in no parameter, so it cannot be inferred and each call must name it
        /// explicitly.
        /// </summary>
        Task<Response<object>> GetAsync<T>(string urlBase, string url, string tokenType, string accessToken);

        Task<Response<object>> GetListAsync<T>(string urlBase, string url, string tokenType, string accessToken);

        Task<Response<object>> PostAsync<T>(string urlBase, string url, T model, string tokenType, string accessToken);

        Task<Response<object>> DeleteAsync(string urlBase, string url, string tokenType, string accessToken);

        Task<Response<object>> PostAsync<T>(string urlBase, string url, T model);

        Task<Response<object>> GetListAsync<T>(string urlBase, string url);

        Task<Response<PetAlertDetailResponse>> GetPetAlertDetailAsync(string urlBase, string url, PetAlertDetailRequest request);

    }
}

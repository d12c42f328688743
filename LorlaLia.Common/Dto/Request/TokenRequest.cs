/*
 * Credentials that GetTokenAsync posts, without a token, to get a TokenResponse.
 */
namespace LorlaLia.Dto.Request
{
    public class TokenRequest
    {
        public string UserName { get; set; }

        public string Password { get; set; }
    }
}

/*
 * Bearer token and its expiry, stored as JSON in Settings.Token.
 */
using System;

namespace LorlaLia.Dto.Response
{
    public class TokenResponse
    {
        public string Token { get; set; }

        public DateTime Expiration { get; set; }
    }
}

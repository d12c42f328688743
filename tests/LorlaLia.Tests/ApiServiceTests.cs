/*
 * Calls ApiService directly, outside the app, to check that a missing token and an unreachable
 * server come back as failed responses rather than exceptions.
 */
using LorlaLia.Common.Const;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Request;
using Xunit;

namespace LorlaLia.Tests
{
    [Collection("app")]
    public class ApiServiceTests
    {
        private readonly AppFixture _fixture;
        private readonly ApiService _apiService = new ApiService();

        public ApiServiceTests(AppFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task MissingTokenIsRefused()
        {
            _fixture.AddUser("token@mail.example");
            // Token arguments are null, so the call is refused with UserInvalid even though the
            // user exists.
            var refused = await _apiService.GetOwnerByEmailAsync("https://unused.example", "/api/Owners/GetOwnerByEmail", null, null, "token@mail.example");
            Assert.False(refused.IsSuccess);
            Assert.Equal(MessagesConst.UserInvalid, refused.Message);
        }

        [Fact]
        public async Task UnreachableServerFailsWithoutThrowing()
        {
            // Port 1 on loopback has nothing listening. The test relies on LORLALIA_API_URL, not
            // the base URL passed in, deciding where requests go.
            Environment.SetEnvironmentVariable("LORLALIA_API_URL", "http://127.0.0.1:1");
            try
            {
                Assert.False(await _apiService.CheckConnection("https://unused.example"));
                var response = await _apiService.PostAsync("https://unused.example", "/api/Account/GetRegistrationCode", new RegistrationCodeRequest());
                Assert.False(response.IsSuccess);
                Assert.False(string.IsNullOrEmpty(response.Message));
            }
            finally
            {
                // The variable is set back to the fixture's backend rather than cleared, because
                // later tests in the collection still call it.
                Environment.SetEnvironmentVariable("LORLALIA_API_URL", _fixture.Url);
            }
        }
    }
}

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
        public async Task TokenOpensAuthenticatedCallsAndMissingTokenIsRefused()
        {
            _fixture.AddUser("token@mail.example");
            var token = await _apiService.GetTokenAsync("https://unused.example", "/Account/CreateToken", new TokenRequest { UserName = "token@mail.example", Password = "secreto1" });
            Assert.True(token.IsSuccess);

            var owner = await _apiService.GetOwnerByEmailAsync("https://unused.example", "/api/Owners/GetOwnerByEmail", "bearer", token.Result.Token, "token@mail.example");
            Assert.True(owner.IsSuccess);
            Assert.Equal("Ana", owner.Result.FirstName);

            var refused = await _apiService.GetOwnerByEmailAsync("https://unused.example", "/api/Owners/GetOwnerByEmail", null, null, "token@mail.example");
            Assert.False(refused.IsSuccess);
            Assert.Equal(MessagesConst.UserInvalid, refused.Message);
        }

        [Fact]
        public async Task RefusedCallGivesTheServerMessage()
        {
            var response = await _apiService.RecoverPasswordAsync("https://unused.example", "/api/Account/RecoverPassword", new RecoverPasswordRequest { Email = "nadie@mail.example" });
            Assert.False(response.IsSuccess);
            Assert.Equal(MessagesConst.EmailNotMatch, response.Message);
        }

        [Fact]
        public async Task UnreachableServerFailsWithoutThrowing()
        {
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
                Environment.SetEnvironmentVariable("LORLALIA_API_URL", _fixture.Url);
            }
        }
    
        [Fact]
        public async Task BackendRefusesUnissuedRegistrationCodeAndFourthPetPhoto()
        {
            var refused = await _apiService.RegisterUserAsync("https://unused.example", "/api/Account/RegisterUser",
                new RegisterUserRequest { Email = "code@mail.example", Password = "secreto1", ImageArray = new byte[] { 1 }, RegistrationCode = "ZZZZZZ" });
            Assert.False(refused.IsSuccess);
            Assert.Null(_fixture.Store.FindUser("code@mail.example"));

            var owner = _fixture.AddUser("photos@mail.example");
            var pet = _fixture.AddPet(owner, "Kira");
            string token = _fixture.Store.CreateToken(owner).Token;
            for (int i = 0; i < ValuesConst.MaxPetImages; i++)
            {
                Assert.True((await _apiService.PostAsync("https://unused.example", "/api/Pets/AddPetImage", new PetImageRequest { PetId = pet.Id, ImageArray = new byte[] { 1 } }, "bearer", token)).IsSuccess);
            }
            var fourth = await _apiService.PostAsync("https://unused.example", "/api/Pets/AddPetImage", new PetImageRequest { PetId = pet.Id, ImageArray = new byte[] { 1 } }, "bearer", token);
            Assert.Equal(MessagesConst.PetImageMaxReached, fourth.Message);
        }
    }
}

/*
 * Body for registering a user from a social sign-in, answered with a TokenResponse; UserType takes
 * the values of OwnerResponse.Type.
 */
namespace LorlaLia.Dto.Request
{
    public class RegisterSocialUserRequest
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string ImageUrl { get; set; }

        public string Password { get; set; }

        public int UserType { get; set; }
    }
}

/*
 * Body for a local account sign-up, with photo bytes and a registration code; the server answers
 * with its own Response.
 */
namespace LorlaLia.Dto.Request
{
    public class RegisterUserRequest
    {
        public byte[] ImageArray { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string Password { get; set; }

        public string RegistrationCode { get; set; }
    }
}

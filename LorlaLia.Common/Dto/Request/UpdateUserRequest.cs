/*
 * Body for updating an owner's profile, named by Email, with new names, phone number and photo
 * bytes.
 */
namespace LorlaLia.Dto.Request
{
    public class UpdateUserRequest
    {
        public byte[] ImageArray { get; set; }

        public string Email { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string PhoneNumber { get; set; }
    }
}

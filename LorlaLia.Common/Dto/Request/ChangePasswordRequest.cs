/*
 * Body of the change-password call that ApiService.ChangePasswordAsync sends as JSON.
 */
namespace LorlaLia.Dto.Request
{
    public class ChangePasswordRequest
    {
        public string Email { get; set; }

        public string OldPassword { get; set; }

        public string NewPassword { get; set; }
    }
}

/*
 * Body of the password recovery call, naming the account by email.
 */
namespace LorlaLia.Dto.Request
{
    public class RecoverPasswordRequest
    {
        public string Email { get; set; }
    }
}

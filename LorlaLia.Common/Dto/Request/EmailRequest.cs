/*
 * Body that GetOwnerByEmailAsync builds to look an owner up by email.
 */
namespace LorlaLia.Dto.Request
{
    public class EmailRequest
    {
        public string Email { get; set; }
    }
}

/*
 * Body that SharedHelper posts to store an owner's notification tag.
 */
namespace LorlaLia.Dto.Request
{
    public class UserTagRequest
    {
        public string Email { get; set; }

        public string Tag { get; set; }
    }
}

/*
 * Body of a call that adds a public comment for an owner.
 */
namespace LorlaLia.Dto.Request
{
    public class AddPublicCommentRequest
    {
        public int OwnerId { get; set; }

        public string Comment { get; set; }
    }
}

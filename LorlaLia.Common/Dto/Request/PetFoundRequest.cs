/*
 * Body that reports a registered pet, by id, as found, with comments.
 */
namespace LorlaLia.Dto.Request
{
    public class PetFoundRequest
    {
        public int PetId { get; set; }

        public string Comments { get; set; }
    }
}

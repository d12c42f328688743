/*
 * Body that adds one photo, as raw bytes, to a pet.
 */
namespace LorlaLia.Dto.Request
{
    public class PetImageRequest
    {
        public int PetId { get; set; }

        public byte[] ImageArray { get; set; }
    }
}

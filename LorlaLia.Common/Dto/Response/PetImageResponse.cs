/*
 * One stored photo of a pet, given by id and image address.
 */
namespace LorlaLia.Dto.Response
{
    public class PetImageResponse
    {
        public int Id { get; set; }

        public string ImageUrl { get; set; }
    }
}

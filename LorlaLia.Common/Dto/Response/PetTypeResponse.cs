/*
 * One pet type, cached in Settings.PetTypes for the pet type picker.
 */
namespace LorlaLia.Dto.Response
{
    public class PetTypeResponse
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}

/*
 * One pet gender, cached in Settings.PetGenders for the gender picker.
 */
namespace LorlaLia.Dto.Response
{
    public class PetGenderResponse
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}

/*
 * One alert type, cached in Settings.PetAlertTypes for the alert type picker.
 */
namespace LorlaLia.Dto.Response
{
    public class PetAlertTypeResponse
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}

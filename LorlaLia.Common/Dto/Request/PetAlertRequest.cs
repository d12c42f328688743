/*
 * Body PetAlertPageViewModel posts to report a registered pet lost at the device's position.
 */
namespace LorlaLia.Dto.Request
{
    public class PetAlertRequest
    {
        public int PetId { get; set; }

        public string Comments { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}

/*
 * Body for an alert about an animal given by type and gender rather than a pet id, with photo
 * bytes, the reporting owner and a position.
 */
namespace LorlaLia.Dto.Request
{
    public class OtherPetAlertRequest
    {
        public byte[] ImageArray { get; set; }

        public int OwnerId { get; set; }

        public int PetTypeId { get; set; }

        public int PetGenderId { get; set; }

        public int PetAlertTypeId { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public string Comment { get; set; }
    }
}

/*
 * Body that marks an other-animal alert, by Id, as solved for its owner.
 */
namespace LorlaLia.Dto.Request
{
    public class SolveOtherPetAlertRequest
    {
        public int Id { get; set; }

        public int OwnerId { get; set; }
    }
}

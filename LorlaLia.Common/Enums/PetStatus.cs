/*
 * Pet states numbered 1 to 3; the default zero is undefined.
 */
namespace LorlaLia.Common.Enums
{
    public enum PetStatus
    {
        Active=1,
        Lost=2,
        Recovered=3

    }
}

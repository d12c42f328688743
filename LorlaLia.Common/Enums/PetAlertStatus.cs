/*
 * Alert states numbered 1 to 4; zero matches no member.
 */
namespace LorlaLia.Common.Enums
{
    public enum PetAlertStatus
    {
        Active=1,
        Solved = 2,
        Reported =3,
        Closed =4 
    }
}

/*
 * User kinds by sign-in provider: Local 1, Google 2, Facebook 3.
 */
namespace LorlaLia.Common.Enums
{
    public enum UserType
    {
        Local = 1,
        Google = 2,
        Facebook =3
    }
}

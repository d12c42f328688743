/*
 * User source values: Web is 1, App is 2.
 */
namespace LorlaLia.Common.Enums
{
    public enum UserSource
    {
        Web =1,
        App =2

    }
}

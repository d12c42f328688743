/*
 * User account states numbered 1 to 4, from Active through Blocked.
 */
namespace LorlaLia.Common.Enums
{
    public enum UserStatus
    {
        Active = 1,
        Reported = 2,
        Suspended = 3,
        Blocked = 4
    }
}

/*
 * Review states of a public comment, numbered 1 through 4.
 */
namespace LorlaLia.Common.Enums
{
    public enum PublicCommentStatus
    {
        Submitted =1,
        Approved = 2,
        Rejected = 3,
        Ignored = 4
    }
}

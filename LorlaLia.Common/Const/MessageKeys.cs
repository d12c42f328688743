/*
 * String keys for owner image and owner name update messages.
 */
namespace LorlaLia.Common.Const
{
    public class MessageKeys
    {
        public const string UpdateOwnerImage = "UpdateOwnerImage";
        public const string UpdateOwnerName = "UpdateOwnerName";
    }
}

/*
 * Message source values: API is 1, WEB is 2.
 */
namespace LorlaLia.Common.Enums
{
    public enum SlackMessageSource
    {
        API = 1,
        WEB = 2
    }
}

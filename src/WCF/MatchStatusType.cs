/*
 * Declares WCF.MatchStatusType with no named members; its values need casts.
 */
namespace WCF
{
    public enum MatchStatusType
    {
    }
}

/*
 * Declares WCF.SideType with no named members; its values need casts.
 */
namespace WCF
{
    public enum SideType
    {
    }
}

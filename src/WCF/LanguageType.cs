/*
 * Declares WCF.LanguageType with no named members; its values need casts.
 */
namespace WCF
{
    public enum LanguageType
    {
    }
}

/*
 * Declares WCF.CalendarEventType with no named members; its values need casts.
 */
namespace WCF
{
    public enum CalendarEventType
    {
    }
}

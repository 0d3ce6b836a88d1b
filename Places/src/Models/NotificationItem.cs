/*
 * Notification data: a message that defaults to "Notification" and an optional related event id.
 */
namespace Places.Models
{
    public class NotificationItem
    {
        public string Message { get; set; } = "Notification";
        public int? EventItemId { get; set; }
    }
}

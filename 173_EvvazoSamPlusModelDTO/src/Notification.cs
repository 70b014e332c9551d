/*
 * Carries a notification's priority and status enums, its time, and its title and description text
 * under an integer Id.
 */
using System;

namespace Evvazo.SamPlus.Model.DTO
{
    /// <summary>
    /// Server generated notification
    /// </summary>
    public class Notification
    {
        public int Id { get; set; }

        public NotificationPriority Priority { get; set; }
        public NotificationStatus Status { get; set; }
        public DateTime NotificationTime { get; set; }

        public string Title { get; set; }
        public string Description { get; set; }
    }
}

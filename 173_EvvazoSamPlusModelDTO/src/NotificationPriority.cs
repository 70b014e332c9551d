/*
 * Ranks notification priority from Information (0) to Critical (3) and lists notification
 * statuses, with Resolved at 0.
 */
namespace Evvazo.SamPlus.Model.DTO
{
    public enum NotificationPriority
    {
        Information,
        Warning,
        Error,
        Critical
    }
    public enum NotificationStatus
    {
        Resolved,
        Active,
        Acknowledged
    }
}

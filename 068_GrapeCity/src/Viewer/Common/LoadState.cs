/*
 * Stages of a load, including cancelling, cancelled and error.
 */
namespace GrapeCity.Viewer.Common
{
    public enum LoadState
    {
        NotStarted,
        InProgress,
        Completed,
        Cancelling,
        Cancelled,
        Error
    }
}

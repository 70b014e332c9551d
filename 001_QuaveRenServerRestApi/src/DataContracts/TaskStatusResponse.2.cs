/*
 * Returns a task's journal status as the only response field.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    using QuaveRen.Server.Journal;

    internal class TaskStatusResponse
    {
        #region Public Properties

        public JournalEntryStatus Status { get; set; }

        #endregion
    }
}

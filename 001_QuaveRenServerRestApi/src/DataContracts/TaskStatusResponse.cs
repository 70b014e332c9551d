/*
 * Reports a task's status as a journal entry status value.
 */
using QuaveRen.Server.Journal;

namespace QuaveRen.Server.RestApi.DataContracts
{
    class TaskStatusResponse
    {
        public JournalEntryStatus Status { get; set; }
    }
}

using System;
using System.ServiceModel;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Journal;
using QuaveRen.Server.RestApi.DataContracts;

namespace QuaveRen.Server.RestApi.SiteHandlers
{
  /// <summary>
  /// Turns a journal entry's state into a RequestInfo for XML status replies.
  /// </summary>
  internal static class RequestStatusResolver
  {
    /// <summary>
    /// Retrieves the status of the specified request instance.
    /// </summary>
    /// <param name="journal">A dependency used by this method.</param>
    /// <param name="requestId">The ID of the request.</param>
    /// <returns>Request status information is retrieved from the service and encapsulated in a <see cref="RequestInfo"/> instance.</returns>
    public static RequestInfo GetRequestStatus(this Journal.IJournal journal, Guid requestId)
    {
      var info = new RequestInfo { RequestId = requestId.ToString() };
      try
      {
        JournalEntryStatus entryStatus = journal.Select(new JournalEntryStatusQuery(requestId));
        switch (entryStatus)
        {
          case JournalEntryStatus.Complete:
            {
              info.State = entryStatus;
              // Only a completed entry carries a URL and only a failed one carries exception
              // details.
              info.PrimaryUrl = journal.Select(new JournalEntryUriQuery(requestId));
              break;
            }
          case JournalEntryStatus.Failed:
            {
              info.State = entryStatus;
              info.Exception = journal.Select(new JournalEntryDetailsQuery(requestId));
              break;
            }
          case JournalEntryStatus.Cancelled:
            {
              info.State = entryStatus;
              break;
            }
          case JournalEntryStatus.Pending:
            {
              info.State = entryStatus;
              break;
            }
          case JournalEntryStatus.Progress:
            {
              info.State = entryStatus;
              break;
            }
          default:
            {
              // Unknown states land in the catch below and are reported as Expired.
              throw new ArgumentOutOfRangeException("entryStatus");
            }
        }
      }
      catch
      {
        info.State = JournalEntryStatus.Expired;
      }
      return info;
    }
  }
}

using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.SMS
{
    /// <summary>
    /// An SMS [FailedOrderDownloads] row: a downloaded order held back, with how often it was tried.
    /// </summary>
    public class DbSmsFailedOrderDownloads : SqlTableRecord
    {
        public string AuthoringSystemForeignKey { get; set; }
        public DateTime FirstDownloadDate { get; set; }
        public int DownloadTryCount { get; set; }

        protected override string TableName => "FailedOrderDownloads";
        protected override string[] KeyColumns => new[] { "AuthoringSystemForeignKey" };

        protected override IEnumerable<(string Column, object Value)> Values() => new (string, object)[]
        {
            ("AuthoringSystemForeignKey", AuthoringSystemForeignKey), ("FirstDownloadDate", FirstDownloadDate), ("DownloadTryCount", DownloadTryCount)
        };

        private const string SELECT = "SELECT [AuthoringSystemForeignKey], [FirstDownloadDate], [DownloadTryCount] FROM [FailedOrderDownloads]";

        private static DbSmsFailedOrderDownloads Read(System.Data.SqlClient.SqlDataReader r) => new DbSmsFailedOrderDownloads
        {
                AuthoringSystemForeignKey = Get<string>(r, "AuthoringSystemForeignKey"),
                FirstDownloadDate = Get<DateTime>(r, "FirstDownloadDate"),
                DownloadTryCount = Get<int>(r, "DownloadTryCount")
        };

        /// <summary>
        /// The rows first downloaded since startDate, by order id (those with a numeric one).
        /// </summary>
        public static async Task<Dictionary<int, DbSmsFailedOrderDownloads>> GetByStartDate(DateTime startDate, SqlConnection conn, SqlTransaction trans)
        {
            var failedDownloads = new Dictionary<int, DbSmsFailedOrderDownloads>();
            foreach (var failedDownload in await LoadAsync(SELECT + " WHERE [FirstDownloadDate] >= @StartDate", Read, conn, trans, ("@StartDate", startDate)))
            {
                if (int.TryParse(failedDownload.AuthoringSystemForeignKey, out var id))
                    failedDownloads[id] = failedDownload;
            }
            return failedDownloads;
        }
    }
}

/*
 * Carries a scheduled task's outcome for JSON output: its journal status and any error text.
 */
using QuaveRen.Server.Journal;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuaveRen.Server.RestApi.Handlers
{
    internal class ScheduledTaskResultInfo
    {
        /// <summary>
        /// Serializes the status as its enum member name rather than its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public JournalEntryStatus Status { get; set; }

        public string Error { get; set; }
    }
}

#region Using Directives

using QuaveRen.Server.Journal;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

#endregion

namespace QuaveRen.Server.RestApi.Handlers
{
    /// <summary>
    /// Representation of DTO object for transferring scheduled report execution result
    /// </summary>
    internal class ScheduledTaskResultInfo
    {
        /// <summary>
        /// Gets or sets the status of scheduled report execution result
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public JournalEntryStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the description of an error that occurred during report execution
        /// </summary>
        public string Error { get; set; }
    }
}

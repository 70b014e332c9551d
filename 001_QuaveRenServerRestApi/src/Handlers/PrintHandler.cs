/*
 * Defines plain data shapes for print requests: the reply when a job starts, the outcome of a
 * print request, and the options that pick an agent, printing settings and report parameters for a
 * task.
 */
using System;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Journal;
using QuaveRen.Server.Scheduling;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuaveRen.Server.RestApi.Handlers
{
    class StartJobResponse
    {
        public Guid AgentId { get; set; }
        public Guid RequestId { get; set; }
    }

    class PrintResult
    {
        /// <summary>
        /// Newtonsoft writes and reads Status as the enum member's name rather than its integer
        /// value.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public JournalEntryStatus Status { get; set; }
        public string RequestId { get; set; }
        public string Error { get; set; }
    }

    class PrintTaskOptions
    {
        public Guid AgentId { get; set; }
        public PrintingOptions PrintingOptions { get; set; }
        public ReportParameter[] Parameters { get; set; }
    }
}

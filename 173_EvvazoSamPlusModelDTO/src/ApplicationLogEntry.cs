/*
 * Carries one log record: an identifier, event number and type, a timestamp and message text, with
 * no validation attributes.
 */
using System;

namespace Evvazo.SamPlus.Model.DTO
{
    public class ApplicationLogEntry
    {
        public int Id { get; set; }
        public int EventId { get; set; }
        public string EventType { get; set; }
        public DateTime LogDate { get; set; }
        public string Message { get; set; }
    }
}

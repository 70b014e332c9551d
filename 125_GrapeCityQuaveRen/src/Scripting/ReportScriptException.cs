/*
 * An exception type that stores an optional array of error strings in the inherited Data
 * dictionary under the key "ErrorData", in addition to the standard exception constructors.
 */
using System;
using System.Runtime.Serialization;
#pragma warning disable 1591

namespace GrapeCity.QuaveRen.Scripting
{
    [Serializable]
    public class ReportScriptException : Exception
    {
        public ReportScriptException()
        {
        }

        public ReportScriptException(string message) : base(message)
        {
        }

        public ReportScriptException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ReportScriptException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public string[] ErrorData
        {
			get
			{
                // Returns null when nothing has been stored under the key. The cast throws if
                // something other than a string array was placed there directly through Data.
                return (string[])Data["ErrorData"];
			}
			set
			{
                Data["ErrorData"] = value;
			}
		}
    }
}

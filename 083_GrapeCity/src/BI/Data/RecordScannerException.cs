/*
 * Defines a report exception for failed data retrieval. It picks its message from a resource
 * string by error kind and falls back to a fixed text otherwise. The constructor also sets a
 * report error code.
 */
using GrapeCity.QuaveRen;
using System;
using System.Runtime.Serialization;

namespace GrapeCity.BI.Data
{
    using static GrapeCity.QuaveRen.ReportsCore.AssemblyResources.DdrResources;

    [Serializable]
    internal class RecordScannerException : ReportException
    {
        public enum Errors
        {
            UnableToCreateConnection,
        }

        private static string GetErrorMessage(Errors err)
        {
            switch (err)
            {
                case Errors.UnableToCreateConnection:
                    return GetString(ResourceKey.UnableToCreateConnection);
            }

            // Reached by any Errors value with no case above, such as an integer cast to the enum.
            return "Unable to retreive data.";
        }

        // This constructor is required by the framework to process remote exceptions.
        public RecordScannerException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public RecordScannerException(Errors error, Exception inner)
            : base(GetErrorMessage(error), inner) => ErrorCode = ReportProcessingError.UnableToCreateConnection;
    }
}

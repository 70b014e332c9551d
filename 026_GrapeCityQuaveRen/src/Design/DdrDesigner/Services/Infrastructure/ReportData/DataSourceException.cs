/*
 * Signals a data source failure, with a code from Codes that tells callers which step failed. Only
 * the message-only constructor picks General; the other constructors take the code they are given.
 */
using System;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
    public class DataSourceException : Exception
    {
        public DataSourceException(string message)
            : base(message)
        {
            Code = Codes.General;
        }

        /// <summary>
        /// No message is passed, so Message is the base Exception default.
        /// </summary>
        public DataSourceException(Codes code)
        {
            Code = code;
        }

        public DataSourceException(Codes code, string message)
            : base(message)
        {
            Code = code;
        }

        /// <summary>
        /// The inner exception's message is reused, so innerException must not be null.
        /// </summary>
        public DataSourceException(Codes code, Exception innerException)
            : base(innerException.Message, innerException)
        {
            Code = code;
        }

        public Codes Code { get; private set; }

        public enum Codes
        {
            General,
            UnableToCreateConnection,
            UnableToOpenConnection,
            ExecuteQueryError,
            InvalidConnectionString,
            UnableToCreateCommand,
            UnableToRetreiveSchema,
            SchemaProviderUnavaliable
        } ;

    }
}

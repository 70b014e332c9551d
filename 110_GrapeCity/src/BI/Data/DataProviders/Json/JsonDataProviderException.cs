namespace GrapeCity.BI.Data.DataProviders.Json
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Runtime.Serialization;

    using GrapeCity.QuaveRen.Core.DataProviders.Compression;

    using Resources = GrapeCity.QuaveRen.Core.DataProviders.Resources;

    /// <summary>
    /// The exception that is thrown when an error occurs in the JSON data provider
    /// and there is no more specific exception available.
    /// </summary>
    [Serializable]
    public sealed class JsonDataProviderException : DataException
    {
        /// <summary>
        /// Error code. It is returned when an error occurs during JSON data reading or parsing.
        /// </summary>
        public enum ErrorCodes
        {
            /// <summary>
            /// Each member name is stored as text in the exception's Data and read back with
            /// Enum.Parse, so renaming a member changes what callers see and breaks lookups of
            /// codes stored under the old name.
            /// </summary>
            InvalidKeyInConnectionString,
            CommandTextIsEmpty,
            JsonDataSourceNotFound,
            InvalidJson,
            InvalidJsonPath,
            UnexpectedEndOfJson,
            UnexpectedSymbolInJsonPath,
            NoDataNoLocateDataSource,
            NoResourceLocator
        }

        /// <summary>
        /// Gets code of the occurred error
        /// </summary>
        public ErrorCodes ErrorCode => (ErrorCodes)Enum.Parse(typeof(ErrorCodes), Data[ResourceStrings.GetString(23231)].ToString());

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonDataProviderException"/> class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public JsonDataProviderException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <b>JsonDataProviderException</b> class
        /// with the specified error code and message.
        /// </summary>
        /// <param name="code">The err code.</param>
        /// <param name="message">The message.</param>
        private JsonDataProviderException(ErrorCodes code, string message) : base(message)
        {
            // The code is stored as its enum name rather than its number; ErrorCode parses that
            // name back, so the key written here has to be the same key ErrorCode reads.
            Data[ResourceStrings.GetString(23181)] = code.ToString();
        }
        
        /// <summary>
        /// Initializes a new instance of the <b>JsonDataProviderException</b> class
        /// with the specified error code and message.
        /// </summary>
        /// <param name="code">The err code.</param>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner exception.</param>
        private JsonDataProviderException(ErrorCodes code, string message, Exception inner) : base(message, inner)
        {
            // Same storage as the two-argument constructor, so ErrorCode works the same whether or
            // not there is an inner exception.
            Data[ResourceStrings.GetString(23267)] = code.ToString();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonDataProviderException"/> class.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        private JsonDataProviderException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Gets <see cref="JsonDataProviderException"/> with Resources.Message01 message.
        /// </summary>
        internal static Exception CommandTextEmptyException =>
            new JsonDataProviderException(ErrorCodes.CommandTextIsEmpty, Resources.Message01);

        /// <summary>
        /// Gets <see cref="JsonDataProviderException"/> with Resources.Message05 message.
        /// </summary>
        internal static Exception InvalidConnectionKey(string key) =>
            new JsonDataProviderException(ErrorCodes.InvalidKeyInConnectionString,
                string.Format(Resources.Message05, key)) { Data = { [ResourceStrings.GetString(23287)] = key } };

        /// <summary>
        /// Gets <see cref="JsonDataProviderException"/> with Resources.Message07 message.
        /// </summary>
        internal static Exception JsonSourceNotFound =>
            new JsonDataProviderException(ErrorCodes.JsonDataSourceNotFound, Resources.Message07);

        /// <summary>
        /// Gets <see cref="JsonDataProviderException"/> with Resources.Message06 message.
        /// </summary>
        internal static Exception InvalidJsonException(Exception inner) =>
            new JsonDataProviderException(ErrorCodes.InvalidJson, Resources.Message06, inner);

        /// <summary>
        /// Gets <see cref="JsonDataProviderException"/> with Resources.Message08 message.
        /// </summary>
        internal static Exception InvalidJsonPathException(Exception inner) =>
            new JsonDataProviderException(ErrorCodes.InvalidJsonPath, Resources.Message08, inner);

        /// <summary>
        /// Gets <see cref="JsonDataProviderException"/> with Resources.Message14 message.
        /// </summary>
        internal static Exception PrematureEndOfJson =>
            new JsonDataProviderException(ErrorCodes.UnexpectedEndOfJson, Resources.Message14);

        /// <summary>
        /// Gets <see cref="JsonDataProviderException"/> with specified messasge.
        /// </summary>
        internal static Exception PrematureEndOfJsonWithMessage(string message) =>
            new JsonDataProviderException(ErrorCodes.UnexpectedEndOfJson, message);

        /// <summary>
        /// Gets <see cref="JsonDataProviderException"/> with Resources.Message15 message.
        /// </summary>
        internal static Exception UnexpectedSymbolInPath(char symbol) =>
            new JsonDataProviderException(ErrorCodes.UnexpectedSymbolInJsonPath,
                string.Format(Resources.Message15, symbol));

        /// <summary>
        /// Gets <see cref="JsonDataProviderException"/> with specified message.
        /// </summary>
        internal static Exception UnexpectedSymbolInPathMessage(string message) =>
            new JsonDataProviderException(ErrorCodes.UnexpectedSymbolInJsonPath, message);

        /// <summary>
        /// Gets <see cref="JsonDataProviderException"/> with Resources.Message16 message.
        /// </summary>
        internal static Exception UnexpectedSymbolPair(char first, char second) =>
            new JsonDataProviderException(ErrorCodes.UnexpectedSymbolInJsonPath,
                string.Format(Resources.Message16, first, second));

        /// <summary>
        /// Gets <see cref="JsonDataProviderException"/> with
        /// Resources.Message09 message.
        /// </summary>
        internal static Exception NoDataSourceLocated =>
            new JsonDataProviderException(ErrorCodes.NoDataNoLocateDataSource, Resources.Message09);

        /// <summary>
        /// Gets <see cref="JsonDataProviderException"/> with Resources.Message10 message.
        /// </summary>
        public static Exception ResourceLocatorNotSpecified =>
            new JsonDataProviderException(ErrorCodes.NoResourceLocator, Resources.Message10);

    }
}

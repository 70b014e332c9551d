namespace GrapeCity.BI.Data.DataProviders.Json {
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Runtime.Serialization;
    /// <summary>
    /// Exception thrown by the JSON data provider
    /// </summary>
    // ReSharper disable once UnusedMember.Global
    [Serializable]
    public sealed class JsonDataProviderException : DataException {
        /// <summary>Error codes for JSON data providers</summary>
        public enum ErrorCodes {
            // ReSharper disable once InconsistentNaming
            /// <summary>
            /// An invalid key appeared within the connection string
            /// </summary>
            InvalidKeyInConnectionString,
            /// <summary>
            /// Command text is empty
            /// </summary>
            CommandTextIsEmpty,
            /// <summary>
            /// JSON data source has not been found
            /// </summary>
            JsonDataSourceNotFound,
        }
        /// <summary>Gets the ErrorCode for this exception</summary>
        public ErrorCodes ErrorCode => (ErrorCodes) Enum.Parse(typeof(ErrorCodes), Data[GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6286)].ToString());

        /// <summary>
        /// Creates an instance of the JsonDataProviderException object
        /// </summary>
        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public JsonDataProviderException() { }

        /// <summary>
        /// The code is stored as text in Data so the ErrorCode getter can parse it back; this also
        /// lets the value be serialized with the exception.
        /// </summary>
        private JsonDataProviderException(ErrorCodes code, string message) : base(message) { Data[GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6296)] = code.ToString(); }

        /// <summary>
        /// Needed so the serializable exception can be rebuilt during deserialization.
        /// </summary>
        private JsonDataProviderException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        internal static Exception CommandTextEmptyException => new JsonDataProviderException(ErrorCodes.CommandTextIsEmpty, QuaveRen.Core.DataProviders.Resources.LocalizedText1);

        /// <summary>
        /// The bad key is also kept in Data so callers can read it without parsing the localized
        /// message.
        /// </summary>
        internal static Exception CreateInvalidKeyException(string key) => new JsonDataProviderException(ErrorCodes.InvalidKeyInConnectionString, string.Format(QuaveRen.Core.DataProviders.Resources.LocalizedText2, key)) { Data = { [GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(6306)] = key } };

        internal static Exception DataSourceNotFoundException => new JsonDataProviderException(ErrorCodes.JsonDataSourceNotFound, QuaveRen.Core.DataProviders.Resources.LocalizedText3);
    }
}

using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;
using GrapeCity.QuaveRen.Core.DataProviders.Support;

namespace GrapeCity.BI.Data.DataProviders.Xml
{
    /// <summary>
    /// Exception for the Xml data provider.
    /// </summary>
    [Serializable]
    public sealed class XmlDataProviderException : DataException
    {
        /// <summary>
        /// Defines Xml data provider error codes.
        /// </summary>
        public enum ErrorCodes
        {
            /// <summary>
            /// The connection string contains invalid parameters.
            /// </summary>
            InvalidKeyInConnectionString,
            /// <summary>
            /// File from the connection string is wrong.
            /// </summary>
            ResourceNotFound,
            /// <summary>
            /// The command text is empty
            /// </summary>
            CommandTextIsEmpty
        }

        /// <summary>
        /// Gets an error code of the System.Data.DataException.
        /// </summary>
        public ErrorCodes ErrorCode
        {
            // The code is stored as its name string, so it survives serialization; a missing or
            // foreign value makes this getter throw.
            get { return (ErrorCodes)Enum.Parse(typeof(ErrorCodes), Data[ResourceStrings.ProdviderExceptionKey_ErrorCode].ToString()); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlDataProviderException"/> class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public XmlDataProviderException()
        {
        }

        private XmlDataProviderException(ErrorCodes errorCode, string message) : base(message)
        {
            // Kept in Data rather than a field, so the serialization constructor restores it with
            // no extra work.
            Data[ResourceStrings.ProdviderExceptionKey_ErrorCode] = errorCode.ToString();
        }

        /// <summary>
        /// Needed for deserialization of this Serializable type; the base restores Data, and so the
        /// error code with it.
        /// </summary>
        private XmlDataProviderException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        static internal Exception EmptyCommandTextError
        {
            get { return new XmlDataProviderException(ErrorCodes.CommandTextIsEmpty, ResourceStrings.XmlPrivoder_CommandTextIsEmpty); }
        }

        /// <summary>
        /// These two return plain InvalidOperationException, not this type, so callers reading
        /// ErrorCode will not see them.
        /// </summary>
        static internal Exception UnexpectedStateError
        {
            get { return new InvalidOperationException(ResourceStrings.ExceptionMessage_ReadOnlyProperty); }
        }

        static internal Exception InvalidStateError
        {
            get { return new InvalidOperationException(ResourceStrings.ExceptionMessage_MethodIsNotSuported); }
        }

        /// <summary>
        /// A null uri still yields an exception; the message then carries only the base text and
        /// Data["Uri"] holds null.
        /// </summary>
        static internal Exception CreateResourceNotFoundException(Uri uri)
        {
            return new XmlDataProviderException(ErrorCodes.ResourceNotFound, ResourceStrings.ExceptionMessage_ResourceNotFound + (uri == null ? null : uri.ToString()))
            {
                Data = { { "Uri", uri } }
            };
        }

        /// <summary>
        /// Used by the connection string parser for any key outside the four it knows; the raw key
        /// is also kept in Data["Key"].
        /// </summary>
        static internal Exception CreateInvalidKeyException(string key)
        {
            return new XmlDataProviderException(ErrorCodes.InvalidKeyInConnectionString, ResourceStrings.ExceptionMessage_InvalidKeyInConnectionString + key)
            {
                Data = { { "Key", key } }
            };
        }
    }
}

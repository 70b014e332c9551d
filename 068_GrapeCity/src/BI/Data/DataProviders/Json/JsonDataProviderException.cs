/*
 * Defines the DataException raised by the JSON provider. A private constructor stores an error
 * code, by name, in the exception's Data dictionary, and ErrorCode parses that name back into the
 * enum. Instances are created only through the static members, each of which builds a new
 * exception with a resource message.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;
using GrapeCity.QuaveRen.Core.DataProviders;
using GrapeCity.QuaveRen.Core.DataProviders.Json;


#nullable enable
namespace GrapeCity.BI.Data.DataProviders.Json
{
    /// <summary>
    /// The exception that is thrown when JSON data provider get an error.
    /// </summary>
    [Serializable]
    public sealed class JsonDataProviderException : DataException
    {
        /// <summary>
        /// Gets <see cref="ErrorCodes" /> of current exception instance.
        /// </summary>
        public JsonDataProviderException.ErrorCodes ErrorCode
        {
            get
            {
                // Reads the stored name from Data and converts it back with Enum.Parse.
                return (JsonDataProviderException.ErrorCodes)Enum.Parse(typeof(JsonDataProviderException.ErrorCodes),
                    this.Data[ResourceStrings.GetString(36563)].ToString());
            }
        }

        /// <summary>
        /// Error codes, that is used for localization.
        /// </summary>
        public enum ErrorCodes
        {
            InvalidKeyInConnectionString,
            CommandTextIsEmpty,
            JsonDataSourceNotFound,
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public JsonDataProviderException()
        {
        }

        private JsonDataProviderException(JsonDataProviderException.ErrorCodes errorCode, string message)
            : base(message)
        {
            // The code is stored as its name string, which ErrorCode later parses.
            this.Data[ResourceStrings.GetString(36557)] = errorCode.ToString();
        }

        /// <summary>
        /// Serialization constructor; the base class restores message and Data.
        /// </summary>
        private JsonDataProviderException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        internal static Exception CommandTextEmptyException
        {
            get
            {
                // Each read of this property creates a new exception instance.
                return new JsonDataProviderException(
                    JsonDataProviderException.ErrorCodes.CommandTextIsEmpty,
                    Resources.CommandTextCanNotBeEmptyString);
            }
        }

        internal static Exception InvalidKeyException(string key)
        {
            JsonDataProviderException exception = new JsonDataProviderException(
                JsonDataProviderException.ErrorCodes.InvalidKeyInConnectionString,
                string.Format(Resources.InvalidKeyInConnectionStringString, key));
            // The offending key is also kept in Data, apart from the formatted message, for
            // callers that inspect it.
            exception.Data[ResourceStrings.GetString(36551)] = key;
            return exception;
        }

        internal static Exception DataSourceNotFoundException
        {
            get
            {
                return new JsonDataProviderException(
                    JsonDataProviderException.ErrorCodes.JsonDataSourceNotFound,
                    Resources.NotDefinedJsonSourceString);
            }
        }
    }
}

/*
 * Builds the typed errors that the object data provider raises. Each case property or factory
 * method creates a new ObjectProviderException from a fixed error code and a resource message. The
 * private constructors record that code as text in the exception's Data dictionary under a key
 * taken from ResourceStrings. ErrorCode later reads a Data entry back and parses its text into the
 * enum.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;
using GrapeCity.QuaveRen.Core.DataProviders;
using GrapeCity.QuaveRen.Core.DataProviders.Compression;

namespace GrapeCity.BI.Data.DataProviders.ObjectDataSource
{
    /// <summary>
    /// Exception class derived from DataException.
    /// </summary>
    [Serializable]
    public sealed class ObjectProviderException : DataException
    {
        #region Exception Cases

        /// <summary>
        /// Each get builds a fresh exception, so callers throw the returned value and no instance
        /// is shared between throws.
        /// </summary>
        internal static Exception NoDataNoLocateDataSourceException
        {
            get
            {
                return new ObjectProviderException(ErrorCodes.ObjectProviderNoDataNoLocateDataSource,
                    Resources.Message09);
            }
        }

        internal static Exception NoDataException
        {
            get
            {
                return new ObjectProviderException(ErrorCodes.ObjectProviderNoData, Resources.Message13);
            }
        }

        /// <summary>
        /// Inserts src into the Message11 format string, so the message carries the command text
        /// that was rejected.
        /// </summary>
        internal static Exception CreateCommandTextInvalid(string src)
        {
            return new ObjectProviderException(ErrorCodes.ObjectProviderCommandTextInvalid,
                string.Format(Resources.Message11, src));
        }

        internal static Exception DoesNotSupportIEnumerableException
        {
            get
            {
                return new ObjectProviderException(ErrorCodes.ObjectProviderDoesNotSupportIEnumerable,
                    Resources.Message12);
            }
        }

        #endregion Exception Cases

        #region Supporting Types

        /// <summary>
        /// Error codes.
        /// </summary>
        public enum ErrorCodes
        {
            /// <summary>
            /// Datasource is null.
            /// </summary>
            ObjectProviderNoDataNoLocateDataSource = 0,

            /// <summary>
            /// Data is null.
            /// </summary>
            ObjectProviderNoData = 1,

            /// <summary>
            /// Command text invalid.
            /// </summary>
            ObjectProviderCommandTextInvalid = 2,

            /// <summary>
            /// Internal object does not support IEnumerable or null.
            /// </summary>
            ObjectProviderDoesNotSupportIEnumerable = 3,
        }

        #endregion Supporting Types

        #region Class Methods and Properties

        /// <summary>
        /// Gets the error codes.
        /// </summary>
        public ErrorCodes ErrorCode
        {
            get
            {
                // The constructors store the code as its member name text, such as
                // "ObjectProviderCommandTextInvalid", which Enum.Parse maps back to the enum value
                // 2.
                return
                    (ErrorCodes)Enum.Parse(typeof(ErrorCodes), this.Data[ResourceStrings.GetString(23117)].ToString());
            }
        }

        #endregion Class Methods and Properties

        #region Ctors

        /// <summary>
        /// Hidden from editor member lists by EditorBrowsable; it passes no message and records no
        /// error code in Data.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ObjectProviderException()
        {
        }

        /// <summary>
        /// Every case above goes through this constructor: the message goes to DataException, and
        /// the code is stored in Data as its member name rather than its numeric value.
        /// </summary>
        private ObjectProviderException(ErrorCodes errorCode, string message)
            : base(message)
        {
            this.Data[ResourceStrings.GetString(23131)] = errorCode.ToString();
        }

        private ObjectProviderException(ErrorCodes errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            this.Data[ResourceStrings.GetString(23204)] = errorCode.ToString();
        }

        /// <summary>
        /// Serialization constructor for this [Serializable] exception; the base Exception restores
        /// the message and the Data entries from info.
        /// </summary>
        private ObjectProviderException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion Ctors

    }
}

using System;
using System.ComponentModel;

namespace C1.Win.Input
{

    /// <summary>
    /// The exception that is thrown when an update error occurs <b>and</b>
    /// the <see cref="C1TextBoxBase.DataSource"/> is data-binding,
    /// see information in <see cref="ErrorReason"/> type.
    /// </summary>
    /// <example>
    /// <para>See examples in the <see cref="C1MaskedProvider"/>
    /// class and <see cref="C1MaskedEdit"/> control constructors.</para>
    /// </example>
    [Serializable]
    class DataSourceException : ApplicationException
    {

        #region Constructors

        /// <summary>
        /// Only this internal constructor sets Sender and Value; the public constructors leave both
        /// null.
        /// </summary>
        internal DataSourceException(object sender, object value, 
                                     string message, Exception innerException) : 
            base(message, innerException)
        {
            Sender = sender;
            Value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceException"/> class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DataSourceException()
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceException"/> class.
        /// </summary>
        /// <param name="message">The exception error message.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DataSourceException(string message) :
            base(message)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceException"/> class.
        /// </summary>
        /// <param name="message">The exception error message.</param>
        /// <param name="innerException">The inner exception.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DataSourceException(string message, Exception innerException) :
            base(message, innerException)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The source and destination of the exception.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected DataSourceException(System.Runtime.Serialization.SerializationInfo info, 
                                      System.Runtime.Serialization.StreamingContext context) :
            base(info, context)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the control to which this exception refers.
        /// </summary>
        public object Sender { get; }

        /// <summary>
        /// Gets the value that caused the error.
        /// </summary>
        public object Value { get; }

        #endregion

    }
} // namespace C1.Win.Input

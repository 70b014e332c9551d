/*
 * Request record sent through the data contract serializer, holding its id, primary URL, journal
 * state and snapshot id. Any exception goes out as a serializable nested tree. The raw
 * ExceptionDetail and TaskFault are excluded from serialization, so the exception reaches the wire
 * only through ExceptionContract, which converts it on each read.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    using System;
    using System.Runtime.Serialization;
    using System.ServiceModel;

    using QuaveRen.Server.Implementation;
    using QuaveRen.Server.Journal;

    [DataContract(Namespace = "http://schemas.datadynamics.com/quaverenserver")]
    internal struct RequestInfo
    {
        #region Public Properties

        [DataMember]
        public string RequestId { get; set; }

        [DataMember]
        public string PrimaryUrl { get; set; }

        #region Journal

        [DataMember]
        public JournalEntryStatus State { get; set; }

        [IgnoreDataMember]
        public ExceptionDetail Exception { get; set; }

        [IgnoreDataMember]
        public TaskFault Fault { get; set; }

        /// <summary>
        /// Emitted under the name Exception. A new ExceptionDetailContract is built from Exception
        /// each time this getter runs. The setter gives the member the shape the serializer needs,
        /// but it throws InvalidOperationException, so the value can never be assigned.
        /// </summary>
        [DataMember(Name = "Exception")]
        public ExceptionDetailContract ExceptionContract
        {
            get
            {
                return this.Exception.IfNotNull(x => new ExceptionDetailContract(x));
            }
            private set
            {
                throw new InvalidOperationException();
            }
        }

        #endregion

        [DataMember]
        public string SnapshotId { get; set; }

        #endregion

        #region Nested Types

        /// <summary>
        /// Copies an exception chain into plain serializable fields. Each constructor recurses on
        /// the inner exception, so a chain of three exceptions yields three nested contracts, and
        /// the last one has a null InnerException.
        /// </summary>
        [DataContract(Namespace = "http://schemas.datadynamics.com/quaverenserver")]
        internal sealed class ExceptionDetailContract
        {
            #region Constructors and Destructors

            /// <summary>
            /// A null argument throws ArgumentNullException; Type keeps the type name already
            /// stored in the detail.
            /// </summary>
            public ExceptionDetailContract(ExceptionDetail exceptionDetail)
            {
                if (exceptionDetail == null)
                {
                    throw new ArgumentNullException("exceptionDetail");
                }
                this.HelpLink = exceptionDetail.HelpLink;
                if (exceptionDetail.InnerException != null)
                {
                    this.InnerException = new ExceptionDetailContract(exceptionDetail.InnerException);
                }
                this.Message = exceptionDetail.Message;
                this.StackTrace = exceptionDetail.StackTrace;
                this.Type = exceptionDetail.Type;
            }

            public ExceptionDetailContract(Exception exception)
            {
                if (exception == null)
                {
                    throw new ArgumentNullException("exception");
                }
                this.HelpLink = exception.HelpLink;
                if (exception.InnerException != null)
                {
                    this.InnerException = new ExceptionDetailContract(exception.InnerException);
                }
                this.Message = exception.Message;
                this.StackTrace = exception.StackTrace;
                // Full type name of the live exception, for example
                // System.InvalidOperationException.
                this.Type = exception.GetType().FullName;
            }

            #endregion

            #region Public Properties

            [DataMember]
            public string HelpLink { get; set; }

            [DataMember]
            public ExceptionDetailContract InnerException { get; set; }

            [DataMember]
            public string Message { get; set; }

            [DataMember]
            public string StackTrace { get; set; }

            [DataMember]
            public string Type { get; set; }

            #endregion
        }

        #endregion
    }
}

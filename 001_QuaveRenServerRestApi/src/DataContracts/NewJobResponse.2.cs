/*
 * Returns the request id assigned to a newly started job.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    using System;

    internal class NewJobResponse
    {
        #region Public Properties

        public Guid RequestId { get; set; }

        #endregion
    }
}

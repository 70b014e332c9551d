/*
 * Holds the request identifier returned when a new job is created.
 */
using System;

namespace QuaveRen.Server.RestApi.DataContracts
{
    class NewJobResponse
    {
        public Guid RequestId { get; set; }
    }
}

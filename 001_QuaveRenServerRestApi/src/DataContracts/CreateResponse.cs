/*
 * Returns the document id of a newly created item.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    using TeslaDb.Common;

    internal class CreateResponse
    {
        #region Public Properties

        public DocumentId Id { get; set; }

        #endregion
    }
}

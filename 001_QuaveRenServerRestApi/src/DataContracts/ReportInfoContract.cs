/*
 * Pairs a report's document id with its name.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    using TeslaDb.Common;

    internal class ReportInfoContract
    {
        #region Public Properties

        public DocumentId Id { get; set; }

        public string Name { get; set; }

        #endregion
    }
}

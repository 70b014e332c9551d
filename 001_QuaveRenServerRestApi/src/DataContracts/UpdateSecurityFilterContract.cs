/*
 * Security filter fields sent with an entity update, matching SecurityFilterContract except that
 * there is no Id.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    internal sealed class UpdateSecurityFilterContract
    {
        #region Public Properties

        public string FilterName { get; set; }

        public string ExistingFilterPath { get; set; }

        public string AttributePath { get; set; }

        public string Expression { get; set; }

        public string Operation { get; set; }

        #endregion
    }
}

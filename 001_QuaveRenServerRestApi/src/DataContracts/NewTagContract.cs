/*
 * Tag creation body: the shared tag fields plus a parent string.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    internal class NewTagContract : TagContractBase
    {
        #region Public Properties

        public string Parent { get; set; }

        #endregion
    }
}

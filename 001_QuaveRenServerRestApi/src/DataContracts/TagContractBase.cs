/*
 * Fields shared by the tag read and create contracts; child tags are document ids, and IsFavorites
 * may be left null.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    using TeslaDb.Common;

    internal abstract class TagContractBase
    {
        #region Public Properties

        public string Name { get; set; }
        
        public string Description { get; set; }

        public DocumentId[] ChildTags { get; set; }

        public bool IsSystem { get; set; }

        public bool? IsFavorites { get; set; }
        #endregion
    }
}

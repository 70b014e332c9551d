/*
 * Read view of a tag, built from a stored tag envelope plus a report count supplied by the caller.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    using System;

    using QuaveRen.Server.Documents;

    using TeslaDb.Common;

    internal class TagContract : TagContractBase
    {
        #region Public Properties

        public string Id { get; set; }

        public int ReportsCount { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Calls reportsCount exactly once, with the tag's document id. Id is that id as text, and
        /// the other fields are copied from the tag value.
        /// </summary>
        public static TagContract Create(IDocumentEnvelope<Tag> tag, Func<DocumentId, int> reportsCount)
        {
            return new TagContract
                {
                    Id = tag.Id.ToString(),
                    Name = tag.Value.Name,
                    Description = tag.Value.Description,
                    IsFavorites = tag.Value.IsFavorites,
                    IsSystem = tag.Value.IsSystem,
                    ChildTags = tag.Value.ChildTags,
                    ReportsCount = reportsCount(tag.Id),
                };
        }

        #endregion
    }
}

/*
 * Returns the single group info item that the index request asked for, as a nested
 * GroupInfoItemData object.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection
{
    public class GetUpdatedGroupInfoResponse : Response
    {
        public GroupInfoItemData Item { get; private set; }

        /// <summary>
        /// Throws on a null item. The reader constructor bypasses this check.
        /// </summary>
        public GetUpdatedGroupInfoResponse(GroupInfoItemData item)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public GetUpdatedGroupInfoResponse(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// Reads back the one nested object that WriteProperties writes.
        /// </summary>
        protected override void ReadProperties(IDataPipeReader reader)
        {
            Item = reader.ReadDataPipeObject<GroupInfoItemData>(nameof(Item));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObject(nameof(Item), Item);
        }
    }
}

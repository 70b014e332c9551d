/*
 * Returns the group info item produced by an add call, written as one nested GroupInfoItemData
 * object.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection
{
    public class AddGroupInfoResponse : Response
    {
        public GroupInfoItemData Item { get; private set; }

        /// <summary>
        /// Throws on a null item. The reader constructor does not check, so a deserialized Item can
        /// still be null.
        /// </summary>
        public AddGroupInfoResponse(GroupInfoItemData item)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public AddGroupInfoResponse(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// Reads the one field that WriteProperties writes, under the Item name.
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

/*
 * Returns every group info item as an array of nested data pipe objects under the Items name.
 */
using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection
{
    public class GetGroupInfoCollectionResponse : Response
    {
        public GroupInfoItemData[] Items { get; private set; }

        /// <summary>
        /// A null array throws ArgumentNullException, while an empty array is stored as it is.
        /// There is no parameterless constructor, so Items is set either here or by ReadProperties.
        /// </summary>
        public GetGroupInfoCollectionResponse(GroupInfoItemData[] items)
        {
            Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        public GetGroupInfoCollectionResponse(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// Reads the same Items array that WriteProperties writes.
        /// </summary>
        protected override void ReadProperties(IDataPipeReader reader)
        {
            Items = reader.ReadDataPipeObjectArray<GroupInfoItemData>(nameof(Items));
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteDataPipeObjectArray(nameof(Items), Items);
        }
    }
}

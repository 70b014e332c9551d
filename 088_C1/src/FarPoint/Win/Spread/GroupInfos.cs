using System.Collections.ObjectModel;

namespace FarPoint.Win.Spread
{
    /// <summary>The look of one level of grouped rows.</summary>
    public class GroupInfo : StyleInfo
    {
    }

    /// <summary>The looks of a sheet's grouping levels, the first for the outermost.</summary>
    public class GroupInfoCollection : Collection<GroupInfo>
    {
    }

    public partial class SheetView
    {
        /// <summary>The looks of the sheet's grouping levels.</summary>
        public GroupInfoCollection GroupInfos { get; set; } = new GroupInfoCollection();
    }
}

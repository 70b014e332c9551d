using System.Collections.ObjectModel;

namespace FarPoint.Win.Spread
{
    /// <summary>The look of one level of grouped rows.</summary>
    public class GroupInfo : StyleInfo
    {
    }

    /// <summary>The looks of a sheet's grouping levels, the first for the outermost.</summary>
    [System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.GroupInfoCollectionCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public class GroupInfoCollection : Collection<GroupInfo>
    {
    }

    public partial class SheetView
    {
        /// <summary>The looks of the sheet's grouping levels.</summary>
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public GroupInfoCollection GroupInfos { get; set; } = new GroupInfoCollection();
    }
}

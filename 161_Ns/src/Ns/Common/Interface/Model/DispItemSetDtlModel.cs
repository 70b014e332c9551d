using Ns.Common.Interface.Model.Base;

namespace Ns.Common.Interface.Model;

public class DispItemSetDtlModel : DispItemSetDtlBaseModel
{
    /// <summary>The basic item (表示項目基礎) that this detail row shows, where one is set.</summary>
    public DispItemBasicModel dispItemBasicModel { get; set; }
}

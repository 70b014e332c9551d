/// <summary>
/// Declares shared enums for row-change kinds and import item kinds, plus ConnectType, which holds
/// four negative integer type codes, -1 to -4.
/// </summary>
public enum ActiveRowChangeType
{
    LinkChange, DataChange, BothChange, None
};
public enum ImportItemType
{
    KjnMaster, JgyMaster, PaymentData, JgyRouhoMaster
}
namespace Galvetix.Controls.DB.UI
{
    /// <summary>
    /// つなげる途中の文字列
    /// </summary>
    public static class ConnectType
    {
        public const int TYPE_ADD = -1;
        public const int TYPE_SUBSTRACT = -2;
        public const int TYPE_ITEMCONNECT = -3;
        public const int TYPE_ITEMADD = -4;
    }
}

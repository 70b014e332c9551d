namespace Valtatia.PcsServicePlugins.OpenText.Dto
{
    /// <summary>
    /// The message type named in an interchange's UNH segment.
    /// </summary>
    public enum EdiMessageType
    {
        Orders,
        Control,
        Invoice
    }

    /// <summary>
    /// The kind of purchase order the BGM segment names (220 standard, 224 rush).
    /// </summary>
    public enum EdiOrderState
    {
        StandardPO,
        RushPO
    }
}

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Ways a shape moves in the z-order.
    /// </summary>
    public enum ZOrderType
    {
        BringToFront,
        SendToBack,
        BringForward,
        SendBackward,
    }
}

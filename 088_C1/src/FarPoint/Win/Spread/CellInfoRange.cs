using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A block of copied cells as the clipboard holds it; the ribbon's paste buttons look for its type.
    /// The grid's copy puts none there yet (README).
    /// </summary>
    [Serializable]
    public class CellInfoRange
    {
    }
}

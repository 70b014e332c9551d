using System;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Specifies the vertical visibility for DateTraINfigator Control.
    /// </summary>
    [Serializable]
    public enum VerticalFlags
    {
        /// <summary> The vertical layout is HeaderOnly. </summary>
        HeaderOnly = 0,
        /// <summary> The vertical layout is DayOnly. </summary>
        DayOnly,
        /// <summary> The vertical layout is Both. </summary>
        Both,
    }
}

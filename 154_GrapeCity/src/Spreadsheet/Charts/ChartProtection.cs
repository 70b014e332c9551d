using System;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the chart protection.
    /// </summary>
    [Flags]
    public enum ChartProtection
    {
        /// <summary>
        /// Specifies no protection.
        /// </summary>
        None = 0,

        /// <summary>
        /// Specifies chart object protection.
        /// </summary>
        ChartObject = 1,

        /// <summary>
        /// Specifies data protection.
        /// </summary>
        Data = 2,

        /// <summary>
        /// Specifies formatting protection.
        /// </summary>
        Formatting = 4,

        /// <summary>
        /// Specifies selection protection.
        /// </summary>
        Selection = 8,

        /// <summary>
        /// Specifies user interface protection.
        /// </summary>
        UserInterface = 16,

        /// <summary>
        /// Specifies the default protection.
        /// </summary>
        Default = ChartObject | Data | Formatting | Selection | UserInterface,
    }
}

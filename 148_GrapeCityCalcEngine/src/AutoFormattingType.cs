namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Number format ids that a formula's result takes from its operands.
    /// </summary>
    internal static class AutoFormattingType
    {
        /// <summary>
        /// No format of its own: the result is shown in General format.
        /// </summary>
        internal const int General = 0;
    }
}

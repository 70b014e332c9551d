namespace C1.WPF.SpreadSheet.DorviRo3D
{
    /// <summary>
    /// The legend label position.
    /// </summary>
    public enum LegendLabelPosition
    {
        /// <summary>
        /// The labels are at the far position.
        /// </summary>
        Far,

        /// <summary>
        /// The labels are at the near position.
        /// </summary>
        Near
    }
}

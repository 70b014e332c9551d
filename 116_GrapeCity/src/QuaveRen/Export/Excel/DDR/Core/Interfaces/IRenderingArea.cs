namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces
{
    /// <summary>
    /// The Rendering Area Interface.
    /// Allows access to record excel range. Defines methods, which can add hyperlink and
    /// vary overflow properties of the rendering area.
    /// </summary>
    internal interface IRenderingArea
    {
        /// <summary>
        /// Gets the <see cref="IExcelRange"/> object, which contains information about
        /// excel range of the current rendering area.
        /// </summary>
        IExcelRange Range { get; }

        /// <summary>
        /// Gets the value indicating if the current rendering area has vertical overflow.
        /// </summary>
        bool HasOverflowVertical { get; }

        /// <summary>
        /// Gets the value indicating if the current rendering area has horizontal overflow.
        /// </summary>
        bool HasOverflowHorizontal { get; }

        /// <summary>
        /// Gets the value indicating if the current rendering area has overflow.
        /// </summary>
        bool HasOverflow { get; }

        /// <summary>
        /// Adds the shape hyperlink.
        /// </summary>
        /// <param name="address">The hyperlink address.</param>
        /// <param name="shape">The shape to apply hyperlink to.</param>
        void AddShapeHyperlink(string address, object shape);
    }
}

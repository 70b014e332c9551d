namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Extension methods to help working with <see cref="C1DragHelperMode" />.
    /// </summary>
    internal static class C1DragHelperModeExtensions
    {
        /// <summary>
        /// Determines if a <see cref="C1DragHelperMode"/> allows translation on x-axis.
        /// </summary>
        /// <param name="mode">The drag mode.</param>
        /// <returns>True if the mode allows translation on x-axis, false otherwise.</returns>
        public static bool TranslateX(this C1DragHelperMode mode)
        {
            // The mode is read as bit flags: 1 is X, 2 is Y, 4 is inertia, 8 is rail X and 16 is
            // rail Y. A value of 3 allows free movement on both axes without inertia or wheel
            // rails. Only the low eight bits survive the byte cast.
            return ((byte)mode & 1) == 1;
        }

        /// <summary>
        /// Determines if a <see cref="C1DragHelperMode"/> allows translation on y-axis.
        /// </summary>
        /// <param name="mode">The drag mode.</param>
        /// <returns>True if the mode allows translation on y-axis, false otherwise.</returns>
        public static bool TranslateY(this C1DragHelperMode mode)
        {
            return ((byte)mode & 2) == 2;
        }

        /// <summary>
        /// Determines if a <see cref="C1DragHelperMode"/> allows interial movements.
        /// </summary>
        /// <param name="mode">The drag mode.</param>
        /// <returns>True if the mode allows interial movements, false otherwise.</returns>
        public static bool IsInertial(this C1DragHelperMode mode)
        {
            return ((byte)mode & 4) == 4;
        }

        /// <summary>
        /// Determines if a <see cref="C1DragHelperMode"/> allows rail based translation (mouse wheel) on x-axis.
        /// </summary>
        /// <param name="mode">The drag mode.</param>
        /// <returns>True if the mode allows rail based translation (mouse wheel) on x-axis, false otherwise.</returns>
        public static bool TranslateRailX(this C1DragHelperMode mode)
        {
            return ((byte)mode & 8) == 8;
        }

        /// <summary>
        /// Determines if a <see cref="C1DragHelperMode"/> allows rail based translation (mouse wheel) on y-axis.
        /// </summary>
        /// <param name="mode">The drag mode.</param>
        /// <returns>True if the mode allows rail based translation (mouse wheel) on y-axis, false otherwise.</returns>
        public static bool TranslateRailY(this C1DragHelperMode mode)
        {
            return ((byte)mode & 16) == 16;
        }
    }
}

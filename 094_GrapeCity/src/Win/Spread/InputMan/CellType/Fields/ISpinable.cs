namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Spin contract for fields whose value steps up or down; the parameterless overloads use
    /// SpinIncrement as the step.
    /// </summary>
    internal interface ISpinable
    {
        /// <summary>
        /// When you use the SpinUp or SpinDown methods for value changes,
        /// Get or Set the wheel update quantity.
        /// </summary>
        [SRDescription("ISpinable.SpinIncrement")]
        int SpinIncrement { get; set; }

        /// <summary>
        /// To increase the value by the field limitation value from the maximum position that can be entered in the focus field,
        /// then decrease the value by using the spin increment from the minimum position
        /// which can be entered in the focus field.
        /// </summary>
        void SpinDown();

        /// <summary>
        /// To increase the value by the field limitation value from the maximum position that can be entered in the focus field,
        /// then decrease the value entered in the focus field.
        /// </summary>
        /// <param name="increment">Value to increment or decrement.</param>
        void SpinDown(int increment);

        /// <summary>
        /// To increase the value by the field limitation value from the maximum position that can be entered in the focus field,
        /// then increase the value by using the spin increment from the minimum position
        /// which can be entered in the focus field.
        /// </summary>
        void SpinUp();

        /// <summary>
        /// To increase the value by the field limitation value from the maximum position that can be entered in the focus field,
        /// then increase the value by using the specified value from the minimum position
        /// which can be entered in the focus field.
        /// </summary>
        /// <param name="increment">Value to increment or decrement.</param>
        void SpinUp(int increment);

        /// <summary>
        /// Accumulate decrease the value by using the spin increment.
        /// </summary>
        /// <param name="increment">Value to increment or decrement.</param>
        /// <param name="wrap">
        /// <para>true: To modify the increment value by using the limitation value.</para>
        /// <para>false: Stop when the value is less than the limitation value of increment.</para>
        /// </param>
        void Spin(int increment, bool wrap);
    }
}

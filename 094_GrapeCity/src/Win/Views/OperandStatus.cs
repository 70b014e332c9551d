namespace GrapeCity.Win.Views
{
    /// <summary>
    /// State of a calculator operand.
    /// </summary>
    internal enum OperandStatus
    {
        /// <summary>After normal input, this means normal state.</summary>
        Normal,
        /// <summary>When you delete all characters using the BackSpace or Delete key input etc., this means the empty state.</summary>
        Empty,
        /// <summary>When the value of operand exceeds double value or selects the none operand, the operation display the error individually selecting the operand field.</summary>
        Error,
    }
}

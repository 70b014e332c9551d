namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Save the information about the currently entered operator.
    /// </summary>
    internal enum OperatorType
    {
        /// <summary>Addition enter the state.</summary>
        Plus,

        /// <summary>Subtraction enter the state.</summary>
        Minus,

        /// <summary>Multiplication enter the state.</summary>
        Multiply,

        /// <summary>Division enter the state.</summary>
        Divide,

        /// <summary>Result output Complete state.</summary>
        Equal,

        /// <summary>State that the Operator not been specified.</summary>
        None
    }
}

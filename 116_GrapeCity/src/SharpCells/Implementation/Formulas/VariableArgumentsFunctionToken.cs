/*
 * Function token with id FuncVar whose argument count is stored per instance and can be set,
 * rather than being fixed by the function.
 */
namespace GrapeCity.SharpCells.Implementation.Formulas
{
    internal class VariableArgumentsFunctionToken : FunctionToken
    {
        private int numberOfArguments;

        public VariableArgumentsFunctionToken(ExcelFunctionNumber excelFunctionNumber)
            : base(FormulaTokenId.FuncVar, excelFunctionNumber)
        {
        }

        /// <summary>
        /// The count starts at 0 until something assigns it.
        /// </summary>
        override public int NumberOfArguments
        {
            get
            {
                return numberOfArguments;
            }

            set
            {
                numberOfArguments = value;
            }
        }
    }
}

/*
 * Rewrites a parsed formula so that calls stored as the generic add-in function are bound to the
 * function found by their name text. The evaluate overrides return their token unchanged, except
 * the function override. Initialize must run first on a thread: it sets the Context that the
 * function override reads when it rebinds user-defined function names.
 */
using System;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;

namespace Infragistics.Documents.Excel.FormulaUtilities
{
    /// <summary>
    /// Utility that finds and replaces the tAddIn function tokens with the matched known functions.
    /// </summary>
    internal class AddInFunctionResolver : FormulaTokenEvaluator<FormulaToken>
    {
        #region Fields

        /// <summary>
        /// ThreadStatic gives each thread its own lazily created resolver, so a Context set on one
        /// thread never leaks into evaluation on another.
        /// </summary>
        [ThreadStatic]
        private static AddInFunctionResolver _instance;

        #endregion Fields

        #region Constructors

        private AddInFunctionResolver()
        {
        }

        #endregion Constructors

        #region Methods

        #region Public methods

        /// <summary>
        /// Reuses the thread's instance and overwrites Context on every call, so the returned
        /// resolver works against the most recently passed context.
        /// </summary>
        public static AddInFunctionResolver Initialize(FormulaContext context)
        {
            if (_instance == null)
                _instance = new AddInFunctionResolver();

            _instance.Context = context;

            return _instance;
        }

        #endregion Public methods

        #region Protected methods

        /// <summary>
        /// Operators, operands and parentheses need no resolution, so this and the other overrides
        /// hand back the token as given.
        /// </summary>
        protected override FormulaToken EvaluateBinaryOperatorToken(BinaryOperatorToken token, FormulaToken firstOperand, FormulaToken secondOperand)
        {
            return token;
        }

        protected override FormulaToken EvaluateFunctionToken(IFunctionToken token, FormulaToken functionName, FormulaToken[] arguments)
        {
            // Only tokens still marked as the add-in function are rewritten; any other function
            // passes through.
            if (token.Function == Function.AddInFunction)
            {
                NameToken functionNameToken = functionName as NameToken;
                // If the name is not a NameToken or has no Name text, the token keeps the add-in
                // function.
                if (functionNameToken != null && functionNameToken.Name != null)
                {
                    token.Function = Function.GetFunction(functionNameToken.Name);

                    // Resolve user defined function names against the add-in functions workbook reference.
                    NamedReferenceBase namedReference = functionNameToken.NamedReference;

                    // Names whose reference is a user-defined function are rebound to the same
                    // name and scope looked up through the workbook's add-in functions workbook
                    // reference, passing true.
                    if (namedReference.Type == NamedReferenceType.UserDefinedFunction)
                        functionNameToken.NamedReference = Context.Workbook.AddInFunctionsWorkbookReference.GetNamedReference(namedReference.Name, namedReference.Scope, true);
                }
            }

            // The interface token's underlying FormulaToken is the result.
            return token.FormulaToken;
        }

        protected override FormulaToken EvaluateOperandToken(OperandToken token)
        {
            return token;
        }

        protected override FormulaToken EvaluateParenToken(ParenToken token, FormulaToken contents)
        {
            return token;
        }

        protected override FormulaToken EvaluateUnaryOperatorToken(UnaryOperatorToken token, FormulaToken operand)
        {
            return token;
        }

        #endregion Protected methods

        #endregion Methods
    }
}

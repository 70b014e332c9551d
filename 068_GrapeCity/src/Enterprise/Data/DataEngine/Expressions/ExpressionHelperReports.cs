namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
    using GrapeCity.Enterprise.Data.Expressions;

    public static class ExpressionHelperReports
    {
        /// <summary>
        /// Returns an expression evaluating the value of the field as it is declared in the data source.
        /// </summary>
        /// <param name="expression">An expression containing a reference to a field (in the form 'Fields!Field')</param>
        /// <returns>The expression's field reference or null if the expression does not contain a field reference.</returns>
        public static ExpressionInfo ResolveFieldReference(this ExpressionInfo expression)
        {
            return expression.FindReference("Fields");
        }
    }
}

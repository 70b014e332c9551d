namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Used when validating report parameters.  Exposes the current parameter being validated.
    /// </summary>
    internal class ParameterValidationContext
    {
        /// <summary>
        /// Constructs a ParameterValidationContext instance.
        /// </summary>
        /// <param name="parameter">The parameter currently being validated.</param>
        public ParameterValidationContext(GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.Parameter parameter)
        {
            // Wraps the parameter so a validator reads it through the Parameter property.
            _parameter = parameter;
        }

        /// <summary>
        /// Gets the current parameter being validated.
        /// </summary>
        public GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.Parameter Parameter
        {
            get { return _parameter; }
        }

        #region Fields

        /// <summary>
        /// The parameter currently being validated.
        /// </summary>
        private GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.Parameter _parameter;
        #endregion // Fields
    }
}

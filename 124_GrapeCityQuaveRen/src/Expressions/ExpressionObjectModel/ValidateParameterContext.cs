/*
 * Holds one Parameter, set once in the constructor and exposed only through a read-only property.
 */
namespace GrapeCity.QuaveRen.Expressions.ExpressionObjectModel
{
	internal class ValidateParameterContext
	{
		private Parameter _parameter;

		public ValidateParameterContext(Parameter parameter)
		{
			_parameter = parameter;
		}

		public Parameter Parameter
		{
			get { return _parameter; }
		}
	}
}

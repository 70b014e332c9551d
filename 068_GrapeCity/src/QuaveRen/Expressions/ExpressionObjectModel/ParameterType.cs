namespace GrapeCity.QuaveRen.Expressions.ExpressionObjectModel
{
	/// <summary>
	/// Defines definition for the parameter itself.
	/// </summary>
	public enum ParameterType
	{
		/// <summary>
		/// Boolean value type.
		/// </summary>
		Boolean,

		/// <summary>
		/// DateTime value type.
		/// </summary>
		DateTime,

		/// <summary>
		/// Integer value type.
		/// </summary>
		Integer,

		/// <summary>
		/// Floating point number value type.
		/// </summary>
		Float,

		/// <summary>
		/// String value type.
		/// </summary>
		String
	}
}

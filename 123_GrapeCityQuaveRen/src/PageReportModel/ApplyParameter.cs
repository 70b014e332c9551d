using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	///   Describes a parameter value applied by a user interaction.
	/// </summary>
	public sealed class ApplyParameter
	{
		/// <summary>
		///   Initializes a new instance of the <see cref="ApplyParameter"/> class.
		/// </summary>
		public ApplyParameter()
		{
		}

		/// <summary>
		///   Gets or sets the name of the parameter.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		///   Gets or sets the way the value is applied to the parameter.
		/// </summary>
		public ApplyParameterType Type { get; set; }

		/// <summary>
		///   Gets or sets the value applied to the parameter.
		/// </summary>
		public ExpressionInfo Value { get; set; }
	}
}

using System.Xml.Serialization;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines a bucket or segment of a color range.
	/// </summary>
	public sealed class MapBucket
	{
		/// <summary>
		/// Gets or sets the starting value.
		/// </summary>
		public ExpressionInfo StartValue { get; set; }

		/// <summary>
		/// Gets or sets the ending value.
		/// </summary>
		public ExpressionInfo EndValue { get; set; }
	}
}

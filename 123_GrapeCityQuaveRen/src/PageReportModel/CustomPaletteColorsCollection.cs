using System.Collections.ObjectModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a collection of CustomPaletteColors
	/// </summary>
	/// <seealso cref="System.Collections.ObjectModel.Collection{GrapeCity.Enterprise.Data.Expressions.ExpressionInfo}" />
	public class CustomPaletteColorsCollection : Collection<ExpressionInfo>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CustomPaletteColorsCollection"/> class.
		/// </summary>
		public CustomPaletteColorsCollection()
		{
		}
	}
}

/*
 * An ordered list of color expressions with no behavior beyond Collection.
 */
using System.Collections.ObjectModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public class CustomPaletteColorsCollection : Collection<ExpressionInfo>
	{
	}
}

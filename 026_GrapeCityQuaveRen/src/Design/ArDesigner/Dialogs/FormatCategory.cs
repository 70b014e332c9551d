/*
 * Lists the format categories and the border line styles offered by the format dialog.
 */
namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	enum FormatCategory
	{
		General,
		Number,
		Currency,
		Date,
		Time,
		Percentage,
		Custom
	}

	enum FormatDialogBorderLineStyle
	{
		/// <summary>
		/// Undefined is -1, so None is 0 and the following styles count up from 1.
		/// </summary>
		Undefined = -1,
		None,
		Solid,
		Dash,
		Dot,
		DashDot,
		DashDotDot,
		Double,
		ThickSolid,
		ThickDash,
		ThickDot,
		ThickDashDot,
		ThickDashDotDot,
		ThickDouble,
		ExtraThickSolid
	}
}

using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors
{
	/// <summary>
	/// Expression editor of style properties: an inherited style value counts as the default, so
	/// choosing it again in the drop-down, or leaving the expression unchanged, keeps it inherited
	/// instead of writing the value out.
	/// </summary>
	internal class StyleExpressionInfoTypeEditor : ExpressionInfoUITypeEditor
	{
		protected override bool IsDefaultValue(object value)
		{
			return (value as ExpressionInfo).IsInheritedValue();
		}
	}
}

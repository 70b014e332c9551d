using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	/// <summary>
	/// A field made of a plain list of expressions.
	/// </summary>
	public class SimpleField : EncodingField
	{
		public override FieldType Type => FieldType.Simple;

		public ExpressionInfoCollection Value { get; set; } = new ExpressionInfoCollection();
	}
}

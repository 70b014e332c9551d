using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	/// <summary>
	/// A field made of named subexpressions, keyed by subfield name.
	/// </summary>
	public class ComplexField : EncodingField
	{
		public override FieldType Type => FieldType.Complex;

		public  Dictionary<string,ExpressionInfo> Subfields { get; set; } = new Dictionary<string, ExpressionInfo>();
	}
}

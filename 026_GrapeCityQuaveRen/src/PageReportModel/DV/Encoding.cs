using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	/// <summary>
	/// Base encoding holding a simple field only.
	/// </summary>
	public class Encoding
	{
		public SimpleField Field { get; set; } = new SimpleField();

		public ExpressionInfo[] GetExpressions()
		{
			// Returns a copy, so changing the array does not change the field.
			return Field.Value.ToArray();
		}
	}
}

using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	/// <summary>
	/// A value encoding whose field may be either simple or complex.
	/// </summary>
	public class ValueAggregateEncoding
	{
		/// <summary>
		/// Sets a string specifying the aggregate function.
		/// </summary>
		public AggregateType Aggregate { get; set; }

		public EncodingField Field { get; set; } = new SimpleField();

		public ExpressionInfo[] GetExpressions()
		{
			var result = new List<ExpressionInfo>();
			// Field must not be null, or this throws.
			switch (Field.Type)
			{
				case EncodingField.FieldType.Simple:
					{
						result.AddRange(((SimpleField)Field).Value);
						break;
					}

				case EncodingField.FieldType.Complex:
					{
						// Subfield names are dropped; dictionary value order is not guaranteed.
						result.AddRange(((ComplexField)Field).Subfields.Values);
						break;
					}

				// Any other field type contributes no expressions.
				default:
					{
						break;
					}
			}
			return result.ToArray();
		}

	}
}

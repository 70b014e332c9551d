/*
 * Holds three settings that control how data templates handle missing fields, incompatible types
 * in expressions and nulls in expressions. Each is a plain field with no checks and starts at its
 * enum's default value.
 */
namespace GrapeCity.Documents.Word
{
	public class DataTemplateOptions
	{
		private DataTemplateMissingFieldsHandling missingFieldsHandling;
		private DataTemplateExpressionIncompatibleTypesHandling incompatibleTypesHandling;
		private DataTemplateExpressionNullsHandling nullsHandling;

		public DataTemplateMissingFieldsHandling MissingFieldsHandling
		{
			get => missingFieldsHandling;
			set => missingFieldsHandling =value;
		}


		public DataTemplateExpressionIncompatibleTypesHandling ExpressionIncompatibleTypesHandling
		{
			get => this.incompatibleTypesHandling;
			set => incompatibleTypesHandling =value;
		}


		public DataTemplateExpressionNullsHandling ExpressionNullsHandling
		{
			get => this.nullsHandling;
			set => nullsHandling =value;
		}
	}
}

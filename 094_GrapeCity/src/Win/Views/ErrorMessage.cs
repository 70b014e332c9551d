/*
 * Each property fetches a calculator error text by resource key through SR on every read;
 * ArithmeticProcessor puts these texts into error operands.
 */
namespace GrapeCity.Win.Views
{
	internal class ErrorMessage
	{
		public static string DivideByZero
		{
			get
			{
				return SR.GetString("Calculator.DivideErrorMessage");
			}
		}
		public static string SQRTByNegtive
		{
			get
			{
				return SR.GetString("Calculator.SqrtErrorMessage");
			}
		}
		public static string Overflow
		{
			get
			{
				return SR.GetString("Calculator.OverflowErrorMessage");
			}
		}
		public static string InvalidInput
		{
			get
			{
				return SR.GetString("Calculator.PasteErrorMessage");
			}
		}
		public ErrorMessage()
		{
		}
	}
}

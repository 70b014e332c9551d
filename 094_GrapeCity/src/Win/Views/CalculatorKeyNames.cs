/*
 * Holds the key names that ArithmeticProcessor.ProcessOperation dispatches on and PopUpKeysLogic
 * returns. The names are matched as exact, case-sensitive strings, so a new key needs the same
 * text in both places.
 */
namespace GrapeCity.Win.Views
{
	internal class CalculatorKeyNames
	{
		public const string BackSpace = "BS";
		public const string Delete = "CE";
		public const string DeleteAll = "C";
		public const string Zero = "0";
		public const string One = "1";
		public const string Two = "2";
		public const string Three = "3";
		public const string Four = "4";
		public const string Five = "5";
		public const string Six = "6";
		public const string Seven = "7";
		public const string Eight = "8";
		public const string Nine = "9";
		public const string Sign = "+/-";
		public const string Point = ".";
		public const string Add = "+";
		public const string Minus = "-";
		public const string Multiply = "*";
		public const string Divide = "/";
		public const string SQRT = "SQRT";
		public const string Percent = "%";
		public const string Reciprocal = "1/x";
		public const string Equal = "=";
		public const string MemoryClear = "MC";
		public const string MemoryLoad = "MR";
		public const string MemoryPlus = "M+";
		public const string MemorySave = "MS";
		/// <summary>
		/// This has the same text as Minus. The processor treats "-" as a sign only when no operand
		/// has been typed.
		/// </summary>
		public const string NegtiveSign = "-";
		public CalculatorKeyNames()
		{
		}
	}
}

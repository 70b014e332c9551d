/*
 * Holds one font name, written with Unicode escapes, as a static string.
 */
namespace Infragistics.Documents.Excel
{
	internal static class UnicodeStrings
	{
		public static string MSPGothicJPName = "\uFF2D\uFF33\u0020\uFF30\u30B4\u30B7\u30C3\u30AF";
	}
}

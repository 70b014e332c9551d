/*
 * Splits a camel-case identifier into space-separated words for display, and returns null for null
 * or empty input.
 */
using System.Text;
namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal static class PromptHelper
	{
		public static string GeneratePrompt(string name)
		{
			bool flag = string.IsNullOrEmpty(name);
			string result;
			if (flag)
			{
				result = null;
			}
			else
			{
				StringBuilder stringBuilder = new StringBuilder(name.Length * 2);
				StringBuilder builder = stringBuilder.Append(name[0]);
				for (int i = 1; i < name.Length; i++)
				{
					bool flag2 = !char.IsUpper(name[i]);
					if (!flag2)
					{
						// A space goes in only where an uppercase letter follows a lowercase one,
						// so "FirstName" becomes "First Name" while a run like "ID" stays
						// together.
						bool flag3 = char.IsLower(name[i - 1]) && name[i - 1] != ' ';
						if (flag3)
						{
							stringBuilder.Append(' ');
						}
					}
					stringBuilder.Append(name[i]);
				}
				result = stringBuilder.ToString();
			}
			return result;
		}
	}
}

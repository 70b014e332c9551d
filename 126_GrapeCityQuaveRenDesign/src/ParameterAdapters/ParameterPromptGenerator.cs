/*
 * Builds a readable prompt from a parameter name by inserting a space wherever an uppercase letter
 * follows a lowercase one, so "StartDate" becomes "Start Date"; a null or empty name gives null.
 */
using System.Linq;
using System.Text;

namespace GrapeCity.QuaveRen.Design.ParameterAdapters
{
	internal static class ParameterPromptGenerator
	{
		public static string GeneratePrompt(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			var prompt = new StringBuilder(name.Length * 2);

			prompt.Append(name[0]);
			for (int i = 1; i < name.Length; i++)
			{
				if (char.IsUpper(name[i]) && char.IsLower(name[i - 1]) && (name[i - 1] != ' '))
				{
					prompt.Append(' ');
				}
				prompt.Append(name[i]);
			}
			return prompt.ToString();
		}
	}
}

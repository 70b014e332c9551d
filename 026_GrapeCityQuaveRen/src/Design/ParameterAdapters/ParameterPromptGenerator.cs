/*
 * Builds a display prompt from a parameter name by inserting a space wherever an uppercase letter
 * follows a lowercase one. CustomerId becomes Customer Id, while IDValue stays unchanged. A null
 * or empty name gives null.
 */
using System.Text;

namespace GrapeCity.QuaveRen.Design.ParameterAdapters
{
    internal static class ParameterPromptGenerator
    {
        public static string GeneratePrompt(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            var retval = new StringBuilder(name.Length * 2);
            retval.Append(name[0]);
            for (var i = 1; i < name.Length; i++)
            {
                if (char.IsUpper(name[i]) && char.IsLower(name[i - 1]) && name[i - 1] != ' ')
                {
                    retval.Append(' ');
                }
                retval.Append(name[i]);
            }
            return retval.ToString();
        }
    }
}

/*
 * Provides a description attribute that looks up its text in the resource manager by key, and a
 * link helper that trims surrounding whitespace and passes null through.
 */
using System.ComponentModel;
using System.Text;

namespace GrapeCity.QuaveRen.Document.Section
{
    [System.AttributeUsage(System.AttributeTargets.All)]
    internal class DescriptionRes : DescriptionAttribute
    {
        private readonly string _resourceName;
        
        internal DescriptionRes(string resourceName)
        {
            _resourceName = resourceName;
        }

        public override string Description
        {
            get
            {
                // The lookup runs on every read, so the text follows the current resource culture.
                return Resources.ResourceManager.GetString(_resourceName);
            }
        }
    }

    internal static class ActionUtils
    {
        public static string ProcessLink(string hyperlink)
		{
			if (hyperlink == null)
			{
				return null;
			}
			return hyperlink.Trim();
		}
    }
}

using System.Globalization;
using System.Reflection;
using System.Resources;

namespace GrapeCity.QuaveRen.Rdl.AssemblyResources
{
	/// <summary>
	/// Reads the report definition's messages. The message table (.resx) is not part of the
	/// sources, so a message that the assembly does not hold is given back as its name.
	/// </summary>
	internal sealed class KeyResourceManager : ResourceManager
	{
		public KeyResourceManager(string baseName, Assembly assembly) : base(baseName, assembly)
		{
		}

		public override string GetString(string name, CultureInfo culture)
		{
			try
			{
				return base.GetString(name, culture) ?? name;
			}
			catch (MissingManifestResourceException)
			{
				return name;
			}
		}
	}
}

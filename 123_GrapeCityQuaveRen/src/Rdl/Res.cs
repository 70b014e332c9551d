/*
 * Opens embedded resources of this assembly by a name relative to the GrapeCity.QuaveRen.Rdl
 * prefix, throwing instead of returning null when the resource is missing.
 */
using System;
using System.IO;
using System.Reflection;

namespace GrapeCity.QuaveRen.Rdl
{
	internal class Res
	{
		static private string Prefix = "GrapeCity.QuaveRen.Rdl";

		static private readonly Assembly Assembly = typeof(Res).Assembly;

		public static Stream GetStream(string resourceRelativeName)
		{
			// For example, "x.xsd" opens "GrapeCity.QuaveRen.Rdl.x.xsd".
			return Assembly.GetManifestResourceStream(Prefix + "." + resourceRelativeName) 
			       ?? throw new ArgumentOutOfRangeException(nameof(resourceRelativeName), 
			       	"Embedded resource not found: " + Prefix + "." + resourceRelativeName);
		}
	}
}

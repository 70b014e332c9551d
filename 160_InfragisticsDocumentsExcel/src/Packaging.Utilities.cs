using System;
using System.Collections.Generic;

namespace Infragistics.Documents.Core.Packaging
{
	/// <summary>Paths of the parts of a package and of the files its relationships point at.</summary>
	internal static class PackageUtilities
	{
		/// <summary>The name of the part a relationship points at, resolved against the part that holds the relationship.</summary>
		internal static Uri GetTargetPartPath(IPackageRelationship relationship)
		{
			return System.IO.Packaging.PackUriHelper.ResolvePartUri(relationship.SourceUri, relationship.TargetUri);
		}

		/// <summary>
		/// The path of <paramref name="toPath"/> relative to <paramref name="fromPath"/> (to its
		/// folder where <paramref name="fromPathIsFile"/>), its folders joined by
		/// <paramref name="separator"/>; the path as given where the two share no root.
		/// </summary>
		internal static string GetRelativePath(string fromPath, string toPath, char separator, bool fromPathIsFile)
		{
			char[] separators = { '\\', '/' };
			List<string> from = new List<string>(fromPath.Split(separators, StringSplitOptions.RemoveEmptyEntries));
			string[] to = toPath.Split(separators, StringSplitOptions.RemoveEmptyEntries);
			if (fromPathIsFile && from.Count > 0)
				from.RemoveAt(from.Count - 1);

			int common = 0;
			while (common < from.Count && common < to.Length && string.Equals(from[common], to[common], StringComparison.OrdinalIgnoreCase))
				common++;

			if (common == 0)
				return toPath;

			List<string> parts = new List<string>();
			for (int i = common; i < from.Count; i++)
				parts.Add("..");
			for (int i = common; i < to.Length; i++)
				parts.Add(to[i]);

			return string.Join(separator.ToString(), parts.ToArray());
		}
	}

	/// <summary>Uris of the targets of relationships.</summary>
	internal static class UriUtilities
	{
		/// <summary>An absolute uri where the text is one, else a relative one.</summary>
		internal static Uri CreateRelativeOrAbsoluteURI(string uriString)
		{
			return new Uri(uriString, UriKind.RelativeOrAbsolute);
		}
	}
}

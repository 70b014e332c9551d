/*
 * Turns a font configuration XML section into a FontsConfiguration by running six independent
 * extractors over the same element. Each extractor finds its own tag name with
 * GetElementsByTagName, which searches all descendants and not only direct children. The
 * extractors share no state, so they can run in any order. Each one skips entries with missing
 * attributes and keeps only the first entry for a repeated key. For folder and EUDC file paths,
 * %VAR% environment references are expanded before the value is used.
 */
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml;
using System;

namespace GrapeCity.QuaveRen.Configuration
{
	internal class FontFactoryConfigurationHandler : IConfigurationSectionHandler
	{
		public object Create(object parent, object configContext, XmlNode section)
		{
			XmlElement elem = section as XmlElement;
			// A section that is not an element, such as a comment or text node, makes the handler
			// return null instead of a configuration.
			if (elem == null)
			{
				return null;
			}
			return new FontsConfiguration(GetFolders(elem), GetFontLinks(elem), GetSubstitutes(elem),
				GetFallbackFonts(elem), GetDefaultEudc(elem), GetEudc(elem));
		}

		/// <summary>
		/// Maps each font name to its EUDC file, and the first AddEudcFont for a font wins. Font
		/// names are compared case-sensitively here, unlike in GetSubstitutes.
		/// </summary>
		private static IDictionary<string,string> GetEudc(XmlElement xml)
		{
			var eudc = new Dictionary<string, string>();
			var nodes = xml.GetElementsByTagName("AddEudcFont");
			for (int i = 0; i < nodes.Count; i++)
			{
				var node = nodes[i];
				string font = node?.Attributes["Font"]?.Value;
				string fileName = node?.Attributes["File"]?.Value;
				if (string.IsNullOrEmpty(fileName))
				{
					continue;
				}

				try
				{
					// Expansion runs only when the value holds '%'. If expansion throws, the whole
					// entry is skipped rather than kept unexpanded.
					if (fileName.Contains("%"))
					{
						fileName = Environment.ExpandEnvironmentVariables(fileName);
					}
				}
				catch
				{
					continue;
				}

				// The file is checked again after expansion, and Font is checked only here. An
				// element with File but no Font therefore adds nothing.
				if (!string.IsNullOrEmpty(font) && !string.IsNullOrEmpty(fileName) && !eudc.ContainsKey(font))
				{
					eudc.Add(font, fileName);
				}
			}
			return eudc;
		}

		/// <summary>
		/// Collects DefaultEudcFont File values in document order, dropping exact duplicates after
		/// expansion, so two spellings of the same path both stay.
		/// </summary>
		private static IList<string> GetDefaultEudc(XmlElement xml)
		{
			var defaultEudc = new List<string>();
			var nodes = xml.GetElementsByTagName("DefaultEudcFont");
			for (int i = 0; i < nodes.Count; i++)
			{
				string defaultEudcFile = nodes[i]?.Attributes["File"]?.Value;

				if (string.IsNullOrEmpty(defaultEudcFile))
				{
					continue;
				}

				try
				{
					if (defaultEudcFile.Contains("%"))
					{
						defaultEudcFile = Environment.ExpandEnvironmentVariables(defaultEudcFile);
					}
				}
				catch
				{
					continue;
				}

				if (!string.IsNullOrEmpty(defaultEudcFile) && !defaultEudc.Contains(defaultEudcFile))
				{
					defaultEudc.Add(defaultEudcFile);
				}
			}
			return defaultEudc;
		}

		private static IDictionary<string, IEnumerable<string>> GetFontLinks(XmlElement xml)
		{
			var links = new Dictionary<string, IEnumerable<string>>();
			var nodes = xml.GetElementsByTagName("AddFontLink");
			for (int i = 0; i < nodes.Count; i++)
			{
				var node = nodes[i];
				string font = node?.Attributes["Font"]?.Value;
				string fallbackList = node?.Attributes["List"]?.Value;
				if (!string.IsNullOrEmpty(font) && !string.IsNullOrEmpty(fallbackList) && !links.ContainsKey(font))
				{
					// For example, List="Arial, MS Gothic,," splits into "Arial", " MS Gothic", ""
					// and "". The empty pieces are dropped and the rest trimmed, giving ["Arial",
					// "MS Gothic"].
					links.Add(font, fallbackList.Split(',').Where(f => !string.IsNullOrEmpty(f)).Select(f => f.Trim()).ToList());
				}
			}
			return links;
		}

		/// <summary>
		/// Keeps SetFallbackFont names in document order, so the list order follows the
		/// configuration. Repeated names, compared case-sensitively, are added only once.
		/// </summary>
		private static IList<string> GetFallbackFonts(XmlElement xml)
		{
			var fallbackFonts = new List<string>();
			var nodes = xml.GetElementsByTagName("SetFallbackFont");
			for (int i = 0; i < nodes.Count; i++)
			{
				string font = nodes[i]?.Attributes["Font"]?.Value;
				if (!string.IsNullOrEmpty(font) && !fallbackFonts.Contains(font))
				{
					fallbackFonts.Add(font);
				}
			}
			return fallbackFonts;
		}

		private static IDictionary<string, string> GetSubstitutes(XmlElement xml)
		{
			// Substitute keys ignore case under the invariant culture. Font="arial" and
			// Font="Arial" are the same key, so only the first To value is kept.
			var substitutes = new Dictionary<string, string>(System.StringComparer.InvariantCultureIgnoreCase);
			var nodes = xml.GetElementsByTagName("Substitute");
			for (int i = 0; i < nodes.Count; i++)
			{
				var node = nodes[i];
				string font = node?.Attributes["Font"]?.Value;
				string fallback = node?.Attributes["To"]?.Value;
				if (!string.IsNullOrEmpty(font) && !string.IsNullOrEmpty(fallback) && !substitutes.ContainsKey(font))
				{
					substitutes.Add(font, fallback);
				}
			}
			return substitutes;
		}

		/// <summary>
		/// Lists each AddFolder path that exists when the section is parsed. When Recurse is "true"
		/// in any letter case, all of that folder's subfolders follow it directly. A path already
		/// in the list is not added again.
		/// </summary>
		private static IList<string> GetFolders(XmlElement xml)
		{
			var folders = new List<string>();
			var nodes = xml.GetElementsByTagName("AddFolder");
			for (int i = 0; i < nodes.Count; i++)
			{
				var node = nodes[i];
				string path = node?.Attributes["Path"]?.Value;
				string exploreSubfolders = node?.Attributes["Recurse"]?.Value;
				if (!string.IsNullOrEmpty(path))
				{
					try
					{
						if (path.Contains("%"))
						{
							path = Environment.ExpandEnvironmentVariables(path);
						}
					}
					catch
					{
						continue;
					}

					// Normalises the path through Uri; a path Uri cannot parse, such as a relative
					// one, is skipped.
					if (!Uri.TryCreate(path, UriKind.Absolute, out var uri))
					{
						continue;
					}
					// Folders are stored in the form LocalPath gives, so the duplicate checks
					// below compare these normalised paths.
					path = uri.LocalPath;
					if (Directory.Exists(path) && !folders.Contains(path))
					{
						folders.Add(path);
						if (exploreSubfolders?.ToLowerInvariant() == "true")
						{
							// Recursive enumeration can throw on inaccessible subfolders; the
							// subfolders of this folder are then skipped.
							try
							{
								foreach (string subfolder in Directory.GetDirectories(path, "*", SearchOption.AllDirectories))
								{
									if (!folders.Contains(subfolder))
									{
										folders.Add(subfolder);
									}
								}
							}
							catch (UnauthorizedAccessException)
							{
							}
						}
					}
				}
			}
			return folders;
		}
	}
}

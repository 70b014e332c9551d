using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
	/// <summary>
	/// Reads a theme in the form <see cref="XmlThemeWriter"/> writes it: Colors, Fonts, Images and
	/// Constants under a Theme root. Missing sections leave the theme's defaults.
	/// </summary>
	public sealed class XmlThemeReader
	{
		private static readonly Dictionary<string, Action<Colors, string>> ColorSetters = new Dictionary<string, Action<Colors, string>>
		{
			{ "Dark1", (c, v) => c.Dark1 = v },
			{ "Dark2", (c, v) => c.Dark2 = v },
			{ "Light1", (c, v) => c.Light1 = v },
			{ "Light2", (c, v) => c.Light2 = v },
			{ "Accent1", (c, v) => c.Accent1 = v },
			{ "Accent2", (c, v) => c.Accent2 = v },
			{ "Accent3", (c, v) => c.Accent3 = v },
			{ "Accent4", (c, v) => c.Accent4 = v },
			{ "Accent5", (c, v) => c.Accent5 = v },
			{ "Accent6", (c, v) => c.Accent6 = v },
			{ "Hyperlink", (c, v) => c.Hyperlink = v },
			{ "HyperlinkFollowed", (c, v) => c.HyperlinkFollowed = v }
		};

		/// <summary>
		/// Reads the theme file that <see cref="GrapeCity.QuaveRen.Rdl.Themes.XmlThemeWriter.WriteTheme(Theme, FileInfo)"/> wrote.
		/// </summary>
		public static Theme ReadTheme(FileInfo fileInfo)
		{
			using (var stream = fileInfo.OpenRead())
				return new XmlThemeReader().ReadTheme(stream);
		}

		public Theme ReadTheme(Stream stream)
		{
			var document = new XmlDocument { XmlResolver = null };
			document.Load(stream);
			var theme = new Theme();
			var root = document.DocumentElement;
			if (root == null || root.LocalName != "Theme")
				return theme;

			foreach (XmlElement section in root.ChildNodes.ChildElements())
			{
				switch (section.LocalName)
				{
					case "Colors":
						foreach (XmlElement color in section.ChildNodes.ChildElements())
						{
							if (ColorSetters.TryGetValue(color.LocalName, out var setter))
								setter(theme.Colors, color.InnerText);
						}
						break;
					case "Fonts":
						foreach (XmlElement font in section.ChildNodes.ChildElements())
						{
							var target = theme.Fonts[font.LocalName];
							if (target != null)
								ReadFont(font, target);
						}
						break;
					case "Images":
						foreach (XmlElement image in section.ChildNodes.ChildElements())
						{
							theme.Images.Add(new Image
							{
								Name = Child(image, "Name"),
								MIMEType = Child(image, "MIMEType"),
								ImageData = Convert.FromBase64String(Child(image, "ImageData") ?? string.Empty)
							});
						}
						break;
					case "Constants":
						foreach (XmlElement constant in section.ChildNodes.ChildElements())
						{
							var key = Child(constant, "Key");
							if (!string.IsNullOrEmpty(key))
								theme.ConstantsDictionary[key] = new ThemeConstant(key, Child(constant, "Value") ?? string.Empty, Child(constant, "Description"));
						}
						break;
				}
			}
			theme.IsEmpty = false;
			return theme;
		}

		private static void ReadFont(XmlElement element, Font font)
		{
			font.Family = Child(element, "Family") ?? font.Family;
			var style = Child(element, "Style");
			if (!string.IsNullOrEmpty(style))
				font.Style = style;
			var size = Child(element, "Size");
			if (!string.IsNullOrEmpty(size))
				font.Size = (Extensibility.Definition.Components.Length)size;
			var weight = Child(element, "Weight");
			if (!string.IsNullOrEmpty(weight))
				font.Weight = weight;
		}

		private static string Child(XmlElement element, string name)
		{
			return element[name]?.InnerText;
		}
	}

	internal static class XmlNodeListExtensions
	{
		/// <summary>The element children of a node list, skipping text, comments and whitespace.</summary>
		public static IEnumerable<XmlElement> ChildElements(this XmlNodeList nodes)
		{
			foreach (XmlNode node in nodes)
			{
				if (node is XmlElement element)
					yield return element;
			}
		}
	}
}

/*
 * Carries the font setup that a PDF font factory reads. A file mode configuration lists font
 * folders, name substitutions, font link chains, EUDC font links, a fallback font and a default
 * EUDC font. CreateGdiConfig instead returns a non-file configuration with empty lists and empty
 * strings. All fields are readonly and set once in a constructor, and the entry structs are small
 * immutable value holders.
 */
namespace GrapeCity.QuaveRen.Export.Pdf.Section.Config
{
	using System.Collections.Generic;

	/// <summary>
	/// Lightweight type encapulating configuration elements pertinent to a FontFactory
	/// </summary>
	sealed class FontFactoryConfiguration
	{
		/// <summary>
		/// True only for instances built by the internal list-taking constructor; the private
		/// constructor used by CreateGdiConfig leaves it false.
		/// </summary>
		public readonly bool FileMode;

		public readonly IList<FontFolderConfigEntry> FontFolders;
		public readonly IList<FontSubstituteEntry> Substitutes;
		public readonly IList<FontLinkEntry> FontLinks;
		public readonly string FallbackFont;
		public readonly IList<EudcFontLinkEntry> EudcFonts;
		public readonly string DefaultEudcFont;

		private FontFactoryConfiguration( )
		{
			FileMode = false;
			// Empty arrays rather than null, so a GDI configuration's lists can be enumerated
			// without null checks.
			FontFolders = new FontFolderConfigEntry[0];
			Substitutes = new FontSubstituteEntry[0];
			FontLinks = new FontLinkEntry[0];
			FallbackFont = string.Empty;
			EudcFonts = new EudcFontLinkEntry[0];
			DefaultEudcFont = string.Empty;
		}

		/// <summary>
		/// <para>Creates a file mode instance of this config</para>
		/// </summary>
		internal FontFactoryConfiguration( IList<FontFolderConfigEntry> fontFolders, 
			IList<FontSubstituteEntry> substitutes,
			IList<FontLinkEntry> fontLinks, string fallbackFont,
			IList<EudcFontLinkEntry> eudcFonts,
			string defaultEudcFont)
		{
			// The caller's lists are stored by reference with no null check, so later changes to
			// those lists show through here.
			FileMode = true;
			FontFolders = fontFolders;
			FallbackFont = fallbackFont;
			FontLinks = fontLinks;
			Substitutes = substitutes;
			EudcFonts = eudcFonts;
			DefaultEudcFont = defaultEudcFont;
		}


		public static FontFactoryConfiguration CreateGdiConfig()
		{
			return new FontFactoryConfiguration();
		}
	}

	/// <summary>
	/// As with the other entry structs, a default instance (for example an element of a new array)
	/// has null strings and, for FontLinkEntry, null Links.
	/// </summary>
	struct FontFolderConfigEntry
	{
		public readonly string Path;
		public readonly bool Recurse;

		public FontFolderConfigEntry(string path, bool recurse)
		{
			Path = path;
			Recurse = recurse;
		}
	}

	struct FontSubstituteEntry
	{
		public readonly string FontName;
		public readonly string To;

		public FontSubstituteEntry(string fontName, string to)
		{
			this.FontName = fontName;
			this.To = to;
		}
	}

	struct FontLinkEntry
	{
		public readonly string FontName;
		public readonly string[] Links;
		public readonly bool IsDefault;

		public FontLinkEntry(string fontName, string[] links, bool isDefault)
		{
			FontName = fontName;
			IsDefault = isDefault;
			Links = links;
		}
	}

	struct EudcFontLinkEntry
	{
		public readonly string FontName;
		public readonly string EudcFile;

		public EudcFontLinkEntry(string fontName, string eudcFile)
		{
			FontName = fontName;
			EudcFile = eudcFile;
		}
	}
}

using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Configuration
{
	/// <summary>
	/// Configuration item for Fonts.
	/// </summary>
	public sealed class FontsConfiguration
	{
		/// <summary>
		/// Contains a collection of folders defined as an element within the fonts element.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public readonly IEnumerable<string> Folders;

		/// <summary>
		/// Contains a map between an identification of instance of resources and a collection of folders.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public readonly IDictionary<string, IEnumerable<string>> FontLinks;

		/// <summary>
		/// Contains a map between an original font name and a replacement font name.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public readonly IDictionary<string, string> Substitutes;

		/// <summary>
		/// Contains a collection of font names defined as an element within the fonts element.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public readonly IEnumerable<string> FallbackFonts;

		/// <summary>
		/// Contains a collection of font names defined as an element within the fonts element.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public readonly IEnumerable<string> DefaultEudcFonts;

		/// <summary>
		/// Contains a collection of fonts by character codes defined as an element within the fonts element.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public readonly IDictionary<string, string> EudcFonts;

		/// <summary>
		/// The collections are stored by reference without copying or null checks, so any of them
		/// may be null and changes the caller makes later show through.
		/// </summary>
		internal FontsConfiguration(
			IEnumerable<string> folders,
			IDictionary<string, IEnumerable<string>> fontLinks,
			IDictionary<string, string> substitutes,
			IEnumerable<string> fallbackFonts,
			IEnumerable<string> defaultEudcFonts,
			IDictionary<string, string> eudcFonts)
		{
			Folders = folders;
			// Each key maps to a sequence of folders, going by the field's own comment.
			FontLinks = fontLinks;
			// Keys are the original font names and values the names that replace them.
			Substitutes = substitutes;
			FallbackFonts = fallbackFonts;
			DefaultEudcFonts = defaultEudcFonts;
			// Keys are the character codes and values the font names used for them.
			EudcFonts = eudcFonts;
		}
	}
}

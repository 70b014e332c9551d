/*
 * Holds one text element for bidi processing: its string value, its Unicode class set at
 * construction, and its level override.
 */
namespace GrapeCity.QuaveRen.Rendering.Bidi
{
	public struct CharType
	{
		public UnicodeClass UnicodeClass;
		public LevelOverride LevelOverride;
		public string Value;

		public CharType(string unicodeChar, LevelOverride levelOverride)
		{
			UnicodeClass = Helper.DetermineUnicodeClass(unicodeChar);
			Value = unicodeChar;
			LevelOverride = levelOverride;
		}
	}
}

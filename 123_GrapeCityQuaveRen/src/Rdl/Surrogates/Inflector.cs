using Humanizer;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	/// <summary>
	/// Turns the name of a collection member into the name of one of its items ("Columns" gives
	/// "Column") for the schema's collection elements; English inflection is Humanizer's.
	/// </summary>
	internal static class Inflector
	{
		public static string ToSingular(string word)
		{
			return word.Singularize(inputIsKnownToBePlural: false);
		}
	}
}

/*
 * Holds a shared lexicon for time span formats whose four tokens are runs of d, h, m or s, each
 * identified by a Keywords object. The lexicon is built once in the static constructor and, unlike
 * the date lexicon, registers no literal item.
 */
using C1.Framework.Text.Lexicons;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	internal abstract class TimeSpanFormatLexicons
	{
		internal sealed class Keywords
		{
			public static readonly object Day = "Day";
			public static readonly object Hour = "Hour";
			public static readonly object Minute = "Minute";
			public static readonly object Second = "Second";
		}
		
		static TimeSpanFormatLexicons()
		{
			CreateLexicons();
		}

		private static Lexicon _lexicon;

		public static Lexicon Lexicon
		{
			get { return _lexicon; }
		}

		private static void CreateLexicons()
		{
			_lexicon = new Lexicon();

			// Only lowercase letters are registered, each with a minimum run of one and no upper
			// limit.
			_lexicon.Add(new LexiconItem(Keywords.Day, new StringQuantityPattern("d", 1, int.MaxValue)));
			_lexicon.Add(new LexiconItem(Keywords.Hour, new StringQuantityPattern("h", 1, int.MaxValue)));
			_lexicon.Add(new LexiconItem(Keywords.Minute, new StringQuantityPattern("m", 1, int.MaxValue)));
			_lexicon.Add(new LexiconItem(Keywords.Second, new StringQuantityPattern("s", 1, int.MaxValue)));

			_lexicon.Repellency.Add(new Relation(Keywords.Day, Keywords.Day));
			_lexicon.Repellency.Add(new Relation(Keywords.Hour, Keywords.Hour));
			_lexicon.Repellency.Add(new Relation(Keywords.Minute, Keywords.Minute));
			_lexicon.Repellency.Add(new Relation(Keywords.Second, Keywords.Second));
		}
	}
}

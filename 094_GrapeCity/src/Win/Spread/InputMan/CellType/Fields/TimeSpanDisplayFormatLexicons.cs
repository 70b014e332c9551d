/*
 * Holds one shared Lexicon, built once by the static constructor, that recognizes runs of 'd',
 * 'h', 'm' and 's' as day, hour, minute and second tokens. TimeSpanDisplayFieldsBuilder uses it to
 * tokenize display patterns. Its Keywords objects act as the token IDs.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Text;
using C1.Framework.Text.Lexicons;

using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	internal abstract class TimeSpanDisplayFormatLexicons
	{
		#region Fields (1) 

		/// <summary>
		/// Assigned only in CreateLexicons, which the static constructor calls before any member is
		/// used.
		/// </summary>
		static Lexicon _lexicon;

		#endregion Fields 

		#region Constructors (1) 

		static TimeSpanDisplayFormatLexicons()
		{
			CreateLexicons();
		}

		#endregion Constructors 

		#region Properties (1) 

		public static Lexicon Lexicon
		{
			get
			{
				return _lexicon;
			}
		}

		#endregion Properties 

		#region Methods (1) 

		// Private Methods (1)

		private static void CreateLexicons()
		{
			_lexicon = new Lexicon();
			// Each item matches its letter with a count range of 1 to int.MaxValue. The builder
			// reads the length of the matched text as the field's digit count, so "ddd" becomes a
			// three-digit day field.
			_lexicon.Add(new LexiconItem(Keywords.Day, new StringQuantityPattern("d", 1, int.MaxValue)));
			_lexicon.Add(new LexiconItem(Keywords.Hour, new StringQuantityPattern("h", 1, int.MaxValue)));
			_lexicon.Add(new LexiconItem(Keywords.Minute, new StringQuantityPattern("m", 1, int.MaxValue)));
			_lexicon.Add(new LexiconItem(Keywords.Second, new StringQuantityPattern("s", 1, int.MaxValue)));
		}

		#endregion Methods 

		#region Nested Classes (1) 

		/// <summary>
		/// Each keyword is a single shared object used as a token ID, and builders compare IDs to
		/// it with == on object, which tests reference identity.
		/// </summary>
		internal sealed class Keywords
		{
			#region Fields (4) 

			public static readonly object Day = "Day";
			public static readonly object Hour = "Hour";
			public static readonly object Minute = "Minute";
			public static readonly object Second = "Second";

			#endregion Fields 
		}

		#endregion Nested Classes 
	}
}

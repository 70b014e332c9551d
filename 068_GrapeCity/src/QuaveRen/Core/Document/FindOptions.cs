namespace GrapeCity.QuaveRen.Core.Document
{
	/// <summary>
	/// Provides the options how to find the text in the document.
	/// </summary>
	public class FindOptions
	{
		/// <summary>
		/// All options default to false: case-insensitive, partial-word matches, forward search.
		/// </summary>
		private bool _matchCase;

		private bool _matchWholeWord;

		/// <summary>
		/// When set, the search runs backwards from the visible match.
		/// </summary>
		private bool _reverse;

		/// <summary>
		/// Gets or sets whether to find the matches if they occur as a whole word only.
		/// </summary>
		public bool MatchWholeWord
		{
			get
			{
				return _matchWholeWord;
			}
			set
			{
				_matchWholeWord = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to match the case of the matching text.
		/// </summary>
		public bool MatchCase
		{
			get
			{
				return _matchCase;
			}
			set
			{
				_matchCase = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to search from the visible match backwards.
		/// </summary>
		public bool Reverse
		{
			get
			{
				return _reverse;
			}
			set
			{
				_reverse = value;
			}
		}
	}
}

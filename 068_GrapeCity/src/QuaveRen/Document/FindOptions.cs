namespace GrapeCity.QuaveRen.Document
{
	/// <summary>
	/// Represents search options.
	/// </summary>
	public class FindOptions
	{
		/// <summary>
		/// All three options start false, giving a forward search that ignores case and matches
		/// parts of words.
		/// </summary>
		private bool matchCase;
		private bool matchWholeWord;
		private bool reverse;
		/// <summary>
		/// Specifies whether the search targets whole words only.
		/// </summary>
		public bool MatchWholeWord
		{
			get { return matchWholeWord; }
			set { matchWholeWord = value; }
		}
		/// <summary>
		/// Specifies whether the case should be taken into account when searching.
		/// </summary>
		public bool MatchCase
		{
			get { return matchCase; }
			set { matchCase = value; }
		}
		/// <summary>
		/// Specifies whether the search should be done in reverse order.
		/// </summary>
		public bool Reverse
		{
			get { return reverse; }
			set { reverse = value; }
		}
		/// <summary>
		/// Search options constructor
		/// </summary>
		public FindOptions()
		{
		}
	}
}

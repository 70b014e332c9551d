/*
 * An immutable record of one template problem: a message (null for a reserved-keyword tag), the
 * find result locating the tag, and a position (the key length, or -1 for reserved-keyword tags).
 */
namespace GrapeCity.Documents.Core
{
	internal class TemplateMatch
	{
		private readonly string text;
		private readonly GrapeCity.Documents.Word.FindResult result;
		private readonly int position;

		public TemplateMatch(string text, GrapeCity.Documents.Word.FindResult result, int position)
		{
			this.text = text;
			this.result = result;
			this.position = position;
		}

		public string Text
		{
			get { return this.text; }
		}

		public GrapeCity.Documents.Word.FindResult Result
		{
			get { return this.result; }
		}

		public int Position
		{
			get { return this.position; }
		}
	}
}

namespace GrapeCity.QuaveRen.Export.Text.Page
{
	/// <summary>
	/// What the text export lays the page out with: the size of a character cell in twips, the paddings' handling and
	/// the line ending (from <see cref="Settings"/>). Written from its callers.
	/// </summary>
	internal sealed class TxtSettings
	{
		public int CharWidthInTwips { get; set; }

		public int CharHeightInTwips { get; set; }

		public PaddingsType HorizontalPaddings { get; set; }

		public string LineEnding { get; set; }
	}
}

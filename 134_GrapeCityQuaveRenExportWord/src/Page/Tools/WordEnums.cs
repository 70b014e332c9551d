namespace GrapeCity.QuaveRen.Export.Word.Page.Tools
{
	/// <summary>
	/// The document properties the Word HTML head carries; each name is written as its
	/// "o:" element (written from its callers).
	/// </summary>
	internal enum DocumentProperties
	{
		Author,
		LastAuthor,
		Category,
		Revision,
		Pages,
		Generator,
	}

	/// <summary>The part of a table whose style is asked for (written from its callers).</summary>
	internal enum TableItem
	{
		Table,
		Cell,
	}
}

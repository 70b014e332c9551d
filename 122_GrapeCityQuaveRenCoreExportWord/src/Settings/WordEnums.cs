namespace GrapeCity.QuaveRen.Core.Export.Word.Settings
{
	/// <summary>
	/// Word version whose layout rules the document asks for (written from its callers): the
	/// value is Word's compatibility mode number, which the settings part is given.
	/// </summary>
	public enum DocumentCompatibilityVersion
	{
		Word2007 = 12,
		Word2010 = 14,
		Word2013 = 15
	}

	/// <summary>
	/// Format of the Word export: an HTML-based document or an Open XML package (written from its
	/// callers).
	/// </summary>
	public enum FileFormat
	{
		Html,
		OOXML
	}
}

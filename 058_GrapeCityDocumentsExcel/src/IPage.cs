namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// A separate set of six header and footer sections, used for even pages or the first page.
  /// </summary>
  public interface IPage
  {
		/// <summary>
		///  Represents a header or footer on the left side of sheet.
		/// </summary>
		IHeaderFooter LeftHeader { get; }

		/// <summary>
		///  Represents a header or footer at the center of sheet.
		/// </summary>
		IHeaderFooter CenterHeader { get; }

		/// <summary>
		///  Represents a header or footer on the right side of sheet.
		/// </summary>
		IHeaderFooter RightHeader { get; }

		/// <summary>
		///  Represents a header or footer on the left side of sheet.
		/// </summary>
		IHeaderFooter LeftFooter { get; }

		/// <summary>
		///  Represents a footer at the center of sheet.
		/// </summary>
		IHeaderFooter CenterFooter { get; }

		/// <summary>
		///  Represents a footer on the right side of sheet.
		/// </summary>
		IHeaderFooter RightFooter { get; }
	}
}

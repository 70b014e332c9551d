using GrapeCity.Documents.Common;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.Documents.Pdf.TextMap
{
	/// <summary>
	/// Specifies how text is deleted.
	/// </summary>
	public enum DeleteTextMode
	{
		/// <summary>
		/// The text is deleted.
		/// </summary>
		Standard,
		/// <summary>
		/// The text is deleted and the space it took is preserved.
		/// </summary>
		PreserveSpace
	}

	/// <summary>
	/// Called for each found text position.
	/// </summary>
	/// <param name="fp">The found position.</param>
	public delegate void FindTextCallback(FoundPosition fp);

	/// <summary>
	/// The result of a hit test.
	/// </summary>
	public struct HitTestInfo
	{
		/// <summary>
		/// The position in the text map.
		/// </summary>
		public MapPos Pos;
		/// <summary>
		/// The bounds of the hit character.
		/// </summary>
		public Quadrilateral Bounds;
		/// <summary>
		/// Whether the point is inside the character.
		/// </summary>
		public bool IsInside;
	}

	/// <summary>
	/// Text attributes.
	/// </summary>
	public interface ITextAttrs
	{
		/// <summary>
		/// Gets the font.
		/// </summary>
		GrapeCity.Documents.Pdf.Text.Font Font { get; }
		/// <summary>
		/// Gets the font size.
		/// </summary>
		float FontSize { get; }
		/// <summary>
		/// Gets the text rendering mode.
		/// </summary>
		TextRenderingMode RenderingMode { get; }
		/// <summary>
		/// Gets the stroke color.
		/// </summary>
		Color? StrokeColor { get; }
		/// <summary>
		/// Gets the fill color.
		/// </summary>
		Color? NonstrokeColor { get; }
	}

	/// <summary>
	/// A character in a text line.
	/// </summary>
	public interface ITextChar
	{
		/// <summary>
		/// Gets the index of the character in the line text.
		/// </summary>
		int Index { get; }
		/// <summary>
		/// Gets the length of the character in the line text.
		/// </summary>
		int Length { get; }
	}

	/// <summary>
	/// A line of text.
	/// </summary>
	public interface ITextLine : IReadOnlyList<ITextChar>
	{
		/// <summary>
		/// Gets the paragraph containing the line.
		/// </summary>
		ITextParagraph Paragraph { get; }
		/// <summary>
		/// Gets the run fragments of the line.
		/// </summary>
		IReadOnlyList<ITextRunFragment> RunFragments { get; }
		/// <summary>
		/// Gets the text of the line.
		/// </summary>
		string Text { get; }
		/// <summary>
		/// Gets the coordinates of a range of characters.
		/// </summary>
		Quadrilateral GetCoords(int startIndex, int count);
		/// <summary>
		/// Gets the coordinates of the line.
		/// </summary>
		Quadrilateral GetCoords();
		/// <summary>
		/// Gets the points of a range of characters.
		/// </summary>
		PointF[] GetPoints(int startIndex, int count);
		/// <summary>
		/// Gets the points of the line.
		/// </summary>
		PointF[] GetPoints();
		/// <summary>
		/// Gets the text of a range of characters.
		/// </summary>
		string GetText(int startIndex, int count);
	}

	/// <summary>
	/// The text map of a page.
	/// </summary>
	public interface ITextMap : IReadOnlyList<ITextLine>
	{
		/// <summary>
		/// Gets a value indicating whether the map is invalid.
		/// </summary>
		bool Invalid { get; }
		/// <summary>
		/// Gets the page.
		/// </summary>
		Page Page { get; }
		/// <summary>
		/// Gets the paragraphs.
		/// </summary>
		IReadOnlyList<ITextParagraph> Paragraphs { get; }
		/// <summary>
		/// Gets the coordinates of a line fragment.
		/// </summary>
		Quadrilateral GetCoords(TextLineFragment tlf);
		/// <summary>
		/// Gets the points of a line fragment.
		/// </summary>
		PointF[] GetPoints(TextLineFragment tlf);
		/// <summary>
		/// Gets the text of a line fragment.
		/// </summary>
		string GetText(TextLineFragment br);
		/// <summary>
		/// Gets the whole text.
		/// </summary>
		string GetText();
		/// <summary>
		/// Finds the text position at a point.
		/// </summary>
		HitTestInfo HitTest(float x, float y);
		/// <summary>
		/// Gets the word at a position.
		/// </summary>
		void GetWord(MapPos pos, out int start, out int length, out Quadrilateral bounds);
		/// <summary>
		/// Finds text.
		/// </summary>
		void FindText(FindTextParams tp, FindTextCallback callback);
		/// <summary>
		/// Gets the fragment between two positions.
		/// </summary>
		void GetFragment(MapPos startPos, MapPos endPos, out TextMapFragment fragment, out string text);
		/// <summary>
		/// Gets the fragment from the start to a position.
		/// </summary>
		void GetFragmentToPos(MapPos pos, out TextMapFragment fragment, out string text);
		/// <summary>
		/// Gets the fragment from a position to the end.
		/// </summary>
		void GetFragmentFromPos(MapPos pos, out TextMapFragment fragment, out string text);
		/// <summary>
		/// Gets the whole fragment.
		/// </summary>
		void GetFragment(out TextMapFragment fragment, out string text);
		/// <summary>
		/// Deletes the text of a fragment.
		/// </summary>
		void DeleteText(TextMapFragment fragment, DeleteTextMode mode);
		/// <summary>
		/// Replaces the text of a fragment.
		/// </summary>
		void ReplaceText(TextMapFragment fragment, string text, GrapeCity.Documents.Text.Font font = null, float? fontSize = default);
	}
}

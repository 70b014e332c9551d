using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout.Areas;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Result type of executing layout generation task.
	/// </summary>
	public interface ILayoutTree : IDisposable
	{
		/// <summary>
		/// Enumerates all pages in page layout.
		/// </summary>
		IEnumerable<ILayoutPage> Pages { get; }

		/// <summary>
		/// Gets the meta-data dictionary for the layout tree.
		/// </summary>
		IMetadataDictionary MetadataDictionary { get; }

		/// <summary>
		/// Gets the master report object for this layout tree.
		/// </summary>
		IReport MasterReport { get; }

		/// <summary>
		/// Gets the page layout object with given index.
		/// </summary>
		/// <param name="index">Index of page within page layout.</param>
		/// <returns>Page layout object with given index.</returns>
		ILayoutPage this[int index] { get; }

		/// <summary>
		/// Gets the number of page layout objects in root area.
		/// </summary>
		int PageCount { get; }

		/// <summary>
		/// Gets report evaluation message.
		/// </summary>
		string EvaluationMessage { get; }
	}

	/// <summary>
	/// Represents page layout object.
	/// </summary>
	public interface ILayoutPage
	{
		/// <summary>
		/// Gets the page number.
		/// </summary>
		int PageNumber { get; }

		/// <summary>
		/// Indicates if this is the last page in document.
		/// </summary>
		bool IsLastInDocument { get; }

		/// <summary>
		/// Gets page body area.
		/// </summary>
		ILayoutArea BodyArea { get; }

		/// <summary>
		/// Gets the total width of a page.
		/// </summary>
		float Width { get; }

		/// <summary>
		/// Get the total height of a page.
		/// </summary>
		float Height { get; }

		/// <summary>
		/// Gets the page header area.
		/// </summary>
		ILayoutArea Header { get; }

		/// <summary>
		/// Gets the page footer area.
		/// </summary>
		ILayoutArea Footer { get; }

		/// <summary>
		/// Gets the index of the group this page belongs to.
		/// </summary>
		int GroupIndex { get; }

		/// <summary>
		/// Calculate evaluation area bounds on the page.
		/// </summary>
		/// <param name="includePageMargins">Indicates if area bounds should include margins options.</param>
		/// <param name="evalPosition">Position for evaluation area.</param>
		/// <returns>Evaluation area bounds.</returns>
		RectangleF CalculateEvaluationBounds(bool includePageMargins = true, EvalPosition evalPosition = EvalPosition.Bottom);
	}

	/// <summary>
	/// Represents report page layout.
	/// </summary>
	public interface IReportLayout : IDisposable
	{
		/// <summary>
		/// Enumerates all pages in page layout.
		/// </summary>
		IEnumerable<ILayoutPage> Pages { get; }

		/// <summary>
		/// Enumerates all pages in page layout with a limit.
		/// </summary>
		IEnumerable<ILayoutPage> PagesLimited(int limit);

		/// <summary>
		/// Gets the meta-data dictionary for the layout tree.
		/// </summary>
		IMetadataDictionary MetadataDictionary { get; }

		/// <summary>
		/// Gets report evaluation message.
		/// </summary>
		string EvaluationMessage { get; }
	}

	/// <summary>
	/// A report layout that also tells the colour and font of its evaluation message.
	/// </summary>
	public interface IReportLayoutExt : IReportLayout
	{
		Color EvaluationMessageColor { get; }

		GrapeCity.QuaveRen.Drawing.FontInfo EvaluationMessageFont { get; }
	}
}

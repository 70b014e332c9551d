using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Document.Section.Document.Filters
{
	/// <summary>
	/// Basic interface for filters to obtain data from pages.
	/// </summary>
	public interface IFilteredPage
	{
		/// <summary>
		/// Unique identifier for define original page in FilteredDocument.
		/// </summary>
		Guid PageIdentifier { get; }

		/// <summary>
		///     The <see cref="CanvasItem" /> items on the page.
		/// </summary>
		IList<CanvasItem> CanvasItems { get; }

		/// <summary>
		/// Collections of fonts info.
		/// </summary>
		FontsCollection Fonts { get; }

		/// <summary>
		/// Evaluated object bounds.
		/// Used when QuaveRen render in Free or Evaluation mode.
		/// </summary>
		/// <remarks>
		/// Logotype size and position.
		/// </remarks>
		RectangleF EvaluationBounds { get; }

		/// <summary>
		/// Evaluated message.
		/// Used when QuaveRen render in Free or Evaluation mode.
		/// </summary>
		/// <remarks>
		/// Logotype text.
		/// </remarks>
		string[] EvaluationMessage { get; }

		/// <summary>
		/// Indicating that print document in Free or Evaluation mode.
		/// </summary>
		bool IsEval { get; }

		/// <summary>
		/// Represents page bookmarks
		/// </summary>
		IList Bookmarks { get; }

		/// <summary>
		/// Returns the margins of the page.
		/// </summary>
		Margins Margins { get; }

		/// <summary>
		/// Returns the width of the page.
		/// </summary>
		float Width { get; }

		/// <summary>
		/// Returns the height of the page.
		/// </summary>
		float Height { get; }

		/// <summary>
		/// Returns the units of measure for the page.
		/// </summary>
		Units Units { get; }

		/// <summary>
		/// Returns the <see cref="PageOrientation"/>.
		/// </summary>
		PageOrientation Orientation { get; }

		/// <summary>
		/// Returns the page size.
		/// </summary>
		SizeF Size { get; }
	}
}

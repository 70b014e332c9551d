// Contracts of the formatted-text box layout that its callers name and no part declares, written
// from those callers: the containing block that ContainingBlockFactory hands out (LayoutBox2),
// the border styles the box decoration parses, the states of a link box, and a table cell's
// vertical alignment.
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
	/// <summary>
	/// The root block of a laid-out HTML fragment: measured within a size, reset for a new
	/// measure, placed and drawn by its host (rich text box, designer).
	/// </summary>
	public interface IContainingBlock
	{
		PointF Location { get; set; }
		SizeF Size { get; }
		bool HasSortedChildren { get; }
		SizeF Measure(SizeF maxSize);
		void Reset();
		void Draw(GraphicsRenderContext context);
	}

	/// <summary>The CSS border styles.</summary>
	internal enum BorderStyle
	{
		None,
		Hidden,
		Dotted,
		Dashed,
		Solid,
		Double,
		Groove,
		Ridge,
		Inset,
		Outset
	}

	/// <summary>The state of a link, mapped to its CSS pseudo-class.</summary>
	internal enum LinkState
	{
		Normal,
		Visited,
		Hover,
		Focus,
		Active
	}
}

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables
{
	/// <summary>The vertical alignment of a table cell's content.</summary>
	internal enum VerticalAlignment
	{
		Baseline,
		Top,
		Middle,
		Bottom
	}
}

// Contracts of the formatted-text layout (flow, containers, paging, border drawing), moved out of
// BarCodes/_ar_.cs: they name the layout boxes (Box, LineBox, ContainingBlock, BoxInfo) and come in with them.
namespace GrapeCity.QuaveRen.FormattedText
{
    using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
    using GrapeCity.QuaveRen.PageReportModel;

    /// <summary>
    /// Item placed in formatted-text content, sized against its containing block.
    /// </summary>
    internal interface IFormattedTextContentRangeItem
    {
        Length Width { get; }
        Length Height { get; }
        ContainingBlock ContainingBlock { get; }
    }
}
namespace GrapeCity.QuaveRen.FormattedText.Layout
{
	using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
	using System.Collections.Generic;
	using System.Drawing;




	internal interface IContainer
	{
		/// <summary>
		/// Returns actual size of children flow
		/// </summary>
		SizeF ChildSize {get;}

		/// <summary>
		/// Returns maximum size of children flow
		/// </summary>
		SizeF MaxSize { get; }

		/// <summary>
		/// Returns a parent container
		/// </summary>
		IContainer Parent { get; }

        /// <summary>
        /// Returns the direct children of a container.
        /// </summary>
        IList<Box> Children { get; }

        /// <summary>
        /// Returns current offset of child content
        /// </summary>
        PointF CurrentOffset { get; }
	}
}
namespace GrapeCity.QuaveRen.FormattedText.Layout
{
	using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
	using System.Collections.Generic;
	using System.Drawing;

	/// <summary>
	/// Text-layout flow that places line boxes, floats and positioned boxes, and also exposes the
	/// paging rules of IPaged.
	/// </summary>
	internal interface IFlow : IContainer, IPaged
	{
		/// <summary>
		/// Resets flow
		/// </summary>
		void Reset();

		/// <summary>
		/// Requests line box for current flow
		/// </summary>
		/// <param name="box"></param>
		/// <returns></returns>
		LineBox RequestLineBox(Box box);

		/// <summary>
		/// Resizes line box and returns resized linebox if success
		/// Otherwise returns null
		/// </summary>
		/// <param name="linebox"></param>
		/// <param name="box"></param>
		/// <param name="size"></param>
		/// <returns></returns>
		LineBox ResizeLineBox(LineBox linebox, Box box, SizeF size);

		/// <summary>
		/// Commits line box
		/// </summary>
		/// <param name="lineBox"></param>
		/// <param name="isFullLine"></param>
		void CommitLineBox(LineBox lineBox, bool isFullLine);

		/// <summary>
		/// Returns a list of lineboxes of the flow.
		/// </summary>
		IList<LineBox> Lines { get; }

		/// <summary>
		/// Establishes floatbox for flow
		/// </summary>
		/// <param name="box"></param>
		void EstablishFloatBox(Box box);

		/// <summary>
		/// Returns a list of float boxes of the flow.
		/// </summary>
		IList<Box> Floats { get; }

		/// <summary>
		/// Requests for clearance of left, right and both floats.
		/// </summary>
		/// <param name="clearance"></param>
		bool RequestFloatClearance(Clearance clearance);

		/// <summary>
		/// Positioned boxes are tracked apart from Lines and Floats and are listed in
		/// PositionedBoxes.
		/// </summary>
		void EstablishPositionedBox(Box box);
		IList<Box> PositionedBoxes { get; }

		/// <summary>
		/// Gets first reserved size of left and top
		/// </summary>
		SizeF TopLeftOffset { get;}

		/// <summary>
		/// Gets first reserved sieze of float and one linebos
		/// </summary>
		SizeF BottomRightOffset { get;}
	}
}
namespace GrapeCity.QuaveRen.FormattedText.Layout
{
	using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
	using System.Collections.Generic;

	/// <summary>
	/// Paging rules for a container: widow and orphan minimums and page break settings before,
	/// after and inside it.
	/// </summary>
	internal interface IPaged
	{
		/// <summary>
		/// Min number of lines shown after a page break
		/// </summary>
		int OrphanMinimum { get;}

		/// <summary>
		/// Min number of lines shown before a page break
		/// </summary>
		int WidowMinimum { get;}

		/// <summary>
		/// Page break type before
		/// </summary>
		PageBreak PageBreakBefore { get; }

		/// <summary>
		/// Page break type after
		/// </summary>
		PageBreak PageBreakAfter { get; }

		/// <summary>
		/// Page break type inside
		/// </summary>
		PageBreak PageBreakInside { get; }

		/// <summary>
		/// Returns children list sorted by levels
		/// </summary>
		List<Box> SortedChildren { get; }

		/// <summary>
		/// Checks whether container content can overflow
		/// </summary>
		bool ContentCanOverflow { get; }
	}
}
namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText.Layout
{
	using GrapeCity.QuaveRen.Drawing;
	using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
	using System.Drawing;

	/// <summary>
	/// Draws one side of a box border from start to end.
	/// </summary>
	internal interface IDrawingBorder
	{
		void DrawBorder(BoxInfo boxInfo, PointF start, PointF end, IDrawingCanvas canvas, BoxSide boxSide);
	}
}

using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Extensibility.Drawing;

#nullable enable
namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Represents the result of laying a content out.
	/// </summary>
	[StructLayout(LayoutKind.Auto)]
	public struct LayoutResult
	{
		private readonly ContentRange contentRange;
		/// <summary>
		/// Not readonly because SetLayoutStatus and the Continue setters change it in place; the
		/// other fields stay as built.
		/// </summary>
		private LayoutStatus layoutStatus;
		private readonly SizeFEx actualSize;
		private readonly ILayoutArea? area;

		/// <summary>
		/// Initializes a new instance of the <see cref="LayoutResult" /> class.
		/// </summary>
		/// <param name="contentRange">The range of <see cref="ILayoutBlock" /> involved in a layout. When null, it means that the whole content was affected.</param>
		/// <param name="layoutStatus">The layout status.</param>
		/// <param name="actualSize">The dimensions of the content involved in an operation.</param>
		public LayoutResult(ContentRange? contentRange, LayoutStatus layoutStatus, SizeFEx actualSize)
			: this(null, contentRange, layoutStatus, actualSize)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LayoutResult" /> class.
		/// </summary>
		/// <param name="area">The produced layout area or null where no layout content.</param>
		/// <param name="contentRange">The range of <see cref="ILayoutBlock" /> involved in a layout. When null, it means that the whole content was affected.</param>
		/// <param name="layoutStatus">The layout status.</param>
		/// <param name="actualSize">The dimensions of the content involved in an operation.</param>
		public LayoutResult(ILayoutArea? area, ContentRange? contentRange, LayoutStatus layoutStatus, SizeFEx actualSize)
		{
			// The short constructor passes null here, so results built through it never carry a
			// layout area.
			this.area = area;
			this.contentRange = contentRange;
			this.layoutStatus = layoutStatus;
			this.actualSize = actualSize;
		}

		/// <summary>
		/// Gets the range of contents related to a layout operation.
		/// </summary>
		/// <value>The range of contents.</value>
		public ContentRange? ContentRange => contentRange;

		/// <summary>
		/// Gets the layout status of content layouting.
		/// </summary>
		/// <value>The layout status.</value>
		public LayoutStatus LayoutStatus => layoutStatus;

		/// <summary>
		/// Method is internal used and should not be used anyhow.
		/// </summary>
		public void SetLayoutStatus(LayoutStatus value)
		{
			// Mutates this copy only; as a struct, a result held in a variable or array slot is
			// changed, but one read through a property getter is a temporary and the change is
			// lost.
			layoutStatus = value;
		}

		/// <summary>
		/// Gets the dimensions of the region which are occupied by the layout result.
		/// </summary>
		/// <value>The actual size.</value>
		public SizeFEx ActualSize => actualSize;

		/// <summary>
		/// Gets the produced layout area if any.
		/// </summary>
		/// <value>The layout area.</value>
		public ILayoutArea? LayoutArea => area;

		/// <summary>
		/// Creates the instance of the <see cref="LayoutResult"/> indicating nothing were laid out.
		/// </summary>
		/// <returns>Instance of the <see cref="LayoutResult"/> indicating nothing were laid out.</returns>
		public static LayoutResult EmptyResult() => new LayoutResult(null, LayoutStatus.NoContent, default);

		/// <summary>
		/// Creates the instance of the <see cref="LayoutResult"/> indicating nothing were laid out.
		/// </summary>
		/// <param name="actualSize">The minimum size of the output area. Can be <see cref="SizeF.Empty" />.</param>
		public static LayoutResult EmptyResult(SizeFEx actualSize) => new LayoutResult(null, LayoutStatus.NoContent, actualSize);

		/// <summary>
		/// Creates the instance of the <see cref="LayoutResult"/> indicating that there is nothing left to layout.
		/// </summary>
		/// <returns>Instance of the <see cref="LayoutResult"/> indicating nothing were laid out.</returns>
		public static LayoutResult CompleteResult() => new LayoutResult(null, LayoutStatus.Done, default);

		/// <summary>
		/// Gets a value indicating whether something were actually laid out.
		/// </summary>
		/// <value><see langword="true" /> if something were actually laid out; otherwise, <see langword="false" />.</value>
		public bool HasContent => layoutStatus.HasFlag(LayoutStatus.HasContent) || layoutStatus.HasFlag(LayoutStatus.Done);

		/// <summary>
		/// Gets or sets a value indicating whether the laid out contents can be formatted horizontally further.
		/// </summary>
		/// <value>
		///   <see langword="true" /> if the laid out contents can be formatted horizontally further; otherwise, <see langword="false" />.
		/// </value>
		public bool ContinueHorizontally
		{
			get => layoutStatus.HasFlag(LayoutStatus.MoreHorizontal);

			// Asking for more horizontal content contradicts Done, so Done is swapped for
			// HasContent first; otherwise Complete would stay true next to MoreHorizontal.
			set
			{
				if (value)
				{
					if (layoutStatus.HasFlag(LayoutStatus.Done))
					{
						layoutStatus &= ~LayoutStatus.Done;
						layoutStatus |= LayoutStatus.HasContent;
					}

					layoutStatus |= LayoutStatus.MoreHorizontal;
				}
				else
				{
					// Clearing the flag leaves Done or HasContent as they are, so a cleared result
					// does not become complete again.
					layoutStatus &= ~LayoutStatus.MoreHorizontal;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the laid out contents can be formatted vertically further.
		/// </summary>
		/// <value>
		///   <see langword="true" /> if the laid out contents can be formatted vertically further; otherwise, <see langword="false" />.
		/// </value>
		public bool ContinueVertically
		{
			get => layoutStatus.HasFlag(LayoutStatus.MoreVertical);

			// Same rule as ContinueHorizontally: Done is replaced by HasContent before
			// MoreVertical is set, so HasContent stays true while Complete turns false.
			set
			{
				if (value)
				{
					if (layoutStatus.HasFlag(LayoutStatus.Done))
					{
						layoutStatus &= ~LayoutStatus.Done;
						layoutStatus |= LayoutStatus.HasContent;
					}

					layoutStatus |= LayoutStatus.MoreVertical;
				}
				else
				{
					// Only MoreVertical is removed; a Done taken away by the setter is not
					// restored.
					layoutStatus &= ~LayoutStatus.MoreVertical;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether there should be an implicit vertical page break.
		/// </summary>
		/// <value>
		///   <see langword="true" /> if there should be an implicit vertical page break; otherwise, <see langword="false" />.
		/// </value>
		public bool ImpliedVerticalBreak => layoutStatus.HasFlag(LayoutStatus.NoContent) &&
			layoutStatus.HasFlag(LayoutStatus.MoreVertical) && !layoutStatus.HasFlag(LayoutStatus.ForcedVerticalBreak);

		/// <summary>
		/// Gets a value indicating whether a vertical page break was forced by a layout engine.
		/// </summary>
		/// <value>
		///   <see langword="true" /> if a vertical page break was forced by a layout engine; otherwise, <see langword="false" />.
		/// </value>
		public bool ForcedVerticalBreak => layoutStatus.HasFlag(LayoutStatus.ForcedVerticalBreak);

		/// <summary>
		/// Gets a value indicating whether the contents is laid out completely.
		/// </summary>
		/// <value>
		///   <see langword="true" /> if the contents is laid out completely; otherwise, <see langword="false" />.
		/// </value>
		public bool Complete => layoutStatus.HasFlag(LayoutStatus.Done);

		/// <summary>
		/// Gets a value indicating whether this instance indicating nothing were layed out.
		/// </summary>
		/// <value><see langword="true" /> if this instance indicating nothing were layed out; otherwise, <see langword="false" />.</value>
		public bool IsEmpty => layoutStatus == LayoutStatus.NoContent;

		/// <summary>
		/// Sets the range of contents of the result.
		/// </summary>
		public LayoutResult SetRange(ContentRange range) => new LayoutResult(area, range, LayoutStatus, ActualSize);
	}
}

using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Extensibility.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// The result of layout of a single item.
	/// </summary>
	[StructLayout(LayoutKind.Auto)]
	public struct LayoutResult
	{
		#region Fields
		/// <summary>
		/// Status is the one mutable field, changed through SetLayoutStatus and the Continue
		/// setters.
		/// </summary>
		private readonly IContentRange contentRange;
		private LayoutStatus layoutStatus;
		private readonly SizeFEx actualSize;
		private readonly ILayoutArea area;
		#endregion

		#region Constructors

		public LayoutResult(IContentRange contentRange, LayoutStatus layoutStatus, SizeFEx actualSize)
			: this((ILayoutArea)null, contentRange, layoutStatus, actualSize)
		{
		}

		public LayoutResult(ILayoutArea area, IContentRange contentRange, LayoutStatus layoutStatus, SizeFEx actualSize)
		{
			this.area = area;
			this.contentRange = contentRange;
			this.layoutStatus = layoutStatus;
			this.actualSize = actualSize;
		}
		#endregion

		#region Properties

		/// <summary>
		/// The layout items that was laid out
		/// </summary>
		public IContentRange ContentRange { get { return contentRange; } }

		public LayoutStatus LayoutStatus
		{
			get
			{
				return layoutStatus;
			}
		}

		public void SetLayoutStatus(LayoutStatus value)
		{
			layoutStatus = value;
		}

		/// <summary>
		/// The actual size of the layout item laid out
		/// </summary>
		public SizeFEx ActualSize { get { return actualSize; } }

		/// <summary>
		/// Return layout area which is associated with the result
		/// </summary>
		public ILayoutArea LayoutArea
		{
			get
			{
				return area;
			}
		}
		#endregion

		#region Methods

		public static LayoutResult EmptyResult()
		{
			return new LayoutResult(null, LayoutStatus.NoContent, new SizeFEx());
		}

		public static LayoutResult EmptyResult(SizeFEx actualSize)
		{
			return new LayoutResult(null, LayoutStatus.NoContent, actualSize);
		}

		public static LayoutResult CompleteResult()
		{
			return new LayoutResult(null, LayoutStatus.Complete, new SizeFEx());
		}

		public bool HasContent
		{
			get
			{
				// Checked by bit, so a status holding SomeContent or Complete alongside other flags
				// still has content.
				return ((layoutStatus & LayoutStatus.SomeContent) == LayoutStatus.SomeContent) || ((layoutStatus & LayoutStatus.Complete) == LayoutStatus.Complete);
			}
		}

		public bool ContinueHorizontally
		{
			get
			{
				return ((layoutStatus & LayoutStatus.ContinueHorizontally) == LayoutStatus.ContinueHorizontally);
			}
			set
			{
				if (value)
				{
					// Continuing means the item is no longer finished, so Complete is swapped for
					// SomeContent before the in-progress bit is set.
					if ((layoutStatus & LayoutStatus.Complete) == LayoutStatus.Complete)
					{
						layoutStatus &= ~LayoutStatus.Complete;
						layoutStatus |= LayoutStatus.SomeContent;
					}
					layoutStatus |= LayoutStatus.ContinueHorizontally;
				}
				else
				{
					// Clearing leaves the SomeContent bit set by a previous true, so Complete is not
					// restored.
					layoutStatus &= ~LayoutStatus.ContinueHorizontally;
				}
			}
		}

		public bool ContinueVertically
		{
			get
			{
				return ((layoutStatus & LayoutStatus.ContinueVertically) == LayoutStatus.ContinueVertically);
			}
			set
			{
				if (value)
				{
					if ((layoutStatus & LayoutStatus.Complete) == LayoutStatus.Complete)
					{
						layoutStatus &= ~LayoutStatus.Complete;
						layoutStatus |= LayoutStatus.SomeContent;
					}
					layoutStatus |= LayoutStatus.ContinueVertically;
				}
				else
				{
					layoutStatus &= ~LayoutStatus.ContinueVertically;
				}
			}
		}

		public bool ImpliedVerticalBreak
		{
			get
			{
				// A vertical break is implied only when nothing was placed, vertical work is still
				// pending and no break was forced.
				return ((layoutStatus & LayoutStatus.NoContent) == LayoutStatus.NoContent) &&
							   ((layoutStatus & LayoutStatus.ContinueVertically) == LayoutStatus.ContinueVertically) &&
							   ((layoutStatus & LayoutStatus.ForcedVerticalPageBreak) != LayoutStatus.ForcedVerticalPageBreak);
			}
		}

		public bool ForcedVerticalBreak
		{
			get
			{
				return (layoutStatus & LayoutStatus.ForcedVerticalPageBreak) == LayoutStatus.ForcedVerticalPageBreak;
			}
		}

		public bool Complete
		{
			get
			{
				return (layoutStatus & LayoutStatus.Complete) == LayoutStatus.Complete;
			}
		}

		public bool IsEmpty
		{
			get
			{
				// Exact match, so NoContent combined with any other flag is not empty.
				return layoutStatus == LayoutStatus.NoContent;
			}
		}

		/// <summary>
		/// Sets the range of contents of the result.
		/// </summary>
		public LayoutResult SetRange(ContentRange range)
		{
			return new LayoutResult(area, range, LayoutStatus, ActualSize);
		}

		#endregion
	}
}

using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Used to return information about the result when ILayoutManager.HitTest is
	/// called.
	/// </summary>
	public struct HitTestInfo
	{
		private readonly HitTestResult result;
		private readonly IReportItem reportItem;
		private readonly string interactiveAreaId;
		private readonly string data;

		/// <summary>
		/// Owner, area id and data are kept only when both the area and its content range are
		/// non-null; otherwise all three are null and only the result is stored.
		/// </summary>
		public HitTestInfo(HitTestResult result, ILayoutArea underlyingArea, string interactiveAreaID, string data)
		{
			this.result = result;
			if (underlyingArea != null)
			{
				IContentRange contentRange = underlyingArea.ContentRange;
				if (contentRange != null)
				{
					// Reads ContentRange a second time instead of using the local; both reads must
					// return the same range for the null check above to protect this one.
					this.reportItem = underlyingArea.ContentRange.Owner;
					this.interactiveAreaId = interactiveAreaID;
					this.data = data;
				}
				else
				{
					this.reportItem = null;
					this.interactiveAreaId = null;
					this.data = null;
				}
			}
			else
			{
				this.reportItem = null;
				this.interactiveAreaId = null;
				this.data = null;
			}
		}

		public HitTestResult HitTestResult => this.result;

		/// <summary>
		/// Only the two interactive-area results accept events; any other non-zero result is in an
		/// area but does not.
		/// </summary>
		public bool AcceptsEvents => this.result == HitTestResult.InteractiveArea || this.result == HitTestResult.TooltipInteractiveArea;

		/// <summary>
		/// Any non-zero result counts as inside an area, so zero must stay the "outside" value.
		/// </summary>
		public bool IsInArea => this.result != 0;

		public IReportItem ReportItem => this.reportItem;

		public string InteractiveAreaId => this.interactiveAreaId;

		public string Data => this.data;
	}

	/// <summary>
	/// Used to describe a range of content of a report item.  Content here
	/// refers to items such as bytes, rows of text, pages etc.
	/// There are two special instances of content ranges:
	/// - ContentFragmentRange: the range represents an comleted range which was
	/// created by concatenating other ranges.  The resulting range can be used
	/// to look up the original content.
	/// - EmptyContentRange: the range represents some content which consists of
	/// no real content  (eg. conditional report items, items with visibility
	/// off), yet can carry some visualization (eg. styling, textbox with no
	/// content).
	/// </summary>
	[Serializable]
	public abstract class ContentRange : IContentRange
	{
		public abstract IReportItem Owner { get; }
	}

	/// <summary>
	/// Contains the information which context the layout occurs in.
	/// </summary>
	[StructLayout(LayoutKind.Auto)]
	public struct LayoutContext
	{
		public LayoutContext(ITextMetricsProvider metricsProvider, IContentRange contentRange, LayoutDirection direction, SizeF availableSize)
		{
			// Clears every auto-property's backing field first so the struct is fully assigned
			// before the setters run.
			this = default(LayoutContext);
			this.MetricsProvider = metricsProvider;
			ContentRange = contentRange;
			LayoutDirection = direction;
			AvailableSize = availableSize;
		}

		public ITextMetricsProvider MetricsProvider { get; private set; }

		public IContentRange ContentRange { get; private set; }

		public LayoutDirection LayoutDirection { get; private set; }

		public SizeF AvailableSize { get; private set; }


		/// <summary>
		/// Keeps the provider and direction and takes the new range, clamping each dimension to the
		/// smaller of actual and available size, e.g. actual 300x50 within available 200x100 gives
		/// 200x50.
		/// </summary>
		public LayoutContext AdjustFromResult(LayoutResult result)
		{
			return new LayoutContext(this.MetricsProvider, result.ContentRange, this.LayoutDirection,
				new SizeF(Math.Min(result.ActualSize.Width, this.AvailableSize.Width), Math.Min(result.ActualSize.Height, this.AvailableSize.Height)));
		}

		/// <summary>
		/// Both flags are tested by masking, so a direction carrying both bits is horizontal and
		/// vertical at once.
		/// </summary>
		public bool HorizontalLayout => (this.LayoutDirection & LayoutDirection.Horizontal) == LayoutDirection.Horizontal;

		public bool VerticalLayout => (this.LayoutDirection & LayoutDirection.Vertical) == LayoutDirection.Vertical;
	}

	/// <summary>
	/// Contains the information which context the layout occurs in.
	/// </summary>
	public struct LayoutInfo
	{
		public readonly ITextMetricsProvider TextMetricsProvider;

		public LayoutInfo(IReport report, ITargetDevice targetDevice, ITextMetricsProvider textMetrixProvider)
		: this(report, targetDevice, textMetrixProvider, null)
		{
		}

		/// <summary>
		/// Clears the struct first because assigning auto-properties needs it fully assigned; the
		/// three-argument overload passes a null callback.
		/// </summary>
		public LayoutInfo(IReport report, ITargetDevice targetDevice, ITextMetricsProvider textMetrixProvider, LayoutNotificationCallback notificationCallback)
		{
			this = default(LayoutInfo);
			TargetDevice = targetDevice;
			Report = report;
			NotificationCallback = notificationCallback;
			TextMetricsProvider = textMetrixProvider;
		}

		public ITargetDevice TargetDevice { get; set; }

		public IReport Report { get; set; }

		public LayoutNotificationCallback NotificationCallback { get; set; }
	}

	/// <summary>
	/// Defines the layout managers a LayoutContainer can support.  This
	/// attribute can be applied multiple times to a single class to signify
	/// that the class can host multiple types of layout managers.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class LayoutManagerAttribute : Attribute
	{
		private Type _layoutManagerType;

		/// <summary>
		/// Identifies the ILayoutManager that is associated with
		/// this ILayoutContainer class.
		/// </summary>
		public LayoutManagerAttribute(Type layoutManagerType)
		{
			// Rejects null at attribute construction, so LayoutManagerType is never null.
			if (layoutManagerType == null)
			{
				throw new ArgumentNullException("layoutManagerType");
			}
			_layoutManagerType = layoutManagerType;
		}

		/// <summary>
		/// ILayoutManager that is associated with this ILayoutContainer class.
		/// </summary>
		public Type LayoutManagerType
		{
			get { return _layoutManagerType; }
		}
	}

	/// <summary>
	/// Used to describe a result of the layout process started by Layout.
	/// </summary>
	[StructLayout(LayoutKind.Auto)]
	public struct LayoutResult
	{
		private readonly IContentRange contentRange;
		/// <summary>
		/// Not readonly, because SetLayoutStatus and the Continue setters change it in place; a
		/// copy of the struct does not see these changes.
		/// </summary>
		private LayoutStatus layoutStatus;
		private readonly SizeF actualSize;
		private readonly ILayoutArea area;

		public LayoutResult(IContentRange contentRange, LayoutStatus layoutStatus, SizeF actualSize)
		: this(null, contentRange, layoutStatus, actualSize)
		{
		}

		public LayoutResult(ILayoutArea area, IContentRange contentRange, LayoutStatus layoutStatus, SizeF actualSize)
		{
			this.area = area;
			this.contentRange = contentRange;
			this.layoutStatus = layoutStatus;
			this.actualSize = actualSize;
		}

		public IContentRange ContentRange => contentRange;

		public LayoutStatus LayoutStatus => layoutStatus;

		/// <summary>
		/// Mutates this value; calling it on a copy or a readonly field leaves the original
		/// untouched.
		/// </summary>
		public void SetLayoutStatus(LayoutStatus value)
		{
			layoutStatus = value;
		}

		public SizeF ActualSize => actualSize;

		public ILayoutArea LayoutArea => area;

		public static LayoutResult EmptyResult()
		{
			// Empty results have no range and zero size, and IsEmpty is true only while the status
			// stays exactly NoContent.
			return new LayoutResult(null, LayoutStatus.NoContent, new SizeF(default(float), default(float)));
		}

		public static LayoutResult EmptyResult(SizeF actualSize)
		{
			return new LayoutResult(null, LayoutStatus.NoContent, actualSize);
		}

		public static LayoutResult CompleteResult()
		{
			return new LayoutResult(null, LayoutStatus.Complete, new SizeF(default(float), default(float)));
		}

		/// <summary>
		/// True when either SomeContent or Complete is set, so a status downgraded by the Continue
		/// setters still counts as having content.
		/// </summary>
		public bool HasContent => (this.layoutStatus & LayoutStatus.SomeContent) == LayoutStatus.SomeContent || (this.layoutStatus & LayoutStatus.Complete) == LayoutStatus.Complete;

		public bool ContinueHorizontally
		{
			get
			{
				return (this.layoutStatus & LayoutStatus.ContinueHorizontally) == LayoutStatus.ContinueHorizontally;
			}
			set
			{
				if (value)
				{
					// A result that continues cannot stay Complete, so Complete is swapped for
					// SomeContent before the continue flag is added.
					if ((this.layoutStatus & LayoutStatus.Complete) == LayoutStatus.Complete)
					{
						this.layoutStatus &= ~LayoutStatus.Complete;
						this.layoutStatus |= LayoutStatus.SomeContent;
					}
					this.layoutStatus |= LayoutStatus.ContinueHorizontally;
				}
				else
				{
					// Clearing the flag does not restore Complete.
					this.layoutStatus &= ~LayoutStatus.ContinueHorizontally;
				}
			}
		}

		public bool ContinueVertically
		{
			get
			{
				return (this.layoutStatus & LayoutStatus.ContinueVertically) == LayoutStatus.ContinueVertically;
			}
			set
			{
				if (value)
				{
					// Same downgrade as horizontally: Complete becomes SomeContent so HasContent
					// stays true while the result now continues.
					if ((this.layoutStatus & LayoutStatus.Complete) == LayoutStatus.Complete)
					{
						this.layoutStatus &= ~LayoutStatus.Complete;
						this.layoutStatus |= LayoutStatus.SomeContent;
					}
					this.layoutStatus |= LayoutStatus.ContinueVertically;
				}
				else
				{
					this.layoutStatus &= ~LayoutStatus.ContinueVertically;
				}
			}
		}

		public bool ImpliedVerticalBreak
		{
			get
			{
				// An implied break means nothing fitted yet layout must continue down, without an
				// explicit forced page break.
				if ((this.layoutStatus & LayoutStatus.NoContent) == LayoutStatus.NoContent && (layoutStatus & LayoutStatus.ContinueVertically) == LayoutStatus.ContinueVertically)
				{
					return !((this.layoutStatus & LayoutStatus.ForcedVerticalPageBreak) == LayoutStatus.ForcedVerticalPageBreak);
				}
				return false;
			}
		}

		public bool ForcedVerticalBreak => (this.layoutStatus & LayoutStatus.ForcedVerticalPageBreak) == LayoutStatus.ForcedVerticalPageBreak;

		public bool Complete => (this.layoutStatus & LayoutStatus.Complete) == LayoutStatus.Complete;

		/// <summary>
		/// Exact comparison: any extra flag set with NoContent makes this false.
		/// </summary>
		public bool IsEmpty => this.layoutStatus == LayoutStatus.NoContent;



		/// <summary>
		/// Keeps the layout area, status and size.
		/// </summary>
		public LayoutResult SetRange(ContentRange range)
		{
			return new LayoutResult(area, range, LayoutStatus, ActualSize);
		}
	}

	/// <summary>
	/// Contains the information which context the re-layout occurs in.
	/// </summary>
	public struct LayoutState
	{
		public LayoutState(ILayoutTree layoutTree, ITargetDevice targetDevice, int lastPageLaidOut)
		{
			this = default(LayoutState);
			LayoutTree = layoutTree;
			TargetDevice = targetDevice;
			// The index of the last page already laid out, from which re-layout starts.
			LastPage = lastPageLaidOut;
		}

		public ILayoutTree LayoutTree { get; private set; }

		public ITargetDevice TargetDevice { get; private set; }

		public int LastPage { get; private set; }
	}

	/// <summary>
	/// Describes a page size which a target device supports natively.
	/// </summary>
	public sealed class SupportedPageInfo
	{
		private int width;
		private int height;
		private int topMargin;
		private int leftMargin;
		private int rightMargin;
		private int bottomMargin;

		/// <summary>
		/// Creates a page with all four margins at zero.
		/// </summary>
		public SupportedPageInfo(int width, int height)
		: this(width, height, 0, 0, 0, 0)
		{
		}

		public SupportedPageInfo(int width, int height, int leftMargin, int topMargin, int rightMargin, int bottomMargin)
		{
			this.height = height;
			this.width = width;
			this.topMargin = topMargin;
			this.leftMargin = leftMargin;
			this.rightMargin = rightMargin;
			this.bottomMargin = bottomMargin;
		}

		public int Width => width;

		/// <summary>
		/// Width is the only dimension that can change after construction; height and margins stay
		/// as given.
		/// </summary>
		public void SetWidth(int value)
		{
			width = value;
		}

		public int Height => height;

		public int TopMargin => topMargin;

		public int LeftMargin => leftMargin;

		public int RightMargin => rightMargin;

		public int BottomMargin => bottomMargin;
	}
}

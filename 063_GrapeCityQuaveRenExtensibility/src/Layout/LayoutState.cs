/*
 * Immutable snapshot of a layout run: the layout tree, the target device, the number of the last
 * page laid out and whether that page ends the document.
 */
namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	public struct LayoutState
	{
		#region Fields
		private readonly ILayoutTree layoutTree;
		private readonly ITargetDevice targetDevice;
		private readonly int lastPageLaidOut;
		private readonly bool isLastInDocument;
		#endregion

		#region Constructors

		public LayoutState(ILayoutTree layoutTree, ITargetDevice targetDevice, int lastPageLaidOut)
		{
			this.layoutTree = layoutTree;
			this.targetDevice = targetDevice;
			this.lastPageLaidOut = lastPageLaidOut;
			// A struct constructor must assign every field, so the flag starts false here and the
			// four-argument form overwrites it after chaining.
			this.isLastInDocument = false;
		}

		public LayoutState(ILayoutTree layoutTree, ITargetDevice targetDevice, int lastPageLaidOut, bool isLastInDocument)
			: this(layoutTree, targetDevice, lastPageLaidOut)
		{
			this.isLastInDocument = isLastInDocument;
		}
		#endregion
		/// <summary>Whether the last page laid out is the document's last.</summary>
		public bool IsLastInDocument
		{
			get
			{
				return isLastInDocument;
			}
		}

		public ILayoutTree LayoutTree
		{
			get
			{
				return layoutTree;
			}
		}

		public ITargetDevice TargetDevice
		{
			get
			{
				return targetDevice;
			}
		}

		public int LastPage
		{
			get
			{
				// Exposes lastPageLaidOut as passed; the struct does not interpret it.
				return lastPageLaidOut;
			}
		}
	}
}

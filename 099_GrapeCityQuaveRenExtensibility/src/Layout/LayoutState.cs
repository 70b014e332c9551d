/*
 * Bundles the layout tree, the target device and the number of the last page laid out into one
 * value; all three fields are read-only, so the constructor is the only place they are set.
 */
namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	public struct LayoutState
	{
		private readonly ILayoutTree layoutTree;
		private readonly ITargetDevice targetDevice;
		private readonly int lastPageLaidOut;

		public LayoutState(ILayoutTree layoutTree, ITargetDevice targetDevice, int lastPageLaidOut)
		{
			this.layoutTree = layoutTree;
			this.targetDevice = targetDevice;
			this.lastPageLaidOut = lastPageLaidOut;
		}

		public ILayoutTree LayoutTree => layoutTree;

		public ITargetDevice TargetDevice => targetDevice;

		public int LastPage => lastPageLaidOut;


	}
}

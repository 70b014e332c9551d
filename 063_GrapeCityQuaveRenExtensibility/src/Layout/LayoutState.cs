namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Snapshot of a layout run: the tree, the device it targeted and the last page number reached.
	/// </summary>
	public struct LayoutState
	{
		#region Fields
		private readonly ILayoutTree layoutTree;
		private readonly ITargetDevice targetDevice;
		private readonly int lastPageLaidOut;
		#endregion

		#region Constructors

		public LayoutState(ILayoutTree layoutTree, ITargetDevice targetDevice, int lastPageLaidOut)
		{
			this.layoutTree = layoutTree;
			this.targetDevice = targetDevice;
			this.lastPageLaidOut = lastPageLaidOut;
		}
		#endregion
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
				return lastPageLaidOut;
			}
		}
	}
}

/*
 * Keeps one top margin and one bottom margin for a set of synchronized toolbar elements.
 * InitializeElement stamps both onto each element it sets up, and each property setter writes its
 * new value to every element in SyncElements.
 */
using System.Windows.Forms;
using C1.Win.Ribbon;

internal class SharedLayoutGrid : SharedItem
{
	private int topMargin = 5;

	private int bottomMargin = 3;

	internal SharedLayoutGrid(ToolBarElement element) : base(element)
	{
	}

	internal override void InitializeElement(XRibbonElement element)
	{
		ToolBarElement toolBar = (ToolBarElement)element;
		toolBar.TopMargin = this.topMargin;
		toolBar.BottomMargin = this.bottomMargin;
		base.InitializeElement(toolBar);
	}

	internal int MouseEntered
	{
		get
		{
			return this.topMargin;
		}
		set
		{
			// An equal value skips the loop, so re-setting a margin writes nothing to the
			// elements.
			if (this.topMargin != value)
			{
				this.topMargin = value;
				foreach (XRibbonElement syncElement in base.SyncElements)
				{
					((ToolBarElement)syncElement).TopMargin = value;
				}
			}
		}
	}

	internal int MouseLeft
	{
		get
		{
			return this.bottomMargin;
		}
		set
		{
			if (this.bottomMargin != value)
			{
				this.bottomMargin = value;
				foreach (XRibbonElement syncElement in base.SyncElements)
				{
					((ToolBarElement)syncElement).BottomMargin = value;
				}
			}
		}
	}
}

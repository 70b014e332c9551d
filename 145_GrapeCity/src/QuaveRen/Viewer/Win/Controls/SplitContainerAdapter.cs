/*
 * Adapts a SplitContainer's splitter position to an int: SplitterMoved reports SplitterDistance,
 * and SetValueImpl assigns it.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	internal class SplitContainerAdapter : ControlAdapter<int>
	{
		private readonly SplitContainer _splitContainer;

		public SplitContainerAdapter(SplitContainer splitContainer)
		{
			_splitContainer = splitContainer;
			_splitContainer.SplitterMoved += SplitContainer_SplitterMoved;
		}

		private void SplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
		{
			OnContentChanged(_splitContainer.SplitterDistance);
		}

		protected override void SetValueImpl(int value)
		{
			// Assigned without comparing first, so each call writes the distance.
			_splitContainer.SplitterDistance= value;
		}

		public override void Dispose()
		{
			_splitContainer.SplitterMoved -= SplitContainer_SplitterMoved;

		}
	}
}

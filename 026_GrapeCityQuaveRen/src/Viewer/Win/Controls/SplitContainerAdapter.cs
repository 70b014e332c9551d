/*
 * Binds a SplitContainer's SplitterDistance to an int, reporting the distance after the splitter
 * has moved and writing incoming values straight to the control.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    /// <summary>
    /// Represents an adapter of the <see cref="SplitContainer"/> control.
    /// </summary>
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
            // Written with no comparison to the current distance; range rules are those of
            // SplitContainer.
            _splitContainer.SplitterDistance = value;
        }
    
        public override void Dispose()
        {
            _splitContainer.SplitterMoved -= SplitContainer_SplitterMoved;
        }
    }
}

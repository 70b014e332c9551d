using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
  /// <summary>
  /// Adapter to control Splitter position for SplitContainer control
  /// </summary>
  public class SplitContainerAdapter : ControlAdapter<int>
  {
    /// <summary>
    /// Reports the splitter only after a move ends (SplitterMoved), not while dragging.
    /// </summary>
    private readonly SplitContainer _splitContainer;
    /// <summary>
    /// Creates adapter, adapter should be disposed after use (calling this.Dispose() or Dispose(true))
    /// </summary>
    /// <param name="splitContainer">Control to operate</param>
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
      // SplitContainer can reject distances outside its panel minimum sizes. No check is made
      // here, so a bad value throws to the caller.
      _splitContainer.SplitterDistance = value;
    }

    public override void Dispose()
    {
      _splitContainer.SplitterMoved -= SplitContainer_SplitterMoved;
    }
  }
}

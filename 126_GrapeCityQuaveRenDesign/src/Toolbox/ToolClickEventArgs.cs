/*
 * Event data for a tool click: the click count, the tool's text (empty when the tool is null) and,
 * internally, the tool itself.
 */
namespace GrapeCity.QuaveRen.Design.Toolbox
{
  using System;

  public sealed class ToolClickEventArgs : EventArgs
  {
    private readonly Tool _tool;
    private readonly int _clicks;

    internal ToolClickEventArgs(Tool tool, int numberClicks)
    {
      this._tool = tool;
      this._clicks = numberClicks;
    }

    public int Clicks => this._clicks;

    public string ToolText => this._tool != null ? this._tool.Text : string.Empty;

    internal Tool Tool => this._tool;
  }
}

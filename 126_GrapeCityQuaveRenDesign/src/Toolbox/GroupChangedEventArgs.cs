/*
 * Event data that carries the affected group's caption, or an empty string when no group was
 * given.
 */
namespace GrapeCity.QuaveRen.Design.Toolbox
{
  using System;

  public sealed class GroupChangedEventArgs : EventArgs
  {
    private readonly Group _group;

    internal GroupChangedEventArgs(Group group)
    {
      this._group = group;
    }

    public string Group => this._group != null ? this._group.Text : string.Empty;
  }
}

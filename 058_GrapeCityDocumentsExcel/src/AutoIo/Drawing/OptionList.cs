/*
 * Holds a read-only list of OptionItem objects together with a separate Current item.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class OptionList
  {
    private IReadOnlyList<OptionItem> _Items;
    /// <summary>
    /// Current is stored apart from Items. Nothing in this class checks that Current is one of the
    /// listed items.
    /// </summary>
    private OptionItem _Current;

    public IReadOnlyList<OptionItem> Items
    {
      get
      {
        return _Items;
      }
      set
      {
        _Items = value;
      }
    }

    public OptionItem Current
    {
      get
      {
        return _Current;
      }
      set
      {
        _Current = value;
      }
    }

  }
}

/*
 * Holds a single OptionList in List. The group has no list (List is null) until a caller assigns
 * one.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class OptionGroup
  {
    private OptionList _List;
    public OptionList List
    {
      get
      {
        return _List;
      }
      set
      {
        _List = value;
      }
    }
  }

}

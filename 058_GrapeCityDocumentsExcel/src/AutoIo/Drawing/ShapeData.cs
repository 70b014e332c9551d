/*
 * Stores the values that ShapeDetails exposes through its first fifteen properties. These are six
 * strings, an IntegerValue, a PercentValue, a ShapeProperties3, four LabelText2 slots, a RefText
 * and an OptionGroup. Each property is a plain get and set over its own field, with no validation
 * or defaults, so any member can be null. ShapeDetails creates an instance on its first write to
 * one of these properties and reads them with a null-conditional, so a fresh ShapeDetails reports
 * null for all of them.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class ShapeData
  {
    private string _Title;
    private string _Code;
    /// <summary>
    /// Anchor and Format keep the IntegerValue and PercentValue references exactly as assigned.
    /// </summary>
    private IntegerValue _Anchor;
    private string _Caption;
    private string _Alias;
    private string _Tag;
    private string _Source;
    private PercentValue _Format;
    private ShapeProperties3 _Layout;
    /// <summary>
    /// The four LabelText2 fields share one type but are separate slots. Setting one leaves the
    /// others unchanged, although a caller may assign the same instance to more than one slot.
    /// </summary>
    private LabelText2 _Label;
    private LabelText2 _Subtitle;
    private LabelText2 _Footer;
    private LabelText2 _Remark;
    private RefText _Reference;
    /// <summary>
    /// OptionSet holds an OptionGroup, the same type NamedItem uses in Group, which leads to an
    /// OptionList of OptionItem values.
    /// </summary>
    private OptionGroup _OptionSet;
    public string Title
    {
      get
      {
        return _Title;
      }
      set
      {
        _Title = value;
      }
    }

    public string Code
    {
      get
      {
        return _Code;
      }
      set
      {
        _Code = value;
      }
    }

    public IntegerValue Anchor
    {
      get
      {
        return _Anchor;
      }
      set
      {
        _Anchor = value;
      }
    }

    public string Caption
    {
      get
      {
        return _Caption;
      }
      set
      {
        _Caption = value;
      }
    }

    public string Alias
    {
      get
      {
        return _Alias;
      }
      set
      {
        _Alias = value;
      }
    }

    public string Tag
    {
      get
      {
        return _Tag;
      }
      set
      {
        _Tag = value;
      }
    }

    public string Source
    {
      get
      {
        return _Source;
      }
      set
      {
        _Source = value;
      }
    }

    public PercentValue Format
    {
      get
      {
        return _Format;
      }
      set
      {
        _Format = value;
      }
    }

    public ShapeProperties3 Layout
    {
      get
      {
        return _Layout;
      }
      set
      {
        _Layout = value;
      }
    }

    public LabelText2 Label
    {
      get
      {
        return _Label;
      }
      set
      {
        _Label = value;
      }
    }

    public LabelText2 Subtitle
    {
      get
      {
        return _Subtitle;
      }
      set
      {
        _Subtitle = value;
      }
    }

    public LabelText2 Footer
    {
      get
      {
        return _Footer;
      }
      set
      {
        _Footer = value;
      }
    }

    public LabelText2 Remark
    {
      get
      {
        return _Remark;
      }
      set
      {
        _Remark = value;
      }
    }

    public RefText Reference
    {
      get
      {
        return _Reference;
      }
      set
      {
        _Reference = value;
      }
    }

    public OptionGroup OptionSet
    {
      get
      {
        return _OptionSet;
      }
      set
      {
        _OptionSet = value;
      }
    }
  }
}

/*
 * Presents a flat set of properties backed by two lazily created objects: a ShapeData behind the
 * first fifteen properties and a ShapeSettings behind the last six. Each getter reads through a
 * null-conditional, so it returns null while its backing object does not exist. Each setter
 * creates its backing object on first use and then writes the value. Assigning null still creates
 * the backing object, and no member here sets a backing object back to null. The two backing
 * objects are independent, so writing a ShapeData-backed property leaves _Settings untouched.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class ShapeDetails
  {
    /// <summary>
    /// Stays null until any ShapeData-backed setter runs. For example, setting Title to "A" on a
    /// fresh instance creates the ShapeData and stores "A", while Code then still reads null.
    /// </summary>
    private ShapeData _Formatting;

    /// <summary>
    /// Stays null until one of the six setters from Paragraph to Revision runs.
    /// </summary>
    private ShapeSettings _Settings;

    public string Title
    {
      get
      {
        // The null-conditional makes the getter return null instead of throwing when _Formatting
        // has not been created yet.
        return _Formatting?.Title;
      }
      set
      {
        // Creating the backing object on first write keeps the assignment below from throwing
        // NullReferenceException. Every setter in this class repeats this create-then-assign
        // pattern.
        if (_Formatting == null)
        {
          _Formatting = new ShapeData();
        }
        _Formatting.Title = value;
      }
    }

    public string Code
    {
      get
      {
        return _Formatting?.Code;
      }
      set
      {
        if (_Formatting == null)
        {
          _Formatting = new ShapeData();
        }
        _Formatting.Code = value;
      }
    }

    public IntegerValue Anchor
    {
      get
      {
        return _Formatting?.Anchor;
      }
      set
      {
        if (_Formatting == null)
        {
          _Formatting = new ShapeData();
        }
        _Formatting.Anchor = value;
      }
    }

    public string Caption
    {
      get
      {
        return _Formatting?.Caption;
      }
      set
      {
        if (_Formatting == null)
        {
          _Formatting = new ShapeData();
        }
        _Formatting.Caption = value;
      }
    }

    public string Alias
    {
      get
      {
        return _Formatting?.Alias;
      }
      set
      {
        if (_Formatting == null)
        {
          _Formatting = new ShapeData();
        }
        _Formatting.Alias = value;
      }
    }

    public string Tag
    {
      get
      {
        return _Formatting?.Tag;
      }
      set
      {
        if (_Formatting == null)
        {
          _Formatting = new ShapeData();
        }
        _Formatting.Tag = value;
      }
    }

    public string Source
    {
      get
      {
        return _Formatting?.Source;
      }
      set
      {
        if (_Formatting == null)
        {
          _Formatting = new ShapeData();
        }
        _Formatting.Source = value;
      }
    }

    public PercentValue Format
    {
      get
      {
        return _Formatting?.Format;
      }
      set
      {
        if (_Formatting == null)
        {
          _Formatting = new ShapeData();
        }
        _Formatting.Format = value;
      }
    }

    public ShapeProperties3 Layout
    {
      get
      {
        return _Formatting?.Layout;
      }
      set
      {
        if (_Formatting == null)
        {
          _Formatting = new ShapeData();
        }
        _Formatting.Layout = value;
      }
    }

    public LabelText2 Label
    {
      get
      {
        return _Formatting?.Label;
      }
      set
      {
        if (_Formatting == null)
        {
          _Formatting = new ShapeData();
        }
        _Formatting.Label = value;
      }
    }

    public LabelText2 Subtitle
    {
      get
      {
        return _Formatting?.Subtitle;
      }
      set
      {
        if (_Formatting == null)
        {
          _Formatting = new ShapeData();
        }
        _Formatting.Subtitle = value;
      }
    }

    public LabelText2 Footer
    {
      get
      {
        return _Formatting?.Footer;
      }
      set
      {
        if (_Formatting == null)
        {
          _Formatting = new ShapeData();
        }
        _Formatting.Footer = value;
      }
    }

    public LabelText2 Remark
    {
      get
      {
        return _Formatting?.Remark;
      }
      set
      {
        if (_Formatting == null)
        {
          _Formatting = new ShapeData();
        }
        _Formatting.Remark = value;
      }
    }

    public RefText Reference
    {
      get
      {
        return _Formatting?.Reference;
      }
      set
      {
        if (_Formatting == null)
        {
          _Formatting = new ShapeData();
        }
        _Formatting.Reference = value;
      }
    }

    public OptionGroup OptionSet
    {
      get
      {
        return _Formatting?.OptionSet;
      }
      set
      {
        if (_Formatting == null)
        {
          _Formatting = new ShapeData();
        }
        _Formatting.OptionSet = value;
      }
    }

    /// <summary>
    /// Paragraph reads and writes ShapeSettings.Shapes. The public names in this group differ from
    /// the ShapeSettings members they map to, so any change must follow the backing member, not the
    /// name.
    /// </summary>
    public EmptyMarker Paragraph
    {
      get
      {
        // Returns null until one of the six ShapeSettings-backed setters has created _Settings.
        return _Settings?.Shapes;
      }
      set
      {
        if (_Settings == null)
        {
          _Settings = new ShapeSettings();
        }
        _Settings.Shapes = value;
      }
    }

    /// <summary>
    /// TextFormat maps to ShapeSettings.Group.
    /// </summary>
    public PartFormats TextFormat
    {
      get
      {
        return _Settings?.Group;
      }
      set
      {
        if (_Settings == null)
        {
          _Settings = new ShapeSettings();
        }
        _Settings.Group = value;
      }
    }

    /// <summary>
    /// Bullet maps to ShapeSettings.Transform.
    /// </summary>
    public SeriesHolder2 Bullet
    {
      get
      {
        return _Settings?.Transform;
      }
      set
      {
        if (_Settings == null)
        {
          _Settings = new ShapeSettings();
        }
        _Settings.Transform = value;
      }
    }

    /// <summary>
    /// Hyperlink maps to ShapeSettings.Drawing.
    /// </summary>
    public ShapeRun Hyperlink
    {
      get
      {
        return _Settings?.Drawing;
      }
      set
      {
        if (_Settings == null)
        {
          _Settings = new ShapeSettings();
        }
        _Settings.Drawing = value;
      }
    }

    /// <summary>
    /// Comment maps to ShapeSettings.TextBox.
    /// </summary>
    public SidePair Comment
    {
      get
      {
        return _Settings?.TextBox;
      }
      set
      {
        if (_Settings == null)
        {
          _Settings = new ShapeSettings();
        }
        _Settings.TextBox = value;
      }
    }

    /// <summary>
    /// Revision maps to ShapeSettings.Layout.
    /// </summary>
    public PlaceholderMarker Revision
    {
      get
      {
        return _Settings?.Layout;
      }
      set
      {
        if (_Settings == null)
        {
          _Settings = new ShapeSettings();
        }
        _Settings.Layout = value;
      }
    }
  }
}

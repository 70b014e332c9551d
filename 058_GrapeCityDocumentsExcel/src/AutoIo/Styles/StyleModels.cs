/*
 * Plain data holders for a style sheet, with no logic beyond storing what callers assign.
 * StyleSheet gathers several kinds of data: lists of fonts and palette values typed as TextValue,
 * lists of names and tags, StyleGroup groups, StyleAttributeGroup categories, and two StyleLists
 * slots. Each group pairs a name with a read-only list of key/value records that also carry an
 * IntegerValue. Every field starts null and is never defaulted, so readers must handle null at
 * each level.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  /// <summary>
  /// A key/value string pair with an extra IntegerValue; any of the three may be null, and
  /// duplicate keys are not prevented.
  /// </summary>
  internal class StyleEntry
  {
    private string _key;
    private string _value;
    private IntegerValue _extension;

    public string Key
    {
      get
      {
        return this._key;
      }
      set
      {
        this._key = value;
      }
    }

    public string Value
    {
      get
      {
        return this._value;
      }
      set
      {
        this._value = value;
      }
    }

    public IntegerValue Extension
    {
      get
      {
        return this._extension;
      }
      set
      {
        this._extension = value;
      }
    }
  }

  /// <summary>
  /// A named list of StyleEntry records. The list reference is stored as given, so changes to a
  /// mutable list passed in show through Entries.
  /// </summary>
  internal class StyleGroup
  {
    private string _name;
    private IReadOnlyList<StyleEntry> _entries;

    public string Name
    {
      get
      {
        return this._name;
      }
      set
      {
        this._name = value;
      }
    }

    public IReadOnlyList<StyleEntry> Entries
    {
      get
      {
        return this._entries;
      }
      set
      {
        this._entries = value;
      }
    }
  }

  /// <summary>
  /// The root of the style model. Theme and Background share the StyleLists type but are separate
  /// fields. Groups holds StyleEntry lists and Categories holds StyleAttribute lists.
  /// </summary>
  internal class StyleSheet
  {
    private StyleLists _theme;
    private IReadOnlyList<TextValue> _fonts;
    private IReadOnlyList<string> _names;
    private IReadOnlyList<StyleGroup> _groups;
    private StyleLists _background;
    private IReadOnlyList<TextValue> _palette;
    private IReadOnlyList<string> _tags;
    private IReadOnlyList<StyleAttributeGroup> _categories;

    public StyleLists Theme
    {
      get
      {
        return this._theme;
      }
      set
      {
        this._theme = value;
      }
    }

    public IReadOnlyList<TextValue> Fonts
    {
      get
      {
        return this._fonts;
      }
      set
      {
        this._fonts = value;
      }
    }

    public IReadOnlyList<string> Names
    {
      get
      {
        return this._names;
      }
      set
      {
        this._names = value;
      }
    }

    public IReadOnlyList<StyleGroup> Groups
    {
      get
      {
        return this._groups;
      }
      set
      {
        this._groups = value;
      }
    }

    public StyleLists Background
    {
      get
      {
        return this._background;
      }
      set
      {
        this._background = value;
      }
    }

    public IReadOnlyList<TextValue> Palette
    {
      get
      {
        return this._palette;
      }
      set
      {
        this._palette = value;
      }
    }

    public IReadOnlyList<string> Tags
    {
      get
      {
        return this._tags;
      }
      set
      {
        this._tags = value;
      }
    }

    public IReadOnlyList<StyleAttributeGroup> Categories
    {
      get
      {
        return this._categories;
      }
      set
      {
        this._categories = value;
      }
    }
  }

  /// <summary>
  /// Has the same three members as StyleEntry but is a distinct type. A StyleAttributeGroup accepts
  /// only these records, and a StyleGroup accepts only StyleEntry.
  /// </summary>
  internal class StyleAttribute
  {
    private string _key;
    private string _value;
    private IntegerValue _extension;

    public string Key
    {
      get
      {
        return this._key;
      }
      set
      {
        this._key = value;
      }
    }

    public string Value
    {
      get
      {
        return this._value;
      }
      set
      {
        this._value = value;
      }
    }

    public IntegerValue Extension
    {
      get
      {
        return this._extension;
      }
      set
      {
        this._extension = value;
      }
    }
  }

  /// <summary>
  /// A named list of StyleAttribute records. Both members are null until assigned.
  /// </summary>
  internal class StyleAttributeGroup
  {
    private string _name;
    private IReadOnlyList<StyleAttribute> _attributes;

    public string Name
    {
      get
      {
        return this._name;
      }
      set
      {
        this._name = value;
      }
    }

    public IReadOnlyList<StyleAttribute> Attributes
    {
      get
      {
        return this._attributes;
      }
      set
      {
        this._attributes = value;
      }
    }
  }
}

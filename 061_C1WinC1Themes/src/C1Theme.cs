/*
 * Represents a whole theme as the root of a ThemeItem tree, adding an icon, the format version it
 * writes, and file I/O. Save and Load go through ThemeSerializer, either straight to the stream or
 * through a single entry in a C1ZipFile when the compressed format is chosen. GetThemeName reads
 * only the root element's Name attribute, without building a tree. The typed getters resolve a
 * backslash-separated path under Children. Strict getters throw when the item is missing or has no
 * value. Defaulted getters fall back to the supplied value instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Xml;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;

using C1.Win.C1Themes.Serialization;

namespace C1.Win.C1Themes
{
  public partial class C1Theme : ThemeItem
  {
    const string RootElementName = "C1Theme";

    [EditorBrowsable(EditorBrowsableState.Never)]
    public const string DefaultExt = "c1theme";
    [EditorBrowsable(EditorBrowsableState.Never)]
    public const string CompressedExt = "c1themez";

    const string VersionPropName = "Version";
    const string AssemblyVersionPropName = "AssemblyVersion";
    const string IconPropName = "Icon";

    [EditorBrowsable(EditorBrowsableState.Never)]
    public const string c_AssemblyVersion = "4.8.20222.566";


    /// <summary>
    /// Parsed once when the type is first used; CurrentVersion pairs VersionInfo.ParsedVersion111
    /// with c_AssemblyVersion and is the version every Save passes to the serializer.
    /// </summary>
    internal static readonly C1ThemeVersion Version10 = C1ThemeVersion.Parse("1.0 4.5.20133.12");
    internal static readonly C1ThemeVersion Version11 = C1ThemeVersion.Parse("1.1 4.5.20141.20");
    internal static readonly C1ThemeVersion Version111 = C1ThemeVersion.Parse("1.1.1 4.5.20141.30");
    internal static readonly C1ThemeVersion Version112 = C1ThemeVersion.Parse("1.1.2 4.5.20202.429");
    internal static readonly C1ThemeVersion Version113 = C1ThemeVersion.Parse("1.1.3 4.5.20202.429");
    internal static readonly C1ThemeVersion CurrentVersion = new C1ThemeVersion(VersionInfo.ParsedVersion111, new Version(c_AssemblyVersion));
    internal static readonly C1ThemeVersion DefaultVersion = Version10;
    // The version a control without a ControlThemeVersion declaration reports (no format, no assembly version).
    internal static readonly C1ThemeVersion EmptyVersion = new C1ThemeVersion();


    /// <summary>
    /// Loaded once by the static constructor and shared through the static Template property.
    /// </summary>
    static C1Theme _template;


    Icon _icon;
    /// <summary>
    /// Starts as the current version in the constructor; only the internal setter can change it
    /// afterwards.
    /// </summary>
    C1ThemeVersion _originalThemeVersion;
    internal bool _changedAfterLoading;


    static C1Theme()
    {
      _template = ThemeSerializer.LoadDefaultTemplate();
    }


    public C1Theme()
    {
      _originalThemeVersion = ThemeVersion;
    }

    /// <summary>
    /// Clears the icon together with the base state so a reload does not keep the previous icon.
    /// </summary>
    protected override void SerializeReset()
    {
      base.SerializeReset();
      _icon = null;
    }

    protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
    {
      // Version and AssemblyVersion elements are skipped, so reading a file never stores their
      // values in this object; any other name goes to the base reader.
      switch (propName)
      {
        case VersionPropName: { serializer.SkipCurrentElement(); return; }
        case AssemblyVersionPropName: { serializer.SkipCurrentElement(); return; }
        case IconPropName: { _icon = serializer.ReadIcon(); return; }
      }
      base.SerializeReadProp(serializer, propName, type, objectName);
    }

    protected override void SerializeWrite(Serializer serializer)
    {
      if (_icon != null) serializer.WriteIconProp(IconPropName, _icon);
      base.SerializeWrite(serializer);
    }

    /// <summary>
    /// Returns false when the path does not resolve to a ThemeProp&lt;T&gt; of exactly this T, so a
    /// type mismatch behaves like a missing value; otherwise the property decides.
    /// </summary>
    bool TryGetThemeValue<T>(string path, out T value)
    {
      ThemeProp<T> prop = Children.GetItemByPath(path) as ThemeProp<T>;
      if (prop == null)
      {
        value = default(T);
        return false;
      }
      return prop.TryGetValue(out value);
    }

    /// <summary>
    /// Throws when the path is missing, is not a property, or has no value; the strict typed
    /// getters cast the returned object and throw InvalidCastException on a type mismatch.
    /// </summary>
    object GetThemeValue(string path)
    {
      ThemePropBase prop = Children.GetItemByPath(path) as ThemePropBase;
      if (prop == null)
        throw new Exception(string.Format(Strings.ValueNotExists, path));
      if (!prop.HasValue)
        throw new Exception(string.Format(Strings.ValueNotExists, path));
      return prop.Value;
    }

    public void Save(Stream stream)
    {
      Save(stream, C1ThemeFormat.Xml);
    }
    /// <summary>
    /// In compressed mode the stream is wrapped in a zip archive holding one entry named after the
    /// theme plus ".c1theme", and the XML is written into that entry.
    /// </summary>
    public void Save(Stream stream, C1ThemeFormat format)
    {
      C1.Zip.C1ZipFile zip = null;
      Stream zipOut = null;
      try
      {
        if (format == C1ThemeFormat.Compressed)
        {
          zip = new C1.Zip.C1ZipFile(stream, true);
          zipOut = zip.Entries.OpenWriter(Name + "." + "c1theme", true);
          stream = zipOut;
        }

        ThemeSerializer serializer = new ThemeSerializer();
        serializer.Write("C1Theme", this, stream, ThemeVersion);
      }
      finally
      {
        // The entry writer is disposed before the archive is closed so the entry is complete when
        // the zip is finalized.
        if (zipOut != null) zipOut.Dispose();
        if (zip != null) zip.Close();
      }
    }

    public void Load(Stream stream)
    {
      Load(stream, C1ThemeFormat.Xml);
    }
    /// <summary>
    /// In compressed mode only the first archive entry is read, whatever its name.
    /// </summary>
    public void Load(Stream stream, C1ThemeFormat format)
    {
      C1.Zip.C1ZipFile zip = null;
      Stream zipIn = null;
      try
      {
        if (format == C1ThemeFormat.Compressed)
        {
          zip = new C1.Zip.C1ZipFile(stream, false);
          zipIn = zip.Entries[0].OpenReader();
          stream = zipIn;
        }

        ThemeSerializer serializer = new ThemeSerializer();
        serializer.Read(this, stream);
      }
      finally
      {
        if (zipIn != null) zipIn.Dispose();
        if (zip != null) zip.Close();
      }
    }

    /// <summary>
    /// FileMode.Create replaces any existing file.
    /// </summary>
    public void Save(string fileName, C1ThemeFormat format)
    {
      using (FileStream f = new FileStream(fileName, FileMode.Create, FileAccess.Write)) Save(f, format);
    }
    public void Save(string fileName)
    {
      // The format is chosen from the file name by Utils.GetThemeFormat.
      Save(fileName, Utils.Utils.GetThemeFormat(fileName));
    }

    public void Load(string fileName)
    {
      Load(fileName, Utils.Utils.GetThemeFormat(fileName));
    }

    public void Load(string fileName, C1ThemeFormat format)
    {
      using (FileStream f = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read)) Load(f, format);
    }

    /// <summary>
    /// After the deep copy, references that still point into the source theme are re-targeted to
    /// the same paths in this theme, and then the name is copied.
    /// </summary>
    public override void AssignFrom(ThemeItem source)
    {
      base.AssignFrom(source);
      RedirectReferences(this);
      C1Theme s = source as C1Theme;
      if (s != null)
      {
        this.Name = s.Name;
      }
    }

    public override void AssignAttrsFrom(ThemeItem source)
    {
      base.AssignAttrsFrom(source);
      C1Theme s = source as C1Theme;
      if (s != null)
      {
        // The same Icon instance is shared with the source, not duplicated.
        this._icon = s._icon;
      }
    }

    /// <summary>
    /// Returns each distinct font name that has a value anywhere in the tree, in the order the
    /// items are met.
    /// </summary>
    public string[] GetUsedFonts()
    {
      List<string> fonts = new List<string>();
      FindFonts(this.Children, fonts);
      return fonts.ToArray();
    }

    /// <summary>
    /// A FontProp contributes only its FontName part and is not descended into; other items with
    /// children are searched recursively; a name is added only if IndexOfString does not already
    /// find it in the list.
    /// </summary>
    void FindFonts(ThemeItemCollection themeItems, List<string> fonts)
    {
      foreach (ThemeItem item in themeItems)
      {
        FontProp fp = item as FontProp;

        if (fp != null)
        {
          string fn;
          if (fp.FontName.TryGetValue(out fn))
          {
            if (Win.C1Themes.Utils.Utils.IndexOfString(fonts, fn, true) == -1)
            {
              fonts.Add(fn);
            }
          }
        }
        else
        {
          FontNameProp fnp = item as FontNameProp;
          if (fnp != null)
          {
            string fn;
            if (fnp.TryGetValue(out fn))
            {
              if (Win.C1Themes.Utils.Utils.IndexOfString(fonts, fn, true) == -1)
              {
                fonts.Add(fn);
              }
            }
          }
          else if (item.HasChildren)
          {
            FindFonts((ThemeItemCollection)item.Children, fonts);
          }
        }
      }
    }

    /// <summary>
    /// A path that resolves to nothing counts as empty.
    /// </summary>
    public bool IsEmpty(string path)
    {
      ThemeItem o = Children.GetItemByPath(path);
      if (o == null) return true;
      return o.IsEmpty;
    }

    public bool IsTreeEmpty(string path)
    {
      ThemeItem o = Children.GetItemByPath(path);
      if (o == null) return true;
      return o.IsTreeEmpty();
    }

    /// <summary>
    /// False both for a missing path and for an item that is not a property.
    /// </summary>
    public bool HasValue(string path)
    {
      ThemePropBase o = Children.GetItemByPath(path) as ThemePropBase;
      if (o == null) return false;
      return o.HasValue;
    }

    public Color GetColor(string path)
    {
      return (Color)GetThemeValue(path);
    }

    public Color GetColor(string path, Color defaultValue)
    {
      Color v;
      if (TryGetThemeValue(path, out v)) return v;
      else return defaultValue;
    }

    public bool GetBool(string path)
    {
      return (bool)GetThemeValue(path);
    }

    public bool GetBool(string path, bool defaultValue)
    {
      bool v;
      if (TryGetThemeValue(path, out v)) return v;
      else return defaultValue;
    }

    public int GetInt(string path)
    {
      return (int)GetThemeValue(path);
    }

    public int GetInt(string path, int defaultValue)
    {
      int v;
      if (TryGetThemeValue(path, out v)) return v;
      else return defaultValue;
    }

    public double GetDouble(string path)
    {
      return (double)GetThemeValue(path);
    }

    /// <summary>
    /// A null ThemeImage value yields null instead of throwing.
    /// </summary>
    public Image GetImage(string path)
    {
      ThemeImage img = (ThemeImage)GetThemeValue(path);
      if (img != null) return img.Image;
      else return null;
    }

    public Image GetImage(string path, Image defaultValue)
    {
      ThemeImage v;
      if (TryGetThemeValue(path, out v)) return v;
      else return defaultValue;
    }

    public object GetEnum(string path)
    {
      return GetThemeValue(path);
    }

    public T GetEnum<T>(string path, T defaultValue)
    {
      T v;
      if (TryGetThemeValue(path, out v)) return v;
      else return defaultValue;
    }

    public string GetEnumStr(string path)
    {
      return GetEnum(path).ToString();
    }

    public Font GetFont(string path)
    {
      return (ThemeFont)GetThemeValue(path);
    }

    /// <summary>
    /// Returns the default when the path is missing, is not a FontProp, or has no value.
    /// </summary>
    public Font GetFont(string path, Font defaultValue)
    {
      FontProp fP = Children.GetItemByPath(path) as FontProp;
      if (fP == null || !fP.HasValue) return defaultValue;
      return (Font)(ThemeFont)fP.Value;
    }


    /// <summary>
    /// When the font as a whole has no value, each part falls back to the default on its own; for
    /// example, with only "X\Size" set to 12 and a default of Arial 9 bold, the result is Arial 12
    /// bold. With a value or with a null default, it behaves like GetFont.
    /// </summary>
    public Font GetMergedFont(string path, Font defaultValue)
    {
      if (!HasValue(path) && defaultValue != null)
      {
        string path_size = path + "\\Size";
        double size = HasValue(path_size) ? GetDouble(path_size) : defaultValue.Size;


        string path_name = path + "\\Name";
        string font_name = HasValue(path_name) ? GetString(path_name) : defaultValue.Name;


        FontStyle style = FontStyle.Regular;
        if (GetBool(path + "\\Bold", defaultValue.Bold))
          style |= FontStyle.Bold;
        if (GetBool(path + "\\Italic", defaultValue.Italic))
          style |= FontStyle.Italic;
        if (GetBool(path + "\\Underline", defaultValue.Underline))
          style |= FontStyle.Underline;
        if (GetBool(path + "\\Strikeout", defaultValue.Strikeout))
          style |= FontStyle.Strikeout;


        // FontFamily throws ArgumentException when the merged name is not an installed font.
        return new Font(new FontFamily(font_name), (float)size, style);
      }
      else
        return GetFont(path, defaultValue);
    }


    public string GetString(string path)
    {
      return (string)GetThemeValue(path);
    }

    public Blend GetBlend(string path)
    {
      return (ThemeBlend)GetThemeValue(path);
    }

    public ColorBlend GetColorBlend(string path)
    {
      return (ThemeColorBlend)GetThemeValue(path);
    }

    public Point GetPoint(string path)
    {
      return (Point)GetThemeValue(path);
    }

    public Padding GetThickness(string path)
    {
      return (Padding)GetThemeValue(path);
    }

    /// <summary>
    /// Returns null when there is no background, it is not Valid, or it yields no brush; otherwise
    /// returns the brush encoded as a string.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public string GetBackgroundBrushStr(string path)
    {
      ThemeBackground bg;
      if (!TryGetThemeValue(path, out bg)) return null;
      if (!bg.Valid) return null;
      ThemeBrushBase brush = bg.GetBrush();
      if (brush == null) return null;
      return brush.EncodeToString();
    }

    public ThemeBackground GetBackground(string path)
    {
      return (ThemeBackground)GetThemeValue(path);
    }

    public ThemeBackground GetBackground(string path, ThemeBackground defaultValue)
    {
      ThemeBackground v;
      if (TryGetThemeValue(path, out v)) return v;
      else return defaultValue;
    }

    /// <summary>
    /// A missing path or a non-property item is reported as hidden.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool IsHidden(string path)
    {
      ThemePropBase prop = Children.GetItemByPath(path) as ThemePropBase;
      if (prop == null) return true;
      return prop.Hidden;
    }

    public static string GetThemeName(Stream stream)
    {
      return GetThemeName(stream, C1ThemeFormat.Xml);
    }
    /// <summary>
    /// Returns null unless the first element is named C1Theme and has a Name attribute; the rest of
    /// the document is not read.
    /// </summary>
    public static string GetThemeName(Stream stream, C1ThemeFormat format)
    {
      C1.Zip.C1ZipFile zip = null;
      Stream zipIn = null;
      try
      {
        if (format == C1ThemeFormat.Compressed)
        {
          zip = new C1.Zip.C1ZipFile(stream, false);
          zipIn = zip.Entries[0].OpenReader();
          stream = zipIn;
        }

        XmlTextReader r = new XmlTextReader(stream);
        // Without a resolver no external entities or DTDs are fetched while reading.
        r.XmlResolver = null;
        r.MoveToContent();
        if (r.NodeType != XmlNodeType.Element) return null;
        if (r.Name != "C1Theme") return null;
        if (!r.MoveToFirstAttribute()) return null;
        do
        {
          if (r.Name == "Name") return r.Value;
        } while (r.MoveToNextAttribute());
        return null;
      }
      finally
      {
        if (zipIn != null) zipIn.Dispose();
        if (zip != null) zip.Close();
      }
    }

    public static string GetThemeName(string fileName)
    {
      using (FileStream f = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
        return GetThemeName(f, Win.C1Themes.Utils.Utils.GetThemeFormat(fileName));
    }

    public static string GetThemeName(string fileName, C1ThemeFormat format)
    {
      using (FileStream f = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
        return GetThemeName(f, format);
    }


    public static C1Theme Template { get { return _template; } }
    public static C1ThemeVersion ThemeVersion { get { return CurrentVersion; } }
    public static Version FormatVersion { get { return CurrentVersion.FormatVersion; } }


    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ChangedAfterLoading
    {
      get
      {
        return _changedAfterLoading;
      }
      internal set
      {
        _changedAfterLoading = value;
      }
    }

    /// <summary>
    /// Marks the theme's direct children as fixed, so their names cannot be changed through the
    /// Name setter.
    /// </summary>
    public override ThemeItemAttrs Attrs
    {
      get
      {
        return ThemeItemAttrs.FixedChildren;
      }
    }

    public Icon Icon
    {
      get
      {
        return _icon;
      }
      set
      {
        _icon = value;
      }
    }

    public C1ThemeVersion OriginalThemeVersion
    {
      get { return _originalThemeVersion; }
      internal set { _originalThemeVersion = value; }
    }
  }
}

using GrapeCity.Documents.Core;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// Represents a typeface entry.
  /// </summary>
  public class ThemeFont
  {
    internal ThemeFont(DocumentBase document, ThemeFontType fontType)
    {
      _document = document;
      _fontType = fontType;
      // Panose is always exactly 10 bytes; new fonts start with all ten set to zero.
      _panose = new FixedList<byte>(document, 10, 10, () => 0);
    }

    /// <summary>
    /// Copies every field, including the unset (null) state of the code, family and pitch, so the
    /// Has* flags of the clone match the source.
    /// </summary>
    internal ThemeFont(DocumentBase document, ThemeFont fontToClone)
    {
      _document = document;
      _fontType = fontToClone.FontType;

      _name = fontToClone.Name;
      _charSet = fontToClone._charSet;
      _charSetIsSymbol = fontToClone._charSetIsSymbol;
      _charSetCode = fontToClone._charSetCode;

      _family = fontToClone._family;
      _pitch = fontToClone._pitch;
      // The Panose bytes are copied one by one into a new list owned by the target document, so
      // editing the clone never changes the source.
      _panose = new FixedList<byte>(Document, fontToClone._panose, (b) => b);
    }

    /// <summary>
    /// Returns the parent document.
    /// </summary>
    public DocumentBase Document => _document;

    /// <summary>
    /// Indicates whether the document is in read-only mode.
    /// </summary>
    public bool IsReadOnly => Document.IsReadOnly;

    /// <summary>
    /// Gets or sets the font name.
    /// </summary>
    public string Name
    {
      get => _name;
      set
      {
        AssignName(ref _name, value);

        // Only a plain ThemeFont triggers the font scheme map sync; subclasses that override
        // AssignName skip it. The cast assumes the owning document is a BrabeVelDocument.
        if (GetType() == typeof(ThemeFont))
        {
          ((BrabeVelDocument)Document).Theme.FontScheme.Refresh();
        }
      }
    }

    /// <summary>
    /// Gets or sets the character set used in the font.
    /// </summary>
    /// <remarks>
    /// Note: when reading <see cref="CharSet"/> values from documents created by versions of
    /// BrabeVel before v4.2.4292.1148, <see cref="CharSet"/> returns the value closest to
    /// the original value of the <i>w:charset</i>/<i>val</i> attribute. The original
    /// <see cref="CharSetCode"/> in such cases is available by reading the <see cref="CharSetCode"/>
    /// property.
    /// </remarks>
    /// <exception cref="ArgumentException">When attempting to set the <see cref="CharSet"/> to <see cref="FontCharSet.Other"/>.
    /// Use the <see cref="CharSetCode"/> setter to set <see cref="CharSet"/> to non-standard values.
    /// </exception>
    public FontCharSet CharSet
    {
      get => _charSet;
      set
      {
        // Other has no single code, so it can only come about through the CharSetCode setter.
        if (value == FontCharSet.Other)
          throw new ArgumentException(LocalizedMessages.Message115);

        // The read-only check runs here, before any field changes, so a failed set leaves the code
        // and flag untouched.
        AssignWritable(ref _charSet, value);

        // Most named sets mark the charset as explicit; Default, Symbol and Oem clear the flag
        // again below.
        _charSetIsSymbol = true;
        switch (value)
        {
          case FontCharSet.Ansi:
            _charSetCode = 0;
            break;
          case FontCharSet.Arabic:
            _charSetCode = 178;
            break;
          case FontCharSet.Baltic:
            _charSetCode = 186;
            break;
          case FontCharSet.Big5:
            _charSetCode = 136;
            break;
          case FontCharSet.EastEurope:
            _charSetCode = 238;
            break;
          case FontCharSet.GB2312:
            _charSetCode = 134;
            break;
          case FontCharSet.Greek:
            _charSetCode = 161;
            break;
          case FontCharSet.Hangul:
            _charSetCode = 129;
            break;
          case FontCharSet.Hebrew:
            _charSetCode = 177;
            break;
          case FontCharSet.Johab:
            _charSetCode = 130;
            break;
          case FontCharSet.Mac:
            _charSetCode = 77;
            break;
          case FontCharSet.Russian:
            _charSetCode = 204;
            break;
          case FontCharSet.ShiftJIS:
            _charSetCode = 128;
            break;
          case FontCharSet.Thai:
            _charSetCode = 222;
            break;
          case FontCharSet.Turkish:
            _charSetCode = 162;
            break;
          case FontCharSet.Vietnamese:
            _charSetCode = 163;
            break;
          case FontCharSet.Default:
            _charSetCode = 1;
            _charSetIsSymbol = false;
            break;
          case FontCharSet.Symbol:
            _charSetCode = 2;
            _charSetIsSymbol = false;
            break;
          case FontCharSet.Oem:
            _charSetCode = 255;
            _charSetIsSymbol = false;
            break;
        }
      }
    }

    /// <summary>
    /// Gets or sets the code that specifies the character set in CT_Font (ECMA-376 17.3.2.10).
    /// </summary>
    /// <remarks>
    /// When setting <see cref="CharSetCode"/> to one of the standard charset codes, like 
    /// 128 or 161, the font's <see cref="CharSet"/> is set to the corresponding value.
    /// Attempting set <see cref="CharSetCode"/> codes (like 5) that do not map onto
    /// any of the <see cref="FontCharSet"/> enumeration values sets the <see cref="CharSet"/>
    /// property to <see cref="FontCharSet.Other"/> which can then be accessed via
    /// <see cref="CharSetCode"/>.
    /// <para/>Default is 1.
    /// </remarks>
    public byte CharSetCode
    {
      // An unset code reads as 1, the same code that Default maps to.
      get => _charSetCode ?? 1;
      set
      {
        // Setting a code always clears the explicit flag, even when the code maps to a named
        // charset. For example, 161 gives Greek, while 5 gives Other and keeps 5 as the code.
        AssignWritable(ref _charSetCode, value);
        _charSetIsSymbol = false;
        switch (value)
        {
          case 0:
            _charSet = FontCharSet.Ansi; break;
          case 1:
            _charSet = FontCharSet.Default; break;
          case 2:
            _charSet = FontCharSet.Symbol; break;
          case 77:
            _charSet = FontCharSet.Mac; break;
          case 128:
            _charSet = FontCharSet.ShiftJIS; break;
          case 129:
            _charSet = FontCharSet.Hangul; break;
          case 130:
            _charSet = FontCharSet.Johab; break;
          case 134:
            _charSet = FontCharSet.GB2312; break;
          case 136:
            _charSet = FontCharSet.Big5; break;
          case 161:
            _charSet = FontCharSet.Greek; break;
          case 162:
            _charSet = FontCharSet.Turkish; break;
          case 163:
            _charSet = FontCharSet.Vietnamese; break;
          case 177:
            _charSet = FontCharSet.Hebrew; break;
          case 178:
            _charSet = FontCharSet.Arabic; break;
          case 186:
            _charSet = FontCharSet.Baltic; break;
          case 204:
            _charSet = FontCharSet.Russian; break;
          case 222:
            _charSet = FontCharSet.Thai; break;
          case 238:
            _charSet = FontCharSet.EastEurope; break;
          case 255:
            _charSet = FontCharSet.Oem; break;
          default:
            _charSet = FontCharSet.Other; break;
        }
      }
    }

    /// <summary>
    /// Gets or sets font family information (ECMA-376 18.8.12).
    /// </summary>
    /// <remarks>
    /// <para/>The default is FontFamily.Auto.
    /// </remarks>
    public FontFamily Family
    {
      // Null means the value was never set; HasFamily reports that state, and readers see Auto.
      get => _family ?? FontFamily.Auto;
      set => AssignWritable(ref _family, value);
    }

    /// <summary>
    /// Gets or sets the pitch information associated with the font (ECMA-376 18.8.17)
    /// </summary>
    /// <remarks>
    /// <para/>The default is FontPitch.Default.
    /// </remarks>
    public FontPitch Pitch 
    { 
      // Null means unset, and HasPitch reports it; readers see Default.
      get => _pitch ?? FontPitch.Default;
      set => AssignWritable(ref _pitch, value);
    }

    /// <summary>
    /// Returns the Panose-1 (10 bytes) value of the <see cref="ThemeFont"/>.
    /// </summary>
    /// <exception cref="InReadingModeException">
    /// When setting this property if the document is in read-only mode.
    /// </exception>
    /// <exception cref="ArgumentOutOfRangeException">When setting this property to an array
    /// other than 10 bytes long.
    /// </exception>
    public IList<byte> Panose
    {
      get => _panose;
      set
      {
        // The read-only check runs before the length check, so a read-only document throws
        // InReadingModeException even for a wrong-length list.
        if (IsReadOnly)
          throw new InReadingModeException();
        // Bytes are copied into the existing list, so references already handed out by the getter
        // see the new values.
        if (value.Count != _panose.Count)
          throw new ArgumentOutOfRangeException(LocalizedMessages.Message125);
        for (int i = 0; i < _panose.Count; i++)
        {
          _panose[i] = value[i];
        }
      }
    }

    internal ThemeFontType FontType => _fontType;

    internal bool HasName => !string.IsNullOrWhiteSpace(_name);

    internal bool IsCharSetExplicit => _charSetIsSymbol;

    internal bool HasCharSetCode => _charSetCode.HasValue;
    internal bool HasFamily => _family.HasValue;
    internal bool HasPitch => _pitch.HasValue;
    internal bool IsPanoseFixed => _panose.IsModified;

    /// <summary>
    /// Both Ascii and HighAnsi of a kind map to the same reference; any type not listed falls
    /// through to the body reference.
    /// </summary>
    internal static string ThemeReferenceFor(ThemeFontType fontType)
    {
      switch (fontType)
      {
        case ThemeFontType.MajorAscii:
        case ThemeFontType.MajorHighAnsi:
          return "+Headings";
        case ThemeFontType.MajorBidi:
          return "+Headings CS";
        case ThemeFontType.MajorEastAsia:
          return "+Headings Asian";
        case ThemeFontType.MinorBidi:
          return "+Body CS";
        case ThemeFontType.MinorEastAsia:
          return "+Body Asian";
        default: //ThemeFontType.MinorAscii, ThemeFontType.MinorHighAnsi:
          return "+Body";
      }
    }

    internal void SetName(string name)
    {
      AssignName(ref _name, name);
    }

    private protected virtual void AssignName(ref string oldVal, string newVal)
    {
      // Blank or whitespace names are stored as null, so HasName is false for them.
      if(string.IsNullOrWhiteSpace(newVal))
      {
        newVal = null;
      }
      AssignWritable(ref oldVal, newVal);
    }

    private protected void AssignWritable<T>(ref T oldVal, T newVal)
    {
      // Every property write passes through here, so none can change a read-only document.
      if (Document.IsReadOnly)
        throw new InReadingModeException();
      oldVal = newVal;
    }

    private protected string _name;
    private bool _charSetIsSymbol;
    private byte? _charSetCode;
    private FontCharSet _charSet = FontCharSet.Default;
    private FontFamily? _family;
    private FontPitch? _pitch;
    private readonly FixedList<byte> _panose;
    private readonly DocumentBase _document;
    private readonly ThemeFontType _fontType;
  }
}

/*
 * Supplies GDI+ string formats derived from the two stock formats, with flags, alignment,
 * trimming, hotkey handling and digit substitution forced to fixed values. Each getter builds its
 * static template on the first call and then returns a new clone on every call, so a caller can
 * change or dispose what it gets without affecting the template or other callers.
 */
using System.Drawing;
using System.Drawing.Text;


namespace GrapeCity.QuaveRen.Drawing.Gdi
{
  public sealed class StringFormatProvider
  {
    #region StringFormat

    private static StringFormat _genericDefault;
    private static StringFormat _genericTypographic;
    public static StringFormat GetGenericDefault()
    {
      if (_genericDefault == null)
      {
        _genericDefault = (StringFormat)StringFormat.GenericDefault.Clone();

        // Clearing every flag leaves wrapping and clipping on, and the character trimming below
        // cuts any overflow at a character boundary.
        _genericDefault.FormatFlags = 0;
        _genericDefault.Alignment = StringAlignment.Near;
        _genericDefault.LineAlignment = StringAlignment.Near;
        _genericDefault.Trimming = StringTrimming.Character;
        _genericDefault.HotkeyPrefix = HotkeyPrefix.None;
        _genericDefault.SetDigitSubstitution(0, StringDigitSubstitute.User);
      }
      return (StringFormat)_genericDefault.Clone();
    }

    public static StringFormat GetGenericTypographic()
    {
      if (_genericTypographic == null)
      {
        _genericTypographic = (StringFormat)StringFormat.GenericTypographic.Clone();

        _genericTypographic.FormatFlags = StringFormatFlags.LineLimit | StringFormatFlags.NoClip | StringFormatFlags.FitBlackBox;
        _genericTypographic.Alignment = StringAlignment.Near;
        _genericTypographic.LineAlignment = StringAlignment.Near;
        _genericTypographic.Trimming = StringTrimming.None;
        _genericTypographic.HotkeyPrefix = HotkeyPrefix.None;
        _genericTypographic.SetDigitSubstitution(0, StringDigitSubstitute.User);
      }

      return (StringFormat)_genericTypographic.Clone();
    }

    #endregion
  }
}

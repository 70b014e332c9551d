/*
 * Converts theme values such as colors, blends, points, paddings and rectangles to and from
 * culture-invariant strings, compares them, and saves or loads images, icons and metafiles as
 * bytes or streams. Each To*String method has a Try*FromString counterpart that reads its output
 * and returns false instead of throwing on bad text. The static constructor fills two shared
 * fields once: a color TypeConverter used by every color conversion, and a reflected encoder
 * lookup that SaveImageToStream uses to choose between the requested format and PNG. Metafile
 * saving flows through WriteMetafileToMemory, which the stream and file writers wrap.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using C1.Util.Win;

namespace C1.Win.Themes.Utils {
// So as to avoid conflicting with utility classes in the main assembly namespace..
// ..we wrap them in a namespace that won't collide: Util, Utils, or Utilities.
  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  internal static class Utils {
    /// <summary>
    /// Runs once before any member is used, so renlabex and gce are ready for every color
    /// conversion and encoder lookup. The empty Type array selects the parameterless FindEncoder
    /// overload, and the binding flags let a non-public instance method be found. If none exists,
    /// gce stays null and FindEncoder returns null.
    /// </summary>
    static Utils() {
      gce = typeof(ImageFormat).GetMethod("FindEncoder", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null, new Type[0], null);
      renlabex = TypeDescriptor.GetConverter(typeof(Color));
    }

    /// <summary>
    /// Color equality compares the known-color identity and name as well as ARGB. So only
    /// Color.Transparent itself becomes Color.Empty, while Color.FromArgb(0, 255, 255, 255) is
    /// returned unchanged.
    /// </summary>
    public static Color EmptyIfTransparent(Color color) {
      return (color == Color.Transparent) ? Color.Empty : color;
    }
    #region Blend&ColorBlend
    /// <summary>
    /// A missing blend or a missing array counts as length zero, so a null blend equals a blend
    /// whose Factors and Positions are both null. When each side's arrays agree in length, both
    /// blends must have the same length and match position by position and factor by factor.
    /// </summary>
    public static bool IsBlendEqual(Blend b1, Blend b2) {
      int len1 = 0;
      int len2 = 0;
      int len3 = 0;
      int len4 = 0;
      if (b1 != null) {
        if (b1.Factors != null)
          len1 = b1.Factors.Length;
        if (b1.Positions != null)
          len2 = b1.Positions.Length;
      }
      if (b2 != null) {
        if (b2.Factors != null)
          len3 = b2.Factors.Length;
        if (b2.Positions != null)
          len4 = b2.Positions.Length;
      }
      if (len1 != len2 && len3 != len4)
        return true;
      if ((len1 == len2 && len3 != len4) || (len1 != len2 && len3 == len4))
        return false;
      if (len1 != len3)
        return false;
      for (int i = 0; i < len1; i++) {
        if (b1.Positions[i] != b2.Positions[i] ||
            b1.Factors[i] != b2.Factors[i])
          return false;
      }
      return true;
    }
    /// <summary>
    /// Works like IsBlendEqual, but pairs Colors with Positions. Colors are compared by ARGB only,
    /// so Color.Red here equals Color.FromArgb(255, 0, 0). IsEqual compares these two differently.
    /// </summary>
    public static bool IsColorBlendEqual(ColorBlend cb1, ColorBlend cb2) {
      int len1 = 0;
      int len2 = 0;
      int len3 = 0;
      int len4 = 0;
      if (cb1 != null) {
        if (cb1.Colors != null)
          len1 = cb1.Colors.Length;
        if (cb1.Positions != null)
          len2 = cb1.Positions.Length;
      }
      if (cb2 != null) {
        if (cb2.Colors != null)
          len3 = cb2.Colors.Length;
        if (cb2.Positions != null)
          len4 = cb2.Positions.Length;
      }
      if (len1 != len2 && len3 != len4)
        return true;
      if ((len1 == len2 && len3 != len4) || (len1 != len2 && len3 == len4))
        return false;
      if (len1 != len3)
        return false;
      for (int i = 0; i < len1; i++) {
        if (cb1.Positions[i] != cb2.Positions[i] ||
            cb1.Colors[i].ToArgb() != cb2.Colors[i].ToArgb())
          return false;
      }
      return true;
    }
    #endregion
    /// <summary>
    /// Maps each GradientMode to the angle that AngleToGradientMode maps back. Any mode not listed
    /// gives 0, the same as Horizontal.
    /// </summary>
    public static float GradientModeToAngle(GradientMode gradientMode) {
      switch (gradientMode) {
        case GradientMode.Horizontal:
          return 0;
        case GradientMode.Vertical:
          return 90;
        case GradientMode.DiagonalUp:
          return 135;
        case GradientMode.DiagonalDown:
          return 45;
        default:
          return 0;
      }
    }
    /// <summary>
    /// Uses exact float equality, so only 90, 135 and 45 select a non-horizontal mode. An angle
    /// such as 30 or 90.5 falls back to Horizontal, which makes the round trip lossless only for
    /// the four modes.
    /// </summary>
    public static GradientMode AngleToGradientMode(float angle) {
      if (angle == 90)
        return GradientMode.Vertical;
      else if (angle == 135)
        return GradientMode.DiagonalUp;
      else if (angle == 45)
        return GradientMode.DiagonalDown;
      else
        return GradientMode.Horizontal;
    }
    #region Color
    /// <summary>
    /// Uses the shared color converter with the invariant culture, so the text does not depend on
    /// the user's regional settings. ColorFromString reads the text back.
    /// </summary>
    public static string ColorToString(Color value) {
      return (string)renlabex.ConvertTo(null, CultureInfo.InvariantCulture, value, typeof(string));
    }
    /// <summary>
    /// Throws whatever the converter throws on text it cannot parse. Use TryColorFromString when
    /// failure must not raise.
    /// </summary>
    public static Color ColorFromString(string s) {
      return (Color)renlabex.ConvertFrom(null, CultureInfo.InvariantCulture, s);
    }
    /// <summary>
    /// Catches every exception from the conversion and reports it as false with Color.Empty. This
    /// is what TryColorBlendFromString relies on for each color fragment.
    /// </summary>
    public static bool TryColorFromString(string s, out Color value) {
      try {
        value = ColorFromString(s);
        return true;
      } catch {
        value = Color.Empty;
        return false;
      }
    }
    #endregion
    #region Bool
    public static string BoolToString(bool value) {
      return value ? "true" : "false";
    }
    /// <summary>
    /// Matching is case-sensitive and accepts only the exact lowercase forms written by
    /// BoolToString. "True" or " true" returns false, with value set to false.
    /// </summary>
    public static bool TryBoolFromString(string s, out bool value) {
      switch (s) {
        case "true":
          value = true;
          return true;
        case "false":
          value = false;
          return true;
        default:
          value = false;
          return false;
      }
    }
    #endregion
    #region Blend
    /// <summary>
    /// Writes position,factor pairs separated by semicolons, for example "0,1;0.5,0.2;1,1" for
    /// three pairs. Returns null when the arrays differ in length or are empty, so such a blend is
    /// stored as no value.
    /// </summary>
    public static string BlendToString(Blend blend) {
      if (blend == null)
        return null;
      if (blend.Positions.Length != blend.Factors.Length || blend.Positions.Length == 0)
        return null;
      StringBuilder sb = new StringBuilder();
      for (int i = 0; i < blend.Positions.Length; i++) {
        sb.Append(blend.Positions[i].ToString(CultureInfo.InvariantCulture));
        sb.Append(",");
        sb.Append(blend.Factors[i].ToString(CultureInfo.InvariantCulture));
        if (i != blend.Positions.Length - 1)
          sb.Append(";");
      }
      return sb.ToString();
    }
    /// <summary>
    /// A null or empty string succeeds with a null blend, matching the null that BlendToString
    /// writes. Each semicolon fragment needs a comma that is neither first nor last. A trailing ";"
    /// leaves an empty fragment with no comma, so the whole parse fails.
    /// </summary>
    public static bool TryBlendFromString(string s, out Blend value) {
      value = null;
      if (string.IsNullOrEmpty(s))
        return true;
      string[] fragments = s.Split(';');
      float[] positions = new float[fragments.Length];
      float[] factors = new float[fragments.Length];
      for (int i = 0; i < fragments.Length; i++) {
        int comma = fragments[i].IndexOf(',');
        if (comma <= 0 || comma == fragments[i].Length - 1)
          return false;
        // NumberStyles.Any with the invariant culture accepts exponents and surrounding spaces,
        // such as " 5e-1". A comma inside a number can't appear, because the fragment is already
        // split at the first comma.
        if (!float.TryParse(fragments[i].Substring(0, comma), NumberStyles.Any, CultureInfo.InvariantCulture, out positions[i])) {
          return false;
        }
        if (!float.TryParse(fragments[i].Substring(comma + 1), NumberStyles.Any, CultureInfo.InvariantCulture, out factors[i])) {
          return false;
        }
      }
      value = new Blend();
      value.Positions = positions;
      value.Factors = factors;
      return true;
    }
    #endregion
    #region ColorBlend
    /// <summary>
    /// Uses '#' between position and color instead of ',' because the color text from the converter
    /// may itself contain commas. For example, a custom color may be written as "0.5#255, 0, 0".
    /// </summary>
    public static string ColorBlendToString(ColorBlend blend) {
      if (blend == null)
        return null;
      if (blend.Positions.Length != blend.Colors.Length || blend.Positions.Length == 0)
        return null;
      StringBuilder sb = new StringBuilder();
      for (int i = 0; i < blend.Positions.Length; i++) {
        sb.Append(blend.Positions[i].ToString(CultureInfo.InvariantCulture));
        sb.Append("#");
        sb.Append(ColorToString(blend.Colors[i]));
        if (i != blend.Positions.Length - 1)
          sb.Append(";");
      }
      return sb.ToString();
    }
    /// <summary>
    /// Splits each fragment at its first '#', so the position cannot contain one, but everything
    /// after it goes to the color parser. Empty input succeeds with a null value, the same as in
    /// TryBlendFromString.
    /// </summary>
    public static bool TryColorBlendFromString(string s, out ColorBlend value) {
      value = null;
      if (string.IsNullOrEmpty(s))
        return true;
      string[] fragments = s.Split(';');
      float[] positions = new float[fragments.Length];
      Color[] colors = new Color[fragments.Length];
      for (int i = 0; i < fragments.Length; i++) {
        int sharp = fragments[i].IndexOf('#');
        if (sharp <= 0 || sharp == fragments[i].Length - 1)
          return false;
        if (!float.TryParse(fragments[i].Substring(0, sharp), NumberStyles.Any, CultureInfo.InvariantCulture, out positions[i])) {
          return false;
        }
        if (!TryColorFromString(fragments[i].Substring(sharp + 1), out colors[i])) {
          return false;
        }
      }
      value = new ColorBlend();
      value.Positions = positions;
      value.Colors = colors;
      return true;
    }
    #endregion
    #region PointT
    /// <summary>
    /// A mutable value type, so changing X or Y on a copy does not change the original.
    /// </summary>
    public struct PointT {
      float x, y;
      public PointT(float x, float y) {
        this.x = x;
        this.y = y;
      }
      public PointT(PointF point) {
        this.x = point.X;
        this.y = point.Y;
      }
      public float X { get { return x; } set { x = value; } }
      public float Y { get { return y; } set { y = value; } }
      public PointF ToPointF() {
        return new PointF(x, y);
      }
    }
    #endregion
    #region Point/PointF
    /// <summary>
    /// Writes a single number when both coordinates are equal, so (3, 3) becomes "3" while (3, 5)
    /// becomes "3,5". TryPointFromString expands the single-number form back to both coordinates.
    /// </summary>
    public static string PointToString(Point value) {
      if (value.X == value.Y)
        return value.X.ToString(CultureInfo.InvariantCulture);
      return string.Format("{0},{1}", value.X.ToString(CultureInfo.InvariantCulture), value.Y.ToString(CultureInfo.InvariantCulture));
    }
    /// <summary>
    /// Accepts exactly one or two comma-separated integers. Empty input, three parts, or an
    /// unparsable part returns false with Point.Empty.
    /// </summary>
    public static bool TryPointFromString(string s, out Point value) {
      value = Point.Empty;
      if (string.IsNullOrEmpty(s))
        return false;
      string[] fragments = s.Split(',');
      if (fragments.Length == 1) {
        int temp;
        if (!int.TryParse(fragments[0], NumberStyles.Any, CultureInfo.InvariantCulture, out temp))
          return false;
        value.X = value.Y = temp;
        return true;
      }
      if (fragments.Length != 2)
        return false;
      int x, y;
      if (!int.TryParse(fragments[0], NumberStyles.Any, CultureInfo.InvariantCulture, out x)) {
        return false;
      }
      if (!int.TryParse(fragments[1], NumberStyles.Any, CultureInfo.InvariantCulture, out y)) {
        return false;
      }
      value.X = x;
      value.Y = y;
      return true;
    }
    /// <summary>
    /// Uses the same shorthand as PointToString, writing one number when X equals Y, with the
    /// invariant decimal point. For example, (1.5, 1.5) becomes "1.5".
    /// </summary>
    public static string PointFToString(PointF value) {
      if (value.X == value.Y)
        return value.X.ToString(CultureInfo.InvariantCulture);
      return string.Format("{0},{1}", value.X.ToString(CultureInfo.InvariantCulture), value.Y.ToString(CultureInfo.InvariantCulture));
    }
    /// <summary>
    /// Parses one or two invariant floats. Because the separator is ',', a decimal comma from
    /// another culture is read as a second coordinate or rejected.
    /// </summary>
    public static bool TryPointFFromString(string s, out PointF value) {
      value = PointF.Empty;
      if (string.IsNullOrEmpty(s))
        return false;
      string[] fragments = s.Split(',');
      if (fragments.Length == 1) {
        float temp;
        if (!float.TryParse(fragments[0], NumberStyles.Any, CultureInfo.InvariantCulture, out temp))
          return false;
        value.X = value.Y = temp;
        return true;
      }
      if (fragments.Length != 2)
        return false;
      float x, y;
      if (!float.TryParse(fragments[0], NumberStyles.Any, CultureInfo.InvariantCulture, out x)) {
        return false;
      }
      if (!float.TryParse(fragments[1], NumberStyles.Any, CultureInfo.InvariantCulture, out y)) {
        return false;
      }
      value.X = x;
      value.Y = y;
      return true;
    }
    /// <summary>
    /// Wraps the points in parentheses with ';' between them, for example "(1,2;3)" for (1,2) and
    /// (3,3). ';' is needed because ',' already separates coordinates inside each point.
    /// </summary>
    public static string PointsToString(PointF[] value) {
      if (value.Length == 0)
        return string.Empty;
      string[] s = new string[value.Length];
      for (int i = 0; i < value.Length; i++) {
        s[i] = PointFToString(value[i]);
      }
      return "(" + string.Join(";", s) + ")";
    }
    /// <summary>
    /// The whole string must start with '(' and end with ')', and every inner fragment must parse.
    /// The empty string that PointsToString writes for an empty array is rejected here, and so is
    /// "()", because its single empty fragment fails TryPointFFromString.
    /// </summary>
    public static bool TryPointsFromString(string s, out PointF[] value) {
      value = null;
      List<PointF> list = new List<PointF>();
      if (string.IsNullOrEmpty(s))
        return false;
      if (s.First() != '(' || s.Last() != ')')
        return false;
      foreach(string ss in s.Substring(1, s.Length - 2).Split(';')) {
        PointF f;
        if (TryPointFFromString(ss, out f)) {
          list.Add(f);
        } else {
          return false;
        }
      }      
      value = list.ToArray();
      return true;
    }
    #endregion
    /// <summary>
    /// Writes each token byte as two lowercase hex digits, for example bytes 0x0A, 0xFF give
    /// "0aff". A null token gives an empty string.
    /// </summary>
    internal static String PublicKeyTokenToString(AssemblyName assemblyName) {
      byte[] d;
      string s = "";
      d = assemblyName.GetPublicKeyToken();
      if (d == null)
        return s;
      for (int i = 0; i < d.GetLength(0); i++)
        s += string.Format("{0:x2}", d[i]);
      return s;
    }
    /// <summary>
    /// Any failure of the reflected call, including a missing method, becomes null.
    /// SaveImageToStream treats null as meaning the format cannot be encoded and falls back to PNG.
    /// </summary>
    static ImageCodecInfo FindEncoder(ImageFormat imageFormat) {
      try {
        return gce == null ? null : (ImageCodecInfo)gce.Invoke(imageFormat, null);
      }
      catch { return null; }
    }
    /// <summary>
    /// Shared color converter obtained through TypeDescriptor for Color. All color string
    /// conversions in this class go through it.
    /// </summary>
    static TypeConverter renlabex;
    /// <summary>
    /// Reflected FindEncoder method on ImageFormat, or null when the lookup found nothing.
    /// </summary>
    static MethodInfo gce;
    /// <summary>
    /// The extension check ignores case because the name is lowered first, so "Theme.C1THEMEZ" is
    /// Compressed. A null, empty or otherwise named file is treated as Xml.
    /// </summary>
    public static C1ThemeFormat GetThemeFormat(string fileName) {
      if (string.IsNullOrEmpty(fileName))
        return C1ThemeFormat.Xml;
      fileName = fileName.ToLower();
      if (fileName.EndsWith(".c1themez"))
        return C1ThemeFormat.Compressed;
      else
        return C1ThemeFormat.Xml;
    }
    /// <summary>
    /// The same reference, including two nulls, counts as equal. Otherwise the two items are
    /// compared only by FullName, so distinct items with the same full name are equal.
    /// </summary>
    public static bool IsRefPathEqual(ThemeItem r1, ThemeItem r2) {
      if (r1 == r2)
        return true;
      if (r1 == null || r2 == null)
        return false;
      return r1.FullName == r2.FullName;
    }
    /// <summary>
    /// Requires a letter or underscore first, then only letters, digits or underscores. For
    /// example, "_a1" passes, while "1a" and "a-b" fail.
    /// </summary>
    public static bool IsNameValid(string name) { // valid name of language identifier
        if (string.IsNullOrEmpty(name))
            return false;
        if (!char.IsLetter(name[0]) && name[0] != '_')
            return false;
        for (int i = 1; i < name.Length; i++) {
            if (!char.IsLetterOrDigit(name, i) && name[i] != '_')
                return false;
        }
        return true;
    }
    /// <summary>
    /// Returns the first index whose string compares equal, or -1. string.Compare here uses the
    /// current culture, so results with ignoreCase can depend on that culture.
    /// </summary>
    public static int IndexOfString(IList<string> strings, string s, bool ignoreCase) {
      for (int i = 0; i < strings.Count;  i++)
        if (string.Compare(strings[i], s, ignoreCase) == 0)
          return i;
      return -1;
    }
    /// <summary>
    /// Treats null and DBNull.Value alike, so either one equals the other. Colors must share both
    /// known-color identity and ARGB, so Color.Red differs from Color.FromArgb(255, 0, 0). Other
    /// values use Equals, so a boxed int 1 does not equal a boxed long 1.
    /// </summary>
    public static bool IsEqual(object v1, object v2) {
      if (IsNull(v1) && IsNull(v2))
        return true;
      if (IsNull(v1) || IsNull(v2))
        return false;
      if (v1 is Color && v2 is Color) {
        if (((Color)v1).ToKnownColor() != ((Color)v2).ToKnownColor())
          return false;
        return ((Color)v1).ToArgb() == ((Color)v2).ToArgb();
      }
      return v1.Equals(v2);
    }
    /// <summary>
    /// Lazily yields manifest resource names matching the pattern, ignoring case. Nothing is read
    /// until the sequence is enumerated.
    /// </summary>
    public static IEnumerable<string> GetResourceNames(Assembly assembly, string regex) {
      foreach (string resource in assembly.GetManifestResourceNames()) {
        if (Regex.IsMatch(resource, regex, RegexOptions.IgnoreCase))
          yield return resource;
      }
    }
    /// <summary>
    /// Only an XmlTextReader exposes line and column, so other readers get the mask that shows just
    /// the current node name.
    /// </summary>
    public static string GetXmlReaderPosition(XmlReader reader) {
      var r = reader as XmlTextReader;
      if (r == null) {
        return string.Format(DesignStrings.Utils.XmlPositionMask2, reader.Name);
      } else {
        return string.Format(DesignStrings.Utils.XmlPositionMask1, r.LineNumber, r.LinePosition, reader.Name);
      }
    }
    // Reads native metafile from memory, using SetEnhMetaFileBits API call
    public static Metafile ReadMetafileFromMemory(byte[] imageData) {
      // A non-zero handle means GDI accepted the bytes. Passing true hands ownership of the handle
      // to the Metafile, which deletes it when disposed.
      IntPtr hEMF = Win32.SetEnhMetaFileBits((uint)imageData.Length, imageData);
      if (hEMF != IntPtr.Zero) {
        return new Metafile(hEMF, true);
      } else {
        // We will try one more time using stream because sometime GDI can't handle metafile,
        // but .NET can.
        MemoryStream stream = new MemoryStream();
        // The data is copied into the stream and then rewound, because the Metafile constructor
        // reads from the current position. Any failure from that constructor gives null.
        stream.Write(imageData, 0, imageData.Length);
        stream.Seek(0, SeekOrigin.Begin);
        try {
          return new Metafile(stream);
        } catch {
          return null;
        }
      }
    }
    // Converts .NET metafile to native metafile memory buffer
    public static byte[] WriteMetafileToMemory(Metafile metafile) {
      // We clone the metafile, because there is an issue with .NET that causes
      // out of memory exception.
      using (metafile = (Metafile)metafile.Clone()) {
        // The header decides the branch: WMF data gets a placeable header prepended, EMF or EMF+
        // data is returned as is, and any other kind gives null.
        MetafileHeader mfh = metafile.GetMetafileHeader();
        if (mfh.IsWmf()) {
          int width = metafile.Width;
          int height = metafile.Height;
          float dpi = metafile.VerticalResolution;
          IntPtr mf = metafile.GetHenhmetafile();
          // Calling with size 0 and no buffer only asks for the required byte count. The second
          // call fills a buffer of exactly that size.
          uint size = Win32.GetMetaFileBitsEx(mf, 0, IntPtr.Zero);
          if (size > 0) {
            Win32.WMF_SPECIAL_HEADER fmh1;
            // we have to create additional header here...
            // see
            // http://en.wikipedia.org/wiki/Windows_Metafile
            fmh1 = new Win32.WMF_SPECIAL_HEADER();
            // The header fields are set in the order they are later written. Right and Bottom take
            // the pixel size cast to 16 bits, so a side larger than 32767 wraps. Inch truncates
            // the resolution, for example 96.0 gives 96.
            fmh1.Key = 0x9AC6CDD7;
            fmh1.Handle = 0;
            fmh1.Left = 0;
            fmh1.Top = 0;
            fmh1.Right = (short)width;
            fmh1.Bottom = (short)height;
            fmh1.Inch = (ushort)dpi;
            fmh1.Reserved = 0;
            // The checksum starts at zero and XORs every 16-bit word written before it. The two
            // 32-bit fields each contribute their low and high halves.
            fmh1.Checksum = 0;
            fmh1.Checksum ^= (ushort)(fmh1.Key & 0xFFFFul);
            fmh1.Checksum ^= (ushort)((fmh1.Key & 0xFFFF0000ul) >> 16);
            fmh1.Checksum ^= fmh1.Handle;
            fmh1.Checksum ^= (ushort)fmh1.Left;
            fmh1.Checksum ^= (ushort)fmh1.Top;
            fmh1.Checksum ^= (ushort)fmh1.Right;
            fmh1.Checksum ^= (ushort)fmh1.Bottom;
            fmh1.Checksum ^= fmh1.Inch;
            fmh1.Checksum ^= (ushort)(fmh1.Reserved & 0xFFFFul);
            fmh1.Checksum ^= (ushort)((fmh1.Reserved & 0xFFFF0000ul) >> 16);
            byte[] data = new byte[size];

            // The bits are copied out before the handle is deleted, since the handle belongs to
            // this method once it is taken from the clone.
            Win32.GetMetaFileBitsEx(mf, size, data);
            Win32.DeleteMetaFile(mf);
            using (MemoryStream ms = new MemoryStream()) {
              using (BinaryWriter bw = new BinaryWriter(ms)) {
                // The fields are written in header order with the checksum last, followed directly
                // by the raw metafile bits.
                bw.Write(fmh1.Key);
                bw.Write(fmh1.Handle);
                bw.Write(fmh1.Left);
                bw.Write(fmh1.Top);
                bw.Write(fmh1.Right);
                bw.Write(fmh1.Bottom);
                bw.Write(fmh1.Inch);
                bw.Write(fmh1.Reserved);
                bw.Write(fmh1.Checksum);
                bw.Write(data, 0, data.Length);
                return ms.ToArray();
              }
            }
          } else {
            return null;
          }
        } else if (mfh.IsEmfOrEmfPlus()) {
          // The handle comes from the clone, so deleting it afterwards leaves the caller's
          // metafile untouched.
          IntPtr hEMF = metafile.GetHenhmetafile();
          uint size = Win32.GetEnhMetaFileBits(hEMF, 0, IntPtr.Zero);
          if (size > 0) {
            byte[] buffer = new byte[size];
            Win32.GetEnhMetaFileBits(hEMF, size, buffer);
            Win32.DeleteEnhMetaFile(hEMF);
            return buffer;
          } else {
            return null;
          }
        } else {
          return null;
        }
      }
    }
    /// <summary>
    /// Nothing is written when the metafile yields no bytes, and the caller learns this from the
    /// false result.
    /// </summary>
    public static bool WriteMetafileToStream(Metafile metafile, Stream stream) {
      byte[] data = WriteMetafileToMemory(metafile);
      if (data == null) {
        return false;
      } else {
        stream.Write(data, 0, data.Length);
        return true;
      }
    }
    /// <summary>
    /// FileMode.Create truncates or creates the file before writing, so an empty file remains even
    /// when false is returned.
    /// </summary>
    public static bool WriteMetafileToFile(Metafile metafile, string fileName) {
      using (FileStream stream = new FileStream(fileName, FileMode.Create)) {
        return WriteMetafileToStream(metafile, stream);
      }
    }
    public static MemoryStream SaveImageToStream(Image image, ImageFormat imageFormat) {
      return SaveImageToStream(image, imageFormat, true);
    }
    /// <summary>
    /// A metafile is first written as native bytes when keepAsMetafile is set. If that fails, or in
    /// any other case, the image goes through an encoder. While gce is null, FindEncoder always
    /// returns null, so every non-metafile save becomes PNG. Null comes back for an empty result or
    /// any exception. The stream returned is positioned at its end, so readers must seek to the
    /// start.
    /// </summary>
    public static MemoryStream SaveImageToStream(Image image, ImageFormat imageFormat, bool keepAsMetafile) {
      MemoryStream stream = new MemoryStream();
      try {
        bool saved = keepAsMetafile && (image is Metafile);
        if (saved) {
          saved = WriteMetafileToStream((Metafile)image, stream);
        } if (!saved) {
          // check that image can be saved with this format.
          // .NET came with encoders for png, jpeg, gif, bmp, tiff, but not for emf or wmf
          if (FindEncoder(imageFormat) == null)
            image.Save(stream, ImageFormat.Png);
          else {
            try {
              image.Save(stream, imageFormat);
            } catch (Exception) {
              // Retries as PNG when the requested encoder throws. If PNG itself was requested,
              // there is nothing to fall back to and null is returned.
              if (imageFormat.Guid != ImageFormat.Png.Guid)
                image.Save(stream, ImageFormat.Png);
              else
                return null;
            }
          }
        }
        if (stream.Length > 0) {
          return stream;
        } else {
          stream.Close();
          return null;
        }
      } catch {
        return null;
      }
    }
    /// <summary>
    /// Keeps the image's own raw format, and keeps a metafile in native form.
    /// </summary>
    public static MemoryStream SaveImageToStream(Image image) {
      return SaveImageToStream(image, image.RawFormat, true);
    }
    /// <summary>
    /// ToArray copies the whole buffer regardless of the stream position, so the end position left
    /// by SaveImageToStream does not matter here. The stream is disposed in all cases.
    /// </summary>
    public static byte[] SaveImageToMemory(Image image, ImageFormat imageFormat, bool keepAsMetafile) {
      MemoryStream ms = null;
      try {
        ms = SaveImageToStream(image, imageFormat, keepAsMetafile);
        return ms == null ? null : ms.ToArray();
      } finally {
        if (ms != null)
          ms.Dispose();
      }
    }
    public static byte[] SaveImageToMemory(Image image) {
      return SaveImageToMemory(image, image.RawFormat, true);
    }
    /// <summary>
    /// On success the stream is left open, because an Image created from a stream needs that stream
    /// for the image's lifetime. It is disposed only when decoding fails.
    /// </summary>
    public static Image LoadImageFromMemory(byte[] data) {
      if (data == null || data.Length == 0)
        return null;
      MemoryStream ms = new MemoryStream();
      ms.Write(data, 0, data.Length);
      ms.Seek(0, SeekOrigin.Begin);
      try {
        return Image.FromStream(ms);
      } catch {
        ms.Dispose();
        return null;
      }
    }
    /// <summary>
    /// Unlike LoadImageFromMemory, data is not checked for null or emptiness. A null array makes
    /// the MemoryStream constructor throw before the try block.
    /// </summary>
    public static Icon LoadIconFromMemory(byte[] data) {
      MemoryStream ms = new MemoryStream(data);
      try {
        return new Icon(ms);
      } catch {
        ms.Dispose();
        return null;
      }
    }
    public static byte[] SaveIconToMemory(Icon icon) {
      using (MemoryStream ms = new MemoryStream()) {
        icon.Save(ms);
        return ms.ToArray();
      }
    }
    /// <summary>
    /// DBNull counts as null, so database values and plain nulls compare alike in IsEqual.
    /// </summary>
    public static bool IsNull(object value) {
      return (value == null || value is DBNull);
    }
    /// <summary>
    /// Writes one number when all four sides match, for example "4". Otherwise it writes
    /// "left,top,right,bottom", for example "1,2,3,4".
    /// </summary>
    public static string PaddingToString(Padding value) {
      if (value.Left == value.Top && value.Left == value.Right && value.Left == value.Bottom)
        return value.Left.ToString(CultureInfo.InvariantCulture);
      return string.Format(
        "{0},{1},{2},{3}",
        value.Left.ToString(CultureInfo.InvariantCulture),
        value.Top.ToString(CultureInfo.InvariantCulture),
        value.Right.ToString(CultureInfo.InvariantCulture),
        value.Bottom.ToString(CultureInfo.InvariantCulture)
      );
    }
    /// <summary>
    /// Accepts exactly one or four integers. Two or three parts are rejected, and one value sets
    /// all four sides, so "4" gives a uniform padding of 4.
    /// </summary>
    public static bool TryPaddingFromString(string s, out Padding value) {
      value = Padding.Empty;
      if (string.IsNullOrEmpty(s))
        return false;
      string[] fragments = s.Split(',');
      if (fragments.Length == 1) {
        int temp;
        if (!int.TryParse(fragments[0], NumberStyles.Any, CultureInfo.InvariantCulture, out temp))
          return false;
        value.Left = value.Top = value.Right = value.Bottom = temp;
        return true;
      }
      if (fragments.Length != 4)
        return false;
      int left, top, right, bottom;
      if (!int.TryParse(fragments[0], NumberStyles.Any, CultureInfo.InvariantCulture, out left)) {
        return false;
      }
      if (!int.TryParse(fragments[1], NumberStyles.Any, CultureInfo.InvariantCulture, out top)) {
        return false;
      }
      if (!int.TryParse(fragments[2], NumberStyles.Any, CultureInfo.InvariantCulture, out right)) {
        return false;
      }
      if (!int.TryParse(fragments[3], NumberStyles.Any, CultureInfo.InvariantCulture, out bottom)) {
        return false;
      }
      value.Left = left;
      value.Top = top;
      value.Right = right;
      value.Bottom = bottom;
      return true;
    }
    /// <summary>
    /// Always writes all four fields as X,Y,Width,Height, with no shorthand form.
    /// </summary>
    public static string RectangleToString(Rectangle value) {
      return string.Format(
        "{0},{1},{2},{3}",
        value.X.ToString(CultureInfo.InvariantCulture),
        value.Y.ToString(CultureInfo.InvariantCulture),
        value.Width.ToString(CultureInfo.InvariantCulture),
        value.Height.ToString(CultureInfo.InvariantCulture)
      );
    }
    /// <summary>
    /// Needs exactly four integers in X,Y,Width,Height order. Negative sizes are not rejected.
    /// </summary>
    public static bool TryRectangleFromString(string s, out Rectangle value) {
      value = Rectangle.Empty;
      if (string.IsNullOrEmpty(s))
        return false;
      string[] fragments = s.Split(',');
      if (fragments.Length != 4)
        return false;
      int x, y, width, height;
      if (!int.TryParse(fragments[0], NumberStyles.Any, CultureInfo.InvariantCulture, out x)) {
        return false;
      }
      if (!int.TryParse(fragments[1], NumberStyles.Any, CultureInfo.InvariantCulture, out y)) {
        return false;
      }
      if (!int.TryParse(fragments[2], NumberStyles.Any, CultureInfo.InvariantCulture, out width)) {
        return false;
      }
      if (!int.TryParse(fragments[3], NumberStyles.Any, CultureInfo.InvariantCulture, out height)) {
        return false;
      }
      value.X = x;
      value.Y = y;
      value.Width = width;
      value.Height = height;
      return true;
    }
    /// <summary>
    /// Builds a .NET custom format string. For example, decimalPlaces 2 gives "0.00", or "#0.00"
    /// when not for editing. Zero or a negative count gives "0" or "#0".
    /// </summary>
    public static string GetNumberFormat(int decimalPlaces, bool forEdit) {
      string format;
      if (decimalPlaces <= 0) {
        format = "0";
      } else {
        format = string.Format("0.{0}", new string('0', decimalPlaces));
      }
      if (!forEdit)
        format = "#" + format;
      return format;
    }
    /// <summary>
    /// The invariant culture is tried first and the current culture second. Because
    /// NumberStyles.Any is used, thousands separators and currency symbols are accepted in the
    /// first pass.
    /// </summary>
    public static bool TryStringToDouble(string s, out double value) {
      if (double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out value)) // will correctly convert something like 123.45e56
        return true;
      if (double.TryParse(s, out value)) // will correctly convert "123,456.78" in fr culture
        return true;
      return false;
    }
    /// <summary>
    /// A negative decimalPlaces skips the fixed format and uses the culture's default formatting.
    /// </summary>
    public static string DoubleToString(double value, int decimalPlaces, bool suppressTrailingZeros, bool forEdit, CultureInfo ci) {
      if (decimalPlaces < 0)
        return value.ToString(ci);
      string res = value.ToString(GetNumberFormat(decimalPlaces, forEdit), ci);
      // Trims zeros after the culture's decimal separator and drops the separator if nothing
      // remains. For example, with 3 places, 1.5 gives "1.500", which becomes "1.5", and 2.0 gives
      // "2.000", which becomes "2".
      if (suppressTrailingZeros) {
        string sep = ci.NumberFormat.NumberDecimalSeparator;
        int index = res.LastIndexOf(sep);
        if (index >= 0) {
          int i = res.Length - 1;
          while (i >= index + sep.Length && res[i] == '0')
            i--;
          if (i < index + sep.Length)
            res = res.Substring(0, index);
          else
            res = res.Substring(0, i + 1);
        }
      }
      return res;
    }
    /// <summary>
    /// Same as the culture overload, formatted with the invariant culture.
    /// </summary>
    public static string DoubleToString(double value, int decimalPlaces, bool suppressTrailingZeros, bool forEdit) {
      return DoubleToString(value, decimalPlaces, suppressTrailingZeros, forEdit, CultureInfo.InvariantCulture);
    }
  }
}

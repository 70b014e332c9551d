/*
 * Static helpers for theme serialization and editing: invariant-culture text round trips for
 * colors, booleans, blends, color blends, points and paddings; equality checks for blends, colors
 * and theme item references; metafile, image and icon conversion to and from bytes; number
 * formatting; and manifest resource lookup. Parsers are Try methods that return false on malformed
 * text instead of throwing, and writers emit the shortest form the parser accepts, such as a
 * single number for a padding with four equal sides. The static constructor caches a Color
 * TypeConverter and a reflected ImageFormat method used when saving images. ValuesStore packs
 * strings into one carriage-return-separated string and reads them back in order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Framework;
using C1.Win.C1Themes.Serialization;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using C1.Util.Win;
using System.IO;
using System.Drawing.Imaging;
using System.Reflection;
using System.Text.RegularExpressions;

namespace C1.Win.C1Themes.Utils
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class Utils
	{
		// The assembly's public key token as lower-case hex ("" when unsigned); from the C1.Win.Themes copy of this class.
		internal static String PublicKeyTokenToString(AssemblyName assemblyName)
		{
			// Each byte becomes two hex digits, so an 8-byte token yields a 16-character string; a
			// null token gives the empty string.
			byte[] d = assemblyName.GetPublicKeyToken();
			string s = "";
			if (d == null)
				return s;
			for (int i = 0; i < d.GetLength(0); i++)
				s += string.Format("{0:x2}", d[i]);
			return s;
		}

		static private TypeConverter g_colorConverter;
		static Utils()
		{
			// Looks up a parameterless FindEncoder instance method on ImageFormat, public or not;
			// if it is absent the field stays null and FindEncoder below reports no encoder.
			m_findEncoderMethod = typeof(ImageFormat).GetMethod("FindEncoder", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { }, null);
			g_colorConverter = TypeDescriptor.GetConverter(typeof(Color));
		}

		public static Color EmptyIfTransparent(Color color)
		{
            // Color equality also compares names and state, so only the named Transparent color
            // maps to Empty; Color.FromArgb(0, 255, 255, 255) is returned unchanged.
            if (color == Color.Transparent)
            {
                return Color.Empty;
            }
			return color;
		}

		public static bool IsBlendEqual(Blend b1, Blend b2)
		{
			int count1 = 0;
			int count2 = 0;
			int count3 = 0;
			int count4 = 0;
			// Null blends and null arrays count as zero length, and a blend whose factor and
			// position counts differ is treated as malformed by the checks below.
			if (b1 != null)
			{
				if (b1.Factors != null) count1 = b1.Factors.Length;
				if (b1.Positions != null) count2 = b1.Positions.Length;
			}
			if (b2 != null)
			{
				if (b2.Factors != null) count3 = b2.Factors.Length;
				if (b2.Positions != null) count4 = b2.Positions.Length;
			}

			if ((count1 != count2) && (count3 != count4))
			{
				return true;
			}
			if ((count1 == count2 && count3 != count4) || (count1 != count2 && count3 == count4))
			{
				return false;
			}

			// With both blends well-formed, the counts must match and every position and factor
			// pair must be equal; two null blends pass with zero counts.
			if (count1 != count3) return false;
			for (int i = 0; i < count1; i++)
			{
				if (b1.Positions[i] != b2.Positions[i] || b1.Factors[i] != b2.Factors[i])
					return false;
			}
			return true;
		}

		/// <summary>
		/// Same rules as IsBlendEqual, with colors compared by ARGB value, so a named color equals
		/// an unnamed one with the same channels.
		/// </summary>
		public static bool IsColorBlendEqual(ColorBlend cb1, ColorBlend cb2)
		{
			int count1 = 0;
			int count2 = 0;
			int count3 = 0;
			int count4 = 0;
			if (cb1 != null)
			{
				if (cb1.Colors != null) count1 = cb1.Colors.Length;
				if (cb1.Positions != null) count2 = cb1.Positions.Length;
			}
			if (cb2 != null)
			{
				if (cb2.Colors != null) count3 = cb2.Colors.Length;
				if (cb2.Positions != null) count4 = cb2.Positions.Length;
			}

			if ((count1 != count2) && (count3 != count4))
			{
				return true;
			}
			if ((count1 == count2 && count3 != count4) || (count1 != count2 && count3 == count4))
			{
				return false;
			}

			if (count1 != count3) return false;
			for (int i = 0; i < count1; i++)
			{
				if (cb1.Positions[i] != cb2.Positions[i] || cb1.Colors[i].ToArgb() != cb2.Colors[i].ToArgb())
					return false;
			}
			return true;
		}

		public static float GradientModeToAngle(GradientMode gradientMode)
		{
			// Angles are in degrees and match AngleToGradientMode, so each listed mode
			// round-trips; any other value gives 0.
			switch (gradientMode)
			{
				case GradientMode.Horizontal:
					return 0;
				case GradientMode.Vertical:
					return 90;
				case GradientMode.DiagonalUp:
					return 135;
				case GradientMode.DiagonalDown:
					return 45;
			}
			return 0;
		}

		public static GradientMode AngleToGradientMode(float angle)
		{
			// Exact float comparisons: only 90, 135 and 45 map to non-horizontal modes, so 45.5 or
			// -90 become Horizontal.
			if (angle == 90) return GradientMode.Vertical;
			if (angle == 135) return GradientMode.DiagonalUp;
			if (angle == 45) return GradientMode.DiagonalDown;
			return GradientMode.Horizontal;
		}

		// assists in serialization

		public static string ColorToString(Color value)
		{
			// Invariant culture keeps the text the same on every machine: a named color gives its
			// name, and an unnamed one gives its channel values separated by commas.
			return (string)g_colorConverter.ConvertTo(null, CultureInfo.InvariantCulture, value, typeof(String));
		}

		public static Color ColorFromString(string s)
		{
			return (Color)g_colorConverter.ConvertFrom(null, CultureInfo.InvariantCulture, s);
		}

		public static bool TryColorFromString(string s, out Color value)
		{
			// Any exception from the converter yields false with Color.Empty.
			try
			{
				value = ColorFromString(s);
			}
			catch
			{
				value = Color.Empty;
				return false;
			}
			return true;
		}

		public static string BoolToString(bool value)
		{
			return (value == true ? "true" : "false");
		}

		public static bool TryBoolFromString(string s, out bool value)
		{
			// Only the exact lowercase forms written by BoolToString are accepted; "True" or "1"
			// returns false.
			switch (s)
			{
				case "true":
					value = true;
					break;
				case "false":
					value = false;
					break;
				default:
					value = false;
					return false;
			}
			return true;
		}
		#region Blend

		/// <summary>
		/// Writes "position,factor" pairs joined by ';', so positions {0, 1} with factors {0.5, 1}
		/// give "0,0.5;1,1". Null, empty or mismatched arrays give null.
		/// </summary>
		public static string BlendToString(Blend blend)
		{
			if (blend == null) return null;
			if (blend.Positions.Length != blend.Factors.Length || blend.Positions.Length == 0) return null;
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < blend.Positions.Length; i++)
			{
				result.Append(blend.Positions[i].ToString(CultureInfo.InvariantCulture));
				result.Append(",");
				result.Append(blend.Factors[i].ToString(CultureInfo.InvariantCulture));
				if (i != blend.Positions.Length - 1) result.Append(";");
			}
			return result.ToString();
		}

		public static bool TryBlendFromString(string s, out Blend value)
		{
			value = null;
			// Null or empty text is a valid "no blend": it returns true with a null Blend,
			// matching the null that BlendToString produces.
			if (string.IsNullOrEmpty(s)) return true;
			string[] split = s.Split(new char[] { ';' });
			float[] positions = new float[split.Length];
			float[] factors = new float[split.Length];
			for (int i = 0; i < split.Length; i++)
			{
				int pIndex = split[i].IndexOf(',');
				// Rejects a pair with no comma, nothing before the comma or nothing after it, so
				// ",1", "0," and "0" all fail and value stays null.
				if (pIndex <= 0 || pIndex == split[i].Length - 1) return false;
				if (!Single.TryParse(split[i].Substring(0, pIndex), NumberStyles.Any, CultureInfo.InvariantCulture, out positions[i])) return false;
				if (!Single.TryParse(split[i].Substring(pIndex + 1), NumberStyles.Any, CultureInfo.InvariantCulture, out factors[i])) return false;
			}
			value = new Blend();
			value.Positions = positions;
			value.Factors = factors;
			return true;
		}

		#endregion Blend
		#region ColorBlend

		public static string ColorBlendToString(ColorBlend blend)
		{
			if (blend == null) return null;
			// Same layout as BlendToString but with '#' between position and color, since the
			// invariant color text can itself contain commas; for example "0#Red;1#Blue".
			if (blend.Positions.Length != blend.Colors.Length || blend.Positions.Length == 0) return null;
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < blend.Positions.Length; i++)
			{
				result.Append(blend.Positions[i].ToString(CultureInfo.InvariantCulture));
				result.Append("#");
				result.Append(ColorToString(blend.Colors[i]));
				if (i != blend.Positions.Length - 1) result.Append(";");
			}
			return result.ToString();
		}

		public static bool TryColorBlendFromString(string s, out ColorBlend value)
		{
			value = null;
			if (string.IsNullOrEmpty(s)) return true;
			string[] split = s.Split(new char[] { ';' });
			float[] positions = new float[split.Length];
			Color[] colors = new Color[split.Length];
			for (int i = 0; i < split.Length; i++)
			{
				int pIndex = split[i].IndexOf('#');
				// The first '#' splits position from color; a missing position or color fails the
				// whole string and leaves value null.
				if (pIndex <= 0 || pIndex == split[i].Length - 1) return false;
				if (!Single.TryParse(split[i].Substring(0, pIndex), NumberStyles.Any, CultureInfo.InvariantCulture, out positions[i])) return false;
				if (!TryColorFromString(split[i].Substring(pIndex + 1), out colors[i])) return false;
			}
			value = new ColorBlend();
			value.Positions = positions;
			value.Colors = colors;
			return true;
		}

		#endregion ColorBlend
		#region Point

		public static string PointToString(Point value)
		{
			// Equal coordinates collapse to one number, which TryPointFromString reads back as
			// both: (3, 3) gives "3" and (3, 4) gives "3,4".
			if (value.X == value.Y) return value.X.ToString(CultureInfo.InvariantCulture);
			return string.Format("{0},{1}", value.X.ToString(CultureInfo.InvariantCulture), value.Y.ToString(CultureInfo.InvariantCulture));
		}

		public static bool TryPointFromString(string s, out Point value)
		{
			value = Point.Empty;
			// Unlike the blend parsers, empty text is a failure here; anything other than one or
			// two comma-separated integers returns false with Point.Empty.
			if (string.IsNullOrEmpty(s)) return false;
			string[] split = s.Split(new char[] { ',' });
			int x, y;
			if (split.Length == 1)
			{
				int d;
				if (!Int32.TryParse(split[0], NumberStyles.Any, CultureInfo.InvariantCulture, out d)) return false;
				value.X = value.Y = d;
				return true;
			}
			if (split.Length != 2) return false;
			if (!Int32.TryParse(split[0], NumberStyles.Any, CultureInfo.InvariantCulture, out x)) return false;
			if (!Int32.TryParse(split[1], NumberStyles.Any, CultureInfo.InvariantCulture, out y)) return false;
			value.X = x;
			value.Y = y;
			return true;
		}

		#endregion Point
		#region Images

		private static MethodInfo m_findEncoderMethod;

		/// <summary>
		/// Returns null when the reflected method was not found or throws, which SaveImageToStream
		/// treats as having no encoder for the format.
		/// </summary>
		private static ImageCodecInfo FindEncoder(ImageFormat pFormat)
		{
			try
			{
				if (m_findEncoderMethod == null) return null;
				return m_findEncoderMethod.Invoke(pFormat, null) as ImageCodecInfo;
			}
			catch { return null; }
		}

		#endregion Images

		#region C1Theme

		public static C1ThemeFormat GetThemeFormat(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
				return C1ThemeFormat.Xml;
			// ToLower makes the extension check case-insensitive, so "Office.C1ThemeZ" is
			// Compressed; every other name, including null or empty, is Xml.
			fileName = fileName.ToLower();
			if (fileName.EndsWith(".c1themez"))
				return C1ThemeFormat.Compressed;
			return C1ThemeFormat.Xml;
		}

		public static bool IsRefPathEqual(ThemeItem r1, ThemeItem r2)
		{
			// The same instance, or two nulls, counts as equal; otherwise two distinct items are
			// equal when their FullName values match.
			if (object.ReferenceEquals(r1, r2))
				return true;
			if (r1 == null || r2 == null) return false;
			return r1.FullName == r2.FullName;
		}

		public static bool IsNameValid(string name)
		{
			// Accepts identifier-like names: a letter or underscore first, then letters, digits or
			// underscores. "_a1" passes, while "1a" and "a-b" fail.
			if (string.IsNullOrEmpty(name)) return false;
			if (!Char.IsLetter(name[0]) && name[0] != '_') return false;
			for (int i = 1; i < name.Length; i++)
				if (!Char.IsLetterOrDigit(name, i) && name[i] != '_')
					return false;
			return true;
		}

		#endregion C1Theme
		#region C1AppearanceHelper

		public static int IndexOfString(IList<string> strings, string s, bool ignoreCase)
		{
			for (int i = 0; i < strings.Count; i++)
			{
				// A case-insensitive comparison follows the current culture; the first match wins,
				// and -1 means none.
				if (String.Compare(strings[i], s, ignoreCase) == 0) return i;
			}
			return -1;
		}

		public static bool IsEqual(object v1, object v2)
		{
			// Null and DBNull count as the same empty value, so IsEqual(null, DBNull.Value) is
			// true.
			if (IsNull(v1) && IsNull(v2)) return true;
			if (IsNull(v1) || IsNull(v2)) return false;
			if (v1 is Color && v2 is Color)
			{
                // Colors must agree on known-color identity before ARGB, so Color.Red and
                // Color.FromArgb(255, 0, 0) differ even though their channels match.
                if (((Color)v1).ToKnownColor() != ((Color)v2).ToKnownColor())
                    return false;
				return ((Color)v1).ToArgb() == ((Color)v2).ToArgb();
			}
			return v1.Equals(v2);
		}

		#endregion C1AppearanceHelper

		#region Resources

		public static IEnumerable<string> GetResourceNames(Assembly assembly, string regex)
		{
			// Lazy: names are filtered as the caller enumerates. The pattern can match anywhere in
			// a name unless it is anchored, and case is ignored.
			string[] names = assembly.GetManifestResourceNames();
			foreach (string s in names)
			{
				if (System.Text.RegularExpressions.Regex.IsMatch(s, regex, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
					yield return s;
			}
		}

		#endregion Resources

		#region Deserialize

		public static string GetXmlReaderPosition(XmlReader reader)
		{
			// Only XmlTextReader exposes line and column, so other readers report just the current
			// node name.
			XmlTextReader t = reader as XmlTextReader;
			if (t == null)
				return string.Format(DesignStrings.Utils.XmlPositionMask2, reader.Name);
			return string.Format(DesignStrings.Utils.XmlPositionMask1, t.LineNumber, t.LinePosition, reader.Name);
		}

		#endregion Deserialize

		#region Metafiles

		/// <summary>
		/// Attempts to read a Metafile from a byte array, gracefully returning null
		/// if the byte array does not constitute a metafile.
		/// </summary>
		/// <remarks>GDI+ supports both EMF and WMF metafiles.</remarks>
		/// <returns>The Metafile or null</returns>
		public static System.Drawing.Imaging.Metafile ReadMetafileFromMemory(byte[] imageData)
		{
			// The bytes are first tried as an enhanced metafile through the Win32 call; on success
			// the Metafile takes the handle, and the true argument makes it delete that handle
			// when disposed.
			IntPtr handle = Win32.SetEnhMetaFileBits((UInt32)imageData.Length, imageData);
			if (handle != IntPtr.Zero)
			{
				return new Metafile(handle, true);
			}
			// Not an EMF - try GDI+
			MemoryStream ms = new MemoryStream();
			ms.Write(imageData, 0, imageData.Length);
			ms.Seek(0, SeekOrigin.Begin);
			try
			{
				return new Metafile(ms);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Serializes a metafile to a byte array, handling both WMF metafiles and EMF[+].
		/// </summary>
		public static byte[] WriteMetafileToMemory(Metafile metafile)
		{
			// Works on a clone because GetHenhmetafile leaves the Metafile it is called on
			// unusable, so the caller's metafile stays intact.
			using (Metafile mf = (Metafile)metafile.Clone())
			{
				// A WMF gets a header prepended before its raw bits, and EMF or EMF+ is returned
				// as raw bits; any other type, or a zero size, gives null.
				MetafileHeader header = mf.GetMetafileHeader();
				if (header.IsWmf())
				{
					// Get Windows Metafile and save it to the stream
					int width = mf.Width;
					int height = mf.Height;
					float dpi = mf.VerticalResolution;
					IntPtr handle = mf.GetHenhmetafile();

					// Size query first: a zero buffer returns the byte count needed, and the
					// second call then fills an array of that size.
					uint size = Win32.GetMetaFileBitsEx(handle, 0, IntPtr.Zero);
					if (size > 0)
					{
						// The header bounds come from the metafile's pixel size, with its vertical
						// resolution as units per inch.
						Win32.WMF_SPECIAL_HEADER header2 = new Win32.WMF_SPECIAL_HEADER();
						header2.Key = 0x9AC6CDD7;
						header2.Handle = 0;
						header2.Left = 0;
						header2.Top = 0;
						header2.Right = (short)width;
						header2.Bottom = (short)height;
						header2.Inch = (ushort)dpi;
						header2.Reserved = 0;
						// The checksum is the XOR of the header's preceding 16-bit words, with the
						// 32-bit Key and Reserved each folded in as low and high halves.
						header2.Checksum = 0;
						header2.Checksum ^= (ushort)(header2.Key & 0xFFFF);
						header2.Checksum ^= (ushort)((header2.Key & 0xFFFF0000) >> 16);
						header2.Checksum ^= header2.Handle;
						header2.Checksum ^= (ushort)header2.Left;
						header2.Checksum ^= (ushort)header2.Top;
						header2.Checksum ^= (ushort)header2.Right;
						header2.Checksum ^= (ushort)header2.Bottom;
						header2.Checksum ^= header2.Inch;
						header2.Checksum ^= (ushort)(header2.Reserved & 0xFFFF);
						header2.Checksum ^= (ushort)((header2.Reserved & 0xFFFF0000) >> 16);
						byte[] wmfBytes = new byte[size];
						Win32.GetMetaFileBitsEx(handle, size, wmfBytes);
						Win32.DeleteMetaFile(handle);

						using (MemoryStream ms2 = new MemoryStream())
						{
							using (BinaryWriter w = new BinaryWriter(ms2))
							{
								// Fields are written in header order with the checksum last, and
								// the metafile bits follow directly.
								w.Write(header2.Key);
								w.Write(header2.Handle);
								w.Write(header2.Left);
								w.Write(header2.Top);
								w.Write(header2.Right);
								w.Write(header2.Bottom);
								w.Write(header2.Inch);
								w.Write(header2.Reserved);
								w.Write(header2.Checksum);
								w.Write(wmfBytes, 0, wmfBytes.Length);
								return ms2.ToArray();
							}
						}
					}
					else
						return null;
				}
				else if (header.IsEmfOrEmfPlus())
				{
					// Get Enhanced Metafile and save it to the stream
					IntPtr handle = mf.GetHenhmetafile();
					// Same two-call size pattern as the WMF branch; the handle is deleted once the
					// bits are copied.
					uint size = Win32.GetEnhMetaFileBits(handle, 0, IntPtr.Zero);
					if (size > 0)
					{
						byte[] emfBytes = new byte[size];
						Win32.GetEnhMetaFileBits(handle, size, emfBytes);
						Win32.DeleteEnhMetaFile(handle);
						return emfBytes;
					}
					else
						return null;
				}
				else
					return null;
			}
		}

		/// <summary>
		/// Attempts to write a Metafile to a stream, wmf or emf as appropriate,
		/// returning false in case of problems.
		/// </summary>
		public static bool WriteMetafileToStream(Metafile metafile, Stream stream)
		{
			// Nothing is written when the metafile cannot be converted, so a false return leaves
			// the stream untouched.
			byte[] bytes = WriteMetafileToMemory(metafile);
			if (bytes == null)
				return false;

			stream.Write(bytes, 0, bytes.Length);
			return true;
		}

		/// <summary>
		/// Attempts to write a Metafile to a file, wmf or emf as appropriate,
		/// returning false in case of problems.
		/// </summary>
		public static bool WriteMetafileToFile(Metafile metafile, string fileName)
		{
			// FileMode.Create truncates any existing file, and the file is created even when the
			// write then fails.
			using (FileStream fs = new FileStream(fileName, FileMode.Create))
			{
				return WriteMetafileToStream(metafile, fs);
			}
		}

		/// <summary>
		/// Attempts to write an Image to a stream in the specified format, handling exceptions
		/// and returning null in case of problems. Metafiles are kept as metafiles.
		/// </summary>
		public static MemoryStream SaveImageToStream(Image image, ImageFormat imageFormat)
		{
			return SaveImageToStream(image, imageFormat, true);
		}


		/// <summary>
		/// Attempts to write an Image to a stream in the specified format, handling exceptions
		/// and returning null in case of problems.
		///
		/// Normally, just want to save the metafile without changing it from Emf to Wmf.
		/// </summary>
		public static MemoryStream SaveImageToStream(Image image, ImageFormat imageFormat, bool keepAsMetafile)
		{
			MemoryStream ms = new MemoryStream();
			try
			{
				// With keepAsMetafile set, a metafile is written as its own bytes; if that
				// conversion fails, it falls through to the encoder path.
				bool saved = keepAsMetafile && image is Metafile;
				if (saved)
					saved = WriteMetafileToStream((Metafile)image, ms);

				// Without an encoder for the requested format, as when the reflected lookup is
				// unavailable, the image is saved as PNG.
				if (!saved)
				{
					// MS says: "When you create an Image object from a metafile, you lose the ability to
					// determine the metafile's original format (Emf or Wmf). If you need to preserve a
					// metafile's original format, use the GetMetafileHeader method to get a
					// MetafileHeader that specifies the format."
					if (FindEncoder(imageFormat) == null)
					{
						// If it fails, it fails.
						image.Save(ms, ImageFormat.Png);
					}
					else
					{
						// Non-Metafile
						// MS: "Save throws an ArgumentException if the image was constructed
						// from an Icon and no image encoder exists for the Bmp format."
						try
						{
							// With an encoder found, the requested format is tried first; a
							// failure retries as PNG unless PNG itself was the format that failed,
							// in which case null is returned.
							image.Save(ms, imageFormat);
						}
						catch
						{
							// if it fails, save it as png
							if (imageFormat.Guid != ImageFormat.Png.Guid)
								image.Save(ms, ImageFormat.Png);
							else
								return null;
						}
					}
				}
				// Zero bytes written counts as failure, and any exception during the whole process
				// also gives null.
				if (ms.Length > 0)
				{
					return ms;
				}
				else
				{
					ms.Close();
					return null;
				}
			}
			catch
			{
				return null;
			}
		}

		public static MemoryStream SaveImageToStream(Image image)
		{
			// RawFormat keeps the image in the format it was loaded from.
			return SaveImageToStream(image, image.RawFormat, true);
		}

		public static byte[] SaveImageToMemory(Image image, ImageFormat imageFormat, bool keepAsMetafile)
		{
			// The stream is only temporary: its bytes are copied out, and it is disposed on every
			// path.
			MemoryStream ms = null;
			try
			{
				ms = SaveImageToStream(image, imageFormat, keepAsMetafile);
				return ms == null ? null : ms.ToArray();
			}
			finally
			{
				if (ms != null) ms.Dispose();
			}
		}

		public static byte[] SaveImageToMemory(Image image)
		{
			return SaveImageToMemory(image, image.RawFormat, true);
		}

		public static Image LoadImageFromMemory(byte[] data)
		{
			// Null or empty input gives null. On success the stream is left open because a GDI+
			// image built from a stream needs that stream for its lifetime; on failure it is
			// disposed.
			if (data == null || data.Length == 0)
				return null;
			MemoryStream ms = new MemoryStream();
			ms.Write(data, 0, data.Length);
			ms.Seek(0, SeekOrigin.Begin);
			try
			{
				return Image.FromStream(ms);
			}
			catch
			{
				ms.Dispose();
				return null;
			}
		}
		#endregion Metafiles

		#region Icons

		public static Icon LoadIconFromMemory(byte[] data)
		{
			// The stream wraps data without copying it; a parse failure disposes the stream and
			// returns null.
			MemoryStream ms = new MemoryStream(data);
			try
			{
				return new Icon(ms);
			}
			catch
			{
				ms.Dispose();
				return null;
			}
		}

		public static byte[] SaveIconToMemory(Icon icon)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				icon.Save(ms);
				return ms.ToArray();
			}
		}

		#endregion Icons

		#region Format

		public static bool IsNull(object value)
		{
			return value == null || value is DBNull;
		}

		public static string PaddingToString(Padding value)
		{
			// Four equal sides collapse to one number; otherwise the order is left, top, right,
			// bottom, for example "1,2,3,4".
			if (value.Left == value.Top && value.Left == value.Right && value.Left == value.Bottom)
				return value.Left.ToString(CultureInfo.InvariantCulture);
			return string.Format("{0},{1},{2},{3}", value.Left.ToString(CultureInfo.InvariantCulture), value.Top.ToString(CultureInfo.InvariantCulture), value.Right.ToString(CultureInfo.InvariantCulture), value.Bottom.ToString(CultureInfo.InvariantCulture));
		}

		public static bool TryPaddingFromString(string s, out Padding value)
		{
			value = Padding.Empty;
			// One integer sets all four sides and four integers set them in order; empty text, or
			// two or three parts, fails with Padding.Empty.
			if (string.IsNullOrEmpty(s)) return false;
			string[] split = s.Split(new char[] { ',' });
			int left, top, right, bottom;
			if (split.Length == 1)
			{
				int d;
				if (!Int32.TryParse(split[0], NumberStyles.Any, CultureInfo.InvariantCulture, out d)) return false;
				value.Left = value.Top = value.Right = value.Bottom = d;
				return true;
			}
			if (split.Length != 4) return false;
			if (!Int32.TryParse(split[0], NumberStyles.Any, CultureInfo.InvariantCulture, out left)) return false;
			if (!Int32.TryParse(split[1], NumberStyles.Any, CultureInfo.InvariantCulture, out top)) return false;
			if (!Int32.TryParse(split[2], NumberStyles.Any, CultureInfo.InvariantCulture, out right)) return false;
			if (!Int32.TryParse(split[3], NumberStyles.Any, CultureInfo.InvariantCulture, out bottom)) return false;
			value.Left = left;
			value.Top = top;
			value.Right = right;
			value.Bottom = bottom;
			return true;
		}

		/// <summary>
		/// Builds a custom numeric format: 2 places give "0.00", or "#0.00" when not for editing,
		/// and zero or fewer places give "0" or "#0".
		/// </summary>
		public static string GetNumberFormat(int decimalPlaces, bool forEdit)
		{
			string mask;
			if (decimalPlaces <= 0)
				mask = "0";
			else
				mask = string.Format("0.{0}", new string('0', decimalPlaces));
			if (!forEdit)
				mask = "#" + mask;
			return mask;
		}

		public static bool TryStringToDouble(string s, out double value)
		{
			// Invariant culture with any number style is tried first, and only if that fails is
			// the current culture's default style tried.
			if (!Double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
				if (!Double.TryParse(s, out value))
					return false;
			return true;
		}

		public static string DoubleToString(double value, int decimalPlaces, bool suppressTrailingZeros, bool forEdit, CultureInfo ci)
		{
			// Negative decimalPlaces skips the fixed format and uses the culture's default
			// ToString.
			if (decimalPlaces < 0)
				return value.ToString(ci);

			string result = value.ToString(GetNumberFormat(decimalPlaces, forEdit), ci);
			if (suppressTrailingZeros)
			{
				// Trailing zeros after the culture's decimal separator are cut, and so is the
				// separator when no digits remain: 1.5 with 3 places gives "1.500" and then "1.5",
				// while 2 gives "2.000" and then "2".
				string separator = ci.NumberFormat.NumberDecimalSeparator;
				int separatorIndex = result.LastIndexOf(separator);
				if (separatorIndex >= 0)
				{
					int index = result.Length - 1;
					for (; index >= separatorIndex + separator.Length && result[index] == '0'; index--) ;
					if (index < separatorIndex + separator.Length)
						result = result.Substring(0, separatorIndex);
					else
						result = result.Substring(0, index + 1);
				}
			}
			return result;
		}

		public static string DoubleToString(double value, int decimalPlaces, bool suppressTrailingZeros, bool forEdit)
		{
			// Invariant culture, so the decimal separator is always '.'.
			return DoubleToString(value, decimalPlaces, suppressTrailingZeros, forEdit, CultureInfo.InvariantCulture);
		}

		#endregion Format
	}

	/// <summary>
	/// Holds a sequence of strings in one StringBuilder separated by '\r', written with Add and
	/// read back with Next and Value; text from GetData can be passed to the string constructor to
	/// read the same values again.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ValuesStore
	{
		public ValuesStore()
		{
			m_sb = new StringBuilder();
		}

		public ValuesStore(string data)
		{
			m_sb = new StringBuilder(data);
		}

		public string GetData()
		{
			return m_sb.ToString();
		}

		public void Add(string s)
		{
			// The separator is added only when the buffer already has text, and a null value adds
			// nothing after it.
			if (m_sb.Length > 0)
				m_sb.Append("\r");
			if (s != null)
				m_sb.Append(s);
		}

		public bool Next()
		{
			// m_index rests on a separator or at the end, so each call first steps past it. For
			// "a\r\rb", Next gives "a", then "", then "b", then false with Value null; an empty
			// buffer yields one empty value before false.
			if (m_index >= m_sb.Length)
			{
				m_value = null;
				return false;
			}
			m_index++;
			int start = m_index;
			while (m_index < m_sb.Length && m_sb[m_index] != '\r')
				m_index++;
			if (start == m_index)
				m_value = string.Empty;
			else
				m_value = m_sb.ToString(start, m_index - start);

			return true;
		}

		public string Value
		{
			get { return m_value; }
		}

		private StringBuilder m_sb;

		private string m_value;
		/// <summary>
		/// Starting at -1 places the cursor before the first value, as if a separator stood there.
		/// </summary>
		private int m_index = -1;
	}
}

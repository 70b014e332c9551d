/*
 * Turns PDF color space objects into typed wrappers and models the color values drawn in them.
 * GroupKind.Parse takes a name, a name wrapper or an array, picks a concrete space from the
 * leading name and the array length, and falls back to UnknownColorSpace. Each space builds a
 * default value with CreateValue or reads one from content-stream operands with ParseValue. A
 * PaintSpec value writes itself back as its space's resource name, a set-color-space operator, its
 * components and a set-color operator. CalGray and CalRGB keep their defining array in
 * ArrayColorSpace, which exposes it through IPdfArray.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
	/// <summary>
	/// CalGray Color Space.
	/// </summary>
	internal class CalGrayColorSpace : ArrayColorSpace
	{
		/// <summary>
		/// A single CalGray component; the value is kept exactly as parsed, with no clamping to
		/// 0..1.
		/// </summary>
		internal class GrayColor : ColorValueBase
		{
			public readonly float Gray;

			public GrayColor(CalGrayColorSpace cs, float gray)
				: base (cs)
			{
				Gray = gray;
			}

			/// <summary>
			/// Writes only the component; WriteKeyedEntry in PaintSpec puts the space name and
			/// operators around it.
			/// </summary>
			internal override void WriteBody(ContentWriter writer)
			{
				writer.WriteFloat(Gray, -1);
			}

			/// <summary>
			/// Compares only the gray level and ignores the owning color space, unlike Equals, so
			/// two CalGray spaces with equal levels count as equal here.
			/// </summary>
			public override bool IsEqualTo(PaintSpec o)
			{
				var c = o as GrayColor;
				return (c != null && Gray == c.Gray);
			}

			public override string ToString()
			{
				return "[" + Gray.ToString() + "] (" + ColorSpace.ToString() + ")";
			}

			/// <summary>
			/// Also requires the same color space instance, compared by reference, so values from
			/// separately parsed CalGray arrays are never Equals.
			/// </summary>
			public override bool Equals(object o)
			{
				var c = o as GrayColor;
				return c != null && Gray == c.Gray && (object) colorSpace == c.colorSpace;
			}

			/// <summary>
			/// Equal values share the same space and level, so they hash alike. For example, Gray
			/// 0.5 gives (int)127.5 = 127 in the low bits, OR-ed with the space hash shifted left
			/// by 8.
			/// </summary>
			public override int GetHashCode()
			{
				return colorSpace.GetHashCode() << 8 | (int) (Gray * 255f);
			}

			/// <summary>
			/// Always reports success; the alpha byte is passed through to the ARGB conversion.
			/// </summary>
			public override bool TryGetColor(byte alpha, out Color color)
			{
				color = Color.FromArgb((int) GraySpaces.ToArgb(Gray, alpha));
				return true;
			}
		}

		public CalGrayColorSpace(IPdfArray csArray) : base(csArray)
		{
		}

		private protected override PdfWrapperBase CreateWrapper(MergeDocumentsData data)
		{
			return new CalGrayColorSpace(null);
		}

		internal override PaintSpec CreateValue()
		{
			return new GrayColor(this, 0);
		}

		/// <summary>
		/// pos counts back from the end of the operand list, so with pos 0 the last operand is the
		/// gray level. A non-numeric operand yields null instead of a value.
		/// </summary>
		internal override PaintSpec ParseValue(IList<IPdfObject> c, int pos, ResourceContext context)
		{
			if (c[c.Count - pos - 1] is IPdfNumber grayNum)
				return new GrayColor(this, grayNum.AsFloat());
			return null;
		}

		/// <summary>
		/// Reuses the device gray lookup table, so CalGray values are converted as if they were
		/// DeviceGray.
		/// </summary>
		internal override ColorLookupTable GetLookupTable()
		{
			return GraySpaces.DeviceGray2.Instance;
		}
	
		/// <summary>
		/// One component is read per value, and one comes out of the lookup table.
		/// </summary>
		internal override int ComponentCount
		{
			get { return 1; }
		}

		internal override int OutputComponentCount
		{
			get { return 1; }
		}
	}

	/// <summary>
	/// CalRGB Color Space.
	/// </summary>
	internal class CalRgbColorSpace : ArrayColorSpace
	{
		internal class RgbColor : ColorValueBase
		{
			public readonly float Red, Green, Blue;

			public RgbColor(CalRgbColorSpace cs, float r, float g, float b)
				: base (cs)
			{
				Red = r;
				Green = g;
				Blue = b;
			}

			internal override void WriteBody(ContentWriter writer)
			{
				writer.WriteFloat(Red, -1);
				writer.WriteFloat(Green, -1);
				writer.WriteFloat(Blue, -1);
			}

			public override bool IsEqualTo(PaintSpec o)
			{
				var c = o as RgbColor;
				return (c != null && 
				        Red == c.Red && Green == c.Green && Blue == c.Blue);
			}

			public override string ToString()
			{
				return "[" + Red.ToString() + ", " + Green.ToString() + ", " + Blue.ToString() + "] (" + ColorSpace.ToString() + ")";
			}

			public override bool Equals(object o)
			{
				var c = o as RgbColor;
				return c != null && 
				       (object) colorSpace == c.colorSpace && 
				       Red == c.Red && Green == c.Green && Blue == c.Blue;
			}

			public override int GetHashCode()
			{
				// Each channel is scaled by 255 and truncated before packing. For example, 1, 0.5,
				// 0 gives 255<<16 | 127<<8 | 0, which is then XOR-ed with the space hash.
				return ((int) (Red * 255f) << 16 | (int) (Green * 255f) << 8 | (int) (Blue * 255f)) ^ colorSpace.GetHashCode();
			}

			public override bool TryGetColor(byte alpha, out Color color)
			{
				color = Color.FromArgb((int) ColorConversion.ToArgb(Red, Green, Blue, alpha));
				return true;
			}
		}

		public CalRgbColorSpace(IPdfArray csArray) : base(csArray)
		{
		}

		private protected override PdfWrapperBase CreateWrapper(MergeDocumentsData data)
		{
			return new CalRgbColorSpace(null);
		}

		internal override PaintSpec CreateValue()
		{
			return new RgbColor(this, 0, 0, 0);
		}

		/// <summary>
		/// The three operands are read backwards from pos, and the earliest becomes Red. With
		/// operands 0.1 0.2 0.3 and pos 0, this gives Red 0.1, Green 0.2 and Blue 0.3. If any of
		/// the three is not a number, the result is null.
		/// </summary>
		internal override PaintSpec ParseValue(IList<IPdfObject> c, int pos, ResourceContext context)
		{
			if (c[c.Count - pos - 1] is IPdfNumber rNum &&
			    c[c.Count - pos - 2] is IPdfNumber gNum &&
			    c[c.Count - pos - 3] is IPdfNumber bNum)
				return new RgbColor(this, bNum.AsFloat(), gNum.AsFloat(), rNum.AsFloat());
			return null;
		}

		internal override ColorLookupTable GetLookupTable()
		{
			return ColorConversion.DeviceRgb.Instance;
		}
		
		internal override int ComponentCount
		{
			get { return 3; }
		}

		internal override int OutputComponentCount
		{
			get { return 3; }
		}
	}	

	/// <summary>
	/// Color space defined by a PDF array.
	/// </summary>
	internal abstract class ArrayColorSpace : GroupKind, IPdfArray, IPdfObject
	{
		/// <summary>
		/// The PDF array that defines this space; the IPdfArray members below all delegate to it.
		/// </summary>
		protected IPdfArray wrappedArray;

		public ArrayColorSpace(IPdfArray csArray)
		{
			wrappedArray = csArray;
		}

		/// <summary>
		/// The setter casts, so assigning an object that is not an IPdfArray throws
		/// InvalidCastException.
		/// </summary>
		public override IPdfObject PdfObject
		{
			get { return wrappedArray; }
			internal set { wrappedArray = (IPdfArray) value; }
		}

		IList<IPdfObject> IPdfArray.Array
		{
			get { return wrappedArray.Array; }
		}

		bool IPdfArray.Changed
		{
			get { return wrappedArray.Changed; }
			set { wrappedArray.Changed = value; }
		}

		bool IPdfArray.IsCollection
		{
			get { return false; }
		}

		/// <summary>
		/// Holds the owning array-based space, so every value it creates writes itself through that
		/// space's resource name.
		/// </summary>
		internal abstract class ColorValueBase : PaintSpec
		{
			protected readonly ArrayColorSpace colorSpace;

			public ColorValueBase(ArrayColorSpace cs)
			{
				colorSpace = cs;
			}

			/// <summary>
			/// Always uses the keyed form: the resource name for colorSpace followed by the
			/// component operands.
			/// </summary>
			internal override void WriteEntry(ContentWriter writer, PageResources resources, bool stroke)
			{
				WriteKeyedEntry(writer, resources, stroke, colorSpace);
			}

			public override GroupKind ColorSpace
			{
				get { return colorSpace; }
			}
		}
	}

	/// <summary>
	/// Base class for PDF color spaces.
	/// </summary>
	internal abstract partial class GroupKind : PdfWrapperBase
	{
		internal abstract PaintSpec CreateValue();

		internal abstract PaintSpec ParseValue(IList<IPdfObject> c, int pos, ResourceContext context);

		internal abstract int ComponentCount { get; }

		internal abstract int OutputComponentCount { get; }

		public static GraySpaces GrayColorSpace
		{
			get { return GraySpaces.DeviceGrayName.Instance; }
		}

		public static ColorConversion RgbColorSpace
		{
			get { return ColorConversion.DeviceRgbName.Instance; }
		}

		public static CmykSpaces CmykColorSpace
		{
			get { return CmykSpaces.DeviceCmykName.Instance; }
		}

		public static PatternColorSpace PatternColorSpace2
		{
			get { return PatternColorSpace.PlainPatternColorSpace.Instance; }
		}

		/// <summary>
		/// Maps device names to the shared singleton spaces. Any other name gives null, which Parse
		/// treats as unknown.
		/// </summary>
		private static GroupKind ParseDeviceName(PdfName name)
		{
			if (name == PdfName.Std.DeviceGray || name == PdfName.Std.G)
				return GrayColorSpace;
			if (name == PdfName.Std.DeviceRGB)
				return RgbColorSpace;
			if (name == PdfName.Std.DeviceCMYK)
				return CmykColorSpace;
			if (name == PdfName.Std.Pattern)
				return PatternColorSpace2;
			return null;
		}
		
		/// <summary>
		/// Same names as ParseDeviceName, but each call creates a new wrapper around the given
		/// object instead of returning a singleton.
		/// </summary>
		private static GroupKind CreateStandardColorSpace(PdfName name, IPdfObject o)
		{
			if (name == PdfName.Std.DeviceGray || name == PdfName.Std.G)
				return new GraySpaces.GraySpaceObject(o);
			if (name == PdfName.Std.DeviceRGB)
				return new ColorConversion.RgbSpaceObject(o);
			if (name == PdfName.Std.DeviceCMYK)
				return new CmykSpaces.CmykSpaceObject(o);
			if (name == PdfName.Std.Pattern)
				return new PatternColorSpace.PatternObjectColorSpace(o);
			return null;
		}

		/// <summary>
		/// Handles the two-element forms whose second entry holds the parameters, such as [/CalRGB
		/// dict] or [/ICCBased stream].
		/// </summary>
		private static GroupKind CreateStandardColorSpace2(PdfName name, IPdfArray o)
		{
			if (name == PdfName.Std.CalGray)
				return new CalGrayColorSpace(o);
			if (name == PdfName.Std.CalRGB)
				return new CalRgbColorSpace(o);
			if (name == PdfName.Std.Lab)
				return new LabColorSpace(o);
			if (name == PdfName.Std.ICCBased)
				return new IccBasedColorSpace(o);
			return null;
		}

		/// <summary>
		/// Pattern reaches here only with two or more elements, for example [/Pattern /DeviceRGB],
		/// and becomes a NamedColorSpace.
		/// </summary>
		private static GroupKind CreateSpecialColorSpace(PdfName name, IPdfArray ca)
		{
			if (name == PdfName.Std.Pattern)
				return new NamedColorSpace(ca);
			if (name == PdfName.Std.Indexed || name == PdfName.Std.I)
				return new IndexedColorSpace(ca);
			if (name == PdfName.Std.Separation)
				return new SeparationColorSpace(ca);
			if (name == PdfName.Std.DeviceN)
				return new DeviceNColorSpace(ca);
			return null;
		}

		/// <summary>
		/// A bare PdfName that is not a device name does not try the other branches and falls
		/// through to UnknownColorSpace. As a result, Parse never returns null.
		/// </summary>
		internal static GroupKind Parse(EldeRaDocument context, IPdfObject o)
		{
			GroupKind cs;
			if (o is PdfName n)
			{
				cs = ParseDeviceName(n);
				if (cs != null)
					return cs;
			}
			else if (o is IPdfName nn)
			{
				cs = CreateStandardColorSpace(nn.Name, nn);
				if (cs != null)
					return cs;
			}
			else if (o is IPdfArray ca)
			{
				// The first element must be a name; an empty array or a non-name head skips
				// straight to the fallback.
				var cnt = ca.Count();
				if (cnt > 0 && ca.TryGet<PdfName>(0, out var name, true))
				{
					if (cnt == 1)
					{
						cs = CreateStandardColorSpace(name, o);
						if (cs != null)
							return cs;
					}
					else
					{
						// Two-element arrays try the CIE and ICC spaces first. If none match, they
						// fall through to the special spaces, so [/Pattern /DeviceRGB] still
						// resolves.
						if (cnt == 2)
						{
							cs = CreateStandardColorSpace2(name, ca);
							if (cs != null)
								return cs;
						}
						cs = CreateSpecialColorSpace(name, ca);
						if (cs != null)
							return cs;
					}
				}
			}

			// Keeps the original object so that an unrecognised space is still wrapped.
			cs = new UnknownColorSpace(o);
				
			return cs;
		}

		private protected override PdfWrapperBase CreateWrapper(MergeDocumentsData data)
		{
			return null;
		}

		internal virtual ColorLookupTable GetLookupTable()
		{
			return null;
		}

		/// <summary>
		/// Like ParseDeviceName but without Pattern, so only the three device spaces are
		/// recognised.
		/// </summary>
		internal static GroupKind ParseBasicDeviceName(PdfName name)
		{
			if (name == PdfName.Std.DeviceGray || name == PdfName.Std.G)
				return GrayColorSpace;
			if (name == PdfName.Std.DeviceRGB)
				return RgbColorSpace;
			if (name == PdfName.Std.DeviceCMYK)
				return CmykColorSpace;
			return null;
		}

		/// <summary>
		/// Checks whether a color refers to a pattern whose paint type is 1.
		/// </summary>
		/// <param name="col">Color to be examined.</param>
		/// <param name="p">Lookup of patterns by name.</param>
		/// <returns><c>true</c> if the referenced pattern has paint type 1.</returns>
		internal static bool HasUnitMaximum(PaintSpec col, Func<PdfName, ColorSpaceResource> p)
		{
			// Both pattern values and named values are resolved by name through p. A null color, a
			// missing resource or any other value type gives false.
			if (col == null)
				return false;

			if (col is PatternColorSpace.PatternValue cp)
			{
				var res = p.Invoke(cp.Name);
				if (res == null)
					return false;
				return res.PaintType == 1;
			}

			if (col is NamedColorSpace.NamedColorValue cn)
			{
				var res = p.Invoke(cn.Name);
				if (res == null)
					return false;
				return res.PaintType == 1;
			}

			return false;
		}

		public override string ToString()
		{
			return "ColorSpace: " + PdfObject.ToString();
		}

		protected GroupKind()
		{
		}

		internal abstract partial class ColorLookupTable
		{
			internal abstract bool TryConvertFloats(float[] src, out uint res);
			internal abstract float[] ConvertFloats(int bitsPerComp);

			protected ColorLookupTable()
			{
			}
		}

		/// <summary>
		/// A color.
		/// </summary>
		internal abstract partial class PaintSpec
		{
			internal abstract void WriteEntry(ContentWriter writer, PageResources resources, bool stroke);

			internal abstract void WriteBody(ContentWriter writer);

			public abstract bool IsEqualTo(PaintSpec c);

			/// <summary>
			/// Returns PDF color space from which this color originates. 
			/// </summary>
			public abstract GroupKind ColorSpace { get; }

			/// <summary>
			/// The space must be set before the components, because SC and sc read their operands
			/// in the current color space; swapping the order would read them in the previous
			/// space. For a stroke this writes "/name CS body SC", and for a fill "/name cs body
			/// sc".
			/// </summary>
			private protected void WriteKeyedEntry(ContentWriter writer, PageResources resources, bool stroke, GroupKind cs)
			{
				var name = resources.GetName(cs);
				if (stroke)
				{
					writer.WriteSeparator();
					writer.WriteName(name);
					writer.WriteOperator(PdfTokens.StrokeColorSpace);
					writer.WriteSeparator();
					WriteBody(writer);
					writer.WriteOperator(PdfTokens.StrokeColorSC);
					return;
				}
				writer.WriteSeparator();
				writer.WriteName(name);
				writer.WriteOperator(PdfTokens.FillColorSpace);
				writer.WriteSeparator();
				WriteBody(writer);
				writer.WriteOperator(PdfTokens.FillColorSC);
			}

			/// <summary>
			/// Two nulls are equal, and a null never equals a non-null. Otherwise the comparison
			/// goes through the first value's IsEqualTo.
			/// </summary>
			public static bool AreEqual(PaintSpec c1, PaintSpec c2)
			{
				if (c1 == null)
					return c2 == null;
				if (c2 == null)
					return false;
				return c1.IsEqualTo(c2);
			}

			public virtual bool IsEqualTo(Color c)
			{
				return false;
			}

			/// <summary>
			/// A null color never matches; otherwise the result depends on the subclass's
			/// IsEqualTo(Color), which returns false by default.
			/// </summary>
			public static bool Matches(PaintSpec c1, Color c2)
			{
				return c1 != null && c1.IsEqualTo(c2);
			}

			/// <summary>
			/// The default reports failure and returns black; CalGray and CalRGB values override
			/// this to always succeed.
			/// </summary>
			public virtual bool TryGetColor(byte alpha, out Color c)
			{
				c = Color.Black;
				return false;
			}

			protected PaintSpec()
			{
			}
		}
	}
}

/*
 * Implements the device CMYK, gray and RGB color spaces and a DeviceN space. Each device space
 * reads its operands from the end of a content-stream operand list into an immutable paint value
 * and supplies a default black value. Each also supplies a lookup table that turns component
 * floats into a packed 32-bit ARGB value. Paint values write themselves back as fill or stroke
 * color operators, compare component by component, and convert to System.Drawing.Color. The name
 * singletons stand for the bare PDF color space names, while the space-object classes wrap a given
 * PDF object. DeviceN builds a colorant table from its names array and converts only a few
 * recognized colorant sets.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    using System.Runtime.CompilerServices;
    using System;
    /// <summary>
    /// Abstract base for the CMYK device space, with four input and four output components. It
    /// holds the shared CMYK-to-RGB conversion used by its lookup table and by CmykColor.
    /// </summary>
    internal abstract class CmykSpaces : GroupKind
    {
        /// <summary>
        /// Maps CMYK to RGB bytes through a fixed quadratic polynomial in the four inputs. The
        /// constant term 255.5 is 255 plus 0.5, so the truncating int cast rounds to nearest. Each
        /// result is clamped to 0–255. For example, all-zero input leaves only 255.5 in each sum,
        /// which truncates to 255 and gives white.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ToRgb(float cyan, float magenta, float yellow, float black, out int red, out int green, out int blue)
        {
            red = Math.Max(0, Math.Min(255, (int)(255.5 + cyan * (-4.387332384609988 * cyan + 54.48615194189176 * magenta + 18.82290502165302 * yellow + 212.25662451639585 * black + -285.2331026137004) + magenta * (1.7149763477362134 * magenta + -5.6096736904047315 * yellow + -17.873870861415444 * black + -5.497006427196366) + yellow * (-2.5217340131683033 * yellow + -21.248923337353073 * black + 17.5119270841813) + black * (-21.86122147463605 * black + -189.48180835922747))));
            green = Math.Max(0, Math.Min(255, (int)(255.5 + cyan * (8.841041422036149 * cyan + 60.118027045597366 * magenta + 6.871425592049007 * yellow + 31.159100130055922 * black + -79.2970844816548) + magenta * (-15.310361306967817 * magenta + 17.575251261109482 * yellow + 131.35250912493976 * black + -190.9453302588951) + yellow * (4.444339102852739 * yellow + 9.8632861493405 * black + -24.86741582555878) + black * (-20.737325471181034 * black + -187.80453709719578))));
            blue = Math.Max(0, Math.Min(255, (int)(255.5 + cyan * (0.8842522430003296 * cyan + 8.078677503112928 * magenta + 30.89978309703729 * yellow + -0.23883238689178934 * black + -14.183576799673286) + magenta * (10.49593273432072 * magenta + 63.02378494754052 * yellow + 50.606957656360734 * black + -112.23884253719248) + yellow * (0.03296041114873217 * yellow + 115.60384449646641 * black + -193.58209356861505) + black * (-22.33816807309886 * black + -180.12613974708367))));
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static uint ToArgb(float cyan, float magenta, float yellow, float black, uint alpha)
        {
            int red, green, blue;
            CmykSpaces.ToRgb(cyan, magenta, yellow, black, out red, out green, out blue);
            // Alpha is shifted into bits 24–31 without masking, so it must be 0–255. The callers
            // here pass 255 or a byte. Red, green and blue are already clamped by ToRgb, so they
            // cannot spill into neighbouring bytes.
            return alpha << 24 |
                   (uint)(red << 16) |
                   (uint)(green << 8) |
                   (uint)blue;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Color ToColor(float cyan, float magenta, float yellow, float black, uint alpha)
        {
            int red, green, blue;
            CmykSpaces.ToRgb(cyan, magenta, yellow, black, out red, out green, out blue);
            // Color.FromArgb throws for arguments outside 0–255. The RGB values cannot go outside
            // that range after clamping, so alpha is the only argument the caller has to keep in
            // range.
            return Color.FromArgb((int)alpha, red, green, blue);
        }
        internal override GroupKind.PaintSpec CreateValue()
        {
            // Returns the shared static default (0, 0, 0, 1). Its fields are readonly, so sharing
            // one instance among all callers cannot leak changes.
            return CmykSpaces.CmykColor.Default;
        }

        /// <summary>
        /// Reads the four operands backwards from the end of the list, skipping the last num items.
        /// For example, with list [0.1 0.2 0.3 0.4] and num 0, k is read at index 3 (0.4) and c at
        /// index 0 (0.1). The list must hold at least num + 4 items. Any operand that is not a
        /// number yields null instead of a color.
        /// </summary>
        internal override GroupKind.PaintSpec ParseValue(IList<IPdfObject> list, int num, ResourceContext context)
        {
            var k = list[list.Count - num - 1] as IPdfNumber;
            if (k != null)
            {
                var y = list[list.Count - num - 2] as IPdfNumber;
                if (y != null)
                {
                    var m = list[list.Count - num - 3] as IPdfNumber;
                    if (m != null)
                    {
                        var c = list[list.Count - num - 4] as IPdfNumber;
                        if (c != null)
                        {
                            return new CmykSpaces.CmykColor(
                                (float) c.AsFloat(),
                                (float) m.AsFloat(),
                                (float) y.AsFloat(),
                                (float) k.AsFloat());
                        }
                    }
                }
            }

            return null;
        }

        internal override GroupKind.ColorLookupTable GetLookupTable()
        {
            // The CMYK lookup table is stateless, so one static instance serves every CMYK space.
            return CmykSpaces.DeviceCmyk.Instance;
        }

        internal override int ComponentCount
        {
            get { return 4; }
        }

        internal override int OutputComponentCount
        {
            get { return 4; }
        }


        protected CmykSpaces()
        {
        }

        /// <summary>
        /// Lookup table for device CMYK. It has a private constructor, so it is used only through
        /// Instance.
        /// </summary>
        internal class DeviceCmyk : GroupKind.ColorLookupTable
        {
            private DeviceCmyk()
            {
            }

            /// <summary>
            /// Returns the fixed 0–1 range pair for each of the four components and ignores count.
            /// The same array object is returned on every call, so writing to it would change the
            /// ranges for all callers.
            /// </summary>
            internal override float[] ConvertFloats(int count)
            {
                return CmykSpaces.DeviceCmyk.Ranges;
            }

            /// <summary>
            /// Needs at least four values. It always succeeds and produces an opaque color, because
            /// alpha is 255.
            /// </summary>
            internal override bool TryConvertFloats(float[] values, out uint argb)
            {
                argb = CmykSpaces.ToArgb(values[0], values[1], values[2], values[3], 255);
                return true;
            }

            private static readonly float[] Ranges = {0, 1, 0, 1, 0, 1, 0, 1};
            public static readonly CmykSpaces.DeviceCmyk Instance = new CmykSpaces.DeviceCmyk();
        }

        /// <summary>
        /// Singleton that is both the CMYK color space and the PDF name DeviceCMYK, so it can sit
        /// directly where a PDF object is expected.
        /// </summary>
        internal class DeviceCmykName : CmykSpaces, IPdfName, IPdfObject
        {
            private DeviceCmykName()
            {
            }

            /// <summary>
            /// Returns itself instead of a copy, so documents merged together share this one
            /// instance.
            /// </summary>
            internal override IPdfObject CloneForMerge(MergeDocumentsData data)
            {
                return this;
            }

            public override IPdfObject PdfObject
            {
                get { return PdfName.Std.DeviceCMYK; }
                // Assignments are ignored, so the object reported stays the DeviceCMYK name.
                internal set { }
            }

            PdfName IPdfName.Name
            {
                get { return PdfName.Std.DeviceCMYK; }
            }

            public static readonly CmykSpaces.DeviceCmykName Instance = new CmykSpaces.DeviceCmykName();
        }

        /// <summary>
        /// CMYK color space backed by an arbitrary PDF object, which the caller passes in and can
        /// later replace through PdfObject.
        /// </summary>
        internal class CmykSpaceObject : CmykSpaces
        {
            private IPdfObject pdfObject;

            public CmykSpaceObject(IPdfObject pdfObject)
            {
                this.pdfObject = pdfObject;
            }

            /// <summary>
            /// Ignores the merge data and returns a new instance whose PDF object is null.
            /// </summary>
            private protected override PdfWrapperBase at(MergeDocumentsData data)
            {
                return new CmykSpaces.CmykSpaceObject(null);
            }

            public override IPdfObject PdfObject
            {
                get { return this.pdfObject; }
                internal set { this.pdfObject = value; }
            }
        }

        /// <summary>
        /// Immutable CMYK paint value. The components are stored as given, with no clamping, and
        /// are clamped only when converted to RGB.
        /// </summary>
        internal class CmykColor : GroupKind.PaintSpec
        {
            public readonly float Cyan;
            public readonly float Magenta;
            public readonly float Yellow;
            public readonly float Black;

            public CmykColor(float cyan, float magenta, float yellow, float black)
            {
                this.Cyan = cyan;
                this.Magenta = magenta;
                this.Yellow = yellow;
                this.Black = black;
            }

            /// <summary>
            /// Emits the four components as operands between BeginOperator and the operator token.
            /// The stroking flag chooses the stroke or the fill CMYK operator.
            /// </summary>
            internal override void WriteEntry(ContentWriter writer, PageResources resources, bool stroking)
            {
                writer.BeginOperator();
                WriteBody(writer);
                writer.WriteOperator(stroking ? PdfTokens.StrokeCmyk : PdfTokens.FillCmyk);
            }

            internal override void WriteBody(ContentWriter writer)
            {
                writer.WriteFloat(this.Cyan, -1);
                writer.WriteFloat(this.Magenta, -1);
                writer.WriteFloat(this.Yellow, -1);
                writer.WriteFloat(this.Black, -1);
            }

            public override string ToString()
            {
                return $"[{Cyan}, {Magenta}, {Yellow}, {Black}] ({ColorSpace})";
            }

            /// <summary>
            /// Rounds through the byte RGB conversion and then scales back to 0–1, so the result is
            /// quantized to steps of 1/255. For example, all-zero CMYK gives 255/255, which is 1.0
            /// in each channel.
            /// </summary>
            public ColorConversion.RgbColor ToRgbColor()
            {
                int red, green, blue;
                CmykSpaces.ToRgb(this.Cyan, this.Magenta, this.Yellow, this.Black, out red, out green, out blue);
                return new ColorConversion.RgbColor(red / 255f, green / 255f, blue / 255f);
            }

            /// <summary>
            /// Uses exact float comparison. A paint value of any other type compares unequal, even
            /// if it renders the same visible color.
            /// </summary>
            public override bool IsEqualTo(GroupKind.PaintSpec other)
            {
                var cmyk = other as CmykSpaces.CmykColor;
                return cmyk != null && this.Cyan == cmyk.Cyan && this.Magenta == cmyk.Magenta && this.Yellow == cmyk.Yellow && this.Black == cmyk.Black;
            }

            public override bool Equals(object obj)
            {
                var cmyk = obj as CmykSpaces.CmykColor;
                return cmyk != null && (this.Cyan == cmyk.Cyan && this.Magenta == cmyk.Magenta && this.Yellow == cmyk.Yellow && this.Black == cmyk.Black);
            }

            /// <summary>
            /// Scales each component by 255, truncates it and packs it into its own byte lane.
            /// Equal components always give equal hashes. For example, Default (0, 0, 0, 1) hashes
            /// to 255.
            /// </summary>
            public override int GetHashCode()
            {
                return (int)(Cyan * 255) << 24 |
                       (int)(Magenta * 255) << 16 |
                       (int)(Yellow * 255) << 8 |
                       (int)(Black * 255);
            }

            /// <summary>
            /// Always returns true. The given alpha is passed through as the top byte.
            /// </summary>
            public override bool TryGetColor(byte alpha, out Color color)
            {
                color = Color.FromArgb((int)CmykSpaces.ToArgb(Cyan, Magenta, Yellow, Black, alpha));
                return true;
            }

            public override GroupKind ColorSpace
            {
                // Every CmykColor reports the DeviceCMYK name singleton, whichever CMYK space
                // instance parsed it.
                get { return CmykSpaces.DeviceCmykName.Instance; }
            }

            /// <summary>
            /// Default black color for CMYK color space.
            /// </summary>
            public static readonly CmykSpaces.CmykColor Default = new CmykSpaces.CmykColor(0, 0, 0, 1);
        }
    }
}
namespace GrapeCity.Documents.Core
{
    using System.Runtime.CompilerServices;
    using System;
    /// <summary>
    /// Abstract base for the gray device space, with a single input and a single output component.
    /// </summary>
    internal abstract class GraySpaces : GroupKind
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static uint ToArgb(float gray, uint alpha)
        {
            // Scales gray to 0–255, adds 0.5 so the truncating cast rounds, caps the result at 255
            // and repeats it in the red, green and blue bytes. For example, gray 0.5 gives 127.5 +
            // 0.5 = 128, which is 0xFF808080 at alpha 255.
            var level = (uint)Math.Min(255, (int)(gray * 255f + .5f));
            return alpha << 24 |
                   level << 16 |
                   level << 8 |
                   level;
        }

        internal override GroupKind.PaintSpec CreateValue()
        {
            return GraySpaces.GrayColor.Default;
        }

        internal override GroupKind.PaintSpec ParseValue(IList<IPdfObject> list, int num, ResourceContext context)
        {
            // Reads the single operand just before the last num items. A non-number operand yields
            // null.
            var gray = list[list.Count - num - 1] as IPdfNumber;
            if (gray != null)
            {
                return new GraySpaces.GrayColor(
                    (float) gray.AsFloat()
                );
            }

            return null;
        }

        internal override GroupKind.ColorLookupTable GetLookupTable()
        {
            // One stateless table instance serves every gray space.
            return GraySpaces.DeviceGray2.Instance;
        }

        internal override int ComponentCount
        {
            get { return 1; }
        }

        internal override int OutputComponentCount
        {
            get { return 1; }
        }


        protected GraySpaces()
        {
        }

        /// <summary>
        /// Lookup table for device gray, with one 0–1 range.
        /// </summary>
        internal class DeviceGray2 : GroupKind.ColorLookupTable
        {
            private DeviceGray2()
            {
            }

            /// <summary>
            /// Returns the shared two-element range array whatever count is passed.
            /// </summary>
            internal override float[] ConvertFloats(int count)
            {
                return GraySpaces.DeviceGray2.Ranges;
            }

            internal override bool TryConvertFloats(float[] values, out uint argb)
            {
                // Uses only values[0], and the result is always opaque.
                argb = (GraySpaces.ToArgb(values[0], 255));
                return true;
            }

            private static readonly float[] Ranges = {0, 1};
            public static readonly GraySpaces.DeviceGray2 Instance = new GraySpaces.DeviceGray2();
        }

        /// <summary>
        /// Singleton that is both the gray color space and the PDF name DeviceGray. Cloning for a
        /// merge returns the instance itself.
        /// </summary>
        internal class DeviceGrayName : GraySpaces, IPdfName, IPdfObject
        {
            private DeviceGrayName()
            {
            }

            internal override IPdfObject CloneForMerge(MergeDocumentsData data)
            {
                return this;
            }

            public override IPdfObject PdfObject
            {
                get { return PdfName.Std.DeviceGray; }
                // The setter discards its value, so the reported object stays DeviceGray.
                internal set { }
            }

            PdfName IPdfName.Name
            {
                get { return PdfName.Std.DeviceGray; }
            }

            public static readonly GraySpaces.DeviceGrayName Instance = new GraySpaces.DeviceGrayName();
        }

        /// <summary>
        /// Gray color space backed by a caller-supplied PDF object. Its at method ignores the merge
        /// data and returns an instance holding null.
        /// </summary>
        internal class GraySpaceObject : GraySpaces
        {
            private IPdfObject pdfObject;

            public GraySpaceObject(IPdfObject pdfObject)
            {
                this.pdfObject = pdfObject;
            }

            private protected override PdfWrapperBase at(MergeDocumentsData data)
            {
                return new GraySpaces.GraySpaceObject(null);
            }

            public override IPdfObject PdfObject
            {
                get { return this.pdfObject; }
                internal set { this.pdfObject = value; }
            }
        }

        /// <summary>
        /// Immutable single-component gray paint value. The value is stored unclamped.
        /// </summary>
        internal class GrayColor : GroupKind.PaintSpec
        {
            public readonly float Gray;

            public GrayColor(float gray)
            {
                this.Gray = gray;
            }

            /// <summary>
            /// Writes the gray operand, then the stroke or fill gray operator depending on
            /// stroking.
            /// </summary>
            internal override void WriteEntry(ContentWriter writer, PageResources resources, bool stroking)
            {
                writer.BeginOperator();
                WriteBody(writer);
                writer.WriteOperator(stroking ? PdfTokens.StrokeGray : PdfTokens.FillGray);
            }

            internal override void WriteBody(ContentWriter writer)
            {
                writer.WriteFloat(this.Gray, -1);
            }

            public override string ToString()
            {
                return $"[{Gray}] ({ColorSpace})";
            }

            public override bool IsEqualTo(GroupKind.PaintSpec other)
            {
                var gray = other as GraySpaces.GrayColor;
                return gray != null && this.Gray == gray.Gray;
            }

            /// <summary>
            /// Matches only neutral colors (R equal to G equal to B) whose level equals Gray times
            /// 255 after Math.Round. Math.Round rounds midpoints to even by default. The alpha of
            /// the color is not compared.
            /// </summary>
            public override bool IsEqualTo(Color color)
            {
                return color.R == color.G && color.R == color.B && color.R == Math.Round(Gray * 255f);
            }

            public override bool Equals(object obj)
            {
                var gray = obj as GraySpaces.GrayColor;
                return gray != null && this.Gray == gray.Gray;
            }

            /// <summary>
            /// Truncates, so for example 0.5 hashes to 127. Equal Gray values always hash equally.
            /// </summary>
            public override int GetHashCode()
            {
                return (int)(Gray * 255);
            }

            /// <summary>
            /// Always succeeds, applying the caller's alpha to the rounded gray level.
            /// </summary>
            public override bool TryGetColor(byte alpha, out Color color)
            {
                color = Color.FromArgb((int)GraySpaces.ToArgb(Gray, alpha));
                return true;
            }

            public override GroupKind ColorSpace
            {
                // Every GrayColor reports the DeviceGray name singleton as its space.
                get { return GraySpaces.DeviceGrayName.Instance; }
            }

            /// <summary>
            /// Default black color for Gray color space.
            /// </summary>
            public static readonly GraySpaces.GrayColor Default = new GraySpaces.GrayColor(0.0f);
        }
    }
}
namespace GrapeCity.Documents.Core
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Pdf;
    using GrapeCity.Documents.Pdf.Localization;
    using GrapeCity.Documents.Pdf.Spec;
    /// <summary>
    /// DeviceN color space read from a PDF array. Its component count and its fallback converter
    /// both come from the array element at index 1, which the code treats as the list of colorant
    /// names.
    /// </summary>
    internal class DeviceNColorSpace : ArrayColorSpaceBase
    {
        public DeviceNColorSpace(IPdfArray array) : base(array)
        {
        }

        /// <summary>
        /// Ignores the merge data and returns a new instance with a null source array.
        /// </summary>
        private protected override PdfWrapperBase at(MergeDocumentsData data)
        {
            return new DeviceNColorSpace(null);
        }

        /// <summary>
        /// Prefers the converter from the base class. Only when that is null does it build a
        /// ColorantTable from the names at element 1. The subtype is taken from the /Subtype entry
        /// of the attributes dictionary at element 4, or is DeviceN when that entry or dictionary
        /// is absent. It yields null when element 1 is missing or cannot be read as name strings.
        /// </summary>
        private protected override ColorConverter CreateTintTransform()
        {
            var table = base.CreateTintTransform();
            if (table != null)
                return table;

            var names = this.AlternateSpace;
            if (names == null)
                return null;

            var colorants = names.AsNameArrayStr();
            if (colorants == null)
                return null;

            var subtype = PdfName.Std.DeviceN;
            if (this.SourceArray.TryGet(4, out IPdfDict attributes, true))
            {
                subtype = attributes.Get(PdfName.Std.Subtype, subtype);
            }

            return new DeviceNColorSpace.ColorantTable(subtype, colorants);
        }

        /// <summary>
        /// Hides the base member with the array at index 1, read as an array. It is null when
        /// absent.
        /// </summary>
        internal new IPdfArray AlternateSpace
        {
            get { return this.SourceArray.Get<IPdfArray>(1, true); }
        }

        internal override int ComponentCount
        {
            // Counts the names at element 1, or gives 0 when there are none.
            get
            {
                var names = this.AlternateSpace;
                return names?.Count() ?? 0;
            }
        }

        internal override int OutputComponentCount
        {
            // Unlike ComponentCount, gives -1 rather than 0 when the names array is missing.
            get
            {
                var names = this.AlternateSpace;
                if (names != null)
                    return names.Count();

                return -1;
            }
        }

        internal override ColorValue CreateDefaultValue()
        {
            // One zero per component, meaning no tint of any colorant. With no names array the
            // value array is empty.
            return new ArrayColorSpaceBase.ArrayColorValue(this, new float[ComponentCount]);
        }

        /// <summary>
        /// Returns null when there are no components. Otherwise it reads the last count operands
        /// before the trailing num items, in their original order. For example, with count 3, num 0
        /// and a list of five items, i = 2 reads index 4 and i = 0 reads index 2. A single
        /// non-number operand makes the whole read null.
        /// </summary>
        internal override ColorValue ReadColorValue(IList<IPdfObject> list, int num, ResourceContext context)
        {
            int count = ComponentCount;
            if (count <= 0)
                return null;

            var values = new float[count];
            for (int i = count - 1; i >= 0; i--)
            {
                var number = list[list.Count - num - (count - i)] as IPdfNumber;
                if (number == null)
                    return null;
                values[i] = number.AsFloat();
            }

            return new ArrayColorSpaceBase.ArrayColorValue(this, values);
        }

        /// <summary>
        /// Fallback converter that recognizes a few CMYK-style colorant sets by name. Subtype
        /// selects the rules, and Colorants holds the names in operand order.
        /// </summary>
        internal class ColorantTable : ColorConverter
        {
            public PdfName Subtype;
            public string[] Colorants;
            private float[] ranges;

            public ColorantTable(PdfName subtype, string[] colorants)
            {
                Subtype = subtype;
                Colorants = colorants;
                // Builds one 0–1 range pair per colorant once, here in the constructor.
                // ConvertFloats hands out this same array on every call.
                ranges = new float[colorants.Length * 2];
                for (int i = 0; i < ranges.Length; i += 2)
                {
                    ranges[i] = 0f;
                    ranges[i + 1] = 1f;
                }
            }

            /// <summary>
            /// Tries the NChannel rules first and then the DeviceN rules. Only one or two-to-three
            /// colorant cases are handled. The values array must have at least one entry per
            /// colorant.
            /// </summary>
            internal override bool TryConvertFloats(float[] values, out uint argb)
            {
                int num = Colorants.Length;
                if (Subtype == PdfName.Std.NChannel)
                {
                    switch (num)
                    {
                        case 1:
                        {
                            // /DeviceN[Black] / DevcieCMYK / tintTransform
                            if (string.Compare(Colorants[0], "Black", true) == 0)
                            {
                                // Inverts the black tint into an opaque gray level. For example,
                                // 0.25 rounds 63.75 to 64 and gives level 191. Tints of 1 or above
                                // give level 0.
                                uint r = (uint)(255 - Math.Min(255, (int)Math.Round(values[0] * 255f)));
                                argb = 0xff000000
                                      | (uint)(r << 16)
                                      | (uint)(r << 8)
                                      | (uint)(r);
                                return true;
                            }
                            else if (string.Compare(Colorants[0], "PANTONE Cool Gray 10 U", true) == 0)
                            {
                                // A second recognized single colorant name gets the same
                                // inverted-tint treatment as Black, but only under the NChannel
                                // subtype.
                                uint r = (uint)(255 - Math.Min(255, (int)Math.Round(values[0] * 255f)));
                                argb = 0xff000000
                                      | (uint)(r << 16)
                                      | (uint)(r << 8)
                                      | (uint)(r);
                                return true;
                            }
                            // An unrecognized single colorant leaves the switch and goes on to the
                            // DeviceN check below. If nothing matches there either, the method
                            // reports failure.
                            break;
                        }
                        case 2:
                        case 3:
                        {
                            // /DeviceN[... Cyan Yellow Magenta Black ...] / DevcieCMYK / tintTransform
                            int cyanIndex = -1, magentaIndex = -1, yellowIndex = -1, blackIndex = -1;
                            for (int i = 0; i < num; i++)
                            {
                                var name = this.Colorants[i];
                                if (name == "Cyan")
                                    cyanIndex = i;
                                else if (name == "Yellow")
                                    yellowIndex = i;
                                else if (name == "Black")
                                    blackIndex = i;
                                else if (name == "Magenta")
                                    magentaIndex = i;
                                else
                                    throw new Exception(Strings.ImageDecoderSeparationUnsupportedColorant);
                            }

                            // A process colorant missing from the list counts as zero tint.
                            var cyan = cyanIndex < 0 ? 0 : values[cyanIndex];
                            var magenta = magentaIndex < 0 ? 0 : values[magentaIndex];
                            var yellow = yellowIndex < 0 ? 0 : values[yellowIndex];
                            var black = blackIndex < 0 ? 0 : values[blackIndex];
                            // Each channel is 1 minus the colorant under black plus black, scaled
                            // to 255 and rounded by adding 0.5 before truncation. For example, for
                            // [Cyan Black] with cyan 1 and black 0, red is 0 while green and blue
                            // are 255, giving 0xFF00FFFF. With black 0.5 alone, every channel is
                            // 0.5 × 255 + 0.5, which is 128.
                            uint r = (uint)((1d - (cyan * (1d - black) + black)) * 255d + 0.5);
                            uint g = (uint)((1d - (magenta * (1d - black) + black)) * 255d + 0.5);
                            uint b = (uint)((1d - (yellow * (1d - black) + black)) * 255d + 0.5);
                            argb = 0xff000000
                                  | (uint)(r << 16)
                                  | (uint)(g << 8)
                                  | (uint)(b);
                            return true;
                        }
                    }
                }

                // Same as the NChannel rules except that only Black is accepted as a single
                // colorant.
                if (Subtype == PdfName.Std.DeviceN)
                {
                    switch (num)
                    {
                        case 1:
                        {
                            // /DeviceN[Black] / DevcieCMYK / tintTransform
                            if (string.Compare(Colorants[0], "Black", true) == 0)
                            {
                                uint r = (uint)(255 - Math.Min(255, (int)Math.Round(values[0] * 255f)));
                                argb = 0xff000000
                                      | (uint)(r << 16)
                                      | (uint)(r << 8)
                                      | (uint)(r);
                                return true;
                            }
                            // A single non-black colorant goes on to the failure result below.
                            break;
                        }
                        case 2:
                        case 3:
                        {
                            // /DeviceN[... Cyan Yellow Magenta Black ...] / DevcieCMYK / tintTransform
                            int cyanIndex = -1, magentaIndex = -1, yellowIndex = -1, blackIndex = -1;
                            for (int i = 0; i < num; i++)
                            {
                                var name = this.Colorants[i];
                                if (name == "Cyan")
                                    cyanIndex = i;
                                else if (name == "Yellow")
                                    yellowIndex = i;
                                else if (name == "Black")
                                    blackIndex = i;
                                else if (name == "Magenta")
                                    magentaIndex = i;
                                else
                                    throw new Exception(Strings.ImageDecoderSeparationUnsupportedColorant);
                            }

                            var cyan = cyanIndex < 0 ? 0 : values[cyanIndex];
                            var magenta = magentaIndex < 0 ? 0 : values[magentaIndex];
                            var yellow = yellowIndex < 0 ? 0 : values[yellowIndex];
                            var black = blackIndex < 0 ? 0 : values[blackIndex];
                            // Same subtractive formula as in the NChannel branch. The result is
                            // always opaque.
                            uint r = (uint)((1d - (cyan * (1d - black) + black)) * 255d + 0.5);
                            uint g = (uint)((1d - (magenta * (1d - black) + black)) * 255d + 0.5);
                            uint b = (uint)((1d - (yellow * (1d - black) + black)) * 255d + 0.5);
                            argb = 0xff000000
                                  | (uint)(r << 16)
                                  | (uint)(g << 8)
                                  | (uint)(b);
                            return true;
                        }
                    }
                }

                // Reached for any other subtype, for zero colorants or more than three, and for
                // unrecognized single colorants. The output is zeroed because out parameters must
                // be assigned.
                argb = 0;
                return false;
            }

            /// <summary>
            /// Returns the ranges built in the constructor, ignoring count.
            /// </summary>
            internal override float[] ConvertFloats(int count)
            {
                return ranges;
            }
        }
    }
}
namespace GrapeCity.Documents.Core
{
    using System.Runtime.CompilerServices;
    using System;
    /// <summary>
    /// Abstract base for the RGB device space, with three components. It also holds the RGB-to-CMYK
    /// formula used by RgbColor.
    /// </summary>
    internal abstract class ColorConversion : GroupKind
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void RgbToCmyk(float red, float green, float blue, out float cyan, out float magenta, out float yellow, out float black)
        {
            // Black is 1 minus the largest channel. When black is 1 or more (every channel at 0 or
            // below), cyan, magenta and yellow are set to 0 so that dividing by 1 − black cannot
            // divide by zero. For example, (1, 0.5, 0) gives black 0, cyan 0, magenta 0.5 and
            // yellow 1.
            black = 1 - (Math.Max(Math.Max(red, green), blue));
            if (black >= 1)
            {
                cyan = magenta = yellow = 0;
                return;
            }
            cyan = (1 - red - black) / (1 - black);
            magenta = (1 - green - black) / (1 - black);
            yellow = (1 - blue - black) / (1 - black);
        }

        internal override GroupKind.PaintSpec CreateValue()
        {
            return ColorConversion.RgbColor.Default;
        }

        /// <summary>
        /// Operands are read backwards: blue is last, then green, then red, all before the trailing
        /// num items. The list must hold at least num + 3 items. Any non-number yields null.
        /// </summary>
        internal override GroupKind.PaintSpec ParseValue(IList<IPdfObject> list, int num, ResourceContext context)
        {
            var blue = list[list.Count - num - 1] as IPdfNumber;
            if (blue != null)
            {
                var green = list[list.Count - num - 2] as IPdfNumber;
                if (green != null)
                {
                    var red = list[list.Count - num - 3] as IPdfNumber;
                    if (red != null)
                    {
                        return new ColorConversion.RgbColor(
                            (float) red.AsFloat(),
                            (float) green.AsFloat(),
                            (float) blue.AsFloat());
                    }
                }
            }

            return null;
        }

        internal override GroupKind.ColorLookupTable GetLookupTable()
        {
            return ColorConversion.DeviceRgb.Instance;
        }

        /// <summary>
        /// Rounds each channel by adding 0.5 before truncation and caps it at 255. For example, (1,
        /// 0.5, 0) with alpha 255 gives 0xFFFF8000. Alpha is shifted unmasked, so callers keep it
        /// within 0–255.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static uint ToArgb(float red, float green, float blue, uint alpha)
        {
            var r = (uint)Math.Min(255, (int)(red * 255f + .5f));
            var g = (uint)Math.Min(255, (int)(green * 255f + .5f));
            var b = (uint)Math.Min(255, (int)(blue * 255f + .5f));
            return alpha << 24 |
                   r << 16 |
                   g << 8 |
                   b;
        }

        internal override int ComponentCount
        {
            get { return 3; }
        }

        internal override int OutputComponentCount
        {
            get { return 3; }
        }


        protected ColorConversion()
        {
        }

        /// <summary>
        /// Lookup table for device RGB, with three 0–1 ranges and a shared single instance.
        /// </summary>
        internal class DeviceRgb : GroupKind.ColorLookupTable
        {
            private DeviceRgb()
            {
            }

            internal override float[] ConvertFloats(int count)
            {
                return ColorConversion.DeviceRgb.Ranges;
            }

            internal override bool TryConvertFloats(float[] values, out uint argb)
            {
                // Needs at least three values. It always succeeds with an opaque result.
                argb = ColorConversion.ToArgb(values[0], values[1], values[2], 255);
                return true;
            }

            private static readonly float[] Ranges = {0, 1, 0, 1, 0, 1};
            public static readonly ColorConversion.DeviceRgb Instance = new ColorConversion.DeviceRgb();
        }

        /// <summary>
        /// Singleton that is both the RGB color space and the PDF name DeviceRGB. Cloning for a
        /// merge returns the instance itself, and its PdfObject setter discards assignments.
        /// </summary>
        internal class DeviceRgbName : ColorConversion, IPdfName, IPdfObject
        {
            private DeviceRgbName()
            {
            }

            internal override IPdfObject CloneForMerge(MergeDocumentsData data)
            {
                return this;
            }

            public override IPdfObject PdfObject
            {
                get { return PdfName.Std.DeviceRGB; }
                internal set { }
            }

            PdfName IPdfName.Name
            {
                get { return PdfName.Std.DeviceRGB; }
            }

            public static readonly ColorConversion.DeviceRgbName Instance = new ColorConversion.DeviceRgbName();
        }

        /// <summary>
        /// RGB color space over a caller-supplied PDF object. Its at method ignores the merge data
        /// and yields an instance holding null.
        /// </summary>
        internal class RgbSpaceObject : ColorConversion
        {
            private IPdfObject pdfObject;

            public RgbSpaceObject(IPdfObject pdfObject)
            {
                this.pdfObject = pdfObject;
            }

            private protected override PdfWrapperBase at(MergeDocumentsData data)
            {
                return new ColorConversion.RgbSpaceObject(null);
            }

            public override IPdfObject PdfObject
            {
                get { return this.pdfObject; }
                internal set { this.pdfObject = value; }
            }
        }

        /// <summary>
        /// Immutable RGB paint value with components stored unclamped in 0–1 units.
        /// </summary>
        internal class RgbColor : GroupKind.PaintSpec
        {
            public readonly float Red;
            public readonly float Green;
            public readonly float Blue;

            public RgbColor(float red, float green, float blue)
            {
                this.Red = red;
                this.Green = green;
                this.Blue = blue;
            }

            /// <summary>
            /// Divides each byte by 255. The alpha of the Color is dropped.
            /// </summary>
            public RgbColor(Color color) : this(color.R / 255f, color.G / 255f, color.B / 255f)
            {
            }

            /// <summary>
            /// Writes the three operands, then the stroke or fill RGB operator depending on
            /// stroking.
            /// </summary>
            internal override void WriteEntry(ContentWriter writer, PageResources resources, bool stroking)
            {
                writer.BeginOperator();
                WriteBody(writer);
                writer.WriteOperator(stroking ? PdfTokens.StrokeColorRgb : PdfTokens.FillColorRgb);
            }

            internal override void WriteBody(ContentWriter writer)
            {
                writer.WriteFloat(this.Red, -1);
                writer.WriteFloat(this.Green, -1);
                writer.WriteFloat(this.Blue, -1);
            }

            public override string ToString()
            {
                return $"[{Red}, {Green}, {Blue}] ({ColorSpace})";
            }

            /// <summary>
            /// Uses the simple RgbToCmyk formula, not the inverse of the polynomial in
            /// CmykSpaces.ToRgb. Converting to CMYK and back can therefore give a different RGB.
            /// </summary>
            public CmykSpaces.CmykColor ToCmykColor()
            {
                float cyan, magenta, yellow, black;
                ColorConversion.RgbToCmyk(this.Red, this.Green, this.Blue, out cyan, out magenta, out yellow, out black);
                return new CmykSpaces.CmykColor(cyan, magenta, yellow, black);
            }

            public override bool IsEqualTo(GroupKind.PaintSpec other)
            {
                var rgb = other as ColorConversion.RgbColor;
                return rgb != null && this.Red == rgb.Red && this.Green == rgb.Green && this.Blue == rgb.Blue;
            }

            /// <summary>
            /// Compares each byte with the channel times 255 after Math.Round, which rounds
            /// midpoints to even by default. The alpha of the Color is ignored.
            /// </summary>
            public override bool IsEqualTo(Color color)
            {
                return color.R == Math.Round(Red * 255f) && color.G == Math.Round(Green * 255f) &&
                       color.B == Math.Round(Blue * 255f);
            }

            /// <summary>
            /// Truncates each channel times 255 into its own byte lane. For example, Default (0, 0,
            /// 0) hashes to 0.
            /// </summary>
            public override int GetHashCode()
            {
                return (int)(Red * 255) << 16 |
                       (int)(Green * 255) << 8 |
                       (int)(Blue * 255);
            }

            public override bool Equals(object obj)
            {
                var rgb = obj as ColorConversion.RgbColor;
                return rgb != null && (this.Red == rgb.Red && this.Green == rgb.Green && this.Blue == rgb.Blue);
            }

            /// <summary>
            /// Always succeeds, combining the rounded channels with the caller's alpha.
            /// </summary>
            public override bool TryGetColor(byte alpha, out Color color)
            {
                color = Color.FromArgb((int)ColorConversion.ToArgb(Red, Green, Blue, alpha));
                return true;
            }

            /// <summary>
            /// Every RgbColor reports the DeviceRGB name singleton as its space.
            /// </summary>
            public override GroupKind ColorSpace
            {
                get { return ColorConversion.DeviceRgbName.Instance; }
            }

            /// <summary>
            /// Default black color for RGB color space.
            /// </summary>
            public static readonly ColorConversion.RgbColor Default = new ColorConversion.RgbColor(0.0f, 0.0f, 0.0f);
        }
    }
}

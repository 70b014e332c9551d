/*
 * Handles a Lab color space whose array element 1 is a dictionary with WhitePoint and an optional
 * Range. GetLookupTable parses that dictionary once into a LabTransform and caches the result,
 * including null. The transform clamps a* and b* to the range, turns L*, a*, b* into XYZ scaled by
 * the white point, and maps XYZ to linear RGB with one of two fixed matrices. It then applies a
 * square root as gamma and packs the result into ARGB. LabValue holds the three components and
 * asks the cached transform for its Color, deferring to the base class when that fails.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    internal class LabColorSpace : ArrayColorSpace
    {
        private LabColorSpace.LabTransform lookupTable;
        private bool lookupBuilt;

        /// <exclude/>
        public LabColorSpace(IPdfArray array)
            : base(array)
        {
        }

        private protected override GrapeCity.Documents.Pdf.Wrappers.PdfWrapperBase at(
            GrapeCity.Documents.Pdf.MergeDocumentsData mdd)
        {
            return new LabColorSpace(null);
        }

        internal override GroupKind.PaintSpec CreateValue()
        {
            // The default color is L*, a* and b* all 0.
            return new LabColorSpace.LabValue(this, 0, 0, 0);
        }

        internal override GroupKind.PaintSpec ParseValue(
            IList<IPdfObject> operands, int offset, ResourceContext context)
        {
            // Reads the three operands ending offset places before the end of the list; third is
            // b*, second a*, first L*. Any non-number among them gives null.
            IPdfNumber third = operands[operands.Count - offset - 1] as IPdfNumber;
            if (third != null)
            {
                IPdfNumber second = operands[operands.Count - offset - 2] as IPdfNumber;
                if (second != null)
                {
                    IPdfNumber first = operands[operands.Count - offset - 3] as IPdfNumber;
                    if (first != null)
                    {
                        return new LabColorSpace.LabValue(this, (float)first.AsFloat(), (float)second.AsFloat(), (float)third.AsFloat());
                    }
                }
            }
            return null;
        }

        /// <exclude/>
        internal override GroupKind.ColorLookupTable GetLookupTable()
        {
            // The lookupBuilt flag caches the result even when it is null, so an invalid dictionary is not
            // reparsed.
            if (!lookupBuilt)
            {
                this.lookupBuilt = true;

                this.lookupTable = LabColorSpace.LabTransform.Create(this.wrappedArray);
            }
            return lookupTable;
        }

        /// <exclude/>
        internal override int ComponentCount
        {
            get
            {
                return 3;
            }
        }

        internal override int OutputComponentCount
        {
            get
            {
                return 3;
            }
        }

        /// <exclude/>
        internal class LabTransform : GroupKind.ColorLookupTable
        {
            public float WhitePointX;

            public float WhitePointY;

            public float WhitePointZ;

            public float RangeAMin;

            public float RangeAMax;

            public float RangeBMin;

            public float RangeBMax;

            /// <exclude/>
            internal static LabColorSpace.LabTransform Create(IPdfArray array)
            {
                IPdfDict dict;
                // When TryGet fails for element 1, no transform is built.
                if (!array.TryGet(1, out dict)) 
                {
                    return null;
                }
                float[] whitePoint;
                // The white point needs exactly three numbers, with X and Z nonnegative and Y
                // equal to 1; otherwise a warning is logged and no transform is made.
                if (!dict.TryGetFloatArray(PdfName.Std.WhitePoint, out whitePoint) || whitePoint.Length != 3 || whitePoint[0] < 0 || whitePoint[2] < 0 || whitePoint[1] != 1)
                {
                    EldeRaDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning,
                        GrapeCity.Documents.Pdf.Localization.Strings.ColorSpaceLabInvalidWhitePoint));
                    return null;
                }
                LabColorSpace.LabTransform transform = new LabColorSpace.LabTransform();
                transform.WhitePointX = whitePoint[0];
                transform.WhitePointY = whitePoint[1];
                transform.WhitePointZ = whitePoint[2];
                if (whitePoint.Length != 3)
                {
                    return null;
                }
                float[] range;
                // An absent or malformed Range (not four numbers, or a minimum above its maximum)
                // is logged and replaced by -100..100 for both a* and b*, so the transform is
                // still returned.
                if (!dict.TryGetFloatArray(PdfName.Std.Range, out range) || range.Length != 4 || range[0] > range[1]
                    || range[2] > range[3])
                {
                    EldeRaDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning,
                        GrapeCity.Documents.Pdf.Localization.Strings.ColorSpaceLabInvalidRange));
                    transform.RangeAMin = -100;
                    transform.RangeAMax = 100;
                    transform.RangeBMin = -100;
                    transform.RangeBMax = 100;
                }
                else
                {
                    transform.RangeAMin = range[0];
                    transform.RangeAMax = range[1];
                    transform.RangeBMin = range[2];
                    transform.RangeBMax = range[3];
                }
                return transform;
            }

            internal override float[] ConvertFloats(int bits)
            {
                // Ignores bits: L* always spans 0..100, followed by the a* and b* ranges in that
                // order.
                return new[]
                {
                    0,
                    100,
                    this.RangeAMin,
                    this.RangeAMax,
                    this.RangeBMin,
                    this.RangeBMax
                };
            }

            internal override bool TryConvertFloats(float[] values, out uint color)
            {
                float aMin = this.RangeAMin;
                float aMax = this.RangeAMax;
                float bMin = this.RangeBMin;
                float bMax = this.RangeBMax;
                float lightness = values[0];
                float aStar = values[1];
                float bStar = values[2];

                // Only a* and b* are clamped; L* passes through unchanged.
                aStar = aStar > aMax ? aMax : (aStar < aMin ? aMin : aStar);
                bStar = bStar > bMax ? bMax : (bStar < bMin ? bMin : bStar);
                // Worked example: L*=100 with a*=b*=0 gives m=l=n=1, and ToLinear(1)=1, so x, y
                // and z equal the white point.
                float m = (lightness + 16)/116;
                float l = m + aStar/500;
                float n = m - bStar/200;
                float x = this.WhitePointX*LabColorSpace.LabTransform.ToLinear(l);
                float y = this.WhitePointY*LabColorSpace.LabTransform.ToLinear(m);
                float z = this.WhitePointZ*LabColorSpace.LabTransform.ToLinear(n);
                float red, green, blue;
                // The matrix used is chosen only by whether WhitePointZ is below 1.
                if (this.WhitePointZ < 1)
                {
                    red = x*3.1339f + y*-1.617f + z*-0.4906f;
                    green = x*-0.9785f + y*1.916f + z*0.0333f;
                    blue = x*0.072f + y*-0.229f + z*1.4057f;
                }
                else
                {
                    red = x*3.2406f + y*-1.5372f + z*-0.4986f;
                    green = x*-0.9689f + y*1.8758f + z*0.0415f;
                    blue = x*0.0557f + y*-0.204f + z*1.057f;
                }
                // Square root serves as the gamma step. Negative linear values give NaN, and the
                // handling of NaN is left to ColorConversion.ToArgb.
                color = ColorConversion.ToArgb((float)Math.Sqrt(red), (float)Math.Sqrt(green), (float)Math.Sqrt(blue), 255);
                return true;
            }

            /// <exclude/>
            public LabTransform()
            {
            }

            internal static float ToLinear(float value)
            {
                float result;
                // The threshold is about 6/29. Above it the value is cubed; below it a straight
                // line takes over. Both pieces give about 0.008856 at the threshold, so the curve
                // does not jump there.
                if (value >= 0.20689656f)
                {
                    result = value*value*value;
                }
                else
                {
                    result = 0.12841855f*(value - 0.13793103f);
                }
                return result;
            }
        }

        /// <exclude/>
        internal class LabValue : ArrayColorSpace.ColorValueBase
        {
            public readonly float LightnessValue;

            public readonly float AValue;

            public readonly float BValue;

            /// <exclude/>
            public LabValue(LabColorSpace colorSpace, float lightness, float aStar, float bStar)
                : base(colorSpace)
            {
                this.LightnessValue = lightness;
                this.AValue = aStar;
                this.BValue = bStar;
            }

            internal override void WriteBody(ContentWriter writer)
            {
                writer.WriteFloat(this.LightnessValue);
                writer.WriteFloat(this.AValue);
                writer.WriteFloat(this.BValue);
            }

            public override bool IsEqualTo(GroupKind.PaintSpec other)
            {
                LabColorSpace.LabValue value = other as LabColorSpace.LabValue;
                // Compares the three components only; Equals also requires the same color space.
                return value != null && this.LightnessValue == value.LightnessValue && this.AValue == value.AValue && this.BValue == value.BValue;
            }

            public override string ToString()
            {
                return string.Concat((string)"[", (string)this.LightnessValue.ToString(), (string)", ", (string)this.AValue.ToString(), (string)", ", (string)this.BValue.ToString(), (string)"] (", (string)this.ColorSpace.ToString(), (string)")");
            }

            public override bool Equals(object obj)
            {
                LabColorSpace.LabValue value = obj as LabColorSpace.LabValue;
                return value != null && this.colorSpace == value.colorSpace && this.LightnessValue == value.LightnessValue && this.AValue == value.AValue && this.BValue == value.BValue;
            }

            public override int GetHashCode()
            {
                // Components are truncated to int before shifting, so values that differ only in
                // fractions hash alike, such as L* 50.2 and 50.9.
                return ((int)this.LightnessValue << 16 | (int)this.AValue << 8 | (int)this.BValue) ^ this.colorSpace.GetHashCode();
            }

            public override bool TryGetColor(byte alpha, out Color color)
            {
                // With no table, because the dictionary was absent or invalid, the base class
                // decides the color.
                var table = this.ColorSpace?.GetLookupTable();
                if (table == null)
                    return base.TryGetColor(alpha, out color);
                float[] values = new[]
                {
                    this.LightnessValue,
                    this.AValue,
                    this.BValue
                };
                uint argb;
                if (table.TryConvertFloats(values, out argb))
                {
                    // The converted RGB is kept and the caller's alpha is substituted.
                    color = Color.FromArgb(alpha, Color.FromArgb((int)argb));
                    return true;
                }
                return base.TryGetColor(alpha, out color);
            }
        }
    }
}

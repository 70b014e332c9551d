/*
 * Holds text layout options as a cloneable value with value equality: spacing, tab stops,
 * alignment, trimming, wrapping, justification and upright mode. The direction, line limit,
 * clipping and trailing-space settings share one private bit field; each bool property reads or
 * toggles one bit of it, and FormatFlags exposes it whole. GetGenericTypographic and
 * GetGenericDefault build fresh presets on every access. Clone and Equals name each property by
 * hand, so a new property is dropped by Clone or ignored by Equals unless it is added there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Drawing
{
    public sealed class StringFormatEx : ICloneable, IEquatable<StringFormatEx>
    {
        private StringFormatFlagsEx _formatFlags;

        public float LineSpacing { get; set; }

        public float CharacterSpacing { get; set; }

        public IReadOnlyList<TabStop> TabStops { get; set; }

        public TextJustify TextJustify { get; set; }

        public bool ShrinkToFit { get; set; }

        public WrapMode WrapMode { get; set; }

        public StringAlignmentEx Alignment { get; set; }

        public StringLineAlignmentEx LineAlignment { get; set; }

        /// <summary> Set digit substitution for the specified language (no effect: this format keeps no substitution)</summary>
        public void SetDigitSubstitution(int lang, StringDigitSubstituteEx substituteEx)
        {
        }

        public StringTrimmingEx Trimming { get; set; }

        public UprightTextMode UprightInVerticalText { get; set; }

        /// <summary>
        /// The direction, line limit, clipping and trailing-space flags that the bool properties read and write.
        /// </summary>
        public GrapeCity.QuaveRen.Drawing.StringFormatFlagsEx FormatFlags
        {
            // The casts carry the numeric bits between the namespace-level StringFormatFlagsEx and
            // the private nested enum of the same name unchanged, so both enums have to give each
            // flag the same value.
            get { return (GrapeCity.QuaveRen.Drawing.StringFormatFlagsEx)_formatFlags; }
            set { _formatFlags = (StringFormatFlagsEx)value; }
        }

        /// <summary>
        /// Whether text is justified (a legacy flag beside TextJustify).
        /// </summary>
        public bool IsJustified { get; set; }

        /// <summary>
        /// Each bool property tests one bit and sets or clears only that bit. With LineLimit |
        /// NoClip set, IsVertical = true adds DirectionVertical and keeps the other two, and
        /// IsVertical = false removes it again.
        /// </summary>
        public bool IsVertical
        {
            get
            {
                return (this._formatFlags & StringFormatFlagsEx.DirectionVertical) != 0;
            }
            set
            {
                if (value)
                {
                    this._formatFlags |= StringFormatFlagsEx.DirectionVertical;
                    return;
                }
                this._formatFlags &= (~StringFormatFlagsEx.DirectionVertical);
            }
        }

        public bool IsRightToLeft
        {
            get
            {
                return (this._formatFlags & StringFormatFlagsEx.DirectionRightToLeft) != 0;
            }
            set
            {
                if (value)
                {
                    this._formatFlags |= StringFormatFlagsEx.DirectionRightToLeft;
                    return;
                }
                this._formatFlags &= (~StringFormatFlagsEx.DirectionRightToLeft);
            }
        }


        public bool LineLimit
        {
            get
            {
                return (this._formatFlags & StringFormatFlagsEx.LineLimit) != 0;
            }
            set
            {
                if (value)
                {
                    this._formatFlags |= StringFormatFlagsEx.LineLimit;
                    return;
                }
                this._formatFlags &= (~StringFormatFlagsEx.LineLimit);
            }
        }

        public bool NoClip
        {
            get
            {
                return (this._formatFlags & StringFormatFlagsEx.NoClip) != 0;
            }
            set
            {
                if (value)
                {
                    this._formatFlags |= StringFormatFlagsEx.NoClip;
                    return;
                }
                this._formatFlags &= (~StringFormatFlagsEx.NoClip);
            }
        }

        public bool MeasureTrailingSpaces
        {
            get
            {
                return (this._formatFlags & StringFormatFlagsEx.MeasureTrailingSpaces) != 0;
            }
            set
            {
                if (value)
                {
                    this._formatFlags |= StringFormatFlagsEx.MeasureTrailingSpaces;
                    return;
                }
                this._formatFlags &= (~StringFormatFlagsEx.MeasureTrailingSpaces);
            }
        }

        /// <summary>
        /// Copies every property, and TabStops goes into a new list (null stays null), so the clone
        /// gets its own list rather than this instance's.
        /// </summary>
        public StringFormatEx Clone()
        {
            return new StringFormatEx()
            {
                LineSpacing = LineSpacing,
                Alignment = Alignment,
                LineAlignment = LineAlignment,
                CharacterSpacing = CharacterSpacing,
                _formatFlags = _formatFlags,
                ShrinkToFit = ShrinkToFit,
                TabStops = TabStops?.ToList(),
                TextJustify = TextJustify,
                Trimming = Trimming,
                WrapMode = WrapMode,
                UprightInVerticalText = UprightInVerticalText,
                IsJustified = IsJustified,
            };
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Builds a new instance on each get, so changing one does not affect later calls: near
        /// alignment on both axes, line limit and no clipping, and no trimming.
        /// </summary>
        public static StringFormatEx GetGenericTypographic
        {
            get
            {
                return new StringFormatEx()
                {
                    Alignment = StringAlignmentEx.Near,
                    LineAlignment = StringLineAlignmentEx.Near,
                    _formatFlags = StringFormatFlagsEx.LineLimit | StringFormatFlagsEx.NoClip,
                    Trimming = StringTrimmingEx.None,
                };
            }
        }

        /// <summary>
        /// Like GetGenericTypographic, but with no flags set and trimming by character.
        /// </summary>
        public static StringFormatEx GetGenericDefault
        {
            get
            {
                return new StringFormatEx()
                {
                    Alignment = StringAlignmentEx.Near,
                    LineAlignment = StringLineAlignmentEx.Near,
                    _formatFlags = 0,
                    Trimming = StringTrimmingEx.Character,
                };
            }
        }

        /// <summary>
        /// Shift binds tighter than XOR, so each field is shifted to its own offset and then XORed
        /// in. The floats are truncated first, so LineSpacing 1.2 and 1.9 both contribute 1; equal
        /// objects still hash alike because only fields that Equals compares are hashed.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)LineSpacing ^ ((int)Alignment) << 2 ^ ((int)LineAlignment) << 4 ^ ((int)CharacterSpacing) << 6 ^ (int)_formatFlags << 8 ^ (ShrinkToFit ? 1 : 0) << 11 ^ (byte)this.TextJustify << 12 ^ (int)Trimming << 14 ^ (byte)this.WrapMode << 16;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is StringFormatEx sfe)) return false;
            return Equals(sfe);
        }

        /// <summary>
        /// Compares the fields Clone copies except UprightInVerticalText, and compares TabStops by
        /// content through the private overload, so two formats that differ only in upright mode
        /// are equal.
        /// </summary>
        public bool Equals(StringFormatEx other)
        {
            return
                this.LineSpacing == other.LineSpacing
                && this.Alignment == other.Alignment
                && this.LineAlignment == other.LineAlignment
                && this.CharacterSpacing == other.CharacterSpacing
                && this._formatFlags == other._formatFlags
                && this.ShrinkToFit == other.ShrinkToFit
                && this.IsJustified == other.IsJustified
                && Equals(TabStops, other.TabStops)
                && this.TextJustify == other.TextJustify
                && this.Trimming == other.Trimming
                && this.WrapMode == other.WrapMode;
        }

        /// <summary>
        /// The same reference, including both null, counts as equal, and a single null does not.
        /// Otherwise the counts must match and each pair at the same index must agree on
        /// LeadingChar, Type and Position, so the order of the tab stops matters.
        /// </summary>
        private static bool Equals(IReadOnlyList<TabStop> ts1, IReadOnlyList<TabStop> ts2)
        {
            if (ReferenceEquals(ts1, ts2)) return true;
            if (ts1 == null || ts2 == null) return false;
            if (ts1.Count != ts2.Count) return false;
            for (int i = 0; i < ts1.Count; i++)
            {
                TabStop tab1 = ts1[i];
                TabStop tab2 = ts2[i];
                if (tab1.LeadingChar != tab2.LeadingChar) return false;
                if (tab1.Type != tab2.Type) return false;
                if (tab1.Position != tab2.Position) return false;
            }
            return true;
        }


        public override string ToString()
        {
            // The flags print through the private Flags enum, for example "LineLimit, NoClip" for
            // the typographic preset.
            return $"[StringFormat, FormatFlags={_formatFlags}]";
        }

        /// <summary>
        /// Each member is a distinct single bit, so the members combine with | and the properties
        /// above test them with &amp;.
        /// </summary>
        [Flags]
        private enum StringFormatFlagsEx
        {
            DirectionRightToLeft = 1,
            DirectionVertical = 2,
            MeasureTrailingSpaces = 2048,
            LineLimit = 8192,
            NoClip = 16384,
        }
    }
}

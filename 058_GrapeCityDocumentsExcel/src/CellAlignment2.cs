/*
 * Holds one cell's alignment settings plus a bit mask, AppliedFlags, that records which of the
 * nine settings are actually specified; an unflagged setting keeps whatever value its field has
 * but counts as unset. Merge layers another instance on top (overwrite) or fills gaps (missing),
 * and either way ORs in the other's mask. Subsumes and Intersects trim this instance's mask
 * against another by comparing flagged values, and report whether any bit was cleared.
 * ApplyDefaults rebuilds the mask from the values, ClearFeatures and SetAllFeatures set it
 * wholesale, and equality can compare values with or without the mask.
 */
using System;

namespace GrapeCity.Documents.Excel
{
	internal class CellAlignment2 : ICollectionList<CellAlignment2>, IEquatable<CellAlignment2>
    {
        /// <summary>
        /// Merge, the trim methods and ApplyDefaults all read or rewrite this mask, so it has to
        /// change together with the value fields it describes; a value whose bit is off is treated
        /// as not specified.
        /// </summary>
        public CellAlignmentParts AppliedFlags;
        public HorizontalAlignment HorizontalAlign;
        /// <summary>
        /// The only field with an explicit initializer; ApplyDefaults treats Bottom as the
        /// unflagged baseline for vertical alignment, so the two have to stay in step.
        /// </summary>
        public VerticalAlignment VerticalAlign = VerticalAlignment.Bottom;
        public int IndentLevel;
        public bool WrapText;
        public bool ShrinkToFit;
        public double TextRotation;
        public ReadingOrder TextReadingOrder;
        public bool JustifyLastLine;
        public int RelativeIndent;

        /// <summary>
        /// A freshly constructed instance that serves as the reference for AppliedValuesMatch;
        /// nothing in this class writes to it, and changing it would change that property's answer
        /// for every instance.
        /// </summary>
        private static readonly CellAlignment2 Default = new CellAlignment2();

        /// <summary>
        /// True when every flagged setting equals the freshly constructed value, so the mask adds
        /// nothing beyond defaults; unflagged settings are ignored whatever they hold, and with no
        /// flags set the result is true. Example: flags WrapText only with WrapText true gives
        /// false, with WrapText false gives true.
        /// </summary>
        public bool AppliedValuesMatch
        {
            get
            {
                if ((this.AppliedFlags & CellAlignmentParts.HAlignment) == CellAlignmentParts.HAlignment && this.HorizontalAlign != Default.HorizontalAlign)
                    return false;
                if ((this.AppliedFlags & CellAlignmentParts.Indent) == CellAlignmentParts.Indent && this.IndentLevel != Default.IndentLevel)
                    return false;
                if ((this.AppliedFlags & CellAlignmentParts.JustifyLastLine) == CellAlignmentParts.JustifyLastLine && this.JustifyLastLine != Default.JustifyLastLine)
                    return false;
                if ((this.AppliedFlags & CellAlignmentParts.ReadingOrder) == CellAlignmentParts.ReadingOrder && this.TextReadingOrder != Default.TextReadingOrder)
                    return false;
                if ((this.AppliedFlags & CellAlignmentParts.RelativeIndent) == CellAlignmentParts.RelativeIndent && this.RelativeIndent != Default.RelativeIndent)
                    return false;
                if ((this.AppliedFlags & CellAlignmentParts.ShrinkToFit) == CellAlignmentParts.ShrinkToFit && this.ShrinkToFit != Default.ShrinkToFit)
                    return false;
                if ((this.AppliedFlags & CellAlignmentParts.TextRotation) == CellAlignmentParts.TextRotation && this.TextRotation != Default.TextRotation)
                    return false;
                if ((this.AppliedFlags & CellAlignmentParts.VAlignment) == CellAlignmentParts.VAlignment && this.VerticalAlign != Default.VerticalAlign)
                    return false;
                if ((this.AppliedFlags & CellAlignmentParts.WrapText) == CellAlignmentParts.WrapText && this.WrapText != Default.WrapText)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Mixes every value field with the multiply-by-31 scheme but leaves out AppliedFlags, so
        /// instances that CompareValues finds equal with compareFlags false still hash alike, and
        /// the stricter Equals keeps that guarantee; intermediate products wrap on overflow in an
        /// unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode1 = 17;
            int hashCode2 = 31 * hashCode1 + (int) this.HorizontalAlign;
            int hashCode3 = 31 * hashCode2 + (int) this.VerticalAlign;
            int hashCode4 = 31 * hashCode3 + this.IndentLevel;
            int hashCode5 = 31 * hashCode4 + (this.WrapText ? 1 : 0);
            int hashCode6 = 31 * hashCode5 + (this.ShrinkToFit ? 1 : 0);
            int hashCode7 = 31 * hashCode6 + this.TextRotation.GetHashCode();
            int hashCode8 = 31 * hashCode7 + (int) this.TextReadingOrder;
            int hashCode9 = 31 * hashCode8 + (this.JustifyLastLine ? 1 : 0);
            int hashCode10 = 31 * hashCode9 + this.RelativeIndent;
            return hashCode10;
        }

        /// <summary>
        /// Equality requires the same mask and the same values, including the values of unflagged
        /// settings.
        /// </summary>
        public bool Equals(CellAlignment2 other)
        {
            return this.CompareValues(other, true);
        }

        /// <summary>
        /// Null gives false and the same reference gives true before any field is read. With
        /// compareFlags false the masks are ignored, so an instance with nothing flagged can equal
        /// one with everything flagged when the raw values agree.
        /// </summary>
        public bool CompareValues(CellAlignment2 other, bool compareFlags)
        {
            if (other == null)
                return false;
            if (object.ReferenceEquals(this, other))
                return true;
            if (compareFlags && other.AppliedFlags != this.AppliedFlags)
                return false;
            if (this.HorizontalAlign == other.HorizontalAlign && this.VerticalAlign == other.VerticalAlign && (this.IndentLevel == other.IndentLevel && this.WrapText == other.WrapText) && ((this.ShrinkToFit == other.ShrinkToFit && this.TextRotation == other.TextRotation && this.TextReadingOrder == other.TextReadingOrder && this.JustifyLastLine == other.JustifyLastLine) && this.RelativeIndent == other.RelativeIndent))
                return true;
            return false;
        }

        /// <summary>
        /// Copies every field, mask included, into a new instance, so later assignments to the
        /// copy's fields leave this one unchanged.
        /// </summary>
        public CellAlignment2 Clone()
        {
            return new CellAlignment2()
            {
                HorizontalAlign = this.HorizontalAlign,
                VerticalAlign = this.VerticalAlign,
                IndentLevel = this.IndentLevel,
                WrapText = this.WrapText,
                ShrinkToFit = this.ShrinkToFit,
                TextRotation = this.TextRotation,
                TextReadingOrder = this.TextReadingOrder,
                JustifyLastLine = this.JustifyLastLine,
                RelativeIndent = this.RelativeIndent,
                AppliedFlags = this.AppliedFlags
            };
        }

        /// <summary>
        /// other must not be null, since its mask is read first; an other with no flags changes
        /// nothing. Overwrite mode lets other's flagged settings win; otherwise only this
        /// instance's unflagged settings are filled, and the call is skipped when this already has
        /// every flag because nothing is missing.
        /// </summary>
        public void Merge(CellAlignment2 other, bool overwrite = true)
        {
            if (other.AppliedFlags == CellAlignmentParts.None)
                return;
            if (overwrite)
                this.MergeOverwrite(other);
            else if (this.AppliedFlags != CellAlignmentParts.All)
                this.MergeMissing(other);
        }

        /// <summary>
        /// Example: this flags WrapText true, other flags WrapText false and Indent with
        /// IndentLevel 2; afterwards WrapText is false, IndentLevel is 2 and both bits are set.
        /// </summary>
        private void MergeOverwrite(CellAlignment2 other)
        {
            if ((other.AppliedFlags & CellAlignmentParts.HAlignment) == CellAlignmentParts.HAlignment)
                this.HorizontalAlign = other.HorizontalAlign;
            if ((other.AppliedFlags & CellAlignmentParts.VAlignment) == CellAlignmentParts.VAlignment)
                this.VerticalAlign = other.VerticalAlign;
            if ((other.AppliedFlags & CellAlignmentParts.Indent) == CellAlignmentParts.Indent)
                this.IndentLevel = other.IndentLevel;
            if ((other.AppliedFlags & CellAlignmentParts.WrapText) == CellAlignmentParts.WrapText)
                this.WrapText = other.WrapText;
            if ((other.AppliedFlags & CellAlignmentParts.ShrinkToFit) == CellAlignmentParts.ShrinkToFit)
                this.ShrinkToFit = other.ShrinkToFit;
            if ((other.AppliedFlags & CellAlignmentParts.TextRotation) == CellAlignmentParts.TextRotation)
                this.TextRotation = other.TextRotation;
            if ((other.AppliedFlags & CellAlignmentParts.ReadingOrder) == CellAlignmentParts.ReadingOrder)
                this.TextReadingOrder = other.TextReadingOrder;
            if ((other.AppliedFlags & CellAlignmentParts.JustifyLastLine) == CellAlignmentParts.JustifyLastLine)
                this.JustifyLastLine = other.JustifyLastLine;
            if ((other.AppliedFlags & CellAlignmentParts.RelativeIndent) == CellAlignmentParts.RelativeIndent)
                this.RelativeIndent = other.RelativeIndent;
            // ORing after the copies keeps every bit this already had, so an overwrite merge never
            // unsets a setting.
            this.AppliedFlags |= other.AppliedFlags;
        }

        /// <summary>
        /// Fills each setting this instance does not flag from other, whether or not other flags
        /// it, so other's unflagged raw values are copied too; the mask then gains only other's
        /// bits. Example: this flags Indent with 1, other flags WrapText true and holds IndentLevel
        /// 3; IndentLevel stays 1, WrapText becomes true, and the mask becomes Indent plus
        /// WrapText.
        /// </summary>
        private void MergeMissing(CellAlignment2 other)
        {
            if ((this.AppliedFlags & CellAlignmentParts.HAlignment) != CellAlignmentParts.HAlignment)
                this.HorizontalAlign = other.HorizontalAlign;
            if ((this.AppliedFlags & CellAlignmentParts.VAlignment) != CellAlignmentParts.VAlignment)
                this.VerticalAlign = other.VerticalAlign;
            if ((this.AppliedFlags & CellAlignmentParts.Indent) != CellAlignmentParts.Indent)
                this.IndentLevel = other.IndentLevel;
            if ((this.AppliedFlags & CellAlignmentParts.WrapText) != CellAlignmentParts.WrapText)
                this.WrapText = other.WrapText;
            if ((this.AppliedFlags & CellAlignmentParts.ShrinkToFit) != CellAlignmentParts.ShrinkToFit)
                this.ShrinkToFit = other.ShrinkToFit;
            if ((this.AppliedFlags & CellAlignmentParts.TextRotation) != CellAlignmentParts.TextRotation)
                this.TextRotation = other.TextRotation;
            if ((this.AppliedFlags & CellAlignmentParts.ReadingOrder) != CellAlignmentParts.ReadingOrder)
                this.TextReadingOrder = other.TextReadingOrder;
            if ((this.AppliedFlags & CellAlignmentParts.JustifyLastLine) != CellAlignmentParts.JustifyLastLine)
                this.JustifyLastLine = other.JustifyLastLine;
            if ((this.AppliedFlags & CellAlignmentParts.RelativeIndent) != CellAlignmentParts.RelativeIndent)
                this.RelativeIndent = other.RelativeIndent;
            this.AppliedFlags |= other.AppliedFlags;
        }

        /// <summary>
        /// Clears from this mask each setting that other also flags with an equal value, leaving
        /// only what this adds beyond other; returns true when any bit was cleared.
        /// </summary>
        public bool Intersects(CellAlignment2 other)
        {
            return this.RemoveFlags(other, false);
        }

        /// <summary>
        /// Keeps in this mask only the settings that other also flags with an equal value and
        /// clears the rest; returns true when any bit was cleared.
        /// </summary>
        public bool Subsumes(CellAlignment2 other)
        {
            return this.RemoveFlags(other, true);
        }

        /// <summary>
        /// Visits each setting flagged here; differs is true when other leaves it unflagged or
        /// holds another value. Subsume mode clears the bit when differs is true, intersect mode
        /// when it is false, and values are never touched. Example: this flags HAlignment and
        /// WrapText, other flags only HAlignment with the same value; subsume leaves HAlignment,
        /// intersect leaves WrapText, and both return true.
        /// </summary>
        private bool RemoveFlags(CellAlignment2 other, bool subsume)
        {
            // removed never changes, so each changed |= removed below simply records that a bit
            // was cleared.
            bool removed = true;
            bool changed = false;
            if ((this.AppliedFlags & CellAlignmentParts.HAlignment) == CellAlignmentParts.HAlignment)
            {
                bool differs = (other.AppliedFlags & CellAlignmentParts.HAlignment) != CellAlignmentParts.HAlignment || this.HorizontalAlign != other.HorizontalAlign;
                if (subsume ? differs : !differs)
                {
                    this.AppliedFlags &= ~CellAlignmentParts.HAlignment;
                    changed |= removed;
                }
            }
            if ((this.AppliedFlags & CellAlignmentParts.VAlignment) == CellAlignmentParts.VAlignment)
            {
                bool differs = (other.AppliedFlags & CellAlignmentParts.VAlignment) != CellAlignmentParts.VAlignment || this.VerticalAlign != other.VerticalAlign;
                if (subsume ? differs : !differs)
                {
                    this.AppliedFlags &= ~CellAlignmentParts.VAlignment;
                    changed |= removed;
                }
            }
            if ((this.AppliedFlags & CellAlignmentParts.Indent) == CellAlignmentParts.Indent)
            {
                bool differs = (other.AppliedFlags & CellAlignmentParts.Indent) != CellAlignmentParts.Indent || this.IndentLevel != other.IndentLevel;
                if (subsume ? differs : !differs)
                {
                    this.AppliedFlags &= ~CellAlignmentParts.Indent;
                    changed |= removed;
                }
            }
            if ((this.AppliedFlags & CellAlignmentParts.WrapText) == CellAlignmentParts.WrapText)
            {
                bool differs = (other.AppliedFlags & CellAlignmentParts.WrapText) != CellAlignmentParts.WrapText || this.WrapText != other.WrapText;
                if (subsume ? differs : !differs)
                {
                    this.AppliedFlags &= ~CellAlignmentParts.WrapText;
                    changed |= removed;
                }
            }
            if ((this.AppliedFlags & CellAlignmentParts.ShrinkToFit) == CellAlignmentParts.ShrinkToFit)
            {
                bool differs = (other.AppliedFlags & CellAlignmentParts.ShrinkToFit) != CellAlignmentParts.ShrinkToFit || this.ShrinkToFit != other.ShrinkToFit;
                if (subsume ? differs : !differs)
                {
                    this.AppliedFlags &= ~CellAlignmentParts.ShrinkToFit;
                    changed |= removed;
                }
            }
            if ((this.AppliedFlags & CellAlignmentParts.TextRotation) == CellAlignmentParts.TextRotation)
            {
                bool differs = (other.AppliedFlags & CellAlignmentParts.TextRotation) != CellAlignmentParts.TextRotation || this.TextRotation != other.TextRotation;
                if (subsume ? differs : !differs)
                {
                    this.AppliedFlags &= ~CellAlignmentParts.TextRotation;
                    changed |= removed;
                }
            }
            if ((this.AppliedFlags & CellAlignmentParts.ReadingOrder) == CellAlignmentParts.ReadingOrder)
            {
                bool differs = (other.AppliedFlags & CellAlignmentParts.ReadingOrder) != CellAlignmentParts.ReadingOrder || this.TextReadingOrder != other.TextReadingOrder;
                if (subsume ? differs : !differs)
                {
                    this.AppliedFlags &= ~CellAlignmentParts.ReadingOrder;
                    changed |= removed;
                }
            }
            if ((this.AppliedFlags & CellAlignmentParts.JustifyLastLine) == CellAlignmentParts.JustifyLastLine)
            {
                bool differs = (other.AppliedFlags & CellAlignmentParts.JustifyLastLine) != CellAlignmentParts.JustifyLastLine || this.JustifyLastLine != other.JustifyLastLine;
                if (subsume ? differs : !differs)
                {
                    this.AppliedFlags &= ~CellAlignmentParts.JustifyLastLine;
                    changed |= removed;
                }
            }
            if ((this.AppliedFlags & CellAlignmentParts.RelativeIndent) == CellAlignmentParts.RelativeIndent)
            {
                bool differs = (other.AppliedFlags & CellAlignmentParts.RelativeIndent) != CellAlignmentParts.RelativeIndent || this.RelativeIndent != other.RelativeIndent;
                if (subsume ? differs : !differs)
                {
                    this.AppliedFlags &= ~CellAlignmentParts.RelativeIndent;
                    changed |= removed;
                }
            }
            return changed;
        }

        /// <summary>
        /// Discards the current mask and flags exactly the settings whose values differ from the
        /// baselines tested below, so a value equal to its baseline becomes unset. Example:
        /// WrapText true, VerticalAlign Bottom and everything else at baseline yields a mask of
        /// WrapText alone.
        /// </summary>
        public void ApplyDefaults()
        {
            this.AppliedFlags = CellAlignmentParts.None;
            if (this.HorizontalAlign != HorizontalAlignment.General)
                this.AppliedFlags |= CellAlignmentParts.HAlignment;
            if (this.IndentLevel != 0)
                this.AppliedFlags |= CellAlignmentParts.Indent;
            if (this.JustifyLastLine)
                this.AppliedFlags |= CellAlignmentParts.JustifyLastLine;
            if (this.TextReadingOrder != ReadingOrder.Context)
                this.AppliedFlags |= CellAlignmentParts.ReadingOrder;
            if (this.RelativeIndent != 0)
                this.AppliedFlags |= CellAlignmentParts.RelativeIndent;
            if (this.ShrinkToFit)
                this.AppliedFlags |= CellAlignmentParts.ShrinkToFit;
            if (this.TextRotation != 0.0)
                this.AppliedFlags |= CellAlignmentParts.TextRotation;
            if (this.VerticalAlign != VerticalAlignment.Bottom)
                this.AppliedFlags |= CellAlignmentParts.VAlignment;
            if (this.WrapText)
                this.AppliedFlags |= CellAlignmentParts.WrapText;
        }

        public void ResetDefaults()
        {
        }

        public void ClearFeatures()
        {
            this.AppliedFlags = CellAlignmentParts.None;
        }

        public void SetAllFeatures()
        {
            this.AppliedFlags = CellAlignmentParts.All;
        }

        /// <summary>
        /// Requires the mask to equal All exactly; any missing bit gives false.
        /// </summary>
        public bool HasAllFeatures()
        {
            return this.AppliedFlags == CellAlignmentParts.All;
        }
    }
}

/*
 * Holds a cell's formatting as a flat set of independent, separately settable properties, and
 * gives it value equality, so two separately built formats with the same settings compare equal
 * and hash alike. Each property is a plain get/set over its own field, with no validation and no
 * link to any other property. Equals and GetHashCode both read all 43 properties, so a format must
 * not be changed while it sits in a hash-based collection: its hash would move and lookups would
 * miss it.
 */
using GrapeCity.Documents.Excel.AutoIo.Styles;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.WorksheetStyles
{
    using HorizontalAlignment2 = GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2; // the outer namespace holds this name too: the one this file means
    /// <summary>
    /// The class is not sealed, and Equals accepts any object that casts to CellFormat, so a
    /// derived type with extra state would still be compared on these properties alone.
    /// </summary>
    internal class CellFormat
    {
        private StyleDefinitionEntry font;
        /// <summary>
        /// Equals compares this with string ==, which is ordinal and case-sensitive, so two number
        /// formats that differ only in letter case or spacing count as different.
        /// </summary>
        private string numberFormat;
        private Styles.HorizontalAlignment2? horizontalAlignment;
        private VerticalAlignment2? verticalAlignment;
        private FontKey fill;
        private string hyperlink;
        private StyleEntry borders;
        private IndexedValue leftBorder;
        private IndexedValue rightBorder;
        private IndexedValue topBorder;
        private IndexedValue bottomBorder;
        private IndexedValue diagonalBorder;
        private IndexedValue diagonalUpBorder;
        /// <summary>
        /// The value-type settings are nullable so each can be left unset, and null is a state of
        /// its own: in Equals a null Wrap differs from Wrap = false, even though the two hash the
        /// same.
        /// </summary>
        private bool? wrap;
        private double? rotation;
        private bool? locked;
        private bool? shrinkToFit;
        private bool? italic;
        private bool? strikethrough;
        private bool? superscript;
        private string comment;
        private int? indent;
        private ColumnSpec color;
        private bool? visible;
        private string formula;
        private string hint;
        private TextDecoration? underline;
        private StyleRule gradient;
        private StyleFlags pattern;
        private int? columnWidth;
        private string tag;
        private string label;
        private NamedEffect textEffect;
        private bool? merged;
        private double? height;
        /// <summary>
        /// Kept by reference, so equality on this field is whatever the list instance's own Equals
        /// gives.
        /// </summary>
        private IReadOnlyList<Styles.CellStyleData> runs;
        private IReadOnlyList<StyleEntry2> conditions;

        /// <summary>
        /// These six flags follow the same nullable pattern as the ones above and are included in
        /// both Equals and GetHashCode.
        /// </summary>
        private bool? allowBlank;
        private bool? printable;
        private bool? embossed;
        private bool? outlined;
        private bool? shadowed;
        private bool? kerning;

        /// <summary>
        /// The properties below only pass values through, with no validation, change notification
        /// or copying, so an assigned object or list stays the same reference the caller holds.
        /// </summary>
        public StyleDefinitionEntry Font
        {
            get
            {
                return font;
            }
            set
            {
                font = value;
            }
        }

        public string NumberFormat
        {
            get
            {
                return numberFormat;
            }
            set
            {
                numberFormat = value;
            }
        }

        public Styles.HorizontalAlignment2? HorizontalAlignment
        {
            get
            {
                return horizontalAlignment;
            }
            set
            {
                horizontalAlignment = value;
            }
        }

        public VerticalAlignment2? VerticalAlignment
        {
            get
            {
                return verticalAlignment;
            }
            set
            {
                verticalAlignment = value;
            }
        }

        public FontKey Fill
        {
            get
            {
                return fill;
            }
            set
            {
                fill = value;
            }
        }

        public string Hyperlink
        {
            get
            {
                return hyperlink;
            }
            set
            {
                hyperlink = value;
            }
        }

        /// <summary>
        /// Borders and the six per-side border values are stored separately, and nothing here keeps
        /// them in step: setting one leaves the others unchanged, and Equals checks each of them on
        /// its own.
        /// </summary>
        public StyleEntry Borders
        {
            get
            {
                return borders;
            }
            set
            {
                borders = value;
            }
        }

        public IndexedValue LeftBorder
        {
            get
            {
                return leftBorder;
            }
            set
            {
                leftBorder = value;
            }
        }

        public IndexedValue RightBorder
        {
            get
            {
                return rightBorder;
            }
            set
            {
                rightBorder = value;
            }
        }

        public IndexedValue TopBorder
        {
            get
            {
                return topBorder;
            }
            set
            {
                topBorder = value;
            }
        }

        public IndexedValue BottomBorder
        {
            get
            {
                return bottomBorder;
            }
            set
            {
                bottomBorder = value;
            }
        }

        public IndexedValue DiagonalBorder
        {
            get
            {
                return diagonalBorder;
            }
            set
            {
                diagonalBorder = value;
            }
        }

        public IndexedValue DiagonalUpBorder
        {
            get
            {
                return diagonalUpBorder;
            }
            set
            {
                diagonalUpBorder = value;
            }
        }

        public bool? Wrap
        {
            get
            {
                return wrap;
            }
            set
            {
                wrap = value;
            }
        }

        public double? Rotation
        {
            get
            {
                return rotation;
            }
            set
            {
                rotation = value;
            }
        }

        public bool? Locked
        {
            get
            {
                return locked;
            }
            set
            {
                locked = value;
            }
        }

        public bool? ShrinkToFit
        {
            get
            {
                return shrinkToFit;
            }
            set
            {
                shrinkToFit = value;
            }
        }

        public bool? Italic
        {
            get
            {
                return italic;
            }
            set
            {
                italic = value;
            }
        }

        public bool? Strikethrough
        {
            get
            {
                return strikethrough;
            }
            set
            {
                strikethrough = value;
            }
        }

        public bool? Superscript
        {
            get
            {
                return superscript;
            }
            set
            {
                superscript = value;
            }
        }

        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
            }
        }

        /// <summary>
        /// There is no range check, so a negative indent is stored as given.
        /// </summary>
        public int? Indent
        {
            get
            {
                return indent;
            }
            set
            {
                indent = value;
            }
        }

        public ColumnSpec Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        public bool? Visible
        {
            get
            {
                return visible;
            }
            set
            {
                visible = value;
            }
        }

        public string Formula
        {
            get
            {
                return formula;
            }
            set
            {
                formula = value;
            }
        }

        public string Hint
        {
            get
            {
                return hint;
            }
            set
            {
                hint = value;
            }
        }

        public TextDecoration? Underline
        {
            get
            {
                return underline;
            }
            set
            {
                underline = value;
            }
        }

        public StyleRule Gradient
        {
            get
            {
                return gradient;
            }
            set
            {
                gradient = value;
            }
        }

        public StyleFlags Pattern
        {
            get
            {
                return pattern;
            }
            set
            {
                pattern = value;
            }
        }

        public int? ColumnWidth
        {
            get
            {
                return columnWidth;
            }
            set
            {
                columnWidth = value;
            }
        }

        public string Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
            }
        }

        public NamedEffect TextEffect
        {
            get
            {
                return textEffect;
            }
            set
            {
                textEffect = value;
            }
        }

        public bool? Merged
        {
            get
            {
                return merged;
            }
            set
            {
                merged = value;
            }
        }

        public double? Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
            }
        }

        /// <summary>
        /// The list is kept exactly as passed, so a caller that still holds a mutable list behind
        /// this interface can change the runs after assignment, and that also changes how this
        /// format compares and hashes.
        /// </summary>
        public IReadOnlyList<Styles.CellStyleData> Runs
        {
            get
            {
                return runs;
            }
            set
            {
                runs = value;
            }
        }

        public IReadOnlyList<StyleEntry2> Conditions
        {
            get
            {
                return conditions;
            }
            set
            {
                conditions = value;
            }
        }

        public bool? AllowBlank
        {
            get
            {
                return allowBlank;
            }
            set
            {
                allowBlank = value;
            }
        }

        public bool? Printable
        {
            get
            {
                return printable;
            }
            set
            {
                printable = value;
            }
        }

        public bool? Embossed
        {
            get
            {
                return embossed;
            }
            set
            {
                embossed = value;
            }
        }

        public bool? Outlined
        {
            get
            {
                return outlined;
            }
            set
            {
                outlined = value;
            }
        }

        public bool? Shadowed
        {
            get
            {
                return shadowed;
            }
            set
            {
                shadowed = value;
            }
        }

        public bool? Kerning
        {
            get
            {
                return kerning;
            }
            set
            {
                kerning = value;
            }
        }

        /// <summary>
        /// Returns false when obj is null or not a CellFormat, because `as` then yields null.
        /// Otherwise it ANDs one comparison per property and stops at the first mismatch. Nullable
        /// value properties use lifted ==, which is true when both sides are null or both hold
        /// equal values. Reference-typed properties go through EqualityComparer&lt;T&gt;.Default,
        /// which treats two nulls as equal, a null and a non-null as unequal, and otherwise calls
        /// the left object's Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            CellFormat other = obj as CellFormat;
            // The order of the terms affects only how soon a mismatch ends the check, not the
            // result. Any new property has to go both here and in GetHashCode: one left out of
            // Equals makes formats that differ only there compare equal, and one hashed but not
            // compared can give equal formats different hash codes. Runs and Conditions use the
            // list's own Equals, which for List<T> or arrays means the same instance, not the same
            // items.
            return other != null
                && EqualityComparer<StyleDefinitionEntry>.Default.Equals(Font, other.Font)
                && NumberFormat == other.NumberFormat
                && HorizontalAlignment == other.HorizontalAlignment
                && VerticalAlignment == other.VerticalAlignment
                && EqualityComparer<FontKey>.Default.Equals(Fill, other.Fill)
                && Hyperlink == other.Hyperlink
                && EqualityComparer<StyleEntry>.Default.Equals(Borders, other.Borders)
                && EqualityComparer<IndexedValue>.Default.Equals(LeftBorder, other.LeftBorder)
                && EqualityComparer<IndexedValue>.Default.Equals(RightBorder, other.RightBorder)
                && EqualityComparer<IndexedValue>.Default.Equals(TopBorder, other.TopBorder)
                && EqualityComparer<IndexedValue>.Default.Equals(BottomBorder, other.BottomBorder)
                && EqualityComparer<IndexedValue>.Default.Equals(DiagonalBorder, other.DiagonalBorder)
                && EqualityComparer<IndexedValue>.Default.Equals(DiagonalUpBorder, other.DiagonalUpBorder)
                && Wrap == other.Wrap
                && ShrinkToFit == other.ShrinkToFit
                && Rotation == other.Rotation
                && Locked == other.Locked
                && Italic == other.Italic
                && Strikethrough == other.Strikethrough
                && Superscript == other.Superscript
                && Comment == other.Comment
                && Indent == other.Indent
                && EqualityComparer<ColumnSpec>.Default.Equals(Color, other.Color)
                && Visible == other.Visible
                && Formula == other.Formula
                && Hint == other.Hint
                && Underline == other.Underline
                && EqualityComparer<StyleRule>.Default.Equals(Gradient, other.Gradient)
                && EqualityComparer<StyleFlags>.Default.Equals(Pattern, other.Pattern)
                && ColumnWidth == other.ColumnWidth
                && Tag == other.Tag
                && Label == other.Label
                && EqualityComparer<NamedEffect>.Default.Equals(TextEffect, other.TextEffect)
                && Merged == other.Merged
                && Height == other.Height
                && EqualityComparer<IReadOnlyList<Styles.CellStyleData>>.Default.Equals(Runs, other.Runs)
                && EqualityComparer<IReadOnlyList<StyleEntry2>>.Default.Equals(Conditions, other.Conditions)
                && AllowBlank == other.AllowBlank
                && Printable == other.Printable
                && Embossed == other.Embossed
                && Outlined == other.Outlined
                && Shadowed == other.Shadowed
                && Kerning == other.Kerning;
        }

        /// <summary>
        /// Folds each property's hash into a running total, in the same order as Equals. It starts
        /// from a fixed seed, then for each property multiplies the total by a fixed constant and
        /// adds that property's hash. Because every property Equals compares is mixed in, equal
        /// formats produce equal hashes, provided each property type's own hash agrees with its
        /// Equals.
        /// </summary>
        public override int GetHashCode()
        {
            // The multiplier is about -1.5 billion, so the product leaves the int range on the
            // first step. unchecked makes it wrap around instead of throwing when the build has
            // overflow checking turned on.
            unchecked
            {
                const int multiplier = -1521134295;
                int hash = -243249984;
                // EqualityComparer<T>.Default.GetHashCode returns 0 for null, so an unset
                // reference-typed property adds 0 instead of throwing.
                hash = hash * multiplier + EqualityComparer<StyleDefinitionEntry>.Default.GetHashCode(Font);
                hash = hash * multiplier + EqualityComparer<string>.Default.GetHashCode(NumberFormat);
                hash = hash * multiplier + HorizontalAlignment.GetHashCode();
                hash = hash * multiplier + VerticalAlignment.GetHashCode();
                hash = hash * multiplier + EqualityComparer<FontKey>.Default.GetHashCode(Fill);
                hash = hash * multiplier + EqualityComparer<string>.Default.GetHashCode(Hyperlink);
                hash = hash * multiplier + EqualityComparer<StyleEntry>.Default.GetHashCode(Borders);
                hash = hash * multiplier + EqualityComparer<IndexedValue>.Default.GetHashCode(LeftBorder);
                hash = hash * multiplier + EqualityComparer<IndexedValue>.Default.GetHashCode(RightBorder);
                hash = hash * multiplier + EqualityComparer<IndexedValue>.Default.GetHashCode(TopBorder);
                hash = hash * multiplier + EqualityComparer<IndexedValue>.Default.GetHashCode(BottomBorder);
                hash = hash * multiplier + EqualityComparer<IndexedValue>.Default.GetHashCode(DiagonalBorder);
                hash = hash * multiplier + EqualityComparer<IndexedValue>.Default.GetHashCode(DiagonalUpBorder);
                // A bool hashes to 1 when true and 0 when false, and an empty bool? hashes to 0,
                // so Wrap = null and Wrap = false add the same term. Equals still tells the two
                // apart; they only share a hash.
                hash = hash * multiplier + Wrap.GetHashCode();
                hash = hash * multiplier + ShrinkToFit.GetHashCode();
                hash = hash * multiplier + Rotation.GetHashCode();
                hash = hash * multiplier + Locked.GetHashCode();
                // The multiplier is odd, so it is invertible modulo 2^32, and a difference at any
                // step survives all later steps. For example, two formats that differ only in
                // Italic, true against null, differ by 1 at this step and therefore end with
                // different hashes.
                hash = hash * multiplier + Italic.GetHashCode();
                hash = hash * multiplier + Strikethrough.GetHashCode();
                hash = hash * multiplier + Superscript.GetHashCode();
                hash = hash * multiplier + EqualityComparer<string>.Default.GetHashCode(Comment);
                hash = hash * multiplier + Indent.GetHashCode();
                hash = hash * multiplier + EqualityComparer<ColumnSpec>.Default.GetHashCode(Color);
                hash = hash * multiplier + Visible.GetHashCode();
                hash = hash * multiplier + EqualityComparer<string>.Default.GetHashCode(Formula);
                hash = hash * multiplier + EqualityComparer<string>.Default.GetHashCode(Hint);
                hash = hash * multiplier + Underline.GetHashCode();
                hash = hash * multiplier + EqualityComparer<StyleRule>.Default.GetHashCode(Gradient);
                hash = hash * multiplier + EqualityComparer<StyleFlags>.Default.GetHashCode(Pattern);
                hash = hash * multiplier + ColumnWidth.GetHashCode();
                hash = hash * multiplier + EqualityComparer<string>.Default.GetHashCode(Tag);
                hash = hash * multiplier + EqualityComparer<string>.Default.GetHashCode(Label);
                hash = hash * multiplier + EqualityComparer<NamedEffect>.Default.GetHashCode(TextEffect);
                hash = hash * multiplier + Merged.GetHashCode();
                hash = hash * multiplier + Height.GetHashCode();
                // A list contributes its own hash code. For list types that keep reference
                // hashing, two lists with equal contents give different hashes, which matches
                // Equals treating them as different.
                hash = hash * multiplier + EqualityComparer<IReadOnlyList<Styles.CellStyleData>>.Default.GetHashCode(Runs);
                hash = hash * multiplier + EqualityComparer<IReadOnlyList<StyleEntry2>>.Default.GetHashCode(Conditions);
                hash = hash * multiplier + AllowBlank.GetHashCode();
                hash = hash * multiplier + Printable.GetHashCode();
                hash = hash * multiplier + Embossed.GetHashCode();
                hash = hash * multiplier + Outlined.GetHashCode();
                hash = hash * multiplier + Shadowed.GetHashCode();
                hash = hash * multiplier + Kerning.GetHashCode();
                // The string terms make this value stable only within one process, since string
                // hash codes are randomized per process on .NET Core and later. The result should
                // therefore not be stored or compared across runs.
                return hash;
            }
        }
    }
}

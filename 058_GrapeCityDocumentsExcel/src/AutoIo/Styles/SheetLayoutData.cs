/*
 * Holds plain layout settings, each compared member by member in Equals and hashed with the same
 * multiply-and-add scheme. CellFormat here is the holder behind ColumnSpec's Prefix, Suffix,
 * Format and Level. CellPadding and CellAppearance are standalone property bags, and
 * CellAppearance uses the CellFormat from another namespace for its Font.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
    internal class CellFormat
    {
        public string Key { get; set; }
        public int? Rank { get; set; }
        public bool? Flag { get; set; }
        public IReadOnlyList<StyleKey2> Items { get; set; }
        public MarginSize Fill { get; set; }
        public double? Weight { get; set; }
        public double? Scale { get; set; }
        public string Prefix { get; set; }
        public string Suffix { get; set; }
        public string Format { get; set; }
        public int? Level { get; set; }

        public override bool Equals(object obj)
        {
            CellFormat other = obj as CellFormat;
            // Nullable members compare with lifted ==, so null equals null but never a value: Rank
            // null against Rank 0 is unequal.
            return other != null
                && Key == other.Key
                && Rank == other.Rank
                && Flag == other.Flag
                && SequenceComparison.SequenceEqual<StyleKey2>(Items, other.Items)
                && EqualityComparer<MarginSize>.Default.Equals(Fill, other.Fill)
                && Weight == other.Weight
                && Scale == other.Scale
                && Prefix == other.Prefix
                && Suffix == other.Suffix
                && Format == other.Format
                && Level == other.Level;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = 1784376996;
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Key);
                hashCode = hashCode * -1521134295 + Rank.GetHashCode();
                hashCode = hashCode * -1521134295 + Flag.GetHashCode();
                // Only the length of Items enters the hash, with -1 for null. An empty list (0)
                // and a null list (-1) therefore hash differently, while two lists of the same
                // length add the same amount and are told apart only by Equals.
                hashCode = hashCode * -1521134295 + (Items == null ? -1 : Items.Count);
                hashCode = hashCode * -1521134295 + EqualityComparer<MarginSize>.Default.GetHashCode(Fill);
                hashCode = hashCode * -1521134295 + Weight.GetHashCode();
                hashCode = hashCode * -1521134295 + Scale.GetHashCode();
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Prefix);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Suffix);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Format);
                hashCode = hashCode * -1521134295 + Level.GetHashCode();
                return hashCode;
            }
        }
    }

    internal class CellPadding
    {
        public double? Horizontal { get; set; }
        public double? Vertical { get; set; }

        public override bool Equals(object obj)
        {
            CellPadding other = obj as CellPadding;
            // A padding with Horizontal 1.5 and Vertical null equals another with the same pair,
            // but not one with Vertical 0, since lifted == keeps null apart from every number.
            return other != null
                && Horizontal == other.Horizontal
                && Vertical == other.Vertical;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = 1925398227;
                // Null and 0.0 both hash to 0, so paddings that differ only that way collide here
                // and are separated by Equals.
                hashCode = hashCode * -1521134295 + Horizontal.GetHashCode();
                hashCode = hashCode * -1521134295 + Vertical.GetHashCode();
                return hashCode;
            }
        }
    }

    internal class CellAppearance
    {
        /// <summary>
        /// Font is the CellFormat type from the WorksheetStyles namespace, not the CellFormat
        /// above, so its equality follows that type's own Equals.
        /// </summary>
        public GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat Font { get; set; }
        public double? Size { get; set; }
        public double? Spacing { get; set; }
        public bool? Bold { get; set; }
        public Insets Border { get; set; }

        public override bool Equals(object obj)
        {
            CellAppearance other = obj as CellAppearance;
            return other != null
                && EqualityComparer<GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat>.Default.Equals(Font, other.Font)
                && Size == other.Size
                && Spacing == other.Spacing
                && Bold == other.Bold
                && EqualityComparer<Insets>.Default.Equals(Border, other.Border);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = 489639305;
                // Font and Border are hashed through their default comparers, so each one's
                // contribution comes from its own GetHashCode, with 0 for null.
                hashCode = hashCode * -1521134295 + EqualityComparer<GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat>.Default.GetHashCode(Font);
                hashCode = hashCode * -1521134295 + Size.GetHashCode();
                hashCode = hashCode * -1521134295 + Spacing.GetHashCode();
                hashCode = hashCode * -1521134295 + Bold.GetHashCode();
                hashCode = hashCode * -1521134295 + EqualityComparer<Insets>.Default.GetHashCode(Border);
                return hashCode;
            }
        }
    }
}

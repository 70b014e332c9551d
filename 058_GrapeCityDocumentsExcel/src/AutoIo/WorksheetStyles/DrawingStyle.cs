/*
 * Holds drawing style values, most of them stored in three lazily created backing objects: Title
 * and Source in a ShapeGeometry, Scale in a GroupedItems, and OffsetX, OffsetY, Opacity and
 * Rotation in a LayoutSettings. Getters return null while the backing object is missing, and
 * setters create it on first use. Items and Alignment are stored directly. Equals and GetHashCode
 * work on the backing objects themselves, so whether those objects exist affects equality.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetStyles
{
    internal class DrawingStyle
    {
        /// <summary>
        /// Stays null until Title or Source is first set; the getters rely on that through the ?.
        /// operator.
        /// </summary>
        private ShapeGeometry geometryField;
        private GroupedItems groupField;
        private LayoutSettings layoutField;
        private System.Collections.Generic.IReadOnlyList<DataPoint> itemsField;
        private TextAlignmentSettings alignmentField;
        /// <summary>
        /// Setting Title, even to null, creates the ShapeGeometry. From then on geometryField is no
        /// longer null, which changes the result of Equals against a style that never set it.
        /// </summary>
        public string Title
        {
            get
            {
                return this.geometryField?.Caption;
            }
            set
            {
                if (this.geometryField == null)
                {
                    this.geometryField = new ShapeGeometry();
                }
                this.geometryField.Caption = value;
            }
        }
        public string Source
        {
            get
            {
                return this.geometryField?.Note;
            }
            set
            {
                if (this.geometryField == null)
                {
                    this.geometryField = new ShapeGeometry();
                }
                this.geometryField.Note = value;
            }
        }
        public System.Nullable<double> Scale
        {
            get
            {
                return this.groupField?.Weight;
            }
            set
            {
                if (this.groupField == null)
                {
                    this.groupField = new GroupedItems();
                }
                this.groupField.Weight = value;
            }
        }
        public System.Nullable<double> OffsetX
        {
            get
            {
                return this.layoutField?.Left;
            }
            set
            {
                if (this.layoutField == null)
                {
                    this.layoutField = new LayoutSettings();
                }
                this.layoutField.Left = value;
            }
        }
        public System.Nullable<double> OffsetY
        {
            get
            {
                return this.layoutField?.Top;
            }
            set
            {
                if (this.layoutField == null)
                {
                    this.layoutField = new LayoutSettings();
                }
                this.layoutField.Top = value;
            }
        }
        /// <summary>
        /// Opacity reads and writes the Width of the LayoutSettings, and Rotation below uses its
        /// Height, so setting Opacity changes layoutField.Width.
        /// </summary>
        public System.Nullable<double> Opacity
        {
            get
            {
                return this.layoutField?.Width;
            }
            set
            {
                if (this.layoutField == null)
                {
                    this.layoutField = new LayoutSettings();
                }
                this.layoutField.Width = value;
            }
        }
        public System.Nullable<double> Rotation
        {
            get
            {
                return this.layoutField?.Height;
            }
            set
            {
                if (this.layoutField == null)
                {
                    this.layoutField = new LayoutSettings();
                }
                this.layoutField.Height = value;
            }
        }
        public System.Collections.Generic.IReadOnlyList<DataPoint> Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }
        public TextAlignmentSettings Alignment
        {
            get
            {
                return alignmentField;
            }
            set
            {
                alignmentField = value;
            }
        }
        /// <summary>
        /// Compares the backing objects through the default comparer. ShapeGeometry, GroupedItems
        /// and TextAlignmentSettings declare no Equals override, so they compare by reference: two
        /// styles with equal Title values held in separate ShapeGeometry instances are not equal.
        /// Items go through SequenceComparison.SequenceEqual.
        /// </summary>
        public override bool Equals(object obj)
        {
            DrawingStyle other = obj as DrawingStyle;
            return other != null &&
                EqualityComparer<ShapeGeometry>.Default.Equals(geometryField, other.geometryField) &&
                EqualityComparer<GroupedItems>.Default.Equals(groupField, other.groupField) &&
                EqualityComparer<LayoutSettings>.Default.Equals(layoutField, other.layoutField) &&
                Opacity == other.Opacity &&
                SequenceComparison.SequenceEqual<DataPoint>(Items, other.Items) &&
                EqualityComparer<TextAlignmentSettings>.Default.Equals(Alignment, other.Alignment);
        }
        /// <summary>
        /// Folds the same fields as Equals into one number, using the seed and multiplier and
        /// wrapping on overflow inside unchecked. Items adds only its count, or -1 when null, so a
        /// null list and an empty one add different terms, while two lists of three items add the
        /// same term whatever the items are.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = -1292275550;
                hashCode = hashCode * -1521134295 + EqualityComparer<ShapeGeometry>.Default.GetHashCode(geometryField);
                hashCode = hashCode * -1521134295 + EqualityComparer<GroupedItems>.Default.GetHashCode(groupField);
                hashCode = hashCode * -1521134295 + EqualityComparer<LayoutSettings>.Default.GetHashCode(layoutField);
                hashCode = hashCode * -1521134295 + Opacity.GetHashCode();
                hashCode = hashCode * -1521134295 + (Items == null ? -1 : Items.Count);
                hashCode = hashCode * -1521134295 + EqualityComparer<TextAlignmentSettings>.Default.GetHashCode(Alignment);
                return hashCode;
            }
        }
    }
}

/*
 * Holds a set of small mutable record classes with value equality, used in this code as style and
 * chart lookup keys and as parts of those keys. Each class keeps one private field behind each
 * get/set property. Most classes override Equals to compare every field in a fixed order and
 * return false at the first mismatch. Their matching GetHashCode folds the same fields into one
 * int by repeatedly multiplying by -1521134295 and adding the next field's hash, starting from a
 * constant that is different in each class. Nested IndexedRef values are compared through
 * EqualityComparer.Default, which calls IndexedRef's own Equals, so a StyleDefinition3 or
 * ChartStyle match depends on the referenced IndexedRef objects matching too.
 */
using GrapeCity.Documents.Excel.AutoIo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
    /// <summary>
    /// Pairs a name with a ValueEntry style. Equals and GetHashCode both use exactly these two
    /// properties, so changing either one after an instance is stored in a hash set or used as a
    /// dictionary key changes its hash, and the entry can no longer be found.
    /// </summary>
    internal class StyleKey2
    {
        private string name_F;

        private ValueEntry style_F;

        public string Name
        {
            get
            {
                return this.name_F;
            }
            set
            {
                this.name_F = value;
            }
        }

        public ValueEntry Style
        {
            get
            {
                return this.style_F;
            }
            set
            {
                this.style_F = value;
            }
        }

        public override bool Equals(object obj)
        {
            StyleKey2 styleKey2 = obj as StyleKey2;
            // The string check uses ==, which is ordinal and case-sensitive, and treats two null
            // names as equal. EqualityComparer.Default handles a null Style on either side and
            // otherwise calls ValueEntry's Equals.
            return styleKey2 != null && this.Name == styleKey2.Name && System.Collections.Generic.EqualityComparer<ValueEntry>.Default.Equals(this.Style, styleKey2.Style);
        }

        public override int GetHashCode()
        {
            // The seed product is a constant expression, so it is wrapped in unchecked because an
            // overflowing constant would otherwise fail to compile. A null Name or Style adds 0
            // here, because EqualityComparer.Default returns 0 for a null reference.
            return (unchecked(-1965784780 * -1521134295) + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(this.Name)) * -1521134295 + System.Collections.Generic.EqualityComparer<ValueEntry>.Default.GetHashCode(this.Style);
        }
    }

    /// <summary>
    /// Wraps a single label string so it can be compared and hashed as a value. The classes that
    /// follow through IdentifierItem use the same single-string pattern.
    /// </summary>
    internal class LabelItem
    {
        private string label_F;

        public string Label
        {
            get
            {
                return this.label_F;
            }
            set
            {
                this.label_F = value;
            }
        }

        public override bool Equals(object obj)
        {
            LabelItem labelItem = obj as LabelItem;
            // A LabelItem compared with an object of another type, or with null, returns false
            // because the as-cast gives null.
            return labelItem != null && this.Label == labelItem.Label;
        }

        public override int GetHashCode()
        {
            // Equal labels give equal hashes. A null Label hashes to 0, so its hash is the seed
            // -448171650 itself.
            return -448171650 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(this.Label);
        }
    }

    /// <summary>
    /// Combines a string key with a three-state flag. An unset flag (null) is a different value
    /// from an explicit false.
    /// </summary>
    internal class KeyFlag
    {
        private string key_F;

        /// <summary>
        /// Null means the flag was not given. Both Equals and GetHashCode keep it apart from false
        /// and true.
        /// </summary>
        private System.Nullable<bool> enabled_F;

        public string Key
        {
            get
            {
                return this.key_F;
            }
            set
            {
                this.key_F = value;
            }
        }

        public System.Nullable<bool> Enabled
        {
            get
            {
                return this.enabled_F;
            }
            set
            {
                this.enabled_F = value;
            }
        }

        public override bool Equals(object obj)
        {
            KeyFlag keyFlag = obj as KeyFlag;
            if (keyFlag != null && this.Key == keyFlag.Key)
            {
                System.Nullable<bool> nullable1 = this.Enabled;
                System.Nullable<bool> nullable2 = keyFlag.Enabled;
                // Both sides are compared by value and by presence, and & evaluates both checks.
                // For example, this.Enabled = null and other.Enabled = false both default to
                // false, so the first check is true, but HasValue is false on one side and true on
                // the other, so the result is false.
                return nullable1.GetValueOrDefault() == nullable2.GetValueOrDefault() & nullable1.HasValue == nullable2.HasValue;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Nullable.GetHashCode returns 0 when there is no value, and false also hashes to 0. A
            // null flag and a false flag with the same Key therefore share a hash, and Equals is
            // what tells them apart.
            return (unchecked(-1681994874 * -1521134295) + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(this.Key)) * -1521134295 + this.Enabled.GetHashCode();
        }
    }

    /// <summary>
    /// Holds one code string. Its Equals and GetHashCode follow the LabelItem pattern, including
    /// the same seed -448171650.
    /// </summary>
    internal class CodeItem
    {
        private string code_F;

        public string Code
        {
            get
            {
                return this.code_F;
            }
            set
            {
                this.code_F = value;
            }
        }

        public override bool Equals(object obj)
        {
            CodeItem codeItem = obj as CodeItem;
            // The as-cast returns null for a different type, so a CodeItem is never equal to a
            // LabelItem that holds the same text.
            return codeItem != null && this.Code == codeItem.Code;
        }

        public override int GetHashCode()
        {
            return -448171650 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(this.Code);
        }
    }

    /// <summary>
    /// Holds one title string with ordinal, case-sensitive value equality. A null Title equals only
    /// another TitleItem whose Title is also null.
    /// </summary>
    internal class TitleItem
    {
        private string title_F;

        public string Title
        {
            get
            {
                return this.title_F;
            }
            set
            {
                this.title_F = value;
            }
        }

        public override bool Equals(object obj)
        {
            TitleItem titleItem = obj as TitleItem;
            return titleItem != null && this.Title == titleItem.Title;
        }

        public override int GetHashCode()
        {
            return -448171650 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(this.Title);
        }
    }

    /// <summary>
    /// Holds one description string. It hashes with the same seed as the other single-string
    /// classes, so only the string contributes to the hash.
    /// </summary>
    internal class DescriptionItem
    {
        private string description_F;

        public string Description
        {
            get
            {
                return this.description_F;
            }
            set
            {
                this.description_F = value;
            }
        }

        public override bool Equals(object obj)
        {
            DescriptionItem descriptionItem = obj as DescriptionItem;
            return descriptionItem != null && this.Description == descriptionItem.Description;
        }

        public override int GetHashCode()
        {
            return -448171650 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(this.Description);
        }
    }

    /// <summary>
    /// Holds one identifier string, compared ordinally and hashed through
    /// EqualityComparer&lt;string&gt;.Default.
    /// </summary>
    internal class IdentifierItem
    {
        private string identifier_F;

        public string Identifier
        {
            get
            {
                return this.identifier_F;
            }
            set
            {
                this.identifier_F = value;
            }
        }

        public override bool Equals(object obj)
        {
            IdentifierItem identifierItem = obj as IdentifierItem;
            return identifierItem != null && this.Identifier == identifierItem.Identifier;
        }

        public override int GetHashCode()
        {
            return -448171650 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(this.Identifier);
        }
    }

    /// <summary>
    /// Describes a named style made of five IndexedRef border entries and five optional font flags.
    /// Two definitions are equal only when the name, all five borders and all five flags match,
    /// with each border compared by IndexedRef's value equality and not by reference.
    /// </summary>
    internal class StyleDefinition3
    {
        private string name_F;

        /// <summary>
        /// Each border may be null. A null border equals only a null border on the other side.
        /// </summary>
        private IndexedRef top_F;

        private IndexedRef bottom_F;

        private IndexedRef left_F;

        private IndexedRef right_F;

        private IndexedRef diagonal_F;

        /// <summary>
        /// Each font flag is three-state. Null means "not specified" and is never equal to false.
        /// </summary>
        private bool? bold_F;

        private bool? italic_F;

        private bool? underline_F;

        private bool? strike_F;

        private bool? shadow_F;

        public string Name
        {
            get
            {
                return this.name_F;
            }
            set
            {
                this.name_F = value;
            }
        }

        public IndexedRef Top
        {
            get
            {
                return this.top_F;
            }
            set
            {
                this.top_F = value;
            }
        }

        public IndexedRef Bottom
        {
            get
            {
                return this.bottom_F;
            }
            set
            {
                this.bottom_F = value;
            }
        }

        public IndexedRef Left
        {
            get
            {
                return this.left_F;
            }
            set
            {
                this.left_F = value;
            }
        }

        public IndexedRef Right
        {
            get
            {
                return this.right_F;
            }
            set
            {
                this.right_F = value;
            }
        }

        public IndexedRef Diagonal
        {
            get
            {
                return this.diagonal_F;
            }
            set
            {
                this.diagonal_F = value;
            }
        }

        public bool? Bold
        {
            get
            {
                return this.bold_F;
            }
            set
            {
                this.bold_F = value;
            }
        }

        public bool? Italic
        {
            get
            {
                return this.italic_F;
            }
            set
            {
                this.italic_F = value;
            }
        }

        public bool? Underline
        {
            get
            {
                return this.underline_F;
            }
            set
            {
                this.underline_F = value;
            }
        }

        public bool? Strike
        {
            get
            {
                return this.strike_F;
            }
            set
            {
                this.strike_F = value;
            }
        }

        public bool? Shadow
        {
            get
            {
                return this.shadow_F;
            }
            set
            {
                this.shadow_F = value;
            }
        }

        public override bool Equals(object obj)
        {
            StyleDefinition3 styleDefinition3 = obj as StyleDefinition3;
            // The border checks run in the order Top, Bottom, Left, Right, Diagonal. Each one
            // calls IndexedRef.Equals, so it compares Source, Target and Index. The first mismatch
            // ends the whole comparison with false.
            if (styleDefinition3 != null && this.Name == styleDefinition3.Name && System.Collections.Generic.EqualityComparer<IndexedRef>.Default.Equals(this.Top, styleDefinition3.Top) && System.Collections.Generic.EqualityComparer<IndexedRef>.Default.Equals(this.Bottom, styleDefinition3.Bottom) && System.Collections.Generic.EqualityComparer<IndexedRef>.Default.Equals(this.Left, styleDefinition3.Left) && System.Collections.Generic.EqualityComparer<IndexedRef>.Default.Equals(this.Right, styleDefinition3.Right) && System.Collections.Generic.EqualityComparer<IndexedRef>.Default.Equals(this.Diagonal, styleDefinition3.Diagonal))
            {
                // The two nullable locals are reused for each flag in turn, and which of them
                // holds this side swaps at each level. This is harmless because every comparison
                // is symmetric.
                bool? nullable1 = this.Bold;
                bool? nullable2 = styleDefinition3.Bold;
                if (nullable1.GetValueOrDefault() == nullable2.GetValueOrDefault() & nullable1.HasValue == nullable2.HasValue)
                {
                    nullable2 = this.Italic;
                    nullable1 = styleDefinition3.Italic;
                    if (nullable2.GetValueOrDefault() == nullable1.GetValueOrDefault() & nullable2.HasValue == nullable1.HasValue)
                    {
                        nullable1 = this.Underline;
                        nullable2 = styleDefinition3.Underline;
                        if (nullable1.GetValueOrDefault() == nullable2.GetValueOrDefault() & nullable1.HasValue == nullable2.HasValue)
                        {
                            nullable2 = this.Strike;
                            nullable1 = styleDefinition3.Strike;
                            if (nullable2.GetValueOrDefault() == nullable1.GetValueOrDefault() & nullable2.HasValue == nullable1.HasValue)
                            {
                                nullable1 = this.Shadow;
                                nullable2 = styleDefinition3.Shadow;
                                // Shadow is the last flag checked. Only reaching this line with a
                                // match makes the two definitions equal.
                                return nullable1.GetValueOrDefault() == nullable2.GetValueOrDefault() & nullable1.HasValue == nullable2.HasValue;
                            }
                        }
                    }
                }
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Eleven fields feed the hash in the same order Equals checks them. Any field added to
            // Equals must also be added here, or equal instances could end up with different
            // hashes. A null border adds 0, and an unset flag adds 0, the same as false.
            return ((((((((((unchecked(-1431688273 * -1521134295) + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(this.Name)) * -1521134295 + System.Collections.Generic.EqualityComparer<IndexedRef>.Default.GetHashCode(this.Top)) * -1521134295 + System.Collections.Generic.EqualityComparer<IndexedRef>.Default.GetHashCode(this.Bottom)) * -1521134295 + System.Collections.Generic.EqualityComparer<IndexedRef>.Default.GetHashCode(this.Left)) * -1521134295 + System.Collections.Generic.EqualityComparer<IndexedRef>.Default.GetHashCode(this.Right)) * -1521134295 + System.Collections.Generic.EqualityComparer<IndexedRef>.Default.GetHashCode(this.Diagonal)) * -1521134295 + this.Bold.GetHashCode()) * -1521134295 + this.Italic.GetHashCode()) * -1521134295 + this.Underline.GetHashCode()) * -1521134295 + this.Strike.GetHashCode()) * -1521134295 + this.Shadow.GetHashCode();
        }
    }

    /// <summary>
    /// Holds chart display settings: a label, an optional size, a kind string, three IndexedRef
    /// points and an optional visibility. Equality covers all eight properties.
    /// </summary>
    internal class ChartStyle
    {
        private string label_F;

        /// <summary>
        /// Width and Height are optional. An unset size is a different value from a size of 0.
        /// </summary>
        private double? width_F;

        private double? height_F;

        private string kind_F;

        private IndexedRef start_F;

        private IndexedRef middle_F;

        private IndexedRef end_F;

        private bool? visible_F;

        public string Label
        {
            get
            {
                return this.label_F;
            }
            set
            {
                this.label_F = value;
            }
        }

        public double? Width
        {
            get
            {
                return this.width_F;
            }
            set
            {
                this.width_F = value;
            }
        }

        public double? Height
        {
            get
            {
                return this.height_F;
            }
            set
            {
                this.height_F = value;
            }
        }

        public string Kind
        {
            get
            {
                return this.kind_F;
            }
            set
            {
                this.kind_F = value;
            }
        }

        public IndexedRef Start
        {
            get
            {
                return this.start_F;
            }
            set
            {
                this.start_F = value;
            }
        }

        public IndexedRef Middle
        {
            get
            {
                return this.middle_F;
            }
            set
            {
                this.middle_F = value;
            }
        }

        public IndexedRef End
        {
            get
            {
                return this.end_F;
            }
            set
            {
                this.end_F = value;
            }
        }

        public bool? Visible
        {
            get
            {
                return this.visible_F;
            }
            set
            {
                this.visible_F = value;
            }
        }

        public override bool Equals(object obj)
        {
            ChartStyle chartStyle = obj as ChartStyle;
            if (chartStyle != null && this.Label == chartStyle.Label)
            {
                double? nullable1 = this.Width;
                double? nullable2 = chartStyle.Width;
                // Width is compared by value and presence together. Null against 0.0 gives
                // matching defaults but different HasValue, so the result is false.
                if (nullable1.GetValueOrDefault() == nullable2.GetValueOrDefault() & nullable1.HasValue == nullable2.HasValue)
                {
                    nullable2 = this.Height;
                    nullable1 = chartStyle.Height;
                    // Height is checked the same way, then Kind is compared ordinally and the
                    // three IndexedRef points are compared in the order Start, Middle, End.
                    // Evaluation stops at the first false.
                    if (nullable2.GetValueOrDefault() == nullable1.GetValueOrDefault() & nullable2.HasValue == nullable1.HasValue && this.Kind == chartStyle.Kind && System.Collections.Generic.EqualityComparer<IndexedRef>.Default.Equals(this.Start, chartStyle.Start) && System.Collections.Generic.EqualityComparer<IndexedRef>.Default.Equals(this.Middle, chartStyle.Middle) && System.Collections.Generic.EqualityComparer<IndexedRef>.Default.Equals(this.End, chartStyle.End))
                    {
                        bool? nullable3 = this.Visible;
                        bool? nullable4 = chartStyle.Visible;
                        // Visible is compared last, and null never equals false.
                        return nullable3.GetValueOrDefault() == nullable4.GetValueOrDefault() & nullable3.HasValue == nullable4.HasValue;
                    }
                }
            }

            return false;
        }

        public override int GetHashCode()
        {
            // The eight fields are folded into the hash in the same order Equals uses. Width and
            // Height use Nullable<double>.GetHashCode, which returns 0 when no value is set.
            return (((((((unchecked(1281886428 * -1521134295) + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(this.Label)) * -1521134295 + this.Width.GetHashCode()) * -1521134295 + this.Height.GetHashCode()) * -1521134295 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(this.Kind)) * -1521134295 + System.Collections.Generic.EqualityComparer<IndexedRef>.Default.GetHashCode(this.Start)) * -1521134295 + System.Collections.Generic.EqualityComparer<IndexedRef>.Default.GetHashCode(this.Middle)) * -1521134295 + System.Collections.Generic.EqualityComparer<IndexedRef>.Default.GetHashCode(this.End)) * -1521134295 + this.Visible.GetHashCode();
        }
    }

    /// <summary>
    /// A reference described by a source string, a target string and an optional index. It is the
    /// nested comparison unit that StyleDefinition3 and ChartStyle use for their borders and
    /// points.
    /// </summary>
    internal class IndexedRef
    {
        private string source_F;

        private string target_F;

        /// <summary>
        /// The index is optional. Null and 0 are different values for both Equals and GetHashCode.
        /// </summary>
        private int? index_F;

        public string Source
        {
            get
            {
                return this.source_F;
            }
            set
            {
                this.source_F = value;
            }
        }

        public string Target
        {
            get
            {
                return this.target_F;
            }
            set
            {
                this.target_F = value;
            }
        }

        public int? Index
        {
            get
            {
                return this.index_F;
            }
            set
            {
                this.index_F = value;
            }
        }

        public override bool Equals(object obj)
        {
            IndexedRef indexedRef = obj as IndexedRef;
            // Source and Target are both compared ordinally, and the index is only examined when
            // both strings match.
            if (indexedRef != null && this.Source == indexedRef.Source && this.Target == indexedRef.Target)
            {
                int? nullable1 = this.Index;
                int? nullable2 = indexedRef.Index;
                // With Index = null on one side and 0 on the other, GetValueOrDefault gives 0 on
                // both sides, but HasValue differs, so the references are not equal.
                return nullable1.GetValueOrDefault() == nullable2.GetValueOrDefault() & nullable1.HasValue == nullable2.HasValue;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // A null Source, a null Target and a null Index each add 0. Their hashes then depend
            // only on their position in the multiply-and-add chain.
            return ((unchecked(-161267064 * -1521134295) + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(this.Source)) * -1521134295 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(this.Target)) * -1521134295 + this.Index.GetHashCode();
        }
    }

    /// <summary>
    /// Groups a list of Thickness items with an optional required flag, a primary Thickness and a
    /// text. Equality compares the list through SequenceComparison.SequenceEqual and the other
    /// fields one by one.
    /// </summary>
    internal class ListGroup
    {
        /// <summary>
        /// This single field is the backing store for both Items and Elements.
        /// </summary>
        private System.Collections.Generic.IReadOnlyList<Thickness> items_F;

        private bool? required_F;

        private Thickness primary_F;

        private string text_F;

        public System.Collections.Generic.IReadOnlyList<Thickness> Items
        {
            get
            {
                return this.items_F;
            }
            set
            {
                this.items_F = value;
            }
        }

        /// <summary>
        /// Reads and writes the same field as Items, so setting either property replaces the list
        /// seen through the other one.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<Thickness> Elements
        {
            get
            {
                return this.items_F;
            }
            set
            {
                this.items_F = value;
            }
        }

        public bool? Required
        {
            get
            {
                return this.required_F;
            }
            set
            {
                this.required_F = value;
            }
        }

        public Thickness Primary
        {
            get
            {
                return this.primary_F;
            }
            set
            {
                this.primary_F = value;
            }
        }

        public string Text
        {
            get
            {
                return this.text_F;
            }
            set
            {
                this.text_F = value;
            }
        }

        public override bool Equals(object obj)
        {
            ListGroup listGroup = obj as ListGroup;
            // The list comparison runs first. The flag, Primary and Text are only compared when
            // the lists match.
            if (listGroup != null && SequenceComparison.SequenceEqual<Thickness>(this.Items, listGroup.Items))
            {
                bool? nullable1 = this.Required;
                bool? nullable2 = listGroup.Required;
                // Required is compared by value and presence together, then Primary is compared
                // through EqualityComparer.Default, which handles null on either side.
                if (nullable1.GetValueOrDefault() == nullable2.GetValueOrDefault() & nullable1.HasValue == nullable2.HasValue && System.Collections.Generic.EqualityComparer<Thickness>.Default.Equals(this.Primary, listGroup.Primary))
                {
                    // Text is compared last, ordinally, and two null texts count as equal.
                    return this.Text == listGroup.Text;
                }
            }

            return false;
        }

        public override int GetHashCode()
        {
            // The list adds only its Count to the hash, or -1 when it is null. For example, two
            // groups whose lists each hold three different items get the same list part, and
            // Equals is left to tell them apart.
            return (((unchecked(-489081462 * -1521134295) + (this.Items == null ? -1 : this.Items.Count)) * -1521134295 + this.Required.GetHashCode()) * -1521134295 + System.Collections.Generic.EqualityComparer<Thickness>.Default.GetHashCode(this.Primary)) * -1521134295 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(this.Text);
        }
    }

    /// <summary>
    /// Carries tabular shape content: optional row and column counts, header, footer and cell
    /// lists, a raw JSON payload and an optional value range. Equality spans all eight properties,
    /// including a structural comparison of the JSON.
    /// </summary>
    internal class ShapeData
    {
        private int? rows_F;

        private int? columns_F;

        private System.Collections.Generic.IReadOnlyList<CellPadding> headers_F;

        private System.Collections.Generic.IReadOnlyList<CellPadding> footers_F;

        private System.Collections.Generic.IReadOnlyList<ItemCollection> cells_F;

        /// <summary>
        /// Holds arbitrary JSON. It is compared with JToken.DeepEquals, so two separate tokens with
        /// the same structure and values count as equal.
        /// </summary>
        private Newtonsoft.Json.Linq.JToken data_F;

        /// <summary>
        /// The value range is optional. An unset bound is a different value from a bound of 0.
        /// </summary>
        private double? minValue_F;

        private double? maxValue_F;

        public int? Rows
        {
            get
            {
                return this.rows_F;
            }
            set
            {
                this.rows_F = value;
            }
        }

        public int? Columns
        {
            get
            {
                return this.columns_F;
            }
            set
            {
                this.columns_F = value;
            }
        }

        public System.Collections.Generic.IReadOnlyList<CellPadding> Headers
        {
            get
            {
                return this.headers_F;
            }
            set
            {
                this.headers_F = value;
            }
        }

        public System.Collections.Generic.IReadOnlyList<CellPadding> Footers
        {
            get
            {
                return this.footers_F;
            }
            set
            {
                this.footers_F = value;
            }
        }

        public System.Collections.Generic.IReadOnlyList<ItemCollection> Cells
        {
            get
            {
                return this.cells_F;
            }
            set
            {
                this.cells_F = value;
            }
        }

        public Newtonsoft.Json.Linq.JToken Data
        {
            get
            {
                return this.data_F;
            }
            set
            {
                this.data_F = value;
            }
        }

        public double? MinValue
        {
            get
            {
                return this.minValue_F;
            }
            set
            {
                this.minValue_F = value;
            }
        }

        public double? MaxValue
        {
            get
            {
                return this.maxValue_F;
            }
            set
            {
                this.maxValue_F = value;
            }
        }

        public override bool Equals(object obj)
        {
            ShapeData shapeData = obj as ShapeData;
            // A null argument or an object of another type goes straight to the final return
            // false.
            if (shapeData != null)
            {
                int? nullable1 = this.Rows;
                int? nullable2 = shapeData.Rows;
                // Rows is compared by value and presence, so an unset row count is never equal to
                // 0 rows.
                if (nullable1.GetValueOrDefault() == nullable2.GetValueOrDefault() & nullable1.HasValue == nullable2.HasValue)
                {
                    nullable2 = this.Columns;
                    nullable1 = shapeData.Columns;
                    // After Columns, the three lists are compared in the order Headers, Footers,
                    // Cells through SequenceComparison.SequenceEqual, and then Data through
                    // DeepEquals.
                    if (nullable2.GetValueOrDefault() == nullable1.GetValueOrDefault() & nullable2.HasValue == nullable1.HasValue && SequenceComparison.SequenceEqual<CellPadding>(this.Headers, shapeData.Headers) && SequenceComparison.SequenceEqual<CellPadding>(this.Footers, shapeData.Footers) && SequenceComparison.SequenceEqual<ItemCollection>(this.Cells, shapeData.Cells) && Newtonsoft.Json.Linq.JToken.DeepEquals(this.Data, shapeData.Data))
                    {
                        double? nullable3 = this.MinValue;
                        double? nullable4 = shapeData.MinValue;
                        // MinValue must match by value and presence before MaxValue is checked.
                        if (nullable3.GetValueOrDefault() == nullable4.GetValueOrDefault() & nullable3.HasValue == nullable4.HasValue)
                        {
                            nullable4 = this.MaxValue;
                            nullable3 = shapeData.MaxValue;
                            // Only a matching MaxValue, reached after every earlier check has
                            // passed, makes the two shapes equal.
                            return nullable4.GetValueOrDefault() == nullable3.GetValueOrDefault() & nullable4.HasValue == nullable3.HasValue;
                        }
                    }
                }
            }

            return false;
        }

        public override int GetHashCode()
        {
            // For the lists, only the counts go into the hash, with -1 for null. Data is hashed
            // through JToken.EqualityComparer, which hashes the token's structure and values.
            // That is the same structural measure DeepEquals uses, so a deep-equal Data gives
            // the same hash. The rest of the fields follow the same order as
            // Equals.
            return (((((((unchecked(-199533508 * -1521134295) + this.Rows.GetHashCode()) * -1521134295 + this.Columns.GetHashCode()) * -1521134295 + (this.Headers == null ? -1 : this.Headers.Count)) * -1521134295 + (this.Footers == null ? -1 : this.Footers.Count)) * -1521134295 + (this.Cells == null ? -1 : this.Cells.Count)) * -1521134295 + Newtonsoft.Json.Linq.JToken.EqualityComparer.GetHashCode(this.Data)) * -1521134295 + this.MinValue.GetHashCode()) * -1521134295 + this.MaxValue.GetHashCode();
        }
    }

    /// <summary>
    /// Wraps a read-only list of JSON tokens. The class does not override Equals or GetHashCode, so
    /// instances compare by reference, even when they hold the same tokens.
    /// </summary>
    internal class TokenList
    {
        /// <summary>
        /// The setter stores whatever list reference it is given, and the getter returns that same
        /// reference.
        /// </summary>
        private System.Collections.Generic.IReadOnlyList<Newtonsoft.Json.Linq.JToken> tokens_F;

        public System.Collections.Generic.IReadOnlyList<Newtonsoft.Json.Linq.JToken> Tokens
        {
            get
            {
                return this.tokens_F;
            }
            set
            {
                this.tokens_F = value;
            }
        }
    }

    /// <summary>
    /// Pairs an optional SparklineType with two JSON tokens. Like TokenList, it keeps reference
    /// equality because it does not override Equals or GetHashCode.
    /// </summary>
    internal class TokenPair
    {
        /// <summary>
        /// SparklineType is wrapped in Nullable&lt;T&gt;, so it must be a value type. Null here
        /// means no kind was given.
        /// </summary>
        private System.Nullable<SparklineType> kind_F;

        private Newtonsoft.Json.Linq.JToken first_F;

        private Newtonsoft.Json.Linq.JToken second_F;

        public System.Nullable<SparklineType> Kind
        {
            get
            {
                return this.kind_F;
            }
            set
            {
                this.kind_F = value;
            }
        }

        /// <summary>
        /// First and Second may each be null, and nothing in this class checks or links them.
        /// </summary>
        public Newtonsoft.Json.Linq.JToken First
        {
            get
            {
                return this.first_F;
            }
            set
            {
                this.first_F = value;
            }
        }

        public Newtonsoft.Json.Linq.JToken Second
        {
            get
            {
                return this.second_F;
            }
            set
            {
                this.second_F = value;
            }
        }
    }
}

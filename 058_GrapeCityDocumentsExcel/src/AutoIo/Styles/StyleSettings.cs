/*
 * Holds plain, mutable option records whose nullable members stay null until a value is set, so
 * null means "not given" rather than zero or false. Most of the classes with several members
 * override Equals and GetHashCode so that instances compare by content and can serve as dictionary
 * or hash-set keys. The others keep reference identity. Equality checks each member with ==, an
 * EqualityComparer default, or SequenceComparison for lists. Hashes start from a fixed seed and
 * fold in each member by multiplying by -1521134295 and adding that member's hash. Every property
 * has a public setter, so a key that is mutated after it is stored hashes differently and can no
 * longer be found.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
    /// <summary>
    /// Does not override Equals or GetHashCode, so two instances holding identical values are still
    /// unequal and hash differently unless they are the same object.
    /// </summary>
    internal class StyleSettings
    {
        private string _title;
        private DoubleOrTextValue _fill;
        private int? _count;
        private bool? _enabled;
        /// <summary>
        /// The list reference is stored exactly as assigned. A caller that keeps a mutable list
        /// behind this interface and later changes it also changes what this object reports.
        /// </summary>
        private IReadOnlyList<StyleItem2> _items;
        private MarginSize _margin;
        private double? _width;
        private double? _height;
        private int? _index;

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public DoubleOrTextValue Fill
        {
            get { return _fill; }
            set { _fill = value; }
        }

        public int? Count
        {
            get { return _count; }
            set { _count = value; }
        }

        public bool? Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public IReadOnlyList<StyleItem2> Items
        {
            get { return _items; }
            set { _items = value; }
        }

        /// <summary>
        /// Shares the MarginSize type with StyleOverrides.Padding. MarginSize has value equality,
        /// but this class never compares it.
        /// </summary>
        public MarginSize Margin
        {
            get { return _margin; }
            set { _margin = value; }
        }
        
        public double? Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public double? Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public int? Index
        {
            get { return _index; }
            set { _index = value; }
        }
    }

    /// <summary>
    /// Has no Equals override, so any element-wise comparison that relies on its default Equals
    /// falls back to reference identity. Two items with the same Name and Style count as different
    /// unless they are one instance.
    /// </summary>
    internal class StyleItem2
    {
        private ValueEntry _style;
        private string _name;

        public ValueEntry Style
        {
            get { return _style; }
            set { _style = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }

    /// <summary>
    /// A single settable string with no equality override. Comparisons use reference identity.
    /// </summary>
    internal class LabelInfo
    {
        private string _label;

        public string Label
        {
            get { return this._label; }
            set { this._label = value; }
        }
    }

    /// <summary>
    /// Value-equality record: Equals and GetHashCode cover all seven members, and both methods must
    /// be updated together when a member is added.
    /// </summary>
    internal class AxisOptions
    {
        private string _code;
        private int? _size;
        private IReadOnlyList<ConditionalSpec> _rules;
        private int? _weight;
        private bool? _bold;
        private int? _spacing;
        private bool? _italic;

        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }

        public int? Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public IReadOnlyList<ConditionalSpec> Rules
        {
            get { return _rules; }
            set { _rules = value; }
        }

        public int? Weight
        {
            get { return _weight; }
            set { _weight = value; }
        }

        public bool? Bold
        {
            get { return _bold; }
            set { _bold = value; }
        }

        public int? Spacing
        {
            get { return _spacing; }
            set { _spacing = value; }
        }

        public bool? Italic
        {
            get { return _italic; }
            set { _italic = value; }
        }

        public override bool Equals(object obj)
        {
            AxisOptions r = obj as AxisOptions;
            // The rule list is compared with its own Equals through EqualityComparer.Default.
            // Unless the list type overrides Equals, two separately built lists holding the same
            // rules make the options unequal. Nullable members match when both are null or both
            // hold equal values.
            return r != null &&
                   _code == r._code &&
                   _size == r._size &&
                   EqualityComparer<IReadOnlyList<ConditionalSpec>>.Default.Equals(_rules, r._rules) &&
                   _weight == r._weight &&
                   _bold == r._bold &&
                   _spacing == r._spacing &&
                   _italic == r._italic;
        }

        /// <summary>
        /// Folds each member into a running value in the same order Equals checks them. Nullable
        /// members with no value contribute 0, and a null string or list contributes 0 through
        /// EqualityComparer.Default.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = -1627603460;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(_code);
            hashCode = hashCode * -1521134295 + _size.GetHashCode();
            // Uses the list's own GetHashCode, matching the list comparison in Equals. Objects
            // that Equals treats as equal therefore hash alike.
            hashCode = hashCode * -1521134295 + EqualityComparer<IReadOnlyList<ConditionalSpec>>.Default.GetHashCode(_rules);
            hashCode = hashCode * -1521134295 + _weight.GetHashCode();
            hashCode = hashCode * -1521134295 + _bold.GetHashCode();
            hashCode = hashCode * -1521134295 + _spacing.GetHashCode();
            hashCode = hashCode * -1521134295 + _italic.GetHashCode();
            return hashCode;
        }
    }

    /// <summary>
    /// No equality override: Entries, Target and the scalar options are only reachable through the
    /// properties, and instances compare by reference.
    /// </summary>
    internal class SeriesOptions
    {
        private IReadOnlyList<EmptyOptions> _entries;
        private bool? _visible;
        private double? _ratio;
        private EmptyOptions _target;
        private string _caption;

        public IReadOnlyList<EmptyOptions> Entries
        {
            get { return _entries; }
            set { _entries = value; }
        }

        public bool? Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        public double? Ratio
        {
            get { return _ratio; }
            set { _ratio = value; }
        }

        public EmptyOptions Target
        {
            get { return _target; }
            set { _target = value; }
        }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }
    }

    /// <summary>
    /// A single settable description with reference equality.
    /// </summary>
    internal class NameHolder2
    {
        private string _description;

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
    }

    /// <summary>
    /// Compares by content. Two pairs are equal only when both Key and Value match under ordinal,
    /// case-sensitive string ==.
    /// </summary>
    internal class KeyPair
    {
        private string _key;
        private string _value;

        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// `as` yields null for any object that is not a KeyPair, so comparing with a different
        /// type or with null returns false instead of throwing.
        /// </summary>
        public override bool Equals(object obj)
        {
            KeyPair r = obj as KeyPair;
            return r != null &&
                Key == r.Key &&
                Value == r.Value;
        }

        /// <summary>
        /// A null Key or Value adds 0 at its step. A pair with both strings null hashes as the seed
        /// times -1521134295 squared.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = -453349136;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Key);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Value);
            return hashCode;
        }
    }

    /// <summary>
    /// Implements IEquatable so generic collections can call the typed Equals directly. The object
    /// overload routes to the same check, so both paths agree.
    /// </summary>
    internal class ShapeFormat : IEquatable<ShapeFormat>
    {
        private string _name;
        private double? _left;
        private double? _top;
        private double? _right;
        private double? _bottom;
        private double? _opacity;
        private string _color;
        private bool? _underline;
        private bool? _strike;
        private bool? _hidden;
        private string _tag;

        #region Data
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public double? Left
        {
            get { return _left; }
            set { _left = value; }
        }

        public double? Top
        {
            get { return _top; }
            set { _top = value; }
        }

        public double? Right
        {
            get { return _right; }
            set { _right = value; }
        }

        public double? Bottom
        {
            get { return _bottom; }
            set { _bottom = value; }
        }

        public double? Opacity
        {
            get { return _opacity; }
            set { _opacity = value; }
        }

        public string Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public bool? Underline
        {
            get { return _underline; }
            set { _underline = value; }
        }

        public bool? Strike
        {
            get { return _strike; }
            set { _strike = value; }
        }

        public bool? Hidden
        {
            get { return _hidden; }
            set { _hidden = value; }
        }

        public string Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }
        #endregion

        #region Method
        /// <summary>
        /// Anything that is not a ShapeFormat becomes null here, and the typed overload then
        /// returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as ShapeFormat);
        }

        /// <summary>
        /// Strings use ordinal ==, so "Red" and "red" differ. The double? members use lifted ==, so
        /// a NaN in Left, Top, Right, Bottom or Opacity makes a shape unequal even to itself,
        /// although its hash stays stable.
        /// </summary>
        public bool Equals(ShapeFormat other)
        {
            return other != null &&
                   Name == other.Name &&
                   Left == other.Left &&
                   Top == other.Top &&
                   Right == other.Right &&
                   Bottom == other.Bottom &&
                   Opacity == other.Opacity &&
                   Color == other.Color &&
                   Underline == other.Underline &&
                   Strike == other.Strike &&
                   Hidden == other.Hidden &&
                   Tag == other.Tag;
        }

        /// <summary>
        /// Covers all eleven members in the same order as Equals. A new member must be added to
        /// both methods, or equal shapes could hash differently.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 1367524916;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + Left.GetHashCode();
            hashCode = hashCode * -1521134295 + Top.GetHashCode();
            hashCode = hashCode * -1521134295 + Right.GetHashCode();
            hashCode = hashCode * -1521134295 + Bottom.GetHashCode();
            hashCode = hashCode * -1521134295 + Opacity.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Color);
            hashCode = hashCode * -1521134295 + Underline.GetHashCode();
            hashCode = hashCode * -1521134295 + Strike.GetHashCode();
            hashCode = hashCode * -1521134295 + Hidden.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Tag);
            return hashCode;
        }
        #endregion
    }

    /// <summary>
    /// Value-equality record for text settings. Every string is compared with ordinal,
    /// case-sensitive ==, so "en-US" and "en-us" in Locale make two otherwise identical instances
    /// unequal.
    /// </summary>
    internal class DocumentProperties2
    {
        private string _family;
        private string _face;
        private string _script;
        private string _locale;
        private string _language;
        private int? _points;
        private string _anchor;
        private bool? _wrap;

        #region Data
        public string Family
        {
            get { return _family; }
            set { _family = value; }
        }

        public string Face
        {
            get { return _face; }
            set { _face = value; }
        }

        public string Script
        {
            get { return _script; }
            set { _script = value; }
        }

        public string Locale
        {
            get { return _locale; }
            set { _locale = value; }
        }

        public string Language
        {
            get { return _language; }
            set { _language = value; }
        }

        public int? Points
        {
            get { return _points; }
            set { _points = value; }
        }

        public string Anchor
        {
            get { return _anchor; }
            set { _anchor = value; }
        }

        public bool? Wrap
        {
            get { return _wrap; }
            set { _wrap = value; }
        }
        #endregion

        public override bool Equals(object obj)
        {
            DocumentProperties2 other = obj as DocumentProperties2;
            return other != null &&
                   _family == other._family &&
                   _face == other._face &&
                   _script == other._script &&
                   _locale == other._locale &&
                   _language == other._language &&
                   _points == other._points &&
                   _anchor == other._anchor &&
                   _wrap == other._wrap;
        }

        /// <summary>
        /// Mirrors Equals member for member. Null strings and unset Points or Wrap each add 0 at
        /// their step.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 1226518723;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(_family);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(_face);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(_script);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(_locale);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(_language);
            hashCode = hashCode * -1521134295 + _points.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(_anchor);
            hashCode = hashCode * -1521134295 + _wrap.GetHashCode();
            return hashCode;
        }
    }

    /// <summary>
    /// A pair of optional coordinates compared by value. Each coordinate matches only when both are
    /// null or both hold equal numbers, so (null, 5) never equals (0, 5).
    /// </summary>
    internal class PointPair
    {
        private double? _horizontal;
        private double? _vertical;

        public double? Horizontal
        {
            get { return _horizontal; }
            set { _horizontal = value; }
        }

        public double? Vertical
        {
            get { return _vertical; }
            set { _vertical = value; }
        }

        public override bool Equals(object obj)
        {
            PointPair r = obj as PointPair;
            return r != null &&
                   _horizontal == r._horizontal &&
                   _vertical == r._vertical;
        }

        /// <summary>
        /// With both coordinates unset each step adds 0, so the result is just 859600377 multiplied
        /// twice by -1521134295. Every all-null pair shares that one hash.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 859600377;
            hashCode = hashCode * -1521134295 + _horizontal.GetHashCode();
            hashCode = hashCode * -1521134295 + _vertical.GetHashCode();
            return hashCode;
        }
    }

    /// <summary>
    /// Optional width and height compared by value. StyleOverrides relies on this override when it
    /// compares Padding through EqualityComparer&lt;MarginSize&gt;.Default.
    /// </summary>
    internal class MarginSize
    {
        private double? _width;
        private double? _height;

        public double? Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public double? Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public override bool Equals(object obj)
        {
            MarginSize r = obj as MarginSize;
            return r != null &&
                   _width == r._width &&
                   _height == r._height;
        }

        public override int GetHashCode()
        {
            int hashCode = 1238135884;
            hashCode = hashCode * -1521134295 + _width.GetHashCode();
            hashCode = hashCode * -1521134295 + _height.GetHashCode();
            return hashCode;
        }
    }
    
    /// <summary>
    /// Wraps a single list and compares instances by the sequence of their entries, not by the list
    /// reference.
    /// </summary>
    internal class ItemCollection
    {
        private IReadOnlyList<CellAppearance> _entries;
        
        public IReadOnlyList<CellAppearance> Entries
        {
            get { return _entries; }
            set { _entries = value; }
        }

        /// <summary>
        /// Delegates element-by-element comparison to SequenceComparison.SequenceEqual, so how a
        /// null list or null elements are treated depends on that helper.
        /// </summary>
        public override bool Equals(object obj)
        {
            ItemCollection other = obj as ItemCollection;
            return other != null &&
                   SequenceComparison.SequenceEqual(Entries, other.Entries);
        }

        /// <summary>
        /// Uses only the entry count, so equal sequences, which have the same length, always hash
        /// alike. Different lists of the same length collide. For example, three entries give
        /// -1709422945 + 3 = -1709422942, and a null list gives -1709422946.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = -1709422945;
            hashCode = hashCode + (Entries == null ? -1 : Entries.Count);
            return hashCode;
        }
    }

    /// <summary>
    /// Value-equality record that mixes scalars, a nested MarginSize and a run list. The runs are
    /// compared as a sequence, while padding uses MarginSize's own value equality.
    /// </summary>
    internal class StyleOverrides
    {
        private string _text;
        private DoubleOrTextValue _font;
        private int? _size;
        private bool? _bold;
        private IReadOnlyList<StyleItem2> _runs;
        private MarginSize _padding;
        private double? _scale;
        private double? _offset;
        private int? _limit;

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public DoubleOrTextValue Font
        {
            get { return _font; }
            set { _font = value; }
        }

        public int? Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public bool? Bold
        {
            get { return _bold; }
            set { _bold = value; }
        }

        public IReadOnlyList<StyleItem2> Runs
        {
            get { return _runs; }
            set { _runs = value; }
        }

        public MarginSize Padding
        {
            get { return _padding; }
            set { _padding = value; }
        }

        public double? Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }

        public double? Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        public int? Limit
        {
            get { return _limit; }
            set { _limit = value; }
        }

        /// <summary>
        /// The font goes through EqualityComparer&lt;DoubleOrTextValue&gt;.Default and so uses
        /// whatever equality that type defines. The runs use SequenceComparison, whose element
        /// checks meet StyleItem2, which has no Equals override.
        /// </summary>
        public override bool Equals(object obj)
        {
            StyleOverrides r = obj as StyleOverrides;
            return r != null &&
                   _text == r._text &&
                   EqualityComparer<DoubleOrTextValue>.Default.Equals(_font, r._font) &&
                   _size == r._size &&
                   _bold == r._bold &&
                   SequenceComparison.SequenceEqual(_runs, r._runs) &&
                   EqualityComparer<MarginSize>.Default.Equals(_padding, r._padding) &&
                   _scale == r._scale &&
                   _offset == r._offset &&
                   _limit == r._limit;
        }

        public override int GetHashCode()
        {
            int hashCode = 2075469693;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(_text);
            hashCode = hashCode * -1521134295 + EqualityComparer<DoubleOrTextValue>.Default.GetHashCode(_font);
            hashCode = hashCode * -1521134295 + _size.GetHashCode();
            hashCode = hashCode * -1521134295 + _bold.GetHashCode();
            // The runs add only their count (-1 when null), matching the sequence comparison in
            // Equals. Two overrides with the same number of different runs share this
            // contribution, while equal ones still hash alike.
            hashCode = hashCode * -1521134295 + (_runs == null ? -1 : _runs.Count);
            hashCode = hashCode * -1521134295 + EqualityComparer<MarginSize>.Default.GetHashCode(_padding);
            hashCode = hashCode * -1521134295 + _scale.GetHashCode();
            hashCode = hashCode * -1521134295 + _offset.GetHashCode();
            hashCode = hashCode * -1521134295 + _limit.GetHashCode();
            return hashCode;
        }
    }

    /// <summary>
    /// Holds a code, a mode and two groups. Equality and hashing cover only Code, Mode and Primary.
    /// </summary>
    internal class LegendEntry
    {
        private ListGroup _primary;
        private ListGroup _secondary;
        private string _code;
        private ShapeData _mode;

        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }
        
        public ShapeData Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public ListGroup Primary
        {
            get { return _primary; }
            set { _primary = value; }
        }

        public ListGroup Secondary
        {
            get { return _secondary; }
            set { _secondary = value; }
        }
        
        /// <summary>
        /// Secondary takes no part here, so two entries that differ only in Secondary compare
        /// equal. Mode and Primary use their types' default equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            LegendEntry r = obj as LegendEntry;
            return r != null &&
                   this.Code == r.Code &&
                   EqualityComparer<ShapeData>.Default.Equals(Mode, r.Mode) &&
                   EqualityComparer<ListGroup>.Default.Equals(Primary, r.Primary);
        }

        /// <summary>
        /// Mirrors Equals by leaving Secondary out, which keeps equal entries hashing alike when
        /// only Secondary differs.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 747981320;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Code);
            hashCode = hashCode * -1521134295 + EqualityComparer<ShapeData>.Default.GetHashCode(Mode);
            hashCode = hashCode * -1521134295 + EqualityComparer<ListGroup>.Default.GetHashCode(Primary);
            return hashCode;
        }
    }

    /// <summary>
    /// A single settable text value with reference equality.
    /// </summary>
    internal class CaptionHolder
    {
        private string _text;

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
    }

    /// <summary>
    /// Pairs a ColumnSpec with a StyleGroup2 and has no equality override, so two pairs holding the
    /// same objects are still distinct instances.
    /// </summary>
    internal class ReferencePair
    {
        private ColumnSpec _source;
        private StyleGroup2 _scale;

        public ColumnSpec Source
        {
            get { return _source; }
            set { _source = value; }
        }

        public StyleGroup2 Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }
    }
}

/*
 * Holds a chart legend's settings as optional properties that a JSON element can fill in. The
 * constructor first sets every backing field to a default: null for most, new style, text-style
 * and gradient objects, an empty item list and SortOrder.None. Then, only when a JSON element is
 * given, it passes that element and the strict-mode flag to _OptionFactory._updateField. Each
 * property has a _JsonDeserializerConverter attribute that names the converter for its value;
 * properties that also have a Validator attribute run the same validator in their setters. Several
 * setters reshape their input: null style objects become new defaults, ranges are cut to an
 * ascending run, and merge entries are de-duplicated.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using _Public = GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Options
{
    public class _LegendOption : _Option, ILegendOption, _Public.IOption, ILegendsOption
    {

        /// <summary>
        /// Most setters in this class store a value only when it differs from the current one, so
        /// assigning an equal value has no effect. For reference types the comparison is by
        /// reference unless the type overloads it.
        /// </summary>
        private LegendType? q;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(LegendType))]
        public LegendType? type { get => q; set { if (q != value) { q = value; } } }

        private Orientation? ex;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(Orientation))]
        public Orientation? orientation { get => ex; set { if (ex != value) { ex = value; } } }

        private LegendPosition? p;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(LegendPosition))]
        public LegendPosition? position { get => p; set { if (p != value) { p = value; } } }

        private string s;
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string title { get => s; set { if (s != value) { s = value; } } }

        private Position? fu;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(Position))]
        public Position? titlePosition { get => fu; set { if (fu != value) { fu = value; } } }

        /// <summary>
        /// The converter attribute for style links ErrorCode.StyleRequired to this property. The
        /// setter swaps a null assignment for a new _LegendStyleOption, so style never becomes null
        /// through the setter.
        /// </summary>
        private ILegendStyleOption m;
        [_JsonDeserializerConverter(typeof(_OptionConverter), true, "_LegendStyleOption", false, false, ErrorCode.StyleRequired)]
        public ILegendStyleOption style { get => m; set { if (m != value) { m = value ?? new _LegendStyleOption(); } } }

        /// <summary>
        /// Like style, textStyle and titleStyle replace null with a new _TextStyleOption.
        /// </summary>
        private ITextStyleOption aa;
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_TextStyleOption")]
        public ITextStyleOption textStyle { get => aa; set { if (aa != value) { aa = value ?? new _TextStyleOption(); } } }

        private ITextStyleOption ad;
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_TextStyleOption")]
        public ITextStyleOption titleStyle { get => ad; set { if (ad != value) { ad = value ?? new _TextStyleOption(); } } }

        /// <summary>
        /// Unlike the other text styles, hoverStyle stores null as given and starts as null.
        /// </summary>
        private ITextStyleOption ab;
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_TextStyleOption")]
        public ITextStyleOption hoverStyle { get => ab; set { if (ab != value) { ab = value; } } }

        /// <summary>
        /// Holds the filtered copy built by the ranges setter, or null. The setter stores a new
        /// list, so later changes to the list the caller passed in are not reflected here.
        /// </summary>
        private List<ILegendRangeOption> gk;
        [_JsonDeserializerConverter(typeof(_LegendRangeOptionsOrNullConverter), false)]
        public List<ILegendRangeOption> ranges
        {
            get => gk;
            set
            {
                // If the same list reference is assigned again, this check skips filtering, so
                // changes made to that list in place are never re-checked.
                if (gk != value)
                {
                    if (value == null)
                    {
                        gk = null;
                        return;
                    }
                    var r = new List<ILegendRangeOption>();
                    // The first range's to must exceed this starting bound. A first to of -2e15
                    // fails the test, and because r is still empty the loop stops, so the result
                    // is an empty list.
                    var maxTo = -1e+15;
                    foreach (var i in value)
                    {
                        // A null entry ends the scan, and every later entry is dropped.
                        if (i == null)
                        {
                            break;
                        }
                        // Keeps entries while their numeric to values strictly increase. For to
                        // values 10, 20, 15, 30, the first two are kept, 15 fails the test and
                        // stops the loop, and 30 is dropped too.
                        if (i.to != null && !Functions.isNaN(i.to.Value))
                        {
                            if (i.to > maxTo)
                            {
                                r.push(i);
                                maxTo = i.to.Value;
                                continue;
                            }
                        }

                        // An entry with a null or NaN to is kept only after at least one numeric
                        // entry, and then only as the last item. For 10, null, 30 the result is 10
                        // and the null entry. If the first entry has no to, the result is empty.
                        if (r.Count > 0)
                        {
                            if (i.to == null || Functions.isNaN(i.to.Value))
                            {
                                r.push(i);
                            }
                        }
                        // Reached for an out-of-order to, or after appending an open-ended entry.
                        // Either way, scanning stops here.
                        break;
                    }
                    gk = r;
                }
            }
        }

        /// <summary>
        /// A null gradient is replaced with a new _LegendGradientOption, the same default the
        /// constructor uses.
        /// </summary>
        private ILegendGradientOption gl;
        [_JsonDeserializerConverter(typeof(_LegendGradientOptionConverter), false)]
        public ILegendGradientOption gradient { get => gl; set { if (gl != value) { gl = value ?? new _LegendGradientOption(); } } }

        /// <summary>
        /// padding, itemPadding, groupPadding and margin store null as given and start as null.
        /// </summary>
        private IPaddingOption de;
        [_JsonDeserializerConverter(typeof(_PaddingOptionConverter), false)]
        public IPaddingOption padding { get => de; set { if (de != value) { de = value; } } }

        private IPaddingOption fw;
        [_JsonDeserializerConverter(typeof(_PaddingOptionConverter), false)]
        public IPaddingOption itemPadding { get => fw; set { if (fw != value) { fw = value; } } }

        private IValueOption ax;
        [_JsonDeserializerConverter(typeof(_ValueOptionWithPixelPercentageConverter), false, 0, 1, true, false)]
        [Validator(typeof(_ValueOptionWithPixelPercentageValidator), false, 0, 1)]
        public IValueOption width
        {
            get => ax;
            set
            {
                // Validation runs on every assignment, before the equality check, and the
                // validator's return value is what gets compared and stored. Its first three
                // arguments match the Validator attribute above. height, maxWidth and maxHeight
                // follow the same pattern, each passing its own property name.
                value = new _ValueOptionWithPixelPercentageValidator(false, 0, 1, false, false).validate(value, "width", this);
                if (ax != value)
                {
                    ax = value;
                }
            }
        }

        private IValueOption ay;
        [_JsonDeserializerConverter(typeof(_ValueOptionWithPixelPercentageConverter), false, 0, 1, true, false)]
        [Validator(typeof(_ValueOptionWithPixelPercentageValidator), false, 0, 1)]
        public IValueOption height
        {
            get => ay;
            set
            {
                value = new _ValueOptionWithPixelPercentageValidator(false, 0, 1, false, false).validate(value, "height", this);
                if (ay != value)
                {
                    ay = value;
                }
            }
        }

        private IValueOption ba;
        [_JsonDeserializerConverter(typeof(_ValueOptionWithPixelPercentageConverter), false, 0, 1, true, false)]
        [Validator(typeof(_ValueOptionWithPixelPercentageValidator), false, 0, 1)]
        public IValueOption maxWidth
        {
            get => ba;
            set
            {
                value = new _ValueOptionWithPixelPercentageValidator(false, 0, 1, false, false).validate(value, "maxWidth", this);
                if (ba != value)
                {
                    ba = value;
                }
            }
        }

        private IValueOption az;
        [_JsonDeserializerConverter(typeof(_ValueOptionWithPixelPercentageConverter), false, 0, 1, true, false)]
        [Validator(typeof(_ValueOptionWithPixelPercentageValidator), false, 0, 1)]
        public IValueOption maxHeight
        {
            get => az;
            set
            {
                value = new _ValueOptionWithPixelPercentageValidator(false, 0, 1, false, false).validate(value, "maxHeight", this);
                if (az != value)
                {
                    az = value;
                }
            }
        }

        /// <summary>
        /// After any assignment, items is never null: null becomes a new empty list, and any other
        /// list reference is stored as given, not copied.
        /// </summary>
        private List<ILegendItemOption> cm;
        [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), false, "_LegendItemOption")]
        public List<ILegendItemOption> items
        {
            get => cm;
            set
            {
                if (value == null)
                {
                    cm = new List<ILegendItemOption>();
                }
                else
                {
                    if (cm == null || cm != value)
                    {
                        cm = value;
                    }
                }
            }
        }

        /// <summary>
        /// sortOrder is not nullable. The constructor and the converter attribute both default it
        /// to SortOrder.None.
        /// </summary>
        private SortOrder gm;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(SortOrder), SortOrder.None)]
        public SortOrder sortOrder { get => gm; set { if (gm != value) { gm = value; } } }

        private string dp;
        /// <summary>
        /// A null assignment is ignored and keeps the previous template, so once the setter stores
        /// a string it cannot clear it. A non-null value is stored even when it equals the current
        /// one.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string template { get => dp; set { if (value != null) { dp = value; } } }

        private HAlign? fj;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(HAlign))]
        public HAlign? hAlign { get => fj; set { if (fj != value) { fj = value; } } }

        private VAlign? fk;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(VAlign))]
        public VAlign? vAlign { get => fk; set { if (fk != value) { fk = value; } } }

        private Position? fx;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(Position))]
        public Position? labelPosition { get => fx; set { if (fx != value) { fx = value; } } }

        /// <summary>
        /// Holds a de-duplicated copy of what was assigned, or null.
        /// </summary>
        private List<IMergeLegendTypeOption> gn;
        [_JsonDeserializerConverter(typeof(_MergeLegendTypeOptionArrayConverter), true)]
        public List<IMergeLegendTypeOption> merge
        {
            get => gn;
            set
            {
                if (gn != value)
                {
                    if (value == null)
                    {
                        gn = null;
                        return;
                    }
                    var newValue = new List<IMergeLegendTypeOption>();
                    // Two entries count as duplicates when both plotName and type are equal. The
                    // first one seen is kept, and the original order is preserved. For entries (A,
                    // x), (B, x), (A, x), the result is (A, x), (B, x).
                    foreach (var i in value)
                    {
                        if (!newValue.some(existing => existing.plotName == i.plotName && existing.type == i.type))
                        {
                            newValue.push(i);
                        }
                    }
                    gn = newValue;
                }
            }
        }

        private HAlign? fy;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(HAlign))]
        public HAlign? groupHAlign { get => fy; set { if (fy != value) { fy = value; } } }

        private VAlign? fz;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(VAlign))]
        public VAlign? groupVAlign { get => fz; set { if (fz != value) { fz = value; } } }

        /// <summary>
        /// left and top pass each value through _UnitIntervalValidator and store its result. This
        /// happens on every assignment, including null, since the validator is built with true, as
        /// in the attribute.
        /// </summary>
        private double? di;
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        [Validator(typeof(_UnitIntervalValidator), true)]
        public double? left { get => di; set { value = new _UnitIntervalValidator(true).validate(value, "left", this); if (di != value) { di = value; } } }

        private double? dj;
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        [Validator(typeof(_UnitIntervalValidator), true)]
        public double? top { get => dj; set { value = new _UnitIntervalValidator(true).validate(value, "top", this); if (dj != value) { dj = value; } } }

        private Orientation? ga;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(Orientation))]
        public Orientation? groupOrientation { get => ga; set { if (ga != value) { ga = value; } } }

        private IPaddingOption gb;
        [_JsonDeserializerConverter(typeof(_PaddingOptionConverter), false)]
        public IPaddingOption groupPadding { get => gb; set { if (gb != value) { gb = value; } } }

        private IMarginOption gc;
        [_JsonDeserializerConverter(typeof(_MarginOptionConverter), false)]
        public IMarginOption margin { get => gc; set { if (gc != value) { gc = value; } } }

        /// <summary>
        /// itemSpace uses the pixel-only validator. Its argument matches the attribute, and like
        /// width, it validates before the equality check.
        /// </summary>
        private IValueOption gd;
        [_JsonDeserializerConverter(typeof(_ValueOptionWithPixelConverter), false)]
        [Validator(typeof(_ValueOptionWithPixelValidator), false)]
        public IValueOption itemSpace
        {
            get => gd;
            set
            {
                value = new _ValueOptionWithPixelValidator(false).validate(value, "itemSpace", this);
                if (gd != value)
                {
                    gd = value;
                }
            }
        }

        /// <summary>
        /// Receives no JSON, unlike the base constructor, which is given null for its JSON and only
        /// the strict-mode flag. The JSON is applied at the end of this constructor, after the
        /// defaults are in place.
        /// </summary>
        public _LegendOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            // Fields are set directly rather than through the setters, so no validator or
            // normalisation runs on these defaults. Assigning them before _updateField means any
            // field the JSON leaves out keeps the value set here.
            q = null;
            ex = null;
            p = null;
            s = null;
            fu = null;
            m = new _LegendStyleOption();
            aa = new _TextStyleOption();
            ad = new _TextStyleOption();
            ab = null;
            gk = null;
            gl = new _LegendGradientOption();
            de = null;
            fw = null;
            ax = null;
            ay = null;
            ba = null;
            az = null;
            cm = new List<ILegendItemOption>();
            gm = SortOrder.None;
            dp = null;
            fj = null;
            fk = null;
            fx = null;
            gn = null;
            fy = null;
            fz = null;
            di = null;
            dj = null;
            ga = null;
            gb = null;
            gc = null;
            gd = null;
            // With no JSON element, the object keeps only the defaults above.
            if (option != null)
            {
                _OptionFactory._updateField<_LegendOption>(this, option.Value, strictMode);
            }
        }
    }
}

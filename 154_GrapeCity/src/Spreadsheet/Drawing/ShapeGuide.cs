/*
 * Holds one shape guide: a named formula over up to three operands. It is read from and written to
 * the fmla attribute of a gd element, and evaluated against a shape's rectangle. Import reads the
 * name and fmla attributes and reuses the index ShapeGuideStorage already holds for a known name;
 * otherwise Parse fills in the formula kind and operands and the guide is added to the storage.
 * Evaluate computes the value through the AdjCoordinate operands and keeps it until ResetCache
 * clears the flag. Because this is a struct whose methods change its own fields, the cache only
 * persists when they are called on the stored instance, not on a copy.
 */
using System;
using System.Xml;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Drawing;

/// <summary>
/// The debugger shows a guide by its name, without quotes.
/// </summary>
[System.Diagnostics.DebuggerDisplay("{_name,nq}")]
internal struct ShapeGuide
{
    /// <summary>
    /// Stored in a byte. Members up to HeightTenth are built-ins whose value comes from the shape
    /// rectangle or a constant. Later members compute from the operand fields. The lower-case
    /// members carry the spelling of the fmla keyword they are parsed from.
    /// </summary>
    internal enum Formula : byte
    {
        /// <summary>
        /// Undefined is the default value, so a zeroed guide evaluates to 0, and that result is
        /// cached.
        /// </summary>
        Undefined = 0x0,
        Width,
        Height,
        Left,
        Top,
        Right,
        Bottom,
        VerticalCenter,
        HorizontalCenter,
        Angle270,
        Angle135,
        Angle225,
        Angle315,
        Angle180,
        Angle120,
        Angle90,
        Angle45,
        LongerSide,
        ShorterSide,
        ShorterSideHalf,
        ShorterSideQuarter,
        ShorterSideSixth,
        ShorterSideEighth,
        ShorterSideSixteenth,
        ShorterSideThirtySecond,
        WidthHalf,
        WidthThird,
        WidthQuarter,
        WidthFifth,
        WidthSixth,
        WidthEighth,
        WidthTenth,
        WidthTwelfth,
        WidthThirtySecond,
        HeightHalf,
        HeightThird,
        HeightQuarter,
        HeightFifth,
        HeightSixth,
        HeightEighth,
        HeightTenth,
        /// <summary>
        /// Members from MultiplyDivide on are the operand formulas. They are what Parse can produce
        /// and what Export writes as anything other than a plain val.
        /// </summary>
        MultiplyDivide,
        AddSubtract,
        AddDivide,
        IfElse,
        abs,
        ArcTangent2,
        CosAtan2,
        cos,
        max,
        min,
        mod,
        pin,
        SinAtan2,
        sin,
        SquareRoot,
        tan,
        val,
        /// <summary>
        /// Parse never produces MidValue. Export writes it as "+/ a b 2", which reads back as
        /// AddDivide with a divisor of 2 and gives the same value.
        /// </summary>
        MidValue
    }

    /// <summary>
    /// Key looked up in the storage's dictionary during Import, and written back as the name
    /// attribute on Export.
    /// </summary>
    public string _name;
    internal Formula _formula;
    /// <summary>
    /// When set, Evaluate returns _value without recomputing. Built-in constants set it
    /// unconditionally. Operand formulas set it only when the caller passes cacheable.
    /// </summary>
    private bool _isCached;
    /// <summary>
    /// Operands in the order they appear in the fmla text. Slots a formula does not use stay as
    /// default AdjCoordinate values.
    /// </summary>
    internal AdjCoordinate _param1;
    internal AdjCoordinate _param2;
    internal AdjCoordinate _param3;
    private double _value;

    /// <summary>
    /// this() zeroes every field first, so the name is null, the operands are default and nothing
    /// is cached. The guide evaluates purely from its formula kind, which suits the rectangle-based
    /// and constant built-ins.
    /// </summary>
    public ShapeGuide(Formula formula) : this()
    {
        _formula = formula;
    }

    /// <summary>
    /// Clears this guide's cache and then the caches of exactly the operands its formula reads. The
    /// next Evaluate therefore recomputes the whole operand chain.
    /// </summary>
    internal void ResetCache()
    {
        _isCached = false;
        // Formulas not listed here have no operands to reset. For Left, Top, the angles and
        // Undefined, clearing the flag only means the same constant is stored again on the next
        // Evaluate.
        switch (_formula)
        {
            case Formula.MultiplyDivide:
            case Formula.AddSubtract:
            case Formula.AddDivide:
            // IfElse resets all three operands, because a later evaluation may take the other
            // branch.
            case Formula.IfElse:
            case Formula.CosAtan2:
            case Formula.max:
            case Formula.min:
            case Formula.mod:
            case Formula.pin:
            case Formula.SinAtan2:
                _param1.ResetCache();
                _param2.ResetCache();
                _param3.ResetCache();
                break;
            // These formulas read only the first operand.
            case Formula.abs:
            case Formula.SquareRoot:
            case Formula.val:
                _param1.ResetCache();
                break;
            // These formulas read two operands. ArcTangent2 and MidValue combine them; cos, sin
            // and tan scale the first by a trig function of the second.
            case Formula.ArcTangent2:
            case Formula.cos:
            case Formula.sin:
            case Formula.tan:
            case Formula.MidValue:
                _param1.ResetCache();
                _param2.ResetCache();
                break;
        }
    }

    /// <summary>
    /// The twelve operand overloads differ only in whether each operand is a double or a ushort.
    /// Each value goes to the matching AdjCoordinate constructor, and the cache starts cleared so
    /// the first Evaluate computes.
    /// </summary>
    public ShapeGuide(string name, Formula formula, double param1, double param2, double param3)
    {
        _isCached = false;
        _value = 0;
        _name = name;
        _formula = formula;
        _param1 = new AdjCoordinate(param1);
        _param2 = new AdjCoordinate(param2);
        _param3 = new AdjCoordinate(param3);
    }

    public ShapeGuide(string name, Formula formula, double param1, double param2, ushort param3)
    {
        _isCached = false;
        _value = 0;
        _name = name;
        _formula = formula;
        _param1 = new AdjCoordinate(param1);
        _param2 = new AdjCoordinate(param2);
        _param3 = new AdjCoordinate(param3);
    }

    public ShapeGuide(string name, Formula formula, double param1, ushort param2, double param3)
    {
        _isCached = false;
        _value = 0;
        _name = name;
        _formula = formula;
        _param1 = new AdjCoordinate(param1);
        _param2 = new AdjCoordinate(param2);
        _param3 = new AdjCoordinate(param3);
    }

    public ShapeGuide(string name, Formula formula, double param1, ushort param2, ushort param3)
    {
        _isCached = false;
        _value = 0;
        _name = name;
        _formula = formula;
        _param1 = new AdjCoordinate(param1);
        _param2 = new AdjCoordinate(param2);
        _param3 = new AdjCoordinate(param3);
    }

    public ShapeGuide(string name, Formula formula, ushort param1, double param2, double param3)
    {
        _isCached = false;
        _value = 0;
        _name = name;
        _formula = formula;
        _param1 = new AdjCoordinate(param1);
        _param2 = new AdjCoordinate(param2);
        _param3 = new AdjCoordinate(param3);
    }

    public ShapeGuide(string name, Formula formula, ushort param1, double param2, ushort param3)
    {
        _isCached = false;
        _value = 0;
        _name = name;
        _formula = formula;
        _param1 = new AdjCoordinate(param1);
        _param2 = new AdjCoordinate(param2);
        _param3 = new AdjCoordinate(param3);
    }

    public ShapeGuide(string name, Formula formula, ushort param1, ushort param2, double param3)
    {
        _isCached = false;
        _value = 0;
        _name = name;
        _formula = formula;
        _param1 = new AdjCoordinate(param1);
        _param2 = new AdjCoordinate(param2);
        _param3 = new AdjCoordinate(param3);
    }

    public ShapeGuide(string name, Formula formula, ushort param1, ushort param2, ushort param3)
    {
        _isCached = false;
        _value = 0;
        _name = name;
        _formula = formula;
        _param1 = new AdjCoordinate(param1);
        _param2 = new AdjCoordinate(param2);
        _param3 = new AdjCoordinate(param3);
    }

    /// <summary>
    /// Two-operand forms; the third operand is left as a default AdjCoordinate.
    /// </summary>
    public ShapeGuide(string name, Formula formula, double param1, double param2)
    {
        _isCached = false;
        _value = 0;
        _name = name;
        _formula = formula;
        _param1 = new AdjCoordinate(param1);
        _param2 = new AdjCoordinate(param2);
        _param3 = new AdjCoordinate();
    }

    public ShapeGuide(string name, Formula formula, double param1, ushort param2)
    {
        _isCached = false;
        _value = 0;
        _name = name;
        _formula = formula;
        _param1 = new AdjCoordinate(param1);
        _param2 = new AdjCoordinate(param2);
        _param3 = new AdjCoordinate();
    }

    public ShapeGuide(string name, Formula formula, ushort param1, double param2)
    {
        _isCached = false;
        _value = 0;
        _name = name;
        _formula = formula;
        _param1 = new AdjCoordinate(param1);
        _param2 = new AdjCoordinate(param2);
        _param3 = new AdjCoordinate();
    }

    public ShapeGuide(string name, Formula formula, ushort param1, ushort param2)
    {
        _isCached = false;
        _value = 0;
        _name = name;
        _formula = formula;
        _param1 = new AdjCoordinate(param1);
        _param2 = new AdjCoordinate(param2);
        _param3 = new AdjCoordinate();
    }

    /// <summary>
    /// One-operand forms, such as val; the other two operands are left default.
    /// </summary>
    public ShapeGuide(string name, Formula formula, double param1)
    {
        _isCached = false;
        _value = 0;
        _name = name;
        _formula = formula;
        _param1 = new AdjCoordinate(param1);
        _param2 = new AdjCoordinate();
        _param3 = new AdjCoordinate();
    }

    public ShapeGuide(string name, Formula formula, ushort param1)
    {
        _isCached = false;
        _value = 0;
        _name = name;
        _formula = formula;
        _param1 = new AdjCoordinate(param1);
        _param2 = new AdjCoordinate();
        _param3 = new AdjCoordinate();
    }

    /// <summary>
    /// Returns the storage index for this guide element. That is the existing index when the name
    /// is already registered, the new index when a formula was parsed and added, and -1 when the
    /// name is unknown and there is no fmla text. It expects the reader to be positioned on the
    /// element itself.
    /// </summary>
    internal int Import(XmlReader reader, ref ShapeGuideStorage storage)
    {
        // Captured before moving to the attributes, since IsEmptyElement describes whichever node
        // the reader is currently on.
        bool isEmptyElement = reader.IsEmptyElement;
        int index = -1;
        string text = null;
        // Walks the attributes one by one; only name and fmla are looked at, and every other
        // attribute is passed over.
        reader.MoveToFirstAttribute();
        while (true)
        {
            string localName = reader.LocalName;
            if (!(localName == "name"))
            {
                if (localName == "fmla")
                {
                    text = reader.Value;
                }
            }
            else
            {
                _name = reader.Value;
                // A name already in the lookup ends the walk at once. Any fmla after it is not
                // read, and nothing is parsed or added.
                if (storage._lookupDict.TryGetValue(_name, out var value))
                {
                    index = value;
                    break;
                }
            }
            if (!reader.MoveToNextAttribute())
            {
                break;
            }
        }
        // Parsing happens only after all attributes are seen, because fmla may come before or
        // after name.
        if (index == -1 && !string.IsNullOrEmpty(text))
        {
            Parse(text, ref storage);
            // The new guide's index is the list size before Add appends it. For example, with 5
            // guides stored it gets index 5.
            index = storage._shapeGuides._size;
            storage.Add(ref this);
        }
        // An empty element has no content or end tag, so only a non-empty one goes to
        // OpenXmlHelper.IgnoreReadingElement.
        if (!isEmptyElement)
        {
            OpenXmlHelper.IgnoreReadingElement(reader);
        }
        return index;
    }

    [System.Security.SecuritySafeCritical]
    internal unsafe void Parse(string formula, ref ShapeGuideStorage storage)
    {
        fixed (char* ptr = formula)
        {
            var span = ptr;
            var length = formula.Length;
            int skip;
            // The first character, plus the second where needed, picks the keyword. skip is the
            // keyword's length plus one for the separating space.
            switch (*span)
            {
                case '*':
                    {
                        _formula = Formula.MultiplyDivide;
                        skip = 3;
                        break;
                    }
                case '+':
                    {
                        // "+-" gives AddSubtract; any other second character gives AddDivide, as
                        // in "+/".
                        Formula formula2 = span[1] == '-'
                            ? Formula.AddSubtract
                            : Formula.AddDivide;
                        _formula = formula2;
                        skip = 3;
                        break;
                    }
                case '?':
                    {
                        _formula = Formula.IfElse;
                        skip = 3;
                        break;
                    }
                case 'a':
                    {
                        // A 'b' after 'a' means "abs"; anything else is taken as "at2". Both are
                        // four characters with the space.
                        char c = span[1];
                        if (c == 'b')
                        {
                            _formula = Formula.abs;
                        }
                        else
                        {
                            _formula = Formula.ArcTangent2;
                        }
                        skip = 4;
                        break;
                    }
                case 'c':
                    {
                        char c = span[1];
                        // "cos " is four characters and "cat2 " is five, which is why the skips
                        // differ.
                        if (c == 'o')
                        {
                            _formula = Formula.cos;
                            skip = 4;
                        }
                        else
                        {
                            _formula = Formula.CosAtan2;
                            skip = 5;
                        }
                        break;
                    }
                case 'm':
                    {
                        char c = span[1];
                        switch (c)
                        {
                            case 'a':
                                _formula = Formula.max;
                                break;
                            case 'i':
                                _formula = Formula.min;
                                break;
                            // Any second character other than 'a' or 'i' is taken as "mod".
                            default:
                                _formula = Formula.mod;
                                break;
                        }
                        skip = 4;
                        break;
                    }
                case 'p':
                    {
                        _formula = Formula.pin;
                        skip = 4;
                        break;
                    }
                case 's':
                    {
                        switch (span[1])
                        {
                            case 'a':
                                _formula = Formula.SinAtan2;
                                skip = 5;
                                break;
                            case 'i':
                                _formula = Formula.sin;
                                skip = 4;
                                break;
                            // A second character other than 'a' or 'i' is taken as "sqrt". Any
                            // space still left after the skip is consumed by the whitespace loop
                            // below.
                            default:
                                _formula = Formula.SquareRoot;
                                skip = 4;
                                break;
                        }
                        break;
                    }
                case 't':
                    {
                        _formula = Formula.tan;
                        skip = 4;
                        break;
                    }
                case 'v':
                    {
                        _formula = Formula.val;
                        skip = 4;
                        break;
                    }
                // An unrecognized first character leaves _formula as it was and skips nothing, so
                // operand parsing starts at the first character.
                default:
                    skip = 0;
                    break;
            }
            if (skip > length)
            {
                skip = length;
            }
            span += skip;
            length -= skip;
            for (; length > 0 && CoreRT.IsWhiteSpace(*span); span++, length--) { }
            // A keyword with no operands leaves every operand as it was.
            if (length <= 0)
            {
                return;
            }
            // m is the next operand slot to fill, from 1 to 3.
            int m = 1;
            do
            {
                // Token length up to the next whitespace. -1 means the token runs to the end of
                // the text.
                int num2 = CoreRT.IndexOfWhiteSpace(span, length);
                if (num2 == -1)
                {
                    num2 = length;
                }
                char c2 = *span;
                // A leading '-' or '.' counts as numeric, so "-5" and ".5" are parsed as numbers
                // rather than looked up.
                if ((c2 >= '0' && c2 <= '9') || c2 == '-' || c2 == '.')
                {
                    var param = Converter.ParseDoubleFast(span, num2);
                    switch (m)
                    {
                        case 1:
                            _param1 = new AdjCoordinate(param);
                            m = 2;
                            break;
                        case 2:
                            _param2 = new AdjCoordinate(param);
                            m = 3;
                            break;
                        default:
                            // Filling the third slot ends parsing, so any further tokens are
                            // ignored.
                            _param3 = new AdjCoordinate(param);
                            return;
                    }
                }
                else
                {
                    // Non-numeric tokens become a new string and are resolved through the storage
                    // by name.
                    var param2 = storage.Lookup(new string(span, 0, num2));
                    switch (m)
                    {
                        case 1:
                            _param1 = new AdjCoordinate(param2);
                            m = 2;
                            break;
                        case 2:
                            _param2 = new AdjCoordinate(param2);
                            m = 3;
                            break;
                        default:
                            _param3 = new AdjCoordinate(param2);
                            return;
                    }
                }
                // Consumes the token plus one separator character. When the token reached the end,
                // length drops to -1 and the loop stops.
                num2 += 1;
                length -= num2;
                span += num2;
                for (; length > 0 && CoreRT.IsWhiteSpace(*span); length--, span++) { }
            }
            while (length > 0);
        }
    }

    internal double Evaluate(Shape shape, ref Rectangle shapeRect, bool cacheable)
    {
        // A cached value is returned even if the rectangle has changed since; ResetCache is what
        // forces recomputation.
        if (_isCached)
        {
            return _value;
        }
        switch (_formula)
        {
            // Left and Top are 0 because values are relative to the rectangle's own origin.
            case Formula.Left:
            case Formula.Top:
                _value = 0.0;
                _isCached = true;
                break;
            // Width and Right share a value, as do Height and Bottom. None of them sets the cache
            // flag.
            case Formula.Width:
            case Formula.Right:
                _value = shapeRect.Width;
                break;
            case Formula.Height:
            case Formula.Bottom:
                _value = shapeRect.Height;
                break;
            // VerticalCenter is half the height and HorizontalCenter half the width.
            case Formula.VerticalCenter:
                _value = shapeRect.Height / 2.0;
                break;
            case Formula.HorizontalCenter:
                _value = shapeRect.Width / 2.0;
                break;
            // The angle constants share the unit that sin, cos and tan convert with
            // 2.9088820866572157E-07. For example, 5400000 times that factor is about 1.5708,
            // which is pi/2 radians. The other angles are multiples of 2700000.
            case Formula.Angle270:
                _value = 16200000.0;
                _isCached = true;
                break;
            case Formula.Angle135:
                _value = 8100000.0;
                _isCached = true;
                break;
            case Formula.Angle225:
                _value = 13500000.0;
                _isCached = true;
                break;
            case Formula.Angle315:
                _value = 18900000.0;
                _isCached = true;
                break;
            case Formula.Angle180:
                _value = 10800000.0;
                _isCached = true;
                break;
            case Formula.Angle120:
                _value = 7200000.0;
                _isCached = true;
                break;
            case Formula.Angle90:
                _value = 5400000.0;
                _isCached = true;
                break;
            case Formula.Angle45:
                _value = 2700000.0;
                _isCached = true;
                break;
            // LongerSide and ShorterSide are Math.Max and Math.Min of width and height; the
            // fractions below scale ShorterSide. For example, a 200 by 80 rectangle gives
            // ShorterSideQuarter 20.
            case Formula.LongerSide:
                _value = Math.Max(shapeRect.Width, shapeRect.Height);
                break;
            case Formula.ShorterSide:
                _value = Math.Min(shapeRect.Width, shapeRect.Height);
                break;
            case Formula.ShorterSideHalf:
                _value = Math.Min(shapeRect.Width, shapeRect.Height) * 0.5;
                break;
            case Formula.ShorterSideQuarter:
                _value = Math.Min(shapeRect.Width, shapeRect.Height) * 0.25;
                break;
            case Formula.ShorterSideSixth:
                // The sixth, third and twelfth fractions are truncated decimals, so results are
                // very slightly below the exact fraction.
                _value = Math.Min(shapeRect.Width, shapeRect.Height) * 0.16666666666;
                break;
            case Formula.ShorterSideEighth:
                _value = Math.Min(shapeRect.Width, shapeRect.Height) * 0.125;
                break;
            case Formula.ShorterSideSixteenth:
                _value = Math.Min(shapeRect.Width, shapeRect.Height) * 0.0625;
                break;
            case Formula.ShorterSideThirtySecond:
                _value = Math.Min(shapeRect.Width, shapeRect.Height) * 0.03125;
                break;
            case Formula.WidthHalf:
                _value = shapeRect.Width * 0.5;
                break;
            case Formula.WidthThird:
                _value = shapeRect.Width * 0.33333333333;
                break;
            case Formula.WidthQuarter:
                _value = shapeRect.Width * 0.25;
                break;
            case Formula.WidthFifth:
                _value = shapeRect.Width * 0.2;
                break;
            case Formula.WidthSixth:
                _value = shapeRect.Width * 0.16666666666;
                break;
            case Formula.WidthEighth:
                _value = shapeRect.Width * 0.125;
                break;
            case Formula.WidthTenth:
                _value = shapeRect.Width * 0.1;
                break;
            case Formula.WidthTwelfth:
                _value = shapeRect.Width * 0.08333333333;
                break;
            case Formula.WidthThirtySecond:
                _value = shapeRect.Width * 0.03125;
                break;
            case Formula.HeightHalf:
                _value = shapeRect.Height * 0.5;
                break;
            case Formula.HeightThird:
                _value = shapeRect.Height * 0.33333333333;
                break;
            case Formula.HeightQuarter:
                _value = shapeRect.Height * 0.25;
                break;
            case Formula.HeightFifth:
                _value = shapeRect.Height * 0.2;
                break;
            case Formula.HeightSixth:
                _value = shapeRect.Height * 0.16666666666;
                break;
            case Formula.HeightEighth:
                _value = shapeRect.Height * 0.125;
                break;
            case Formula.HeightTenth:
                _value = shapeRect.Height * 0.1;
                break;
            // Undefined yields 0 and is cached, like the constants.
            case Formula.Undefined:
                _value = 0.0;
                _isCached = true;
                break;
            case Formula.MultiplyDivide:
                _value = _param1.Evaluate(shape, ref shapeRect, cacheable) * _param2.Evaluate(shape, ref shapeRect, cacheable) / _param3.Evaluate(shape, ref shapeRect, cacheable: false);
                _isCached = cacheable;
                break;
            // Operand one plus operand two minus operand three: "+- 10 3 2" gives 11.
            case Formula.AddSubtract:
                _value = _param1.Evaluate(shape, ref shapeRect, cacheable) + _param2.Evaluate(shape, ref shapeRect, cacheable) - _param3.Evaluate(shape, ref shapeRect, cacheable);
                _isCached = cacheable;
                break;
            // The sum of operands one and two divided by operand three: "+/ 10 4 2" gives 7.
            case Formula.AddDivide:
                _value = (_param1.Evaluate(shape, ref shapeRect, cacheable) + _param2.Evaluate(shape, ref shapeRect, cacheable)) / _param3.Evaluate(shape, ref shapeRect, cacheable);
                _isCached = cacheable;
                break;
            // Only a strictly positive first operand selects operand two; zero or a negative value
            // selects operand three. Only the selected branch is evaluated.
            case Formula.IfElse:
                _value = _param1.Evaluate(shape, ref shapeRect, cacheable) > 0.0 ? _param2.Evaluate(shape, ref shapeRect, cacheable) : _param3.Evaluate(shape, ref shapeRect, cacheable);
                _isCached = cacheable;
                break;
            case Formula.abs:
                _value = Math.Abs(_param1.Evaluate(shape, ref shapeRect, cacheable));
                _isCached = cacheable;
                break;
            // Operand two is the y argument and operand one the x argument of Math.Atan2. The
            // factor 3437746.770784939 is the reciprocal of the sin/cos factor, so radians return
            // to the angle unit. For example, "at2 1 1" gives pi/4 times the factor, about
            // 2700000, the Angle45 constant.
            case Formula.ArcTangent2:
                _value = Math.Atan2(_param2.Evaluate(shape, ref shapeRect, cacheable), _param1.Evaluate(shape, ref shapeRect, cacheable)) * 3437746.770784939;
                _isCached = cacheable;
                break;
            // Operand one scaled by the cosine of the angle whose y is operand three and x is
            // operand two. For example, "cat2 10 3 4" gives 10 × 0.6 = 6.
            case Formula.CosAtan2:
                _value = _param1.Evaluate(shape, ref shapeRect, cacheable) * Math.Cos(Math.Atan2(_param3.Evaluate(shape, ref shapeRect, cacheable), _param2.Evaluate(shape, ref shapeRect, cacheable)));
                _isCached = cacheable;
                break;
            // Operand one times the cosine of operand two, after converting operand two to
            // radians. For example, "cos 100 5400000" gives close to 0, because 5400000 converts
            // to pi/2.
            case Formula.cos:
                _value = _param1.Evaluate(shape, ref shapeRect, cacheable) * Math.Cos(_param2.Evaluate(shape, ref shapeRect, cacheable) * 2.9088820866572157E-07);
                _isCached = cacheable;
                break;
            case Formula.MidValue:
                // The value half way between the two operands (the preset's "+/ a b 2").
                _value = (_param1.Evaluate(shape, ref shapeRect, cacheable) + _param2.Evaluate(shape, ref shapeRect, cacheable)) / 2;
                _isCached = cacheable;
                break;
            // max and min compare their two operands with Math.Max and Math.Min.
            case Formula.max:
                _value = Math.Max(_param1.Evaluate(shape, ref shapeRect, cacheable), _param2.Evaluate(shape, ref shapeRect, cacheable));
                _isCached = cacheable;
                break;
            case Formula.min:
                _value = Math.Min(_param1.Evaluate(shape, ref shapeRect, cacheable), _param2.Evaluate(shape, ref shapeRect, cacheable));
                _isCached = cacheable;
                break;
            // Despite the keyword, this is the length of the vector formed by the three operands:
            // "mod 3 4 0" gives 5.
            case Formula.mod:
                {
                    double num = _param1.Evaluate(shape, ref shapeRect, cacheable);
                    double num2 = _param2.Evaluate(shape, ref shapeRect, cacheable);
                    double num3 = _param3.Evaluate(shape, ref shapeRect, cacheable);
                    _value = Math.Sqrt(num * num + num2 * num2 + num3 * num3);
                    _isCached = cacheable;
                    break;
                }
            // Clamps operand two between operand one as the lower bound and operand three as the
            // upper bound. The lower bound is checked first. For example, "pin 0 150 100" gives
            // 100 and "pin 0 -5 100" gives 0.
            case Formula.pin:
                {
                    double num = _param1.Evaluate(shape, ref shapeRect, cacheable);
                    double num2 = _param2.Evaluate(shape, ref shapeRect, cacheable);
                    double num3 = _param3.Evaluate(shape, ref shapeRect, cacheable);
                    _value = ((num2 < num) ? num : ((num2 > num3) ? num3 : num2));
                    _isCached = cacheable;
                    break;
                }
            // Like CosAtan2 but with the sine: "sat2 10 3 4" gives 10 × 0.8 = 8.
            case Formula.SinAtan2:
                _value = _param1.Evaluate(shape, ref shapeRect, cacheable) * Math.Sin(Math.Atan2(_param3.Evaluate(shape, ref shapeRect, cacheable), _param2.Evaluate(shape, ref shapeRect, cacheable)));
                _isCached = cacheable;
                break;
            // Operand one times the sine of operand two in radians. For example, "sin 100 5400000"
            // gives 100.
            case Formula.sin:
                _value = _param1.Evaluate(shape, ref shapeRect, cacheable) * Math.Sin(_param2.Evaluate(shape, ref shapeRect, cacheable) * 2.9088820866572157E-07);
                _isCached = cacheable;
                break;
            // Math.Sqrt returns NaN for a negative operand.
            case Formula.SquareRoot:
                _value = Math.Sqrt(_param1.Evaluate(shape, ref shapeRect, cacheable));
                _isCached = cacheable;
                break;
            // Operand one times the tangent of operand two in radians.
            case Formula.tan:
                _value = _param1.Evaluate(shape, ref shapeRect, cacheable) * Math.Tan(_param2.Evaluate(shape, ref shapeRect, cacheable) * 2.9088820866572157E-07);
                _isCached = cacheable;
                break;
            // val copies its single operand and marks itself cached even when cacheable is false.
            case Formula.val:
                _value = _param1.Evaluate(shape, ref shapeRect, cacheable);
                _isCached = true;
                break;
            // Reached only for a value outside the named members. It returns 0 and leaves both
            // _value and the flag unchanged.
            default:
                return 0.0;
        }
        return _value;
    }

    /// <summary>
    /// Writes one gd element in the "a" prefix with the name attribute and an fmla string. Operand
    /// formulas are rebuilt as the keyword followed by space-separated operands, with each operand
    /// formatted by AdjCoordinate.ToString against the storage.
    /// </summary>
    internal void Export(XmlWriter writer, ref ShapeGuideStorage storage)
    {
        writer.WriteStartElement("a", "gd", null);
        writer.WriteAttributeString("name", _name);
        string value;
        switch (_formula)
        {
            case Formula.MultiplyDivide:
                value = "*/ " + _param1.ToString(ref storage) + " " + _param2.ToString(ref storage) + " " + _param3.ToString(ref storage);
                break;
            case Formula.AddSubtract:
                value = "+- " + _param1.ToString(ref storage) + " " + _param2.ToString(ref storage) + " " + _param3.ToString(ref storage);
                break;
            case Formula.AddDivide:
                value = "+/ " + _param1.ToString(ref storage) + " " + _param2.ToString(ref storage) + " " + _param3.ToString(ref storage);
                break;
            case Formula.IfElse:
                value = "?: " + _param1.ToString(ref storage) + " " + _param2.ToString(ref storage) + " " + _param3.ToString(ref storage);
                break;
            case Formula.abs:
                value = "abs " + _param1.ToString(ref storage);
                break;
            case Formula.ArcTangent2:
                value = "at2 " + _param1.ToString(ref storage) + " " + _param2.ToString(ref storage);
                break;
            case Formula.CosAtan2:
                value = "cat2 " + _param1.ToString(ref storage) + " " + _param2.ToString(ref storage) + " " + _param3.ToString(ref storage);
                break;
            case Formula.cos:
                value = "cos " + _param1.ToString(ref storage) + " " + _param2.ToString(ref storage);
                break;
            // MidValue becomes an AddDivide with a literal divisor of 2.
            case Formula.MidValue:
                value = "+/ " + _param1.ToString(ref storage) + " " + _param2.ToString(ref storage) + " 2";
                break;
            case Formula.max:
                value = "max " + _param1.ToString(ref storage) + " " + _param2.ToString(ref storage);
                break;
            case Formula.min:
                value = "min " + _param1.ToString(ref storage) + " " + _param2.ToString(ref storage);
                break;
            case Formula.mod:
                value = "mod " + _param1.ToString(ref storage) + " " + _param2.ToString(ref storage) + " " + _param3.ToString(ref storage);
                break;
            case Formula.pin:
                value = "pin " + _param1.ToString(ref storage) + " " + _param2.ToString(ref storage) + " " + _param3.ToString(ref storage);
                break;
            case Formula.SinAtan2:
                value = "sat2 " + _param1.ToString(ref storage) + " " + _param2.ToString(ref storage) + " " + _param3.ToString(ref storage);
                break;
            case Formula.sin:
                value = "sin " + _param1.ToString(ref storage) + " " + _param2.ToString(ref storage);
                break;
            case Formula.SquareRoot:
                value = "sqrt " + _param1.ToString(ref storage);
                break;
            case Formula.tan:
                value = "tan " + _param1.ToString(ref storage) + " " + _param2.ToString(ref storage);
                break;
            // Everything not listed, including all rectangle-based and constant built-ins and
            // Undefined, is written as "val" with the first operand only, so the built-in's own
            // meaning is not carried into the text.
            default:
                value = "val " + _param1.ToString(ref storage);
                break;
        }
        writer.WriteAttributeString("fmla", value);
        writer.WriteEndElement();
    }
}

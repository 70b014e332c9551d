/*
 * Describes a cell interior as a pattern type with pattern and background colors, or as a
 * reference to a gradient effect stored in the workbook, with int.MinValue meaning no gradient.
 * Equality and hashing use two shortcuts: fills with a gradient are compared only by gradient id,
 * and fills whose pattern is None compare equal whatever their colors. IsMatch makes a looser
 * comparison by resolving colors to ARGB through the workbook's color manager, so differently
 * specified colors that render alike match. The remaining helpers fill in default indexed colors,
 * resolve colors to ARGB or grayscale, and build solid fills, all working on the struct's own
 * fields.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.Biff12;
using System;

#nullable disable
namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Specifies the color, pattern, and background of a cell's interior.
    /// </summary>
    public struct Fill : IEquatable<Fill>
    {
        /// <summary>
        /// Internal defaults built by the static constructor; ImportDefaultFill ends up with the
        /// same field values as NoFillInternal.
        /// </summary>
        internal static Fill NoFillInternal;
        internal static Fill EmptyInternal;
        internal static Fill ImportDefaultFill;

        /// <summary>
        /// Represents the <see cref="Fill"/> structures that have been explicitly initialized with no fill color, background color and no fill style.
        /// </summary>
        public readonly static Fill NoFill;

        /// <summary>
        /// Represents the <see cref="Fill"/> structures that have been explicitly initialized with empty pattern color, background color and automatic fill style.
        /// </summary>
        public readonly static Fill Empty;

        /// <summary>
        /// A default Fill has _gradientEffectId 0 rather than int.MinValue, so every constructor
        /// and static default sets that field explicitly.
        /// </summary>
        internal Color _backgroundColor;
        internal Color _patternColor;
        internal PatternType _patternType;
        internal int _gradientEffectId;

        /// <summary>
        /// The chained assignment copies EmptyInternal into Empty and ImportDefaultFill before the
        /// pattern type of ImportDefaultFill alone is changed to None, so Empty keeps Automatic
        /// because Fill is a struct.
        /// </summary>
        static Fill()
        {
            NoFillInternal._patternType = PatternType.None;
            NoFillInternal._patternColor = NoFillInternal._backgroundColor = Color.EmptyInternal; ;
            NoFillInternal._gradientEffectId = int.MinValue;
            NoFill = NoFillInternal;
            EmptyInternal._gradientEffectId = int.MinValue;
            EmptyInternal._patternType = PatternType.Automatic;
            EmptyInternal._patternColor = EmptyInternal._backgroundColor = Color.EmptyInternal;
            ImportDefaultFill = Empty = EmptyInternal;
            ImportDefaultFill._patternType = PatternType.None;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Fill" /> structures with the specified color.
        /// </summary>
        /// <param name="patternColor">Color.</param>
        public Fill(Color patternColor)
        {
            // Builds a solid fill whose only color is the pattern color; the background stays
            // empty.
            _backgroundColor = Color.EmptyInternal; ;
            _patternColor = patternColor;
            _patternType = PatternType.Solid;
            _gradientEffectId = int.MinValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Fill" /> structures with the specified pattern type, pattern and background colors.
        /// </summary>
        /// <param name="parternType">Fill pattern style.</param>
        /// <param name="patternColor">Color of fill pattern.</param>
        /// <param name="backgroundColor">Background color.</param>
        /// <remarks>When <paramref name="parternType"/> is <see cref="PatternType.None"/>, this constructor is equivalent to the Fill.NoFill operator.
        /// When <paramref name="parternType"/> is <see cref="PatternType.Automatic"/> this constructor is equivalent to the Fill.Empty operator.</remarks>
        public Fill(PatternType parternType, Color patternColor = default, Color backgroundColor = default)
        {
            // Pattern values of 4000 and above are refused here and the exception points to the
            // separate gradient-fill factory, because this constructor cannot set a gradient
            // effect id.
            if ((short)parternType >= 4000)
                throw new InvalidOperationException("Use GrapeCity.Spreadsheet.Styles.CreateGradientFill instead.");
            _backgroundColor = backgroundColor;
            _patternColor = patternColor;
            _patternType = parternType;
            _gradientEffectId = int.MinValue;
        }

        /// <summary>
        /// Starts from NoFillInternal so both colors are empty, then attaches the gradient id and
        /// its pattern type.
        /// </summary>
        internal Fill(int gradientEffectId, PatternType gradientType)
        {
            this = NoFillInternal;
            _patternType = gradientType;
            _gradientEffectId = gradientEffectId;
        }

        /// <summary>
        /// Gets the pattern color.
        /// </summary>
        /// <returns>The color of the fill for this fill, or <see cref="P:GrapeCity.Spreadsheet.Color.Automatic" /> if no color has been set.</returns>
        public Color PatternColor
        {
            get { return _patternColor; }
        }
        /// <summary>
        /// Reads the pattern code and both colors in that order. A pattern code of 40 means a
        /// gradient block follows: its header, a stop count, then that many stops. The effect is
        /// interned with a count of zero into the given storage, and only its id is kept in the
        /// fill.
        /// </summary>
        internal void ImportBiff12(Biff12RecordVisitor record, GenericStorage<GradientFillEffect> gradientFillEffects)
        {
            var patternType = record.ReadInt32();
            _patternColor.ImportBiff12(record);
            _backgroundColor.ImportBiff12(record);

            if (patternType == 40)
            {
                var gradientFill = new GradientFillEffect();
                gradientFill.ImportBiff12(record);
                // The numeric value of the gradient's GradientType is cast directly to
                // PatternType, so the two enums must share these values.
                _patternType = (PatternType)gradientFill._gradientType;
                var count = record.ReadInt32();
                gradientFill._stops = new DynamicArray<GradientStop>(0);
                for (int i = 0; i < count; i++)
                {
                    var stop = new GradientStop();
                    stop.ImportBiff12(record);
                    gradientFill._stops.Add(stop);
                }
                // Zero count: the fill records the id but claims no reference; FillStorage adds
                // one when the fill itself gains a reference.
                _gradientEffectId = gradientFillEffects.Intern(ref gradientFill, 0);
            }
            else
            {
                _patternType = (PatternType)(Int16)patternType;
            }
        }
        /// <summary>
        /// Gets the background color.
        /// </summary>
        /// <returns>The background color for this colors, or <see cref="P:GrapeCity.Spreadsheet.Color.Empty" /> if no color has been set.</returns>
        public Color BackgroundColor
        {
            get { return _backgroundColor; }
        }

        /// <summary>
        /// Gets a value indicating the type of fill.
        /// </summary>
        /// <returns>The type of fill.</returns>
        public PatternType PatternType
        {
            get { return _patternType; }
        }

        /// <summary>
        /// Get a value indicating whether has gradient effect.
        /// </summary>
        public bool HasGradientEffect => _gradientEffectId != int.MinValue;

        /// <summary>
        /// Return whether this instance is empty.
        /// </summary>
        /// <returns>True for empty instance, false for not.</returns>
        public bool IsEmpty()
        {
            return _patternType == PatternType.Automatic && _gradientEffectId == int.MinValue
                && _patternColor.IsEmpty()
                && _backgroundColor.IsEmpty();
        }

        /// <summary>
        /// Kept consistent with Equals: fills with the same gradient id get that id as their hash,
        /// every None fill hashes to 0 whatever its colors, and other fills XOR both color hashes
        /// with the pattern value.
        /// </summary>
        public override int GetHashCode()
        {
            if (_gradientEffectId != int.MinValue)
            {
                return _gradientEffectId;
            }
            if ((short)_patternType == 0)
            {
                return 0;
            }
            return _backgroundColor.GetHashCode() ^
                _patternColor.GetHashCode() ^ (Int16)_patternType;
        }

        /// <summary>
        /// Tests whether the specified object is a Fill structure.
        /// </summary>
        [CLSCompliant(false)]
        public bool Equals(ref Fill other)
        {
            // If either side has a gradient only the ids are compared, so a gradient fill never
            // equals a plain fill.
            if (_gradientEffectId != int.MinValue
               || other._gradientEffectId != int.MinValue)
            {
                return _gradientEffectId == other._gradientEffectId;
            }
            // A None fill equals any other None fill; its leftover colors are ignored.
            if ((short)_patternType == 0)
            {
                return other._patternType == PatternType.None;
            }
            return _patternType == other._patternType
                && _patternColor.Equals(ref other._patternColor)
                && _backgroundColor.Equals(ref other._backgroundColor);

        }
        /// <summary>
        /// Compares by how the fill renders: colors are resolved through ToArgbColor, so for
        /// example an indexed color and an explicit ARGB color with the same value match.
        /// </summary>
        public bool IsMatch(Workbook workbook, ref Fill other)
        {
            var colorManager = workbook._workbookSet._colorManager;
            switch ((short)_patternType)
            {
                case (Int16)PatternType.None:
                    return other._patternType == PatternType.None;
                case (Int16)PatternType.Automatic:
                    return other._patternType == PatternType.Automatic;
                // A solid fill compares its pattern color only; the background color is ignored.
                case (Int16)PatternType.Solid:
                    if (other._patternType == PatternType.Solid)
                    {
                        return colorManager.ToArgbColor(workbook, _patternColor).Equals(colorManager.ToArgbColor(workbook, other._patternColor));
                    }
                    return false;
                // Identical gradient ids match at once; otherwise both effects are read from the
                // workbook's gradient storage and compared with GradientFillEffect.IsMatch.
                case (Int16)PatternType.LinearGradient:
                case (Int16)PatternType.RectangularGradient:
                    if (other._patternType != _patternType)
                    {
                        return false;
                    }
                    if (_gradientEffectId == other._gradientEffectId)
                    {
                        return true;
                    }
                    GenericStorage<GradientFillEffect> gradientFillEffects = workbook._styles._workbookStyleStorage._gradientFillEffects;
                    var otherGradient = gradientFillEffects.Get(other._gradientEffectId);
                    return gradientFillEffects.Get(_gradientEffectId).IsMatch(workbook, ref otherGradient);
                // Other patterns must have the same type, and both colors must resolve to the same
                // ARGB values.
                default:
                    if (other._patternType == _patternType)
                    {
                        return colorManager.ToArgbColor(workbook, _patternColor).Equals(colorManager.ToArgbColor(workbook, other._patternColor))
                            && colorManager.ToArgbColor(workbook, _backgroundColor).Equals(colorManager.ToArgbColor(workbook, other._backgroundColor));
                    }

                    return false;
            }
        }


        public override bool Equals(object obj)
        {
            // Goes through Equals(Fill) and so uses the same gradient and None shortcuts; any
            // non-Fill object is unequal.
            if (obj is Fill other)
            {
                return Equals(other);
            }
            return false;
        }


        /// <summary>
        /// Keeps only the fields on which both fills agree and resets each differing one to its
        /// empty value: Color.EmptyInternal, PatternType.None, or int.MinValue for the gradient id.
        /// </summary>
        internal void RemoveDifferentData(Fill otherFill)
        {
            if (!_backgroundColor.Equals(otherFill._backgroundColor))
            {
                _backgroundColor = Color.EmptyInternal;
            }
            if (!_patternColor.Equals(otherFill._patternColor))
            {
                _patternColor = Color.EmptyInternal;
            }
            if (!_patternType.Equals(otherFill._patternType))
            {
                _patternType = PatternType.None;
            }
            if (_gradientEffectId != otherFill._gradientEffectId)
            {
                _gradientEffectId = int.MinValue;
            }
        }




        public bool Equals(Fill other)
        {
            return Equals(ref other);
        }

        public static bool operator ==(Fill left, Fill right)
        {
            return left.Equals(ref right);
        }
        public static bool operator !=(Fill left, Fill right)
        {
            return !left.Equals(ref right);
        }

        /// <summary>
        /// Colors are ignored: any None pattern without a gradient counts as no fill.
        /// </summary>
        public bool IsNoFill()
        {
            return (short)_patternType == 0 // PatternType.None
               && _gradientEffectId == int.MinValue;
        }

        /// <summary>
        /// Only plain patterned or solid fills have colors to resolve; gradient, Automatic and None
        /// fills are left untouched.
        /// </summary>
        internal void ConvertToArgb(Workbook workbook)
        {
            var colorManager = workbook._workbookSet._colorManager;
            if (_gradientEffectId == int.MinValue)
            {
                switch (_patternType)
                {
                    case PatternType.Automatic:
                    case PatternType.None:
                        break;
                    default:
                        {
                            _patternColor = colorManager.ToArgbColor(workbook, _patternColor);
                            _backgroundColor = colorManager.ToArgbColor(workbook, _backgroundColor);
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Plain fills come back converted in the returned copy with no gradient. Gradient fills
        /// come back unchanged, and the grayscale result is only in the out effect, which the
        /// caller has to store.
        /// </summary>
        internal Fill ToGrayscale(Workbook workbook, out GradientFillEffect gradientEffect)
        {
            switch (_patternType)
            {
                case PatternType.Automatic:
                case PatternType.None:
                    gradientEffect = default(GradientFillEffect);
                    return this;
                case PatternType.LinearGradient:
                case PatternType.RectangularGradient:
                    gradientEffect = workbook._styles._workbookStyleStorage._gradientFillEffects._valueLookup[_gradientEffectId];
                    var gradientStopsCount = gradientEffect._stops._size;
                    // Stop colors are written into the array returned by ArrayHelper.Clone rather
                    // than into the array the stored effect holds, so the workbook's gradient
                    // storage is not written to.
                    gradientEffect._stops._innerArray = ArrayHelper.Clone(gradientEffect._stops._innerArray, gradientStopsCount);
                    for (int i = 0; i < gradientStopsCount; ++i)
                    {
                        gradientEffect._stops._innerArray[i]._color = gradientEffect._stops._innerArray[i]._color.ToGrayscale(workbook);
                    }
                    return this;
                default:
                    // Colors are resolved to ARGB before grayscale conversion, so the conversion
                    // works on concrete color values.
                    var toReturn = this;
                    toReturn.ConvertToArgb(workbook);
                    toReturn._patternColor = toReturn._patternColor.ToGrayscale(workbook);
                    toReturn._backgroundColor = toReturn._backgroundColor.ToGrayscale(workbook);
                    gradientEffect = default(GradientFillEffect);
                    return toReturn;
            }
        }

        /// <summary>
        /// Exchanges the two color slots; pattern type and gradient id stay as they are.
        /// </summary>
        public void SwapColors()
        {
            var bc = _backgroundColor;
            _backgroundColor = _patternColor;
            _patternColor = bc;
        }
        /// <summary>
        /// Only patterned fills, not solid, None, Automatic or gradient, have undefined colors
        /// replaced with indexed defaults.
        /// </summary>
        internal void GenerateAutoColors()
        {
            switch (_patternType)
            {
                case PatternType.None:
                case PatternType.Solid:
                case PatternType.Automatic:
                case PatternType.LinearGradient:
                case PatternType.RectangularGradient:
                    break;
                default:
                    {
                        if (_patternColor.IsNoDefinedColor()) _patternColor = Color.FromIndexedColorInternal(64); // 64 - font color
                        if (_backgroundColor.IsNoDefinedColor()) _backgroundColor = Color.FromIndexedColorInternal(65); // 65 - background color for fill
                        break;
                    }
            }
        }
        /// <summary>
        /// Unlike GenerateAutoColors this also rewrites Automatic and Solid. An Automatic fill
        /// becomes Solid and takes its background color as the pattern color, or indexed color 65
        /// if the background is undefined; a Solid fill with no defined pattern color also gets 65.
        /// </summary>
        internal void GenerateDisplayColors()
        {
            switch (_patternType)
            {
                case PatternType.Automatic:
                    _patternType = PatternType.Solid;
                    if (_backgroundColor.IsNoDefinedColor())
                        _patternColor = Color.FromIndexedColorInternal(65);
                    else
                        _patternColor = _backgroundColor;
                    break;
                case PatternType.Solid:
                    if (_patternColor.IsNoDefinedColor())
                        _patternColor = Color.FromIndexedColorInternal(65);
                    break;
                case PatternType.None:
                case PatternType.LinearGradient:
                case PatternType.RectangularGradient:
                    break;
                default:
                    {
                        if (_patternColor.IsNoDefinedColor()) _patternColor = Color.FromIndexedColorInternal(64); // 64 - font color
                        if (_backgroundColor.IsNoDefinedColor()) _backgroundColor = Color.FromIndexedColorInternal(65); // 65 - background color for fill
                        break;
                    }
            }
        }
        /// <summary>
        /// Applies the indexed defaults to undefined colors whatever the pattern type.
        /// </summary>
        internal void GenerateAutoColorsDirect()
        {
            //auto & no color(PatterType.Automatic , Color.Empty)
            if (_patternColor.IsNoDefinedColor()) _patternColor = Color.FromIndexedColorInternal(64); // 64 - font color
            if (_backgroundColor.IsNoDefinedColor()) _backgroundColor = Color.FromIndexedColorInternal(65); // 65 - background color for fill
        }

        /// <summary>
        /// Always produces a solid fill without a gradient. preventSwapingColors decides which slot
        /// gets the color: with isBackground true it goes into the pattern slot when swapping is
        /// prevented and into the background slot otherwise, and the other slot gets indexed color
        /// 65 or 64.
        /// </summary>
        internal void GenerateFill(Color color, bool isBackground, bool preventSwapingColors)
        {
            _gradientEffectId = int.MinValue;
            _patternType = PatternType.Solid;
            if (preventSwapingColors)
            {
                if (isBackground)
                {
                    _patternColor = color;
                    _backgroundColor = Color.FromIndexedColorInternal(65);
                }
                else
                {
                    _patternColor = Color.FromIndexedColorInternal(64);
                    _backgroundColor = color;
                }
            }
            else
            {
                if (isBackground)
                {
                    _patternColor = Color.FromIndexedColorInternal(65);
                    _backgroundColor = color;
                }
                else
                {
                    _patternColor = color;
                    _backgroundColor = Color.FromIndexedColorInternal(64);
                }
            }
        }
    }
}

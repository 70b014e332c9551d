using System.Globalization;
using System.Runtime.InteropServices;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// One operand of a shape geometry (DrawingML ST_AdjCoordinate / ST_AdjAngle): either a number
    /// or a reference to a shape guide, by its index in the shape's guide storage or one of the
    /// built-in guide indexes (ShapeGuideStorage.SHAPE_GUIDE_W ... SHAPE_GUIDE_HD10). Twelve bytes,
    /// as the overlaid fields of GeometrySegment expect. The default value is the number 0.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct AdjCoordinate
    {
        /// <summary>
        /// The number, or the guide's value from the last cached evaluation.
        /// </summary>
        internal double _value;
        internal ushort _shapeGuideId;
        internal bool _isGuide;
        private bool _isCached;

        internal AdjCoordinate(double value)
        {
            _value = value;
            _shapeGuideId = ShapeGuideStorage.SHAPE_GUIDE_UNDEFINED;
            _isGuide = false;
            _isCached = false;
        }

        internal AdjCoordinate(ushort shapeGuideId)
        {
            _value = 0.0;
            _shapeGuideId = shapeGuideId;
            _isGuide = true;
            _isCached = false;
        }

        public static implicit operator AdjCoordinate(double value) => new AdjCoordinate(value);

        public static implicit operator AdjCoordinate(ushort shapeGuideId) => new AdjCoordinate(shapeGuideId);

        /// <summary>
        /// The value for the given shape rectangle. A guide reference is evaluated through the
        /// built-in guides or the shape's own guide storage; with cacheable the result is kept
        /// until ResetCache. An undefined guide counts as 0.
        /// </summary>
        internal double Evaluate(Shape shape, ref Rectangle shapeRect, bool cacheable)
        {
            if (!_isGuide || _isCached)
                return _value;
            double value;
            if (_shapeGuideId == ShapeGuideStorage.SHAPE_GUIDE_UNDEFINED)
                value = 0.0;
            else if (_shapeGuideId >= ShapeGuideStorage.SHAPE_GUIDE_HD10)
                // Built-in guides: SHAPE_GUIDE_W (0xFFFE) is the Width formula (1), SHAPE_GUIDE_HD10
                // (0xFFD7) the HeightTenth formula (40), and PresetShapeGuides is indexed by formula.
                value = ShapeGuideStorage.PresetShapeGuides[0xFFFF - _shapeGuideId].Evaluate(shape, ref shapeRect, cacheable);
            else
                value = shape.ShapeProperties._shapeGuideStorage._shapeGuides._innerArray[_shapeGuideId].Evaluate(shape, ref shapeRect, cacheable);
            if (cacheable)
            {
                _value = value;
                _isCached = true;
            }
            return value;
        }

        internal void ResetCache()
        {
            _isCached = false;
        }

        /// <summary>
        /// Takes the operand of the same guide in a shape's own (imported) guide list, so an
        /// adjust value given in the file replaces the preset's default.
        /// </summary>
        internal void OverridePreset(ref AdjCoordinate other)
        {
            _value = other._value;
            _shapeGuideId = other._shapeGuideId;
            _isGuide = other._isGuide;
            _isCached = false;
        }

        /// <summary>
        /// Reads an attribute value: a number, or the name of a guide (looked up in storage, which
        /// also knows the built-in names). Numbers stay in the units of the path, as ToString
        /// writes them back.
        /// </summary>
        internal void Import(string value, ref ShapeGuideStorage storage, UnitConverter unitConverter)
        {
            _isCached = false;
            if (value.Length != 0 && (char.IsDigit(value[0]) || value[0] == '-' || value[0] == '.'))
            {
                _value = double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
                _shapeGuideId = ShapeGuideStorage.SHAPE_GUIDE_UNDEFINED;
                _isGuide = false;
            }
            else
            {
                _value = 0.0;
                _shapeGuideId = storage.Lookup(value);
                _isGuide = true;
            }
        }

        /// <summary>
        /// Reads an angle (ST_AdjAngle): a number in 60000ths of a degree, the unit the angle
        /// guides evaluate to, or a guide name.
        /// </summary>
        internal void ImportDegrees(string value, ref ShapeGuideStorage storage, UnitConverter unitConverter)
            => Import(value, ref storage, unitConverter);

        /// <summary>
        /// The text written to the file: the guide's name, or the number.
        /// </summary>
        internal string ToString(ref ShapeGuideStorage storage)
        {
            if (_isGuide)
                return storage.GetShapeGuideName(_shapeGuideId);
            return _value.ToString(CultureInfo.InvariantCulture);
        }
    }
}

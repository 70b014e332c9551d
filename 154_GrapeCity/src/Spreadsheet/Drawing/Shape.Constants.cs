namespace GrapeCity.Spreadsheet.Drawing
{
    partial class Shape
    {
        // The constants the preset geometries name (DrawingML presetShapeDefinitions): doubles, so that
        // `new ShapeGuide(name, formula, CONSTANT)` takes them as numbers, never as guide ids.
        /// <summary>100000: the full range of a percentage adjust value.</summary>
        internal const double SHAPE_GUIDE_ADJUSTMENT = 100000d;
        /// <summary>50000: half the range (the default and maximum of many arrow and block-arc adjust values).</summary>
        internal const double BLOCK_ARC_SIZE_ADJUSTMENT = 50000d;
        /// <summary>2147483647: the limit of a callout's leader-point adjust values on either side.</summary>
        internal const double CALLOUT_LOCATION_LIMIT = 2147483647d;
        /// <summary>21600000: a full turn in 60000ths of a degree.</summary>
        internal const double PIE_360_DEGREE_ADJUSTMENT = 21600000d;
    }
}

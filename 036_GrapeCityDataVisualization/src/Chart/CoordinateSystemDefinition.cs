using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Each definition class carries its kind as a const _type string; a derived class declares its
    /// own _type, which hides the base one, so lookups by static name must use the exact class.
    /// </summary>
    public class _PolarCoordinateSystemDefinition: _BaseCoordinateSystemDefinition, IPolarCoordinateSystemDefinition, ICoordinateSystemDefinition
    {
        public const string _type = "Polar";
        /// <summary>
        /// A polar coordinate system, drawn by the polar coordinate system view builder unless another is given.
        /// </summary>
        public _PolarCoordinateSystemDefinition(IPlotListLayoutDefinition layoutDefinition, string type, HAlign? hAlign, VAlign? vAlign, ICoordinateSystemViewBuilder coordinateSystemViewBuilder = null) : base(layoutDefinition, type, hAlign, vAlign, coordinateSystemViewBuilder ?? _PolarCoordinateSystemViewBuilder._defaultBuilder)
        {
        }
    }

    /// <summary>
    /// Derives from the polar definition, so it is also an IPolarCoordinateSystemDefinition, but
    /// its _type of "SankeyRadial" differs from "Polar".
    /// </summary>
    public class _SankeyRadialCoordinateSystemDefinition : _PolarCoordinateSystemDefinition, ISankeyRadialCoordinateSystemDefinition
    {
        public const string _type = "SankeyRadial";
        /// <summary>
        /// The radial coordinate system of a sankey plot, drawn by the sankey radial coordinate system view builder.
        /// </summary>
        public _SankeyRadialCoordinateSystemDefinition(IPlotListLayoutDefinition layoutDefinition, string type, HAlign? hAlign, VAlign? vAlign) : base(layoutDefinition, type, hAlign, vAlign, new _SankeyRadialCoordinateSystemViewBuilder())
        {
        }
    }

    public class _XyCartesianCoordinateSystemDefinition : _BaseCoordinateSystemDefinition
    {
        public const string _type = "CartesianXy";
        /// <summary>
        /// An xy cartesian coordinate system, drawn by the xy cartesian view builder unless another is given.
        /// </summary>
        public _XyCartesianCoordinateSystemDefinition(IPlotListLayoutDefinition layoutDefinition, HAlign? hAlign, VAlign? vAlign, ICoordinateSystemViewBuilder coordinateSystemViewBuilder = null) : base(layoutDefinition, _type, hAlign, vAlign, coordinateSystemViewBuilder ?? _XyCartesianCoordinateSystemViewBuilder._viewBuilder)
        {
        }
    }

    public class _MirrorXyCartesianCoordinateSystemDefinition : _BaseCoordinateSystemDefinition
    {
        public const string _type = "MirrorCartesianXy";
        /// <summary>
        /// A mirrored xy cartesian coordinate system, drawn by the mirror xy view builder unless another is given.
        /// </summary>
        public _MirrorXyCartesianCoordinateSystemDefinition(IPlotListLayoutDefinition layoutDefinition, HAlign? hAlign, VAlign? vAlign, ICoordinateSystemViewBuilder coordinateSystemViewBuilder = null) : base(layoutDefinition, _type, hAlign, vAlign, coordinateSystemViewBuilder ?? _MirrorXyCartesianCoordinateSystemViewBuilder._viewBuilder)
        {
        }
    }

    public class _MirrorRadialCartesianCoordinateSystemDefinition : _BaseCoordinateSystemDefinition
    {
        public const string _type = "MirrorCartesianRadial";
        /// <summary>
        /// A mirrored radial cartesian coordinate system, drawn by the mirror radial view builder unless another is given.
        /// </summary>
        public _MirrorRadialCartesianCoordinateSystemDefinition(IPlotListLayoutDefinition layoutDefinition, HAlign? hAlign, VAlign? vAlign, ICoordinateSystemViewBuilder coordinateSystemViewBuilder = null) : base(layoutDefinition, _type, hAlign, vAlign, coordinateSystemViewBuilder ?? _MirrorRadialCartesianCoordinateSystemViewBuilder._viewBuilder)
        {
        }
    }
}

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Each definition class carries its kind as a const _type string; a derived class declares its
    /// own _type, which hides the base one, so lookups by static name must use the exact class.
    /// </summary>
    public class _PolarCoordinateSystemDefinition: _BaseCoordinateSystemDefinition, IPolarCoordinateSystemDefinition, ICoordinateSystemDefinition
    {
        public const string _type = "Polar";
    }

    /// <summary>
    /// Derives from the polar definition, so it is also an IPolarCoordinateSystemDefinition, but
    /// its _type of "SankeyRadial" differs from "Polar".
    /// </summary>
    public class _SankeyRadialCoordinateSystemDefinition : _PolarCoordinateSystemDefinition, ISankeyRadialCoordinateSystemDefinition
    {
        public const string _type = "SankeyRadial";
    }

    public class _XyCartesianCoordinateSystemDefinition : _BaseCoordinateSystemDefinition
    {
        public const string _type = "CartesianXy";
    }

    public class _MirrorXyCartesianCoordinateSystemDefinition : _BaseCoordinateSystemDefinition
    {
        public const string _type = "MirrorCartesianXy";
    }

    public class _MirrorRadialCartesianCoordinateSystemDefinition : _BaseCoordinateSystemDefinition
    {
        public const string _type = "MirrorCartesianRadial";
    }
}

using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// How a formula depends on one of its precedent ranges (see <see cref="PrecedentNode"/>).
    /// </summary>
    [Flags]
    public enum PrecedentFlags
    {
        None = 0,
        Adjustable = 0x1,
        AbsoluteReference = 0x2,
        RelativeReference = 0x4,
        SpilledArray = 0x8,
        ValueDependent = 0x10,
        ReferenceOnly = 0x20,
        AffectNoData = 0x40,
        AffectToDependencies = 0x80,
        AnchorCell = 0x100,
        NotAllowRangeDependency = 0x200,
        PartOfLeftFormula = 0x400,
        StructuredDependencies = 0x800,
        DataTable = 0x1000,
        RowVisibility = 0x2000,
        ColumnVisibility = 0x4000,
        NoImplicitIntersection = 0x8000,
        Unknown0x10000 = 0x10000,
        CaseSensitiveReference = 0x20000,
    }
}

/*
 * Describes the report body: its child items, owning report, height, column count, column spacing
 * and style.
 */
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IBody : IReportItemContainer
    {
        IReport ParentReport { get;}

        Length Height { get; } 

        int Columns { get; }

        Length ColumnSpacing { get; }

        IStyle Style { get; }
    }   
}

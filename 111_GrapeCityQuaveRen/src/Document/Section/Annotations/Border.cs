using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
    /// <summary>
    /// Represents circle border.
    /// </summary>
    [ToolboxItem(false)]
    public class BorderCircle : Border
    {
    }

    /// <summary>
    /// Represents rectangle border.
    /// </summary>
    [ToolboxItem(false)]
    public class BorderRectangle : Border
    {
    }
}

using System;
using System.Drawing;

namespace GrapeCity.Framework.Views.Controls
{
    /// <summary>
    /// Content that scrolls inside a ScrollableContainer: the size of all of it, the part of it in
    /// view, and how far the scroll bars and the wheel move it. Written from ScrollableContainer.
    /// </summary>
    internal interface ILogicContent
    {
        Size LogicSize { get; }

        Rectangle LogicViewPort { get; set; }

        event EventHandler LogicSizeChanged;

        event EventHandler LogicViewPortChanged;

        int VerticalLargeChange { get; }

        int VerticalSmallChange { get; }

        int HorizonalLargeChange { get; }

        int HorizonalSmallChange { get; }

        int MouseWheelChange { get; }
    }
}

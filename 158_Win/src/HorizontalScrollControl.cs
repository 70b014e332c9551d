// (GrapeCity.Framework.Forms: no such namespace in the parts; HorizontalScrollBar is GrapeCity.Framework.Views.Controls)
using GrapeCity.Framework.Views.Controls;

using System.Drawing;

internal class HorizontalScrollControl : ControlBase
{
    private HorizontalScrollBar horizontalScrollBar;

    /// <summary>
    /// Initial size is 200 by 21 pixels until the form or caller sets one.
    /// </summary>
    protected override Size DefaultSize => new(200, 21);
}

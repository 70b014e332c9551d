/*
 * Handler signature for toolbox item changes, using plain EventArgs.
 */
using System;

namespace GrapeCity.QuaveRen.Design
{
    public delegate void ToolboxItemChangedEventHandler(object sender, EventArgs e);
}

/*
 * Exposes the width and height of an item, and its size as a SizeF.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal interface IMeasurable
    {
        Single Width { get; }
        Single Height { get; }

        SizeF Size { get; }

    }
}

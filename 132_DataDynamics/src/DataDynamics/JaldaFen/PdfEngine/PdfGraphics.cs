using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

using DataDynamics.GDI;

namespace DataDynamics.JaldaFen.PdfEngine
{
    ///<exclude/>
    internal interface IResourcedImage
    {
        Image Image { get; }
        int InnerResourceKey { get; }
    }

    ///Interface to colored rectangle
    ///<exclude/>
    internal interface IPdfColoredRect
    {
        /// <summary>
        /// Colour and bounds are read-only here, and float fields keep fractional positions.
        /// </summary>
        Color FillColor { get; }
        float X { get; }
        float Y { get; }
        float Width { get; }
        float Height { get; }

    }

    ///Interface to element with fill color
    ///<exclude/>
    internal interface IPdfElementWithFillColor
    {
        /// <summary>
        /// The graphics-state name is settable while the fill colour is read-only, so implementers
        /// must keep whatever name is assigned.
        /// </summary>
        string FillGState { get; set; }
        Color FillColor { get; }
    }

    ///Interface to element with stroke color
    ///<exclude/>
    internal interface IPdfElementWithStrokeColor
    {
        string StrokeGState { get; set; }
        Color StrokeColor { get; }
    }
}

/*
 * Cloneable range between two points, with a settable size and an emptiness test.
 */
namespace VelneNo.Common
{
    using System;
    using System.Drawing;

    internal interface IRange : ICloneable
    {
        // Properties
        Point EndPoint { get; set; }
        bool IsEmpty { get; }
        Point StartPoint { get; set; }
        Size Size { get; set; }
    }
}

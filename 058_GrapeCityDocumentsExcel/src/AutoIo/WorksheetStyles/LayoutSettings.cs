/*
 * Carries a text string, an optional rectangle given as Left, Top, Width and Height, and a
 * read-only list of DataPoint segments. The setters store values as given, with no range or
 * consistency checks, so a negative width or a null list passes through unchanged.
 */
using GrapeCity.Documents.Excel.AutoIo.Styles;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.WorksheetStyles
{
    internal class LayoutSettings
    {
        private string text;
        /// <summary>
        /// Each coordinate is nullable on its own, so a partly set rectangle, for example with Left
        /// set and Width null, can exist.
        /// </summary>
        private double? left;
        private double? top;
        private double? width;
        private double? height;
        /// <summary>
        /// Stored by reference: the read-only interface blocks writes only through this property,
        /// and a caller that keeps the underlying list can still change the segments.
        /// </summary>
        private IReadOnlyList<DataPoint> segments;
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }
        public double? Left
        {
            get
            {
                return left;
            }
            set
            {
                left = value;
            }
        }
        public double? Top
        {
            get
            {
                return top;
            }
            set
            {
                top = value;
            }
        }
        public double? Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }
        public double? Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
            }
        }
        public IReadOnlyList<DataPoint> Segments
        {
            get
            {
                return segments;
            }
            set
            {
                segments = value;
            }
        }
    }
}

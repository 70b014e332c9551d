/*
 * Is a vector icon whose shape comes from a path data string. Setting Data marks the path dirty.
 * When VectorIconElement's InitializeUI then finds it dirty, CreatePath parses the string with
 * PathDataParser and adds each resulting segment to a new GraphicsPath.
 */
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace C1.Framework
{
    internal class PathIconElement : VectorIconElement
    {
        public PathIconElement()
        {
        }

        public PathIconElement(string key)
            : base(key)
        {
        }

        public PathIconElement(C1PathIcon icon)
            : base(icon)
        {
        }

        public PathIconElement(C1PathIcon icon, Style style)
            : base(icon, style)
        {
        }

        private string data;
        public string Data
        {
            get
            {
                return data;
            }
            set
            {
                if (data != value)
                {
                    data = value;
                    SetPathDirty();
                }
            }
        }

        protected override void OnIconChanged(C1Icon icon, PropertyChangedEventArgs e)
        {
            base.OnIconChanged(icon, e);
            var pathIcon = icon as C1PathIcon;
            Data = pathIcon.Data;
        }

        protected override GraphicsPath CreatePath()
        {
            GraphicsPath p = new GraphicsPath();
            // Null or empty Data yields an empty path, and no icon-dirty mark is made.
            if (!string.IsNullOrEmpty(Data))
            {
                foreach (PathSegment item in PathDataParser.Parse(Data))
                {
                    item.AddToPath(p);
                }
                // After the path is rebuilt, the icon is marked dirty so that the next render
                // rasterizes the new shape.
                SetPathDirty(false);
                SetIconDirty();
            }
            return p;
        }
    }
}

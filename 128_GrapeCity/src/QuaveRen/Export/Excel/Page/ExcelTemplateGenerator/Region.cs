using System;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator
{
    /// <summary>
    /// Represents a simple rectangle.
    /// </summary>
    internal sealed class Region : ICloneable
    {
        /// <summary>
        /// Initializes a new empty instance of the <see cref="Region"/> class.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        public Region(int left, int top) : this(left, top, 0, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Region"/> class.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public Region(int left, int top, int width, int height)
        {
            // Stored as edges: width and height become right and bottom, so a negative size flips
            // the edges into order.
            this.left = left;
            right = left + width;
            this.top = top;
            bottom = top + height;

            ValidateCoordinates();
        }

        private int left;
        private int right;
        private int top;
        private int bottom;

        /// <summary>
        /// Moves the region to right.
        /// </summary>
        /// <param name="delta">The delta.</param>
        public void MoveRight(int delta)
        {
            right += delta;
            left += delta;
        }

        /// <summary>
        /// Moves the region down.
        /// </summary>
        /// <param name="delta">The delta.</param>
        public void MoveDown(int delta)
        {
            top += delta;
            bottom += delta;
        }

        /// <summary>
        /// Adds the specified region1.
        /// </summary>
        /// <param name="region1">The first region.</param>
        /// <param name="region2">The second region.</param>
        /// <returns>The region covering tho source.</returns>
        public static Region operator +(Region region1, Region region2)
        {
            return CoverTwo(region1, region2);
        }

        /// <summary>
        /// Smallest region covering both; for example (0,0)-(2,2) and (5,1)-(6,4) gives
        /// (0,0)-(6,4).
        /// </summary>
        private static Region CoverTwo(Region rr1, Region rr2)
        {
            // The object initializer sets Right and Bottom through the setters, after the
            // constructor has started the region at zero size.
            var region = new Region(Math.Min(rr1.Left, rr2.Left), Math.Min(rr1.Top, rr2.Top))
            {
                Right = Math.Max(rr1.Right, rr2.Right),
                Bottom = Math.Max(rr1.Bottom, rr2.Bottom)
            };
            return region;
        }

        /// <summary>
        /// Keeps left &lt;= right and top &lt;= bottom by swapping, so Width and Height are never
        /// negative.
        /// </summary>
        private void ValidateCoordinates()
        {
            if (left > right)
            {
                var temp = right;
                right = left;
                left = temp;
            }

            if (top > bottom)
            {
                var temp = bottom;
                bottom = top;
                top = temp;
            }
        }

        /// <summary>
        /// Gets or sets the left.
        /// </summary>
        /// <value>The left.</value>
        public int Left
        {
            get { return left; }
            // Setting an edge past the opposite one swaps them; for example Left=10 with Right=5
            // gives Left 5 and Right 10.
            set
            {
                left = value;
                ValidateCoordinates();
            }
        }

        /// <summary>
        /// Gets or sets the right.
        /// </summary>
        /// <value>The right.</value>
        public int Right
        {
            get { return right; }
            set
            {
                right = value;
                ValidateCoordinates();
            }
        }

        /// <summary>
        /// Gets or sets the top.
        /// </summary>
        /// <value>The top.</value>
        public int Top
        {
            get { return top; }
            set
            {
                top = value;
                ValidateCoordinates();
            }
        }

        /// <summary>
        /// Gets or sets the bottom.
        /// </summary>
        /// <value>The bottom.</value>
        public int Bottom
        {
            get { return bottom; }
            set
            {
                bottom = value;
                ValidateCoordinates();
            }
        }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        public int Width
        {
            get { return right - left; }
            // A negative width swaps the edges: Left 10 with Width -4 gives Left 6 and Right 10.
            set
            {
                right = left + value;
                ValidateCoordinates();
            }
        }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>
        public int Height
        {
            get { return bottom - top; }
            set
            {
                bottom = top + value;
                ValidateCoordinates();
            }
        }

        #region Implementation of ICloneable

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // Makes a new region from the same edges, so later moves of the clone do not touch
            // this one.
            return new Region(left, top, Width, Height);
        }

        #endregion
    }
}

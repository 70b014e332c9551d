namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.InteropServices;
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

    /// <summary>
    /// Describes the interior of a graphics shape composed of rectangles and paths.
    /// 表示图形形状的内部，该形状由矩形和路径组成。
    /// </summary>
    internal sealed class Region : GdiObject
    {
        /// <summary>
        /// Transform that the Handle getter applies once on the next read and then clears; null or
        /// Unit means the stored region is used as is.
        /// </summary>
        private TransformMatrix _matrix;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Region"/> class with an empty region.
        /// 初始化 <see cref="Region"/> 类的新实例，区域为空。
        /// </summary>
        public Region()
            : this(Rectangle.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Region"/> class with the specified <see cref="Rectangle"/>.
        /// 初始化 <see cref="Region"/> 类的新实例。
        /// </summary>
        /// <param name="rectangle">
        /// <see cref="Rectangle"/> structure that bounds the new region.  
        /// 定义新区域边界的 <see cref="Rectangle"/> 结构。
        /// </param>
        public Region(Rectangle rectangle)
        {
            // CreateHandle throws on a zero handle itself, so this second check only guards a
            // changed helper.
            IntPtr handle = this.CreateHandle(rectangle);

            if (handle == IntPtr.Zero)
            {
                throw new SystemErrorException();
            }

            this.Handle = handle;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Region"/> class with the specified <see cref="RegionData"/>.
        /// 初始化 <see cref="Region"/> 类的新实例。
        /// </summary>
        /// <param name="data"><see cref="RegionData"/> that defines the region.</param>
        public Region(RegionData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException();
            }

            // The buffer is pinned so ExtCreateRegion can read it in place; the pin is released
            // before the result is checked so it is never left pinned.
            GCHandle handle = GCHandle.Alloc(data.Buffer, GCHandleType.Pinned);
            IntPtr pData = handle.AddrOfPinnedObject();
            // A null transform pointer (0) makes GDI build the region from the data with no
            // transform applied.
            IntPtr regionHandle = UnsafeNativeMethods.ExtCreateRegion(0, data.Buffer.Length, pData);

            handle.Free();

            if (regionHandle == IntPtr.Zero)
            {
                throw new SystemErrorException();
            }

            this.Handle = regionHandle;
        }

        /// <summary>
        /// Takes ownership of an existing region handle without checking it; the caller must not
        /// delete it afterwards.
        /// </summary>
        internal Region(IntPtr regionHandle)
        {
            this.Handle = regionHandle;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// GDI treats Right and Bottom as exclusive, so a 10x10 Rectangle at (0,0) covers pixels 0
        /// to 9. Rectangle.Empty gives a region with no area.
        /// </summary>
        private IntPtr CreateHandle(Rectangle rectangle)
        {
            IntPtr handle = UnsafeNativeMethods.CreateRectRgn(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);

            if (handle == IntPtr.Zero)
            {
                throw new SystemErrorException();
            }

            return handle;
        }

        /// <summary>
        /// Gets region data.
        /// </summary>
        /// <returns>The region data.</returns>
        public RegionData GetData()
        {
            return this.GetData(this.Handle);
        }

        /// <summary>
        /// Reads the given handle directly so the Handle getter, which may apply the pending
        /// transform, is not re-entered.
        /// </summary>
        internal RegionData GetData(IntPtr handle)
        {
            // The first call with a null buffer returns only the byte size needed; the second call
            // fills a buffer of exactly that size.
            int result = UnsafeNativeMethods.GetRegionData(handle, 0, null);
            byte[] buffer = new byte[result];

            // A count that differs from the first call means the data could not be copied whole.
            if (result != UnsafeNativeMethods.GetRegionData(handle, result, buffer))
            {
                throw new OutOfMemoryException();
            }

            return new RegionData(buffer);
        }

        /// <summary>
        /// Retrieves a rectangle that encloses this region.
        /// 获取包围此区域的矩形。
        /// </summary>
        /// <returns>
        /// A <see cref="Rectangle"/> structure that encloses this region.
        /// 一个 <see cref="Rectangle"/>，它包围当前区域。
        /// </returns>
        public Rectangle GetBounds()
        {
            NativeMethods.RECT rect = new NativeMethods.RECT();

            rect = default(NativeMethods.RECT);

            // GetRgnBox returns the region type; an empty region maps to Rectangle.Empty instead
            // of whatever box GDI reports.
            if ((int)UnsafeNativeMethods.RegionType.NullRegion == UnsafeNativeMethods.GetRgnBox(this.Handle, ref rect))
            {
                return Rectangle.Empty;
            }

            return Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
        }

        /// <summary>
        /// Builds a temporary rectangle region, combines it in, and always deletes the temporary
        /// handle, even when combining throws.
        /// </summary>
        private void CombineRegion(Rectangle rectangle, int mode)
        {
            // Copy mode is a no-op here.
            if ((int)RegionCombineMode.Copy == mode)
            {
                return;
            }

            IntPtr srcRegionHandle = this.CreateHandle(rectangle);
            Exception error = null;

            try
            {
                this.CombineRegion(srcRegionHandle, mode);
            }
            catch (Exception exAny)
            {
                // The error is kept and rethrown after cleanup; rethrowing with "throw error"
                // resets its stack trace.
                error = exAny;
            }
            finally
            {
                if (srcRegionHandle != IntPtr.Zero)
                {
                    UnsafeNativeMethods.DeleteObject(srcRegionHandle);
                }
            }

            if (error != null)
            {
                throw error;
            }
        }

        private void CombineRegion(IntPtr srcRegionHandle, int mode)
        {
            if ((int)RegionCombineMode.Copy == mode)
            {
                return;
            }

            // Equals is called with an IntPtr, so it resolves to object.Equals and compares this
            // Region object to the handle value.
            if (!this.Equals(srcRegionHandle))
            {
                // The destination is also the first source, so the result replaces this region in
                // place and the handle stays the same.
                int result = UnsafeNativeMethods.CombineRgn(this.Handle, this.Handle, srcRegionHandle, mode);
                if ((int)UnsafeNativeMethods.RegionType.Error == result)
                {
                    throw new SystemErrorException();
                }
            }
        }

        /// <summary>
        /// Updates this <see cref="Region"/> to the portion of the specified rectangle that does not intersect with this <see cref="Region"/>.
        /// 将 <see cref="Region"/> 更新为它的只与被指定矩形路径相交不相同部分。
        /// </summary>
        /// <param name="rectangle">The <see cref="Rectangle"/> structure to exclude from this <see cref="Region"/>.</param>
        public void Complement(Rectangle rectangle)
        {
            // The rectangle becomes a temporary region whose part outside this region is kept.
            using (Region region = new Region(rectangle))
            {
                this.Complement(region);
            }
        }

        /// <summary>
        /// Updates this <see cref="Region"/> to the portion of its interior that does not intersect with the specified <see cref="GdiObject"/>.
        /// 将此 <see cref="Region"/> 更新为它的只与被指定 <see cref="Region"/> 相交不相同部分。
        /// </summary>
        /// <param name="region">A <see cref="Region"/> object to exclude from this region.</param>
        public void Complement(Region region)
        {
            IntPtr thisHandle = this.Handle;
            if ((int)UnsafeNativeMethods.RegionType.Error == UnsafeNativeMethods.CombineRgn(thisHandle, region.Handle, thisHandle, (int)RegionCombineMode.Diff))
            {
                throw new SystemErrorException();
            }
        }

        /// <summary>
        /// Updates this <see cref="Region"/> to the portion of its interior that does not intersect with the specified <see cref="Rectangle"/>.
        /// 将 <see cref="Region"/> 更新为它的只与被指定矩形相交部分。
        /// </summary>
        /// <param name="rectangle">The <see cref="Rectangle"/> structure to intersect with this region.</param>
        public void Intersect(Rectangle rectangle)
        {
            this.CombineRegion(rectangle, (int)RegionCombineMode.And);
        }

        /// <summary>
        /// Updates this <see cref="Region"/> to the portion of its interior that intersects with the specified <see cref="Region"/>.
        /// 将 <see cref="Region"/> 更新为它的只与被指定 <see cref="Region"/> 相交部分。
        /// </summary>
        /// <param name="region">A <see cref="Region"/> object to intersect with this region.</param>
        public void Intersect(Region region)
        {
            this.CombineRegion(region.Handle, (int)RegionCombineMode.And);
        }

        /// <summary>
        /// Updates this <see cref="Region"/> to the portion of its interior that does not intersect with the specified rectangular path.
        /// 将 <see cref="Region"/> 更新为它的不与被指定矩形路径相交部分。
        /// </summary>
        /// <param name="rectangle">The <see cref="Rectangle"/> structure that is to be excluded from this region.</param>
        public void Exclude(Rectangle rectangle)
        {
            this.CombineRegion(rectangle, (int)RegionCombineMode.Diff);
        }

        /// <summary>
        /// Updates this <see cref="Region"/> to the portion of its interior that does not intersect with the specified <see cref="GdiObject"/>.
        /// 将 <see cref="Region"/> 更新为它的不与被指定 <see cref="Region"/> 相交部分。
        /// </summary>
        /// <param name="region">A <see cref="Region"/> object that is to be excluded from this region.</param>
        public void Exclude(Region region)
        {
            this.CombineRegion(region.Handle, (int)RegionCombineMode.Diff);
        }

        /// <summary>
        /// Updates this <see cref="Region"/> to the union of itself and the specified <see cref="Rectangle"/>.
        /// 将 <see cref="Region"/> 更新为它自身及被指定矩形的结合部分。
        /// </summary>
        /// <param name="rectangle">The <see cref="Rectangle"/> structure to unite with this <see cref="Region"/>.</param>
        public void Union(Rectangle rectangle)
        {
            this.CombineRegion(rectangle, (int)RegionCombineMode.Or);
        }

        /// <summary>
        /// Updates this <see cref="Region"/> to the union of itself and the specified <see cref="GdiObject"/>.
        /// 将 <see cref="Region"/> 更新为它自身及被指定 <see cref="Region"/> 的结合部分。
        /// </summary>
        /// <param name="region">A <see cref="Region"/> object to unite with this region.</param>
        public void Union(Region region)
        {
            this.CombineRegion(region.Handle, (int)RegionCombineMode.Or);
        }

        /// <summary>
        /// Updates this <see cref="Region"/> to the union of itself minus their intersection and the specified <see cref="Rectangle"/>.
        /// 将 <see cref="Region"/> 更新为它自身及被指定矩形减去它们交集后的结合部分。
        /// </summary>
        /// <param name="rectangle">The <see cref="Rectangle"/> structure to exclusively unite with this region.</param>
        public void Xor(Rectangle rectangle)
        {
            this.CombineRegion(rectangle, (int)RegionCombineMode.Xor);
        }

        /// <summary>
        /// Updates this Region to the union of itself minus their intersection and the specified <see cref="Gdi.Region"/>.
        /// 将 <see cref="Region"/> 更新为它自身及被指定 <see cref="Region"/> 减去它们交集后的结合部分。
        /// </summary>
        /// <param name="region">A <see cref="Region"/> object to exclusively unite with this region.</param>
        public void Xor(Region region)
        {
            this.CombineRegion(region.Handle, (int)RegionCombineMode.Xor);
        }

        /// <summary>
        /// Determines whether the specified point is contained within this <see cref="Region"/>.
        /// 确定指定点是否包含在此 <see cref="Region"/> 中。
        /// </summary>
        /// <param name="point">The <see cref="Point"/> to test.</param>
        /// <returns>
        /// true if the specified <see cref="Point"/>is visible in this <see cref="Region"/>.
        /// 如果指定的 <see cref="Point"/> 在此 <see cref="Region"/> 中则为true。
        /// </returns>
        public bool IsVisible(Point point)
        {
            return UnsafeNativeMethods.PtInRegion(this.Handle, point.X, point.Y);
        }

        /// <summary>
        /// Determines whether the specified rectangle is contained within this <see cref="Region"/>.
        /// 确定指定矩形是否包含在此 <see cref="Region"/> 中。
        /// </summary>
        /// <param name="rectangle">The <see cref="Rectangle"/> to test.</param>
        /// <returns>
        /// true if the specified <see cref="Rectangle"/> is visible in this <see cref="Region"/>.
        /// 如果指定的 <see cref="Rectangle"/> 在此 <see cref="Region"/> 中则为true。
        /// </returns>
        public bool IsVisible(Rectangle rectangle)
        {
            NativeMethods.RECT rect = new NativeMethods.RECT(rectangle);

            return UnsafeNativeMethods.RectInRegion(this.Handle, ref rect);
        }

        /// <summary>
        /// Tests whether this <see cref="Region"/> is empty.
        /// 判断此 <see cref="Region"/> 是否为空。
        /// </summary>
        /// <returns>
        /// true if the specified <see cref="Region"/>is empty.
        /// 如果此 <see cref="Region"/> 为空，则为 true；否则为 false。
        /// </returns>
        public bool IsEmpty()
        {
            // Relies on GetBounds mapping an empty region to Rectangle.Empty.
            return this.GetBounds() == Rectangle.Empty;
        }

        /// <summary>
        /// Makes this <see cref="Region"/> empty.
        /// 将此 <see cref="Region"/> 更新为空。
        /// </summary>
        public void MakeEmpty()
        {
            // The new handle replaces the old one through the setter, which also clears any
            // pending transform.
            this.Handle = this.CreateHandle(Rectangle.Empty);
        }

        /// <summary>
        /// Offsets the coordinates of this <see cref="Region"/> by the specified amount.
        /// 通过指定的数量偏移此 <see cref="Region"/> 的坐标。
        /// </summary>
        /// <param name="dx">The amount to move this region in the x-axis direction.</param>
        /// <param name="dy">The amount to move this region in the y-axis direction.</param>
        public void Translate(int dx, int dy)
        {
            int result = UnsafeNativeMethods.OffsetRgn(this.Handle, dx, dy);

            if ((int)UnsafeNativeMethods.RegionType.Error == result)
            {
                throw new SystemErrorException();
            }
        }

        /// <summary>
        /// Compares this <see cref="Region"/> to the specified <see cref="Region"/> object to determine whether they are equal.
        /// 比较此 <see cref="Region"/> 与另一 <see cref="Region"/> 对象以确定它们是否相等。
        /// </summary>
        /// <param name="region">The <see cref="Region"/> object to test for equality with this <see cref="Region"/>.</param>
        /// <returns>True if the both objects are equal, otherwise false.</returns>
        public bool Equals(Region region)
        {
            // A null argument raises NullReferenceException here, not ArgumentNullException as the
            // other members do.
            if (region == null)
            {
                throw new NullReferenceException();
            }

            return UnsafeNativeMethods.EqualRgn(region.Handle, this.Handle);
        }

        /// <summary>
        /// Returns a copy of this <see cref="Region"/>.
        /// 获取此 <see cref="Region"/> 的副本。
        /// </summary>
        /// <returns>
        /// A new <see cref="Region"/> that is identical to this <see cref="Region"/>.
        /// 与此 <see cref="Region"/> 相同的新的 <see cref="Region"/>。
        /// </returns>
        public override object Clone()
        {
            // Starts from an empty region, then Copy mode copies this region's shape into it; the
            // second source is ignored in Copy mode.
            IntPtr copyHandle = UnsafeNativeMethods.CreateRectRgn(0, 0, 0, 0);

            UnsafeNativeMethods.CombineRgn(copyHandle, this.Handle, IntPtr.Zero, (int)RegionCombineMode.Copy);

            // The copy owns its own handle. The pending transform is not carried over, because
            // this.Handle here is read from the base and not through the getter.
            return new Region(copyHandle);
        }
        #endregion Methods

        #region Properties

        internal TransformMatrix TransformMatrix
        {
            get
            {
                return this._matrix;
            }

            set
            {
                this._matrix = value;
            }
        }

        /// <summary>
        /// Returns a <see cref="IntPtr"/> representing the handle of this <see cref="Region"/>
        /// </summary>
        public override IntPtr Handle
        {
            get
            {
                // A pending transform is applied lazily on first read. The region is split into
                // its rectangles, each corner is mapped through the inverse matrix, and the
                // resulting quads are unioned back together.
                if (this._matrix != null)
                {
                    if (this._matrix != TransformMatrix.Unit)
                    {
                        IntPtr oldRegionHandle = base.Handle;
                        // The raw base handle is read here, because going through this getter
                        // would recurse into the transform again.
                        Rectangle[] rects = Region.Scan(this, this.GetData(this.InternalHandle));
                        // The matrix is cloned before MakeEmpty, because the setter that MakeEmpty
                        // uses clears _matrix.
                        TransformMatrix tmpMatrix = (TransformMatrix)this._matrix.Clone();

                        this.MakeEmpty();

                        foreach (Rectangle rect in rects)
                        {
                            // Corners are listed in order (top-left, bottom-left, bottom-right,
                            // top-right) so the four points form a simple polygon.
                            Point[] points = new Point[]
                            {
                                rect.Location,
                                new Point(rect.Left, rect.Bottom),
                                new Point(rect.Right, rect.Bottom),
                                new Point(rect.Right, rect.Top)
                            };

                            for (int i = 0; i < 4; i++)
                            {
                                Coordinate coord = (Coordinate)points[i];

                                // The cast back to Point truncates toward zero, so 2.9 becomes 2
                                // and -2.9 becomes -2.
                                points[i] = (Point)tmpMatrix.InverseTransform(coord);
                            }

                            using (Region region = Region.CreatePolygonRegion(points))
                            {
                                this.Union(region);
                            }
                        }

                        // Cleared so later reads return the transformed region without
                        // transforming it again.
                        this._matrix = null;
                    }
                    else
                    {
                        this._matrix = null;
                    }
                }

                return base.Handle;
            }

            protected set
            {
                // Any new handle drops a pending transform, since that transform belonged to the
                // old region.
                this._matrix = null;
                base.Handle = value;
            }
        }

        internal IntPtr InternalHandle
        {
            get
            {
                return base.Handle;
            }
        }
        #endregion Properties

        #region Static methods

        /// <summary>
        /// Returns an array of <see cref="Rectangle"/> structures with <paramref name="region"/>.
        /// 返回 <see cref="Rectangle"/> 结构数组。
        /// </summary>
        /// <param name="region">A <see cref="Region"/> for scanning.</param>
        /// <returns>
        /// An array of <see cref="Rectangle"/> structures.
        /// 一个 <see cref="Rectangle"/> 结构数组。
        /// </returns>
        public static Rectangle[] Scan(Region region)
        {
            if (region == null)
            {
                throw new ArgumentNullException();
            }

            RegionData data = region.GetData();

            return Scan(region, data);
        }

        /// <summary>
        /// The RGNDATA layout is a header followed by headerData.Count RECT entries packed back to
        /// back.
        /// </summary>
        internal static Rectangle[] Scan(Region region, RegionData data)
        {
            if (region == null)
            {
                throw new ArgumentNullException();
            }

            // The buffer stays pinned while raw pointers walk it, and is freed after the loop; an
            // exception inside the loop would leave it pinned.
            GCHandle handle = GCHandle.Alloc(data.Buffer, GCHandleType.Pinned);
            NativeMethods.RGNDATAHEADER headerData = new NativeMethods.RGNDATAHEADER();

            headerData = default(NativeMethods.RGNDATAHEADER);

            IntPtr pData = handle.AddrOfPinnedObject();
            headerData = (NativeMethods.RGNDATAHEADER)Marshal.PtrToStructure(pData, typeof(NativeMethods.RGNDATAHEADER));

            Rectangle[] rects = new Rectangle[headerData.Count];
            IntPtr buffer = pData + Marshal.SizeOf(typeof(NativeMethods.RGNDATAHEADER));

            for (int i = 0; i < headerData.Count; i++)
            {
                NativeMethods.RECT rect = new NativeMethods.RECT();

                rect = default(NativeMethods.RECT);
                rect = (NativeMethods.RECT)Marshal.PtrToStructure(buffer, typeof(NativeMethods.RECT));
                // GDI gives LTRB, which is converted to X, Y, width and height. For example,
                // (2,3,7,9) becomes X=2, Y=3, 5 wide and 6 high.
                rects[i] = new Rectangle(rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top);

                buffer = buffer + Marshal.SizeOf(typeof(NativeMethods.RECT));
            }

            handle.Free();

            return rects;
        }
        #endregion Static methods
        #region Conversion

        /// <summary>
        /// Creates a <see cref="Region"/> from a GDI+ <see cref="System.Drawing.Region"/>.
        /// 提供从 GDI+ <see cref="System.Drawing.Region"/> 创建 <see cref="Region"/> 的方法。
        /// </summary>
        /// <param name="gdiplusRegion">A GDI+ <see cref="System.Drawing.Region"/>.</param>
        /// <returns>A GDI <see cref="Region"/>.</returns>
        public static Region FromGdiplusRegion(System.Drawing.Region gdiplusRegion)
        {
            if (gdiplusRegion == null)
            {
                throw new ArgumentNullException();
            }

            // GetHrgn needs a Graphics for its world transform; a 1x1 bitmap gives an
            // untransformed one.
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                // GetHrgn returns a new handle, which this Region then owns.
                return new Region(gdiplusRegion.GetHrgn(graphics));
            }
        }

        /// <summary>
        /// Converts a <see cref="Region"/> to a GDI+ <see cref="System.Drawing.Region"/>.
        /// </summary>
        /// <param name="region">A <see cref="Region"/>.</param>
        /// <returns>A GDI+ <see cref="System.Drawing.Region"/>.</returns>
        public static System.Drawing.Region ToGdiplusRegion(Region region)
        {
            if (region == null)
            {
                throw new ArgumentNullException();
            }

            // FromHrgn copies the region, so this Region keeps its own handle. Reading Handle
            // first applies any pending transform.
            return System.Drawing.Region.FromHrgn(region.Handle);
        }
        #endregion Conversion

        #region Additional GDI functions

        /// <summary>
        /// Enables you to create a round-cornered rectangular region with a single call.
        /// </summary>
        /// <param name="rectangle">The <see cref="Rectangle"/> to be rounded.</param>
        /// <param name="ellipseWidth">The width of the ellipse used to define the rounded corners.</param>
        /// <param name="ellipseHeight">The height of the ellipse used to define the rounded corners.</param>
        /// <returns>The returned <see cref="Region"/>.</returns>
        /// <overloads>
        /// Creates a geometric region.
        /// 创建几何区域。
        /// </overloads>
        public static Region CreateRoundedRectangleRegion(Rectangle rectangle, int ellipseWidth, int ellipseHeight)
        {
            IntPtr handle = UnsafeNativeMethods.CreateRoundRectRgn(rectangle.X, rectangle.Y, rectangle.Right, rectangle.Bottom, ellipseWidth, ellipseHeight);

            if (handle == IntPtr.Zero)
            {
                throw new SystemErrorException();
            }

            return new Region(handle);
        }

        /// <summary>
        /// Creates a <see cref="Region"/> bounded by the specified <see cref="Rectangle"/>.
        /// </summary>
        /// <param name="rectangle">A bounding <see cref="Rectangle"/>.</param>
        /// <returns>The returned <see cref="Region"/>.</returns>
        public static Region CreateEllipseRegion(Rectangle rectangle)
        {
            NativeMethods.RECT rect = new NativeMethods.RECT(rectangle);
            IntPtr handle = UnsafeNativeMethods.CreateEllipticRgnIndirect(ref rect);

            if (handle == IntPtr.Zero)
            {
                throw new SystemErrorException();
            }

            return new Region(handle);
        }

        /// <summary>
        /// Creates a pie <see cref="Region"/> that represents the interior of a partial <see cref="Rectangle"/>.
        /// </summary>
        /// <param name="rectangle">A bounding <see cref="Rectangle"/>.</param>
        /// <param name="startAngle">
        /// The starting angle for this pie, measured in degrees clockwise from the x-axis.
        /// </param>
        /// <param name="sweepAngle">
        /// A value of -360 or greater, or equal to, 360.
        /// The path continues from the start angle to sweepAngle degrees clockwise(if sweepAngle is positive) or counterclockwise (if sweepAngle is negative).
        /// </param>
        /// <returns>The returned <see cref="Region"/>.</returns>
        public static Region CreatePieRegion(Rectangle rectangle, float startAngle, float sweepAngle)
        {
            return CreateChordOrPieRegion(rectangle, startAngle, sweepAngle, true);
        }

        /// <summary>
        /// Builds the whole ellipse, then intersects it with a polygon made from the center (pie
        /// only), the point where the start ray meets the bounding box, the box corners the sweep
        /// passes, and the end ray point.
        /// </summary>
        private static Region CreateChordOrPieRegion(Rectangle rectangle, float startAngle, float sweepAngle, bool isPie)
        {
            const float pi2 = (float)(Math.PI * 2.0d);
            const float pi = (float)Math.PI;
            Region region = Region.CreateEllipseRegion(rectangle);

            // Angles arrive in degrees and are converted to radians, since all later math uses
            // radians.
            startAngle = (float)(startAngle * Math.PI / 180.0d);
            sweepAngle = (float)(sweepAngle * Math.PI / 180.0d);

            // Filters over or equal to a circular angle.
            if (Math.Abs(sweepAngle) >= pi2)
            {
                return region;
            }

            // Normalizes the two angles.
            startAngle = startAngle % pi2;
            if (startAngle < 0)
            {
                startAngle = startAngle + pi2;
            }

            // For example, start 350° plus sweep 30° gives an end of 20° after wrapping.
            float endAngle = (startAngle + sweepAngle) % (pi2);

            if (endAngle < 0)
            {
                endAngle = endAngle + pi2;
            }

            List<PointF> points = new List<PointF>();

            float radiusX = rectangle.Width / 2f;
            float radiusY = rectangle.Height / 2f;
            PointF center = new PointF(rectangle.X + radiusX, rectangle.Y + radiusY);

            if (isPie)
            {
                points.Add(center);
            }

            // Even slots are never read as corners. The odd slots 1, 3, 5 and 7 hold the box
            // corners in clockwise order in screen coordinates, starting at bottom-right.
            PointF[] boundaryPoints = new PointF[]
            {
                PointF.Empty,
                new PointF(center.X + radiusX, center.Y + radiusY),
                PointF.Empty,
                new PointF(center.X - radiusX, center.Y + radiusY),
                PointF.Empty,
                new PointF(center.X - radiusX, center.Y - radiusY),
                PointF.Empty,
                new PointF(center.X + radiusX, center.Y - radiusY)
            };

            // Parts 0, 2, 4 and 6 are the right, bottom, left and top edges of the box; the odd
            // parts are the exact corner directions.
            int startPart = GetPart(rectangle, startAngle);
            int endPart = GetPart(rectangle, endAngle);

            // Exchanges part and angle when sweepAngle < 0.
            if (sweepAngle < 0)
            {
                int temp = startPart;

                startPart = endPart;
                endPart = temp;

                float temp2 = startAngle;

                startAngle = endAngle;
                endAngle = temp2;
            }

            switch (startPart)
            {
                case 0:
                    // Ray meets the right edge: y = cy + tan(a)*rx.
                    points.Add(new PointF(center.X + radiusX, (center.Y + ((float)Math.Tan(startAngle) * radiusX))));
                    break;

                case 2:
                    // Ray meets the bottom edge: x = cx + cot(a)*ry.
                    points.Add(new PointF(center.X + ((float)(Math.Cos(startAngle) / Math.Sin(startAngle)) * radiusY), (center.Y + radiusY)));
                    break;

                case 4:
                    points.Add(new PointF(center.X - radiusX, (center.Y - ((float)Math.Tan(startAngle) * radiusX))));
                    break;

                case 6:
                    points.Add(new PointF(center.X - ((float)(Math.Cos(startAngle) / Math.Sin(startAngle)) * radiusY), (center.Y - radiusY)));
                    break;
            }

            if (startPart == endPart)
            {
                // Sweep is never negative after the swap only in the loop logic; compared with pi,
                // a short arc in one part adds no more than its own corner, while a long arc wraps
                // through every corner.
                if (Math.Abs(sweepAngle) < pi)
                {
                    if (startPart % 2 != 0)
                    {
                        points.Add(boundaryPoints[startPart]);
                    }
                }
                else
                {
                    for (int i = startPart; i < boundaryPoints.Length; i++)
                    {
                        if (i % 2 != 0)
                        {
                            points.Add(boundaryPoints[i]);
                        }
                    }

                    for (int i = 0; i < endPart; i++)
                    {
                        if (i % 2 != 0)
                        {
                            points.Add(boundaryPoints[i]);
                        }
                    }
                }
            }
            else
            {
                if (startPart < endPart)
                {
                    for (int i = startPart; i <= endPart; i++)
                    {
                        if (i % 2 != 0)
                        {
                            points.Add(boundaryPoints[i]);
                        }
                    }
                }
                else
                {
                    for (int i = startPart; i < boundaryPoints.Length; i++)
                    {
                        if (i % 2 != 0)
                        {
                            points.Add(boundaryPoints[i]);
                        }
                    }

                    for (int i = 0; i <= endPart; i++)
                    {
                        if (i % 2 != 0)
                        {
                            points.Add(boundaryPoints[i]);
                        }
                    }
                }
            }

            switch (endPart)
            {
                case 0:
                    points.Add(new PointF(center.X + radiusX, (center.Y + ((float)Math.Tan(endAngle) * radiusX))));
                    break;

                case 2:
                    points.Add(new PointF(center.X + ((float)(Math.Cos(endAngle) / Math.Sin(endAngle)) * radiusY), (center.Y + radiusY)));
                    break;

                case 4:
                    points.Add(new PointF(center.X - radiusX, (center.Y - ((float)Math.Tan(endAngle) * radiusX))));
                    break;

                case 6:
                    points.Add(new PointF(center.X - ((float)(Math.Cos(endAngle) / Math.Sin(endAngle)) * radiusY), (center.Y - radiusY)));
                    break;
            }

            Point[] calcPoints = new Point[points.Count];

            for (int i = 0; i < points.Count; i++)
            {
                // Fractional points are truncated to whole pixels before the polygon is built.
                calcPoints[i] = new Point((int)points[i].X, (int)points[i].Y);
            }

            // Alternate fill is used so the polygon built from these ordered points fills as a
            // simple shape.
            using (Region polygonRegion = Region.CreatePolygonRegion(calcPoints, DeviceContexts.PolyFillMode.Alternate))
            {
                region.Intersect(polygonRegion);
            }

            return region;
        }

        /// <summary>
        /// Classifies an angle by which bounding-box edge its ray hits. The split angle is
        /// atan(ry/rx); for a 200x100 box that is atan(0.5), about 26.6°.
        /// </summary>
        private static int GetPart(Rectangle rectangle, float angle)
        {
            const float pi2 = (float)(Math.PI * 2.0d);
            const float pi = (float)(Math.PI);

            angle = angle % pi2;
            if (angle < 0)
            {
                angle = angle + pi2;
            }

            float radiusX = rectangle.Width / 2f;
            float radiusY = rectangle.Height / 2f;
            PointF center = new PointF(rectangle.X + radiusX, rectangle.Y + radiusY);

            // A zero width gives a split angle of 0, which avoids dividing by zero.
            float angle14 = radiusX == 0 ? 0.0f : (float)Math.Atan(radiusY / radiusX);

            if (angle < angle14)
            {
                return 0;
            }

            // Exact float equality means corner parts are hit only when the angle matches exactly.
            if (angle == angle14)
            {
                return 1;
            }

            if (angle > angle14 && angle < pi - angle14)
            {
                return 2;
            }

            if (angle == pi - angle14)
            {
                return 3;
            }

            if (angle > pi - angle14 && angle < pi + angle14)
            {
                return 4;
            }

            if (angle == pi + angle14)
            {
                return 5;
            }

            if (angle > pi + angle14 && angle < pi2 - angle14)
            {
                return 6;
            }

            if (angle == pi2 - angle14)
            {
                return 7;
            }

            // Angles between 2π minus the split and 2π wrap back onto the right edge.
            return 0;
        }

        /// <summary>
        /// Creates a <see cref="Region"/> that is the interior of a partial rectangle and an imaginary line.
        /// </summary>
        /// <param name="rectangle">A bounding <see cref="Rectangle"/>.</param>
        /// <param name="startAngle">
        /// The starting angle for this chord, measured in degrees clockwise from the x-axis.
        /// </param>
        /// <param name="sweepAngle">
        /// A value of -360 or greater, or equal to, 360.
        /// The path continues from the start angle to sweepAngle degrees clockwise(if sweepAngle is positive) or counterclockwise (if sweepAngle is negative).
        /// </param>
        /// <returns>The returned <see cref="Region"/>.</returns>
        public static Region CreateChordRegion(Rectangle rectangle, float startAngle, float sweepAngle)
        {
            return CreateChordOrPieRegion(rectangle, startAngle, sweepAngle, false);
        }

        /// <summary>
        /// Creates a <see cref="Region"/> that consists of the interior of the polygon.
        /// </summary>
        /// <param name="polygonPoints">
        /// An array of <see cref="Point"/> structures that represent the vertices of the polygon.
        /// </param>
        /// <returns>The <see cref="Region"/>.</returns>
        public static Region CreatePolygonRegion(Point[] polygonPoints)
        {
            return CreatePolygonRegion(polygonPoints, DeviceContexts.PolyFillMode.Winding);
        }

        /// <summary>
        /// Creates a <see cref="Region"/> that consists of the interior of the polygon.
        /// </summary>
        /// <param name="polygonPoints">
        /// An array of <see cref="Point"/> structures that represent the vertices of the polygon.
        /// </param>
        /// <param name="polyFillMode">
        /// A value from <see cref="DeviceContexts.PolyFillMode"/> constant that determines the method used to fill the region.
        /// </param>
        /// <returns>The <see cref="Region"/>.</returns>
        public static Region CreatePolygonRegion(Point[] polygonPoints, DeviceContexts.PolyFillMode polyFillMode)
        {
            return new Region(CreatePolygonRegionHandle(polygonPoints, polyFillMode));
        }

        /// <summary>
        /// Points are copied into the native POINT layout that CreatePolygonRgn expects. A null
        /// array throws before any call is made.
        /// </summary>
        internal static IntPtr CreatePolygonRegionHandle(Point[] polygonPoints, DeviceContexts.PolyFillMode polyFillMode)
        {
            NativeMethods.POINT[] points = new NativeMethods.POINT[polygonPoints.Length];

            for (int i = 0; i < polygonPoints.Length; i++)
            {
                points[i] = new NativeMethods.POINT(polygonPoints[i].X, polygonPoints[i].Y);
            }

            IntPtr handle = UnsafeNativeMethods.CreatePolygonRgn(points, points.Length, (int)polyFillMode);

            if (handle == IntPtr.Zero)
            {
                throw new SystemErrorException();
            }

            return handle;
        }
        #endregion Additional GDI functions
    }
}

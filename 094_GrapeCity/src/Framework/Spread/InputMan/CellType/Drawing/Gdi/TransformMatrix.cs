namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    using System;
    using GrapeCity.Framework.Spread.InputMan.CellType.Mathematics;
    using Math = System.Math;
    using DGdi = System.Drawing.Drawing2D;

    /// <summary>
    /// Represents a 3x3 affine matrix.
    /// 提供坐标变换矩阵。
    /// </summary>
    internal sealed class TransformMatrix : Matrix<float>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformMatrix"/> class.
        /// </summary>
        /// <remarks>
        /// [1, 0, 0]
        /// [0, 1, 0]
        /// [0, 0, 1]
        /// </remarks>
        public TransformMatrix()
        {
            this._data = new float[,]
            {
                { 1, 0, 0 },
                { 0, 1, 0 },
                { 0, 0, 1 },
            };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformMatrix"/> class.
        /// </summary>
        /// <param name="m11">Row 1 Column 1 parameter.</param>
        /// <param name="m12">Row 1 Column 2 parameter.</param>
        /// <param name="m21">Row 2 Column 1 parameter.</param>
        /// <param name="m22">Row 2 Column 2 parameter.</param>
        /// <param name="dx">Row 3 Column 1 parameter.</param>
        /// <param name="dy">Row 3 Column 2 parameter.</param>
        /// <remarks>
        /// [m11, m12, 0]
        /// [m21, m22, 0]
        /// [ dx,  dy, 1]
        /// </remarks>
        public TransformMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
        {
            this._data = new float[,]
            {
                { m11, m12, 0 },
                { m21, m22, 0 },
                {  dx,  dy, 1 },
            };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformMatrix"/> class.
        /// </summary>
        /// <param name="dx">Row 3 Column 1 parameter.</param>
        /// <param name="dy">Row 3 Column 2 parameter.</param>
        /// <remarks>
        /// [1,  0, 0]
        /// [0,  1, 0]
        /// [dx, dy 1]
        /// </remarks>
        public TransformMatrix(float dx, float dy)
        {
            this._data = new float[,]
            {
                { 1, 0, 0 },
                { 0, 1, 0 },
                { dx, dy, 1 },
            };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformMatrix"/> class.
        /// </summary>
        /// <param name="m11">Row 1 Column 1 parameter.</param>
        /// <param name="m12">Row 1 Column 2 parameter.</param>
        /// <param name="m21">Row 2 Column 1 parameter.</param>
        /// <param name="m22">Row 2 Column 2 parameter.</param>
        /// <remarks>
        /// [m11, m12, 0]
        /// [m21, m22, 0]
        /// [  0,   0, 1]
        /// </remarks>
        public TransformMatrix(float m11, float m12, float m21, float m22)
        {
            this._data = new float[,]
            {
                { m11, m12, 0 },
                { m21, m22, 0 },
                {  0,  0,  1 },
            };
        }
        #endregion Constructors

        #region Transformation properties in affine matrix

        /// <summary>
        /// Gets or sets Row 1 Column 1 parameter.
        /// </summary>
        public float M11
        {
            get
            {
                return this[0, 0];
            }

            set
            {
                this[0, 0] = value;
            }
        }

        /// <summary>
        /// Gets or sets Row 1 Column 2 parameter.
        /// </summary>
        public float M12
        {
            get
            {
                return this[0, 1];
            }

            set
            {
                this[0, 1] = value;
            }
        }

        /// <summary>
        /// Gets or sets Row 2 Column 1 parameter.
        /// </summary>
        public float M21
        {
            get
            {
                return this[1, 0];
            }

            set
            {
                this[1, 0] = value;
            }
        }

        /// <summary>
        /// Gets or sets Row 2 Column 2 parameter.
        /// </summary>
        public float M22
        {
            get
            {
                return this[1, 1];
            }

            set
            {
                this[1, 1] = value;
            }
        }

        /// <summary>
        /// Gets or sets Row 3 Column 1 parameter.
        /// </summary>
        public float Dx
        {
            get
            {
                return this[2, 0];
            }

            set
            {
                this[2, 0] = value;
            }
        }

        /// <summary>
        /// Gets or sets Row 3 Column 2 parameter.
        /// </summary>
        public float Dy
        {
            get
            {
                return this[2, 1];
            }

            set
            {
                this[2, 1] = value;
            }
        }
        #endregion Transformation properties in affine matrix
        #region Transformation

        /// <summary>
        /// Appends a clockwise rotation to this <see cref="TransformMatrix"/>.
        /// </summary>
        /// <param name="angle">The angle of rotation in degrees.</param>
        public void Rotate(float angle)
        {
            this.Rotate(angle, TransformOrder.Append);
        }

        /// <summary>
        /// Appends a translation to this <see cref="TransformMatrix"/>.
        /// This matrix is updated to represent the composite transformation.
        /// </summary>
        /// <param name="offsetX">The X translation of the composite transformation.</param>
        /// <param name="offsetY">The Y translation of the composite transformation.</param>
        public void Translate(float offsetX, float offsetY)
        {
            this.Translate(offsetX, offsetY, TransformOrder.Append);
        }

        /// <summary>
        /// Appends a scaling to this <see cref="TransformMatrix"/>.
        /// </summary>
        /// <param name="scaleX">The X scaling of the Composite transformation.</param>
        /// <param name="scaleY">The Y scaling of the Composite transformation.</param>
        public void Scale(float scaleX, float scaleY)
        {
            this.Scale(scaleX, scaleY, TransformOrder.Append);
        }

        /// <summary>
        /// Appends a shearing transformation to this <see cref="TransformMatrix"/>.
        /// </summary>
        /// <param name="shearX">The X shearing parameter.</param>
        /// <param name="shearY">The Y shearing parameter.</param>
        public void Shear(float shearX, float shearY)
        {
            this.Shear(shearX, shearY, TransformOrder.Append);
        }

        /// <summary>
        /// Appends a X-axis reflection to this <see cref="TransformMatrix"/>.
        /// </summary>
        public void XAxisReflect()
        {
            this.XAxisReflect(TransformOrder.Append);
        }

        /// <summary>
        /// Appends a Y-axis reflection to this <see cref="TransformMatrix"/>.
        /// </summary>
        public void YAxisReflect()
        {
            this.YAxisReflect(TransformOrder.Append);
        }

        /// <summary>
        /// Appends a slash reflection to this <see cref="TransformMatrix"/>.
        /// </summary>
        public void SlashReflect()
        {
            this.SlashReflect(TransformOrder.Append);
        }

        /// <summary>
        /// Appends a backslash reflection to this <see cref="TransformMatrix"/>.
        /// </summary>
        public void BackslashReflect()
        {
            this.BackslashReflect(TransformOrder.Append);
        }

        /// <summary>
        /// Appends a clockwise rotation to this <see cref="TransformMatrix"/>.
        /// This method prepends or appends the specified rotation depending on the specified <see cref="TransformOrder"/>.
        /// </summary>
        /// <param name="angle">The angle of rotation in degrees.</param>
        /// <param name="order">
        /// A <see cref="TransformOrder"/> that specifies whether to append or prepend the rotation.
        /// </param>
        public void Rotate(float angle, TransformOrder order)
        {
            angle = angle * (float)Math.PI / 180.0f;

            float sin = (float)Math.Sin(angle);
            float cos = (float)Math.Cos(angle);
            // With row vectors and y pointing down, this turns points clockwise on screen; a 90°
            // turn maps (1,0) to (0,1).
            TransformMatrix matrix = new TransformMatrix(cos, sin, -sin, cos);

            if (order == TransformOrder.Prepend)
            {
                // Prepend multiplies the new matrix on the left, so it applies to points before
                // the existing transform; Append applies it after.
                this.LeftMultiply(matrix);
            }
            else
            {
                this.RightMultiply(matrix);
            }
        }

        /// <summary>
        /// Appends the specified translation vector (offsetX and offsetY) to this <see cref="TransformMatrix"/>.
        /// This method prepends or appends the specified translation depending on the specified <see cref="TransformOrder"/>.
        /// </summary>
        /// <param name="offsetX">The X translation of the composite transformation.</param>
        /// <param name="offsetY">The Y translation of the composite transformation.</param>
        /// <param name="order">
        /// A <see cref="TransformOrder"/> that specifies whether to append or prepend the translation.
        /// </param>
        public void Translate(float offsetX, float offsetY, TransformOrder order)
        {
            TransformMatrix matrix = new TransformMatrix(offsetX, offsetY);

            if (order == TransformOrder.Prepend)
            {
                this.LeftMultiply(matrix);
            }
            else
            {
                this.RightMultiply(matrix);
            }
        }

        /// <summary>
        /// Appends the specified scale vector to this <see cref="TransformMatrix"/> using the specified order.
        /// This method prepends or appends the specified scaling depending on the specified <see cref="TransformOrder"/>.
        /// </summary>
        /// <param name="scaleX">The X scaling of the Composite transformation.</param>
        /// <param name="scaleY">The Y scaling of the Composite transformation.</param>
        /// <param name="order">
        /// A <see cref="TransformOrder"/> that specifies whether to append or prepend the scaling.
        /// </param>
        public void Scale(float scaleX, float scaleY, TransformOrder order)
        {
            TransformMatrix matrix = new TransformMatrix(scaleX, 0, 0, scaleY);

            if (order == TransformOrder.Prepend)
            {
                this.LeftMultiply(matrix);
            }
            else
            {
                this.RightMultiply(matrix);
            }
        }

        /// <summary>
        /// Appends the specified shear vector to this <see cref="TransformMatrix"/> using the specified order.
        /// This method prepends or appends the specified shearing depending on the specified <see cref="TransformOrder"/>.
        /// </summary>
        /// <param name="shearX">The X shearing parameter.</param>
        /// <param name="shearY">The Y shearing parameter.</param>
        /// <param name="order">
        /// A <see cref="TransformOrder"/> that specifies whether to append or prepend the shearing.
        /// </param>
        public void Shear(float shearX, float shearY, TransformOrder order)
        {
            // The diagonal is one, so this matrix keeps the existing scale and adds shear to it:
            // (x,y) becomes (x + shearX*y, shearY*x + y).
            TransformMatrix matrix = new TransformMatrix(1, shearY, shearX, 1);

            if (order == TransformOrder.Prepend)
            {
                this.LeftMultiply(matrix);
            }
            else
            {
                this.RightMultiply(matrix);
            }
        }

        /// <summary>
        /// Appends a X-axis reflection to this <see cref="TransformMatrix"/>.
        /// This method prepends or appends the specified reflection depending on the specified <see cref="TransformOrder"/>.
        /// </summary>
        /// <param name="order">
        /// A <see cref="TransformOrder"/> that specifies whether to append or prepend the reflection.
        /// </param>
        public void XAxisReflect(TransformOrder order)
        {
            TransformMatrix matrix = new TransformMatrix(1, 0, 0, -1);

            if (order == TransformOrder.Prepend)
            {
                this.LeftMultiply(matrix);
            }
            else
            {
                this.RightMultiply(matrix);
            }
        }

        /// <summary>
        /// Appends a Y-axis reflection to this <see cref="TransformMatrix"/>.
        /// This method prepends or appends the specified reflection depending on the specified <see cref="TransformOrder"/>.
        /// </summary>
        /// <param name="order">
        /// A <see cref="TransformOrder"/> that specifies whether to append or prepend the reflection.
        /// </param>
        public void YAxisReflect(TransformOrder order)
        {
            TransformMatrix matrix = new TransformMatrix(-1, 0, 0, 1);

            if (order == TransformOrder.Prepend)
            {
                this.LeftMultiply(matrix);
            }
            else
            {
                this.RightMultiply(matrix);
            }
        }

        /// <summary>
        /// Appends a slash reflection to this <see cref="TransformMatrix"/>.
        /// This method prepends or appends the specified reflection depending on the specified <see cref="TransformOrder"/>.
        /// </summary>
        /// <param name="order">
        /// A <see cref="TransformOrder"/> that specifies whether to append or prepend the reflection.
        /// </param>
        public void SlashReflect(TransformOrder order)
        {
            TransformMatrix matrix = new TransformMatrix(0, 1, 1, 0);

            if (order == TransformOrder.Prepend)
            {
                this.LeftMultiply(matrix);
            }
            else
            {
                this.RightMultiply(matrix);
            }
        }

        /// <summary>
        /// Appends a backslash reflection to this <see cref="TransformMatrix"/>.
        /// This method prepends or appends the specified reflection depending on the specified <see cref="TransformOrder"/>.
        /// </summary>
        /// <param name="order">
        /// A <see cref="TransformOrder"/> that specifies whether to append or prepend the reflection.
        /// </param>
        public void BackslashReflect(TransformOrder order)
        {
            TransformMatrix matrix = new TransformMatrix(0, -1, -1, 0);

            if (order == TransformOrder.Prepend)
            {
                this.LeftMultiply(matrix);
            }
            else
            {
                this.RightMultiply(matrix);
            }
        }

        /// <summary>
        /// Transforms x and y coordinates with the specified <see cref="TransformMatrix"/>.
        /// </summary>
        /// <param name="value"><see cref="Coordinate"/> to transform with the <see cref="TransformMatrix"/>.</param>
        /// <returns>The transformed <see cref="Coordinate"/>.</returns>
        public Coordinate Transform(Coordinate value)
        {
            // x' = x*M11 + y*M21 + Dx and y' = x*M12 + y*M22 + Dy. For example, a translation by
            // (5,7) maps (1,1) to (6,8).
            return new Coordinate((value.X * this.M11) + (value.Y * this.M21) + this.Dx,
                (value.X * this.M12) + (value.Y * this.M22) + this.Dy);
        }

        /// <summary>
        /// Inverse transforms x and y coordinates with the specified <see cref="TransformMatrix"/>.
        /// </summary>
        /// <param name="value"><see cref="Coordinate"/> to inverse transform with the <see cref="TransformMatrix"/>.</param>
        /// <returns>The inverse transformed <see cref="Coordinate"/>.</returns>
        public Coordinate InverseTransform(Coordinate value)
        {
            // The 2x2 determinant. A singular matrix (determinant 0) gives infinities or NaN
            // instead of an exception.
            float denominator = (this.M11 * this.M22) - (this.M12 * this.M21);

            return new Coordinate(((value.X - this.Dx) * this.M22 - (value.Y - this.Dy) * this.M21) / denominator,
                ((value.Y - this.Dy) * this.M11 - (value.X - this.Dx) * this.M12) / denominator);
        }

        /// <summary>
        ///  Appends the specified <see cref="Reflector"/> rotation around the specified <see cref="Coordinate"/>.
        /// </summary>
        /// <param name="point"><see cref="Coordinate"/> to rotate.</param>
        /// <param name="angle">The rotation in degrees.</param>
        public void RotateAt(Coordinate point, float angle)
        {
            this.RotateAt(point, angle, TransformOrder.Append);
        }

        /// <summary>
        /// Appends the specified <see cref="Reflector"/> reflection about the axis defined by two points.
        /// </summary>
        /// <param name="startPoint">The <see cref="Coordinate"/> of first point on the axis.</param>
        /// <param name="endPoint">The <see cref="Coordinate"/> of second point on the axis.</param>
        public void ReflectAt(Coordinate startPoint, Coordinate endPoint)
        {
            this.ReflectAt(startPoint, endPoint, TransformOrder.Append);
        }

        /// <summary>
        /// Appends the specified <see cref="Reflector"/> scale around the specified <see cref="Coordinate"/>.
        /// </summary>
        /// <param name="point"><see cref="Coordinate"/> to scale.</param>
        /// <param name="scaleX">The X scaling of the Composite transformation.</param>
        /// <param name="scaleY">The Y scaling of the Composite transformation.</param>
        public void ScaleAt(Coordinate point, float scaleX, float scaleY)
        {
            this.ScaleAt(point, scaleX, scaleY, TransformOrder.Append);
        }

        /// <summary>
        /// Appends the specified <see cref="Reflector"/> rotation around the specified <see cref="Coordinate"/>
        /// with the specified <see cref="TransformOrder"/>.
        /// </summary>
        /// <param name="point"><see cref="Coordinate"/> to rotate.</param>
        /// <param name="angle">The rotation in degrees.</param>
        /// <param name="order">
        /// A <see cref="TransformOrder"/> that specifies whether to append or prepend the <see cref="Reflector"/> rotation.
        /// </param>
        public void RotateAt(Coordinate point, float angle, TransformOrder order)
        {
            // With Prepend each step lands before the previous one, so the calls are written in
            // reverse; points are still moved to the origin, rotated, then moved back.
            if (order == TransformOrder.Prepend)
            {
                this.Translate(point.X, point.Y, order);
                this.Rotate(angle, order);
                this.Translate(-point.X, -point.Y, order);
            }
            else
            {
                this.Translate(-point.X, -point.Y, order);
                this.Rotate(angle, order);
                this.Translate(point.X, point.Y, order);
            }
        }

        /// <summary>
        /// Appends the specified <see cref="Reflector"/> reflection about the axis defined by two points
        /// with the specified <see cref="TransformOrder"/>.
        /// </summary>
        /// <param name="startPoint">The <see cref="Coordinate"/> of first point on the axis.</param>
        /// <param name="endPoint">The <see cref="Coordinate"/> of second point on the axis.</param>
        /// <param name="order">
        /// A <see cref="TransformOrder"/> that specifies whether to append or prepend the <see cref="Reflector"/> reflection.
        /// </param>
        public void ReflectAt(Coordinate startPoint, Coordinate endPoint, TransformOrder order)
        {
            // Atan gives only -90° to 90°, which is enough because an axis has no direction. A
            // vertical axis is special-cased to avoid dividing by zero.
            float angle = endPoint.X == startPoint.X ? 90.0f :
                (float)(Math.Atan((endPoint.Y - startPoint.Y) / (endPoint.X - startPoint.X)) * 180.0d / Math.PI);

            if (order == TransformOrder.Prepend)
            {
                // The axis is turned onto the x-axis, reflected there, then turned back and moved
                // back; the calls are in reverse for Prepend, as in RotateAt.
                this.Translate(startPoint.X, startPoint.Y, order);
                this.Rotate(angle, order);
                this.XAxisReflect(order);
                this.Rotate(-angle, order);
                this.Translate(-startPoint.X, -startPoint.Y, order);
            }
            else
            {
                this.Translate(-startPoint.X, -startPoint.Y, order);
                this.Rotate(-angle, order);
                this.XAxisReflect(order);
                this.Rotate(angle, order);
                this.Translate(startPoint.X, startPoint.Y, order);
            }
        }

        /// <summary>
        /// Appends the specified <see cref="Reflector"/> scale around the specified <see cref="Coordinate"/>
        /// with the specified <see cref="TransformOrder"/>.
        /// </summary>
        /// <param name="point"><see cref="Coordinate"/> to scale.</param>
        /// <param name="scaleX">The X scaling of the Composite transformation.</param>
        /// <param name="scaleY">The Y scaling of the Composite transformation.</param>
        /// <param name="order">A <see cref="TransformOrder"/> that specifies whether to append or prepend the <see cref="Reflector"/> scale.</param>
        public void ScaleAt(Coordinate point, float scaleX, float scaleY, TransformOrder order)
        {
            if (order == TransformOrder.Prepend)
            {
                this.Translate(point.X, point.Y, order);
                this.Scale(scaleX, scaleY, order);
                this.Translate(-point.X, -point.Y, order);
            }
            else
            {
                this.Translate(-point.X, -point.Y, order);
                this.Scale(scaleX, scaleY, order);
                this.Translate(point.X, point.Y, order);
            }
        }

        /// <summary>
        /// Converts the specified <see cref="TransformMatrix"/> to a <see cref="DGdi.Matrix"/>.
        /// </summary>
        /// <param name="value"><see cref="TransformMatrix"/>.</param>
        /// <returns>Value of the <see cref="TransformMatrix"/>.</returns>
        public static explicit operator DGdi.Matrix(TransformMatrix value)
        {
            return new DGdi.Matrix((float)value.M11, (float)value.M12, (float)value.M21, (float)value.M22, (float)value.Dx, (float)value.Dy);
        }

        /// <summary>
        /// Converts the specified <see cref="DGdi.Matrix"/> to a <see cref="TransformMatrix"/>.
        /// </summary>
        /// <param name="value"><see cref="DGdi.Matrix"/>.</param>
        /// <returns>Value of <see cref="TransformMatrix"/></returns>
        public static explicit operator TransformMatrix(DGdi.Matrix value)
        {
            // Elements are ordered m11, m12, m21, m22, dx, dy, matching the six-value constructor.
            float[] elements = value.Elements;

            return new TransformMatrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
        }
        #endregion Transformation

        /// <summary>
        /// Gets a <see cref="TransformMatrix"/>.
        /// </summary>
        /// <remarks>
        /// [1, 0, 0]
        /// [0, 1, 0]
        /// [0, 0, 1]
        /// </remarks>
        public static TransformMatrix Unit
        {
            get
            {
                // A new instance is made on each read, so callers may change it freely.
                // Comparisons with it use reference or base-class equality.
                return new TransformMatrix();
            }
        }
    }
}

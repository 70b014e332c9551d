/*
 * Models the entries of an SVG transform attribute and combines them into a matrix. Each concrete
 * subclass fixes its SvgTransformType in its constructor, reads its arguments from text in
 * ParseArgs, reports in IsIdentity whether it has no effect, and writes itself back as SVG text in
 * AppendTo, which ToString relies on. ComputeMatrix and ApplyTo walk a list in order, cast each
 * entry by its type tag and fold it into a Common.Matrix. Lengths are resolved to device units and
 * angles to radians against an ISvgElement context. ComputeMatrix starts from identity and returns
 * the result, while ApplyTo starts from the context's own transform and hands the result back to
 * it.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Text;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
    /// <summary>
    /// Base for one transform function; ComputeMatrix and ApplyTo switch on the type tag and then
    /// cast, so each subclass must pass the tag matching its own class.
    /// </summary>
    public abstract class SvgTransform
    {
        private readonly SvgTransformType transformType; //Cannot by changed once set

        public SvgTransformType TransformType { get { return transformType; } }

        protected SvgTransform(SvgTransformType transformType)
        {
            this.transformType = transformType;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            AppendTo(sb);
            return sb.ToString();
        }

        /// <summary>
        /// Reads argument text into this instance's fields; the subclasses here throw SvgException
        /// for an unparsable value or, where they split arguments, a wrong count.
        /// </summary>
        internal abstract void ParseArgs(string value);
        internal abstract bool IsIdentity();
        internal abstract void AppendTo(StringBuilder sb);

		/// <summary>
		/// Folds the list left to right starting from identity; a null or empty list yields
		/// identity, and an entry whose type matches no branch is skipped.
		/// </summary>
		internal static Common.Matrix ComputeMatrix(ISvgElement context, List<SvgTransform> transforms)
		{
			Common.Matrix baseTransform = Common.Matrix.Identity;
			int num = (transforms == null) ? 0 : transforms.Count;
			if (num > 0)
			{
				for (int i = 0; i < num; i++)
				{
					SvgTransform svgTransform = transforms[i];
					SvgTransformType transformType = svgTransform.TransformType;
					if (transformType == SvgTransformType.Translate)
					{
						SvgTranslateTransform svgTranslateTransform = (SvgTranslateTransform)svgTransform;
						// Offsets go through ToDevice with the matching axis, so lengths with
						// units resolve against context; scale factors below are plain numbers and
						// need no conversion.
						float tx = svgTranslateTransform.TranslateX.ToDevice(context, SvgPaintType2.Horizontal);
						float ty = svgTranslateTransform.TranslateY.ToDevice(context, SvgPaintType2.Vertical);
                        baseTransform = baseTransform.Translate(tx, ty);
                    }
					else if (transformType == SvgTransformType.Scale)
					{
						SvgScaleTransform svgScaleTransform = (SvgScaleTransform)svgTransform;
						baseTransform = baseTransform.Scale(svgScaleTransform.ScaleX, svgScaleTransform.ScaleY);
					}

					else if (transformType == SvgTransformType.Rotate)
					{
						SvgRotateTransform svgRotateTransform = (SvgRotateTransform)svgTransform;
						// The angle is converted to radians and the centre (x, y) to device units
						// before both reach Rotate.
						float angle = svgRotateTransform.Angle.ToRadians();
						float x = svgRotateTransform.CenterX.ToDevice(context, SvgPaintType2.Horizontal);
						float y = svgRotateTransform.CenterY.ToDevice(context, SvgPaintType2.Vertical);
						baseTransform = baseTransform.Rotate((float)angle, x, y);
					}
					else if (transformType == SvgTransformType.Matrix)
					{
						SvgMatrixTransform svgTransformList2 = (SvgMatrixTransform)svgTransform;
						// Here the entry's matrix is the receiver of Multiply and the accumulated
						// matrix the argument; swapping them changes the result because matrix
						// products do not commute.
						baseTransform = svgTransformList2.Matrix.Multiply(baseTransform);
					}
					else if (transformType == SvgTransformType.SkewX)
					{
						SvgSkewXTransform svgSkewXTransform = (SvgSkewXTransform)svgTransform;
						baseTransform = baseTransform.SkewX(svgSkewXTransform.Angle.ToRadians());
					}
					else if (transformType == SvgTransformType.SkewY)
					{
						SvgSkewYTransform svgSkewYTransform = (SvgSkewYTransform)svgTransform;
						baseTransform = baseTransform.SkewY(svgSkewYTransform.Angle.ToRadians());
					}
				}
			}
			return baseTransform;
		}

		/// <summary>
		/// Same fold as ComputeMatrix, but seeded with context.Transform and committed through
		/// context.ApplyTransform. A null or empty list leaves the context untouched and
		/// ApplyTransform is not called. A change to one branch needs the same change in
		/// ComputeMatrix to keep the two results consistent.
		/// </summary>
		internal static void ApplyTo(ISvgElement context, List<SvgTransform> transforms)
        {
			int num = (transforms == null) ? 0 : transforms.Count;
            if (num > 0)
            {
                Common.Matrix baseTransform = context.Transform;
                for (int i = 0; i < num; i++)
                {
                    SvgTransform svgTransform = transforms[i];
                    SvgTransformType transformType = svgTransform.TransformType;
                    if (transformType == SvgTransformType.Translate)
                    {
                        SvgTranslateTransform svgTranslateTransform = (SvgTranslateTransform)svgTransform;
                        float tx = svgTranslateTransform.TranslateX.ToDevice(context, SvgPaintType2.Horizontal);
                        float ty = svgTranslateTransform.TranslateY.ToDevice(context, SvgPaintType2.Vertical);
                        baseTransform = baseTransform.Translate(tx, ty);
                    }
                    else if (transformType == SvgTransformType.Scale)
                    {
                        SvgScaleTransform svgScaleTransform = (SvgScaleTransform)svgTransform;
                        baseTransform = baseTransform.Scale(svgScaleTransform.ScaleX, svgScaleTransform.ScaleY);
                    }

                    else if (transformType == SvgTransformType.Rotate)
                    {
                        SvgRotateTransform svgRotateTransform = (SvgRotateTransform)svgTransform;
                        float angle = svgRotateTransform.Angle.ToRadians();
                        float x = svgRotateTransform.CenterX.ToDevice(context, SvgPaintType2.Horizontal);
                        float y = svgRotateTransform.CenterY.ToDevice(context, SvgPaintType2.Vertical);
                        baseTransform = baseTransform.Rotate((float)angle, x, y);
                    }
                    else if (transformType == SvgTransformType.Matrix)
                    {
                        SvgMatrixTransform svgTransformList2 = (SvgMatrixTransform)svgTransform;
                        baseTransform = svgTransformList2.Matrix.Multiply(baseTransform);
                    }
                    else if (transformType == SvgTransformType.SkewX)
                    {
                        SvgSkewXTransform svgSkewXTransform = (SvgSkewXTransform)svgTransform;
                        baseTransform = baseTransform.SkewX(svgSkewXTransform.Angle.ToRadians());
                    }
                    else if (transformType == SvgTransformType.SkewY)
                    {
                        SvgSkewYTransform svgSkewYTransform = (SvgSkewYTransform)svgTransform;
                        baseTransform = baseTransform.SkewY(svgSkewYTransform.Angle.ToRadians());
                    }
                }
                // Called once after the whole list is folded, so the context receives only the
                // combined matrix.
                context.ApplyTransform(baseTransform);
            }
        }
    }

    /// <summary>
    /// Holds translate offsets as SvgLength values so they can carry units that ToDevice resolves
    /// later.
    /// </summary>
    class SvgTranslateTransform : SvgTransform
    {
        private SvgLength tx;
        private SvgLength ty;

        public SvgTranslateTransform()
            : base(SvgTransformType.Translate)
        {
        }

        public SvgLength TranslateX
        {
            get { return tx; }
            // The setter rejects any length for which IsNumber() is false, naming this transform
            // type in the error; TranslateY and the rotate centre use the same check.
            set { if (!value.IsNumber()) throw SvgException.LengthNotAllowed(value, TransformType.ToString()); tx = value; }
        }

        public SvgLength TranslateY
        {
            get { return ty; }
            set { if (!value.IsNumber()) throw SvgException.LengthNotAllowed(value, TransformType.ToString()); ty = value; }
        }

        internal override void ParseArgs(string value)
        {
            string[] stringArray = NumberFormatter.SplitParameters(value);
            int stringArrayLength = stringArray.Length;
            // Two arguments set both offsets and one sets tx only; any other count throws
            // WrongArgumentCount, and a null result from SvgLength.Parse throws ParseValue.
            if (stringArrayLength == 2)
            {
                var x = SvgLength.Parse(stringArray[0]);
                var y = SvgLength.Parse(stringArray[1]);
                if (!x.HasValue || !y.HasValue)
                {
                    throw SvgException.ParseValue(value, nameof(SvgTranslateTransform));
                }
                TranslateX = x.Value;
                TranslateY = y.Value;
            }
            else if (stringArrayLength == 1)
            {
                var x = SvgLength.Parse(stringArray[0]);
                if (!x.HasValue)
                {
                    throw SvgException.ParseValue(value, nameof(SvgTranslateTransform));
                }
                TranslateX = x.Value;
                // Assigned to the field directly, so the IsNumber check is skipped for the zero
                // default.
                ty = SvgLength.Zero;
            }
            else
            {
                throw SvgException.WrongArgumentCount(value, nameof(SvgTranslateTransform));
            }
        }

        internal override bool IsIdentity()
        {
            // Only the numeric Values are compared, so a zero in any unit counts as no movement.
            return NumberFormatter.Equals(tx.Value, 0f) && NumberFormatter.Equals(ty.Value, 0f);
        }

        internal override void AppendTo(StringBuilder sb)
        {
            sb.Append("translate(");
            sb.Append(tx.ToString());
            // ty is omitted when it equals SvgLength.Zero, producing the one-argument form that
            // ParseArgs reads back with ty set to zero.
            if (!ty.Equals(SvgLength.Zero))
            {
                sb.Append(',');
                sb.Append(ty.ToString());
            }
            sb.Append(')');
        }
    }

    class SvgScaleTransform : SvgTransform
    {
		/// <summary>
		/// Scale factors are unitless floats defaulting to 1, which leaves the matrix unchanged.
		/// </summary>
		float sx = 1;
		float sy = 1;

        public SvgScaleTransform() : base(SvgTransformType.Scale)
        {
        }

		public float ScaleX
        {
            get { return sx; }
            set { sx = value; }
        }

		public float ScaleY
        {
            get { return sy; }
            set { sy = value; }
        }

        internal override void ParseArgs(string value)
        {
            string[] stringArray = NumberFormatter.SplitParameters(value);
            int stringArrayLength = stringArray.Length;
            // One number scales both axes equally, e.g. "2" gives sx = sy = 2; two numbers set
            // each axis separately, and both must parse or ParseValue is thrown.
            if (stringArrayLength == 1)
            {
                if (NumberFormatter.TryParse(stringArray[0], out float sX))
                {
                    sx = sX; sy = sX;
                }
                else
                    throw SvgException.ParseValue(value, "SvgScaleTransform");
            }
            else if (stringArrayLength == 2)
            {
                if (NumberFormatter.TryParse(stringArray[0], out float sX) &&
                    NumberFormatter.TryParse(stringArray[1], out float sY))
                {
                    sx = sX; sy = sY;
                }
                else
                    throw SvgException.ParseValue(value, "SvgScaleTransform");
            }
            else
            {
                throw SvgException.WrongArgumentCount(value, "SvgScaleTransform");
            }
        }

        internal override bool IsIdentity()
        {
            return NumberFormatter.Equals(sx, 1f) && NumberFormatter.Equals(sy, 1f);
        }

        internal override void AppendTo(StringBuilder sb)
        {
            sb.Append("scale(");
            sb.Append(NumberFormatter.ToString(sx));
            // Mirrors ParseArgs: sx=2, sy=2 writes a single number, while sx=2, sy=3 writes both
            // separated by a comma.
            if (sy != sx)
            {
                sb.Append(',');
                sb.Append(NumberFormatter.ToString(sy));
            }
            sb.Append(')');
        }
    }

    /// <summary>
    /// Rotation by an angle about an optional centre (px, py), with both lengths defaulting to
    /// zero.
    /// </summary>
    class SvgRotateTransform : SvgTransform
    {
        SvgAngle alpha;
        SvgLength px;
        SvgLength py;
        
        public SvgRotateTransform()
            : base(SvgTransformType.Rotate)
        {
        }

        public SvgAngle Angle
        {
            get { return alpha; }
            // Rejects angles whose unit value is SvgAngleUnits.Min or above; the skew transforms
            // apply the same check.
            set { if (value.Units >= SvgAngleUnits.Min) throw SvgException.AngleNotAllowed(value, TransformType.ToString()); alpha = value; }
        }
        
        public SvgLength CenterX
        {
            get { return px; }
            set { if (!value.IsNumber()) throw SvgException.LengthNotAllowed(value, TransformType.ToString()); px = value; }
        }

        public SvgLength CenterY
        {
            get { return py; }
            set { if (!value.IsNumber()) throw SvgException.LengthNotAllowed(value, TransformType.ToString()); py = value; }
        }

        internal override void ParseArgs(string value)
        {
            string[] stringArray = NumberFormatter.SplitParameters(value);
            int arrayLength = stringArray.Length;
            // Accepts one argument (angle, centre reset to zero) or three (angle, cx, cy); two or
            // four arguments throw WrongArgumentCount, and a failed parse throws ParseValue before
            // any field changes.
            if (arrayLength == 1)
            {
                var angle = SvgAngle.Parse(stringArray[0]);
                if (angle == null)
                    throw SvgException.ParseValue(value, "SvgRotateTransform");
                Angle = angle.Value;
                px = SvgLength.Zero;
                py = SvgLength.Zero;
            }
            else if (arrayLength == 3)
            {
                var angle = SvgAngle.Parse(stringArray[0]);
                var x = SvgLength.Parse(stringArray[1]);
                var y = SvgLength.Parse(stringArray[2]);
                if (angle == null || !x.HasValue || !y.HasValue)
                    throw SvgException.ParseValue(value, "SvgRotateTransform");
                Angle = angle.Value;
                CenterX = x.Value;
                CenterY = y.Value;
            }
            else
            {
                throw SvgException.WrongArgumentCount(value, "SvgRotateTransform");
            }
        }

        internal override bool IsIdentity()
        {
            // The centre is ignored because a rotation by zero leaves every point in place.
            return NumberFormatter.Equals(alpha.Value, 0f);
        }

        internal override void AppendTo(StringBuilder sb)
        {
            sb.Append("rotate(");
            sb.Append(alpha.ToString());
            // The centre is written after a space as px,py only when either coordinate differs
            // from zero, so a default centre serialises as the one-argument form.
            if (!px.Equals(SvgLength.Zero) || !py.Equals(SvgLength.Zero))
            {
                sb.Append(' ');
                sb.Append(px.ToString());
                sb.Append(',');
                sb.Append(py.ToString());
            }
            sb.Append(')');
        }

    }

    /// <summary>
    /// Shear along the x axis by a single angle.
    /// </summary>
    class SvgSkewXTransform : SvgTransform
    {
        SvgAngle alpha;

        public SvgSkewXTransform()
            : base(SvgTransformType.SkewX)
        {
        }

        public SvgAngle Angle
        {
            get { return alpha; }
            set { if (value.Units >= SvgAngleUnits.Min) throw SvgException.AngleNotAllowed(value, TransformType.ToString()); alpha = value; }
        }

        internal override void ParseArgs(string value)
        {
            // The whole argument text goes to SvgAngle.Parse without splitting, so one angle is
            // expected; a null result throws ParseValue.
            var angle = SvgAngle.Parse(value);
            if (angle == null)
                throw SvgException.ParseValue(value, "SvgSkewXTransform");
            Angle = angle.Value;
        }

        internal override bool IsIdentity()
        {
            return NumberFormatter.Equals(alpha.Value, 0f);
        }

        internal override void AppendTo(StringBuilder sb)
        {
            sb.Append("skewX(");
            sb.Append(alpha.ToString());
            sb.Append(')');
        }
    }

    /// <summary>
    /// Shear along the y axis; parsing, the angle check and output mirror SvgSkewXTransform.
    /// </summary>
    class SvgSkewYTransform : SvgTransform
    {
        SvgAngle alpha;

        public SvgSkewYTransform()
            : base(SvgTransformType.SkewY)
        {
        }

        public SvgAngle Angle
        {
            get { return alpha; }
            set { if (value.Units >= SvgAngleUnits.Min) throw SvgException.AngleNotAllowed(value, TransformType.ToString()); alpha = value; }
        }

        internal override void ParseArgs(string value)
        {
            var angle = SvgAngle.Parse(value);
            if (angle == null)
                throw SvgException.ParseValue(value, "SvgSkewYTransform");
            Angle = angle.Value;
        }

        internal override bool IsIdentity()
        {
            return NumberFormatter.Equals(alpha.Value, 0f);
        }

        internal override void AppendTo(StringBuilder sb)
        {
            sb.Append("skewY(");
            sb.Append(alpha.ToString());
            sb.Append(')');
        }
    }

    /// <summary>
    /// Holds an arbitrary six-value affine matrix, defaulting to identity.
    /// </summary>
    class SvgMatrixTransform : SvgTransform
    {
        private Common.Matrix matrix = Common.Matrix.Identity;

        public SvgMatrixTransform()
            : base(SvgTransformType.Matrix)
        {
        }

        public Common.Matrix Matrix
        {
            get { return matrix; }
            // Null is rejected, so ComputeMatrix and ApplyTo can call Multiply on this value
            // without a check.
            set { matrix = value ?? throw new ArgumentNullException("Matrix"); }
        }

        internal override void ParseArgs(string value)
        {
            string[] stringArray = NumberFormatter.SplitParameters(value);
            // Exactly six numbers are required, parsed as doubles and passed to the Common.Matrix
            // constructor in text order; a failed parse throws ParseValue and any other count
            // throws WrongArgumentCount.
            if (stringArray.Length == 6)
            {
                if (NumberFormatter.TryParse(stringArray[0], out double v1) &&
                    NumberFormatter.TryParse(stringArray[1], out double v2) &&
                    NumberFormatter.TryParse(stringArray[2], out double v3) &&
                    NumberFormatter.TryParse(stringArray[3], out double v4) &&
                    NumberFormatter.TryParse(stringArray[4], out double v5) &&
                    NumberFormatter.TryParse(stringArray[5], out double v6))
                    matrix = new Common.Matrix(v1, v2, v3, v4, v5, v6);
                else
                    throw SvgException.ParseValue(value, "SvgMatrixTransform");
            }
            else
            {
                throw SvgException.WrongArgumentCount(value, "SvgMatrixTransform");
            }
        }

        internal override bool IsIdentity()
        {
            Common.Matrix m = matrix;
            // Identity means M11 = M22 = 1 with the other four components equal to 0.
            return NumberFormatter.Equals(m.M11, 1d) && NumberFormatter.Equals(m.M12, 0d) && NumberFormatter.Equals(m.M21, 0d) && NumberFormatter.Equals(m.M22, 1d) && NumberFormatter.Equals(m.M31, 0d) && NumberFormatter.Equals(m.M32, 0d);
        }

        internal override void AppendTo(StringBuilder sb)
        {
            var m = matrix;
            // Writes M11, M12, M21, M22, M31 and M32 separated by spaces, unlike the comma that
            // translate and scale use between their numbers.
            sb.Append("matrix(");
            sb.Append(NumberFormatter.ToSvgString(m.M11));
            sb.Append(' ');
            sb.Append(NumberFormatter.ToSvgString(m.M12));
            sb.Append(' ');
            sb.Append(NumberFormatter.ToSvgString(m.M21));
            sb.Append(' ');
            sb.Append(NumberFormatter.ToSvgString(m.M22));
            sb.Append(' ');
            sb.Append(NumberFormatter.ToSvgString(m.M31));
            sb.Append(' ');
            sb.Append(NumberFormatter.ToSvgString(m.M32));
            sb.Append(')');
        }
    }
}

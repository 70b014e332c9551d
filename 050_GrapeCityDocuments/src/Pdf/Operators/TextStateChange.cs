using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Pdf.Operators
{
	/// <summary>
	/// Represents the d0 operator.
	/// </summary>
	public class Type3SetWidth : OperatorBase
	{
		/// <summary>
		/// Horizontal glyph width specified in the Type3Font glyph space units.
		/// </summary>
		public readonly float Wx;

		/// <summary>
		/// Vertical widht. It's always zero for the Type3 font.
		/// </summary>
		public readonly float Wy;

        /// <summary>
        /// Creates new instance of the object.
        /// </summary>
        public Type3SetWidth(float wx, float wy)
        {
            Wx = wx;
            Wy = wy;
        }

        /// <summary>
        /// Gets the operator name.
        /// </summary>
        public override string Name
        {
            get { return "d0"; }
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            get
            {
                return string.Format("d0 [Wx={0}; Wy={1}]", Wx, Wy);
            }
        }

        internal override void WriteOperands(ContentWriter a)
        {
            // Writes both operands; the -1 argument is passed unchanged to the writer.
            a.WriteFloat(Wx, -1);
            a.WriteFloat(Wy, -1);
        }

        /// <summary>
        /// Returns true if two states are the same.
        /// </summary>
        public override bool IsSame(OperatorBase other)
        {
            if (base.IsSame(other))
            {
                var b = other as Type3SetWidth;
                if (b != null)
                {
                    // Exact float comparison: widths that differ only by rounding count as
                    // different.
                    if (Wx != b.Wx)
                        return false;
                    return Wy == b.Wy;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Represents the d1 operator.
    /// </summary>
    public class Type3SetWidthAndBoundingBox : OperatorBase
    {
        /// <summary>
        /// Horizontal glyph width specified in the Type3Font glyph space units.
        /// </summary>
        public readonly float Wx;

        /// <summary>
        /// Vertical widht. It's always zero for the Type3 font.
        /// </summary>
        public readonly float Wy;

        /// <summary>
        /// Specifies the left x value of a glyph bounding box.
        /// </summary>
        public readonly float LLX;

        /// <summary>
        /// Specifies the bottom y value of a glyph bounding box.
        /// </summary>
        public readonly float LLY;

        /// <summary>
        /// Specifies the right x value of a glyph bounding box.
        /// </summary>
        public readonly float URX;

        /// <summary>
        /// Specifies the top y value of a glyph bounding box.
        /// </summary>
        public readonly float URY;

        /// <summary>
        /// Creates new instance of the object.
        /// </summary>
        public Type3SetWidthAndBoundingBox(float wx, float wy, float llx, float lly, float urx, float ury)
        {
            Wx = wx;
            Wy = wy;
            LLX = llx;
            LLY = lly;
            URX = urx;
            URY = ury;
        }

        /// <summary>
        /// Gets the operator name.
        /// </summary>
        public override string Name
        {
            get { return "d1"; }
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            get
            {
                return string.Format("d1 [Wx={0}; Wy={1}; LLX={2}; LLY={3}; URX={4}; URY={5}]", Wx, Wy, LLX, LLY, URX, URY);
            }
        }

        internal override void WriteOperands(ContentWriter a)
        {
            // Operands are written in the order wx, wy, llx, lly, urx, ury, which is the order d1
            // takes.
            a.WriteFloat(Wx, -1);
            a.WriteFloat(Wy, -1);
            a.WriteFloat(LLX, -1);
            a.WriteFloat(LLY, -1);
            a.WriteFloat(URX, -1);
            a.WriteFloat(URY, -1);
        }

        /// <summary>
        /// Returns true if two states are the same.
        /// </summary>
        public override bool IsSame(OperatorBase other)
        {
            if (base.IsSame(other))
            {
                var b = other as Type3SetWidthAndBoundingBox;
                if (b != null)
                {
                    if (Wx != b.Wx)
                        return false;
                    if (Wy != b.Wy)
                        return false;
                    if (LLX != b.LLX)
                        return false;
                    if (LLY != b.LLY)
                        return false;
                    if (URX != b.URX)
                        return false;
                    return URY == b.URY;
                }
            }
            return false;
        }
    }
}

namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// A 5×4 colour matrix: rows 1 to 4 weigh the input red, green, blue and alpha, row 5 is the
    /// offset; column 1 to 4 give the output red, green, blue and alpha. A new matrix is the identity.
    /// </summary>
    public class ColorMatrix5x4
    {
        public float M11 = 1, M12, M13, M14;
        public float M21, M22 = 1, M23, M24;
        public float M31, M32, M33 = 1, M34;
        public float M41, M42, M43, M44 = 1;
        public float M51, M52, M53, M54;

        public ColorMatrix5x4()
        {
        }

        public ColorMatrix5x4(
            float m11, float m12, float m13, float m14,
            float m21, float m22, float m23, float m24,
            float m31, float m32, float m33, float m34,
            float m41, float m42, float m43, float m44,
            float m51, float m52, float m53, float m54)
        {
            M11 = m11; M12 = m12; M13 = m13; M14 = m14;
            M21 = m21; M22 = m22; M23 = m23; M24 = m24;
            M31 = m31; M32 = m32; M33 = m33; M34 = m34;
            M41 = m41; M42 = m42; M43 = m43; M44 = m44;
            M51 = m51; M52 = m52; M53 = m53; M54 = m54;
        }
    }
}

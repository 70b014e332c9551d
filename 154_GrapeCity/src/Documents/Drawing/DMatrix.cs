/*
 * Holds a 2D affine transform as separate translation, rotation, scale and skew values, and
 * converts them to and from a System.Numerics Matrix3x2. ToMatrix builds a matrix from the fields.
 * TryCreate splits a matrix back into them, deriving the second scale factor from the determinant
 * so that its sign carries any mirroring.
 */
using System;
using System.Numerics;

namespace GrapeCity.Documents.Drawing
{
    /// <summary>
    /// A matrix that internally uses Translation, Rotation, Scale, and Skew to do matrix transformations.
    /// </summary>
    // DMatrix structure is useful to keep matrix parameters.
    internal struct DMatrix
    {
        public float TranslationX;
        public float TranslationY;
        public float Rotation;
        public float ScaleX;
        public float ScaleY;
        public float SkewX;
        public float SkewY;

        // Generate a string for debugging.
        public override string ToString()
        {
            return string.Format("TranslationX={0}, TranslationY={1}, Rotation={2}, ScaleX={3}, ScaleY={4}, SkewX={5}, SkewY={6}",
                TranslationX, TranslationY, Rotation, ScaleX, ScaleY, SkewX, SkewY);
        }

        /// <summary>
        /// Multiply(a, b) applies a first, so a point is skewed, then scaled, then rotated
        /// (radians), then translated.
        /// </summary>
        public Matrix3x2 ToMatrix()
        {
            Matrix3x2 m = Matrix3x2.CreateSkew(SkewX, SkewY);
            m = Matrix3x2.Multiply(m, Matrix3x2.CreateScale(ScaleX, ScaleY));
            m = Matrix3x2.Multiply(m, Matrix3x2.CreateRotation(Rotation));
            m = Matrix3x2.Multiply(m, Matrix3x2.CreateTranslation(TranslationX, TranslationY));
            return m;
        }

        /// <summary>
        /// Always returns true; when M11, M12, M21 and M22 are all zero, only the translation is
        /// set and every other field stays zero.
        /// </summary>
        public static bool TryCreate(Matrix3x2 m, out DMatrix dm)
        {
            float[] mm = new float[] {m.M11, m.M12, m.M21, m.M22, m.M31, m.M32};
            float determinant = mm[0] * mm[3] - mm[1] * mm[2];

            dm = new DMatrix();
            dm.TranslationX = mm[4];
            dm.TranslationY = mm[5];

            // Example: a 90-degree rotation has M11=0, M12=1, M21=-1, M22=0, so r=1,
            // Rotation=acos(0)=π/2, ScaleX=1, ScaleY=det/r=1 and SkewX=0.
            if (mm[0] != 0 || mm[1] != 0)
            {
                // Determine rotation and x-scale.
                float r = (float) Math.Sqrt(mm[0] * mm[0] + mm[1] * mm[1]);

                // Update rotation, scale and skew factors.
                dm.Rotation = (float) (mm[1] > 0 ? Math.Acos(mm[0] / r) : -Math.Acos(mm[0] / r));
                dm.ScaleX = r;
                dm.ScaleY = determinant / r;
                dm.SkewX = (float) Math.Atan((mm[0] * mm[2] + mm[1] * mm[3]) / (r * r));
                dm.SkewY = 0;
            }
            else if (mm[2] != 0 || mm[3] != 0)
            {
                // Determine rotation and y-scale.
                float s = (float) Math.Sqrt(mm[2] * mm[2] + mm[3] * mm[3]);

                // Reached only when the first row is zero; the row (M21, M22) then gives the angle
                // and ScaleY, and the skew goes to SkewY.
                dm.Rotation = (float) (Math.PI / 2 - (mm[3] > 0 ? Math.Acos(-mm[2] / s) : -Math.Acos(mm[2] / s)));
                dm.ScaleX = determinant / s;
                dm.ScaleY = s;
                dm.SkewX = 0;
                dm.SkewY = (float) Math.Atan((mm[0] * mm[2] + mm[1] * mm[3]) / (s * s));
            }
            return true;
        }
    }
}

using System;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	/// <summary>
	/// 4x4 homogeneous transform of the chart's 3D world (written from its callers in the chart
	/// devices). Row-vector convention: a point is v * M, translation sits in M41..M43 and the
	/// perspective term in the fourth column.
	/// </summary>
	internal struct Matrix3d
	{
		public float M11, M12, M13, M14;
		public float M21, M22, M23, M24;
		public float M31, M32, M33, M34;
		public float M41, M42, M43, M44;

		/// <summary>Takes the 16 values row by row.</summary>
		public Matrix3d(float[] values)
		{
			if (values == null || values.Length != 16)
				throw new ArgumentException("A 4x4 matrix takes 16 values.", nameof(values));
			M11 = values[0]; M12 = values[1]; M13 = values[2]; M14 = values[3];
			M21 = values[4]; M22 = values[5]; M23 = values[6]; M24 = values[7];
			M31 = values[8]; M32 = values[9]; M33 = values[10]; M34 = values[11];
			M41 = values[12]; M42 = values[13]; M43 = values[14]; M44 = values[15];
		}

		public static Matrix3d IdenticalMatrix => new Matrix3d(new float[]
		{
			1, 0, 0, 0,
			0, 1, 0, 0,
			0, 0, 1, 0,
			0, 0, 0, 1
		});

		public static Matrix3d GetTranslationMatrix(float dx, float dy, float dz) => new Matrix3d(new float[]
		{
			1, 0, 0, 0,
			0, 1, 0, 0,
			0, 0, 1, 0,
			dx, dy, dz, 1
		});

		public static Matrix3d GetScalingMatrix(float sx, float sy, float sz) => new Matrix3d(new float[]
		{
			sx, 0, 0, 0,
			0, sy, 0, 0,
			0, 0, sz, 0,
			0, 0, 0, 1
		});

		/// <summary>Rotation about the X axis; the angle is in radians.</summary>
		public static Matrix3d GetRotationXMatrix(float angle)
		{
			float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
			return new Matrix3d(new float[]
			{
				1, 0, 0, 0,
				0, c, s, 0,
				0, -s, c, 0,
				0, 0, 0, 1
			});
		}

		/// <summary>Rotation about the Y axis; the angle is in radians.</summary>
		public static Matrix3d GetRotationYMatrix(float angle)
		{
			float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
			return new Matrix3d(new float[]
			{
				c, 0, -s, 0,
				0, 1, 0, 0,
				s, 0, c, 0,
				0, 0, 0, 1
			});
		}

		/// <summary>
		/// Oblique parallel projection: depth shifts a point by (dx, dy) per unit of z.
		/// </summary>
		public static Matrix3d GetOrtProjectionMatrix(float dx, float dy) => new Matrix3d(new float[]
		{
			1, 0, 0, 0,
			0, 1, 0, 0,
			dx, dy, 1, 0,
			0, 0, 0, 1
		});

		/// <summary>
		/// Perspective projection toward the origin's XY: w = 1 + k*z, so deeper points shrink
		/// (k is the perspective ratio over the eye distance).
		/// </summary>
		public static Matrix3d GetProjectionMatrix(float k) => new Matrix3d(new float[]
		{
			1, 0, 0, 0,
			0, 1, 0, 0,
			0, 0, 1, k,
			0, 0, 0, 1
		});

		public static Matrix3d operator *(Matrix3d a, Matrix3d b)
		{
			float[] x = a.ToArray(), y = b.ToArray(), r = new float[16];
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
				{
					float sum = 0;
					for (int k = 0; k < 4; k++)
						sum += x[i * 4 + k] * y[k * 4 + j];
					r[i * 4 + j] = sum;
				}
			return new Matrix3d(r);
		}

		/// <summary>Inverse by Gauss-Jordan elimination; throws when the matrix is singular.</summary>
		public Matrix3d Inverse()
		{
			double[,] a = new double[4, 8];
			float[] v = ToArray();
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
					a[i, j] = v[i * 4 + j];
				a[i, 4 + i] = 1;
			}
			for (int col = 0; col < 4; col++)
			{
				int pivot = col;
				for (int row = col + 1; row < 4; row++)
					if (Math.Abs(a[row, col]) > Math.Abs(a[pivot, col]))
						pivot = row;
				if (Math.Abs(a[pivot, col]) < 1e-12)
					throw new InvalidOperationException("The matrix is singular and has no inverse.");
				for (int j = 0; j < 8; j++)
				{
					double t = a[col, j]; a[col, j] = a[pivot, j]; a[pivot, j] = t;
				}
				double p = a[col, col];
				for (int j = 0; j < 8; j++)
					a[col, j] /= p;
				for (int row = 0; row < 4; row++)
				{
					if (row == col || a[row, col] == 0) continue;
					double f = a[row, col];
					for (int j = 0; j < 8; j++)
						a[row, j] -= f * a[col, j];
				}
			}
			float[] r = new float[16];
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					r[i * 4 + j] = (float)a[i, 4 + j];
			return new Matrix3d(r);
		}

		private float[] ToArray() => new[]
		{
			M11, M12, M13, M14,
			M21, M22, M23, M24,
			M31, M32, M33, M34,
			M41, M42, M43, M44
		};
	}
}

using System;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	/// <summary>
	/// Point or direction in the chart's 3D world space (written from its callers in the chart
	/// devices and renderers).
	/// Matrix3d transforms it (v * M).
	/// </summary>
	internal struct Vector3d
	{
		public static readonly Vector3d Zero = new Vector3d(0, 0, 0);
		public static readonly Vector3d OrtX = new Vector3d(1, 0, 0);
		public static readonly Vector3d OrtY = new Vector3d(0, 1, 0);
		public static readonly Vector3d OrtZ = new Vector3d(0, 0, 1);

		public float X;
		public float Y;
		public float Z;

		public Vector3d(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public float Length => (float)Math.Sqrt(X * X + Y * Y + Z * Z);

		public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

		public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

		public static Vector3d operator -(Vector3d a) => new Vector3d(-a.X, -a.Y, -a.Z);

		public static Vector3d operator *(Vector3d a, float k) => new Vector3d(a.X * k, a.Y * k, a.Z * k);

		public static Vector3d operator *(float k, Vector3d a) => a * k;

		public static Vector3d operator /(Vector3d a, float k) => new Vector3d(a.X / k, a.Y / k, a.Z / k);

		/// <summary>Dot product.</summary>
		public static float operator *(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

		/// <summary>Cross product.</summary>
		public static Vector3d operator ^(Vector3d a, Vector3d b) =>
			new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

		public static bool operator ==(Vector3d a, Vector3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;

		public static bool operator !=(Vector3d a, Vector3d b) => !(a == b);

		public override bool Equals(object obj) => obj is Vector3d v && v == this;

		public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() << 7) ^ (Z.GetHashCode() << 14);
	}
}

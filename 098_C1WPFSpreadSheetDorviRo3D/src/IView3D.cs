using System.Collections.Generic;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo3D
{
	/// <summary>
	/// Represents a 3D view.
	/// </summary>
	internal interface IView3D
	{
		/// <summary>
		/// Transformation matrix of the view.
		/// </summary>
		Matrix3D Matrix { get; }

		/// <summary>
		/// Gets view's eye.
		/// </summary>
		Vector3D Eye { get; }

		/// <summary>
		/// Gets a dictionary that stores rendering options.
		/// </summary>
		IDictionary<string, object> RenderOptions {
			// View3D creates this dictionary once and never replaces it, so options persist across
			// renders and are shared by every element.
			get;
		}

		/// <summary>
		/// Gets the index of the far vertice of large surface.
		/// </summary>
		int FarIndex { get; }

		/// <summary>
		/// Gets the index of the far vertice of right surface.
		/// </summary>
		int FarIndex2 { get; }

		/// <summary>
		/// Minimum values of all axes in terms of data coordinates.
		/// </summary>
		Point4D Min { get; }

		/// <summary>
		/// Maximum values of all axes in terms of data coordinates.
		/// </summary>
		Point4D Max { get; }
	}

	internal enum AxisType
	{
		X,
		Y,
		Z,
	}
}

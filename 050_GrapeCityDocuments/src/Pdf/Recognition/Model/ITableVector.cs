using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Graphics;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Recognition.Model
{
	/// <summary>
	/// A vector object. May represent a table bound.
	/// </summary>
	public interface ITableVector
	{
		/// <summary>
		/// Calculates the length of the vector.
		/// </summary>
		/// <returns>Length of the vector.</returns>
		float Length { get; }
		/// <returns>Bounds of the vector.</returns>
		Quadrilateral GetBounds();
	}
}

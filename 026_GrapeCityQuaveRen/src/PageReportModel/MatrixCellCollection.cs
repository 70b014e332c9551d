using System;
namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents an ordered collection of MatrixCell objects.
	/// </summary>
	[Serializable]
	public sealed class MatrixCellCollection : ItemCollection<MatrixCell>
	{
		/// <summary>
		/// The constructor is internal, so only this assembly creates cell collections.
		/// </summary>
		internal MatrixCellCollection() { }
	}
}

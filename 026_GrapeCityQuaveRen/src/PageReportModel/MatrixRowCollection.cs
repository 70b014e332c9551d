using System;
namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents an ordered collection of MatrixRow objects.
	/// </summary>
	[Serializable]
	public sealed class MatrixRowCollection : ItemCollection<MatrixRow>
	{
		/// <summary>
		/// The constructor is internal, so only this assembly creates row collections.
		/// </summary>
		internal MatrixRowCollection() { }
	}
}

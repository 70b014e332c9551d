namespace GrapeCity.QuaveRen.Extensibility.Drawing
{
	/// <summary>
	/// Specifies the order for matrix transform operations.
	/// </summary>
	public enum MatrixOrderEx
	{
		/// <summary>
		///  Specifies that the matrix to be prepended.
		/// </summary>
		Prepend,
		/// <summary>
		/// Specifies that the matrix is appended.
		/// </summary>
		Append
	}
}

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix
{
	/// <summary>
	/// Defines a collection of matrix members.
	/// </summary>
	public interface IMatrixMemberCollection
	{
		/// <summary>
		/// Gets the member by index.
		/// </summary>
		IMatrixMember this[int index] { get; }

		/// <summary>
		/// Gets the number of members.
		/// </summary>
		int Count { get; }
	}
}

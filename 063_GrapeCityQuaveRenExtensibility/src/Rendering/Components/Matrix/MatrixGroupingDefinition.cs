/*
 * An immutable set of matrix grouping settings: a length, whether the grouping is static, whether
 * it has a total, and the toggle item string. All of them are fixed by the constructor.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix
{
	using GrapeCity.QuaveRen.Extensibility.Definition.Components;

	public class MatrixGroupingDefinition
	{
		#region Fields (4)

		public readonly string ToggleItem;
		public readonly GrapeCity.QuaveRen.PageReportModel.Length Length;
		public readonly bool IsStatic;
		public readonly bool HasTotal;
		#endregion Fields

		#region Constructors (1)

		public MatrixGroupingDefinition(GrapeCity.QuaveRen.PageReportModel.Length length, bool isStatic, bool hasTotal, string toggleItem)
		{
			this.Length = length;
			this.IsStatic = isStatic;
			this.HasTotal = hasTotal;
			this.ToggleItem = toggleItem;
		}

		#endregion Constructors
	}
}

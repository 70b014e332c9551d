/*
 * Builds a deep copy of a border radius option. A fresh _BorderRadiusOption takes the source's
 * option() value. Each radius is then cloned through the static value clone maker, so the copy
 * gets its radii from that maker instead of reusing the source's references.
 */
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
	public class _BorderRadiusOptionCloneMaker : GrapeCity.DataVisualization.Chart.ICloneMaker<GrapeCity.DataVisualization.Options.IBorderRadiusOption>
	{
		/// <summary>
		/// 複製出 <see cref="IBorderRadiusOption"/> 的深層複製物件，由靜態單例的 <see cref="_borderRadiusOptionCloneMaker"/> 來執行。
		/// </summary>
		/// <param name="other">其他被產生深層複製 <see cref="IBorderRadiusOption"/> 的物件</param>
		/// <returns>原始物件的深層複製物件</returns>
		public IBorderRadiusOption _cloneOf(IBorderRadiusOption other)
		{
			var thing = new _BorderRadiusOption(null, null);
			thing._setOption(other.option());
			// A null radius stays null instead of being passed to the value clone maker, and the
			// vertical radius below follows the same rule.
			thing.horizontalRadius = other.horizontalRadius == null ? null : _BorderRadiusValueOptionCloneMaker._borderRadiusValueOptionCloneMaker._cloneOf(other.horizontalRadius);
			thing.verticalRadius = other.verticalRadius == null ? null : _BorderRadiusValueOptionCloneMaker._borderRadiusValueOptionCloneMaker._cloneOf(other.verticalRadius);
			return thing;		}
		public _BorderRadiusOptionCloneMaker() { }
		public static readonly _BorderRadiusOptionCloneMaker _borderRadiusOptionCloneMaker = new _BorderRadiusOptionCloneMaker();
	}
}

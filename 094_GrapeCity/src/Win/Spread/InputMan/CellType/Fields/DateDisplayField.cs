/*
 * Abstract base for date display fields that adds only a protected constructor to DisplayField.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	/// <summary>
	/// 日付表示フィールドの基本型を示すクラス。
	/// </summary>
	public abstract class DateDisplayField : DisplayField
	{
		protected DateDisplayField(){}
	}
}

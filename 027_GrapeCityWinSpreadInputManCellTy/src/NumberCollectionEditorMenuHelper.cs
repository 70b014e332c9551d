/*
 * Decides whether a collection editor's add menu item is enabled for number display fields, given
 * the items already in the collection and the type the item would add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	internal class NumberCollectionEditorMenuHelper
	{
		/// <summary>
		/// Numberにおける表示用情報を追加するとき、コレクションエディタのメニューのチェック状態を更新します。
		/// </summary>
		public static void UpdateNumberDisplayFieldsMenu( ToolStripMenuItem menu, UpdateMenuEventArgs e )
		{
			// A null menu or null argument leaves the menu untouched. A Value that is not a
			// NumberDisplayFieldInfo array disables the item.
			if( menu != null && e != null ) {
				var info = e.Value as NumberDisplayFieldInfo[];
				if( info != null ) {
					var list = new List<Type>( info.Length );
					foreach( var dt in info ) {
						list.Add( dt.GetType() );
					}
					// Only the exact runtime types count: given existing items of types X and
					// NumberDecimalPartDisplayFieldInfo, adding another
					// NumberDecimalPartDisplayFieldInfo is disabled, while adding X stays enabled.
					menu.Enabled = CheckNumerDisplayFieldsNewFieldValidity( list, e.Type );
				} else {
					//ここには到達しないはず
					menu.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Number表示用情報の入力項目制限
		/// 　・小数部表示用は、1種類のみ
		/// リストに含まれていた場合は、falseを返します
		/// </summary>
		private static bool CheckNumerDisplayFieldsNewFieldValidity( List<Type> existTypes, Type newType )
		{
			//新規追加情報
			if( newType == typeof( NumberDecimalPartDisplayFieldInfo ) ) {
				//リストに既に含まれていたら
				if( existTypes.Contains( newType ) ) {
					// Only NumberDecimalPartDisplayFieldInfo is limited to one; every other type
					// can be added any number of times.
					return false;
				}
			}
			return true;
		}
	}
}

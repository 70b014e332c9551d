/*
 * Supplies the window title, read from resources, for a BaseCollectionEditor that edits
 * DateDisplayFieldInfo items.
 */
using System.Text;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// GcDateTimeDisplayFieldInfosEditor は GcDateTimeComponentにおけるDisplayFieldInfosプロパティのエディタを定義したクラスです。
	/// </summary>
	public class GcDateTimeDisplayFieldInfosEditor : BaseCollectionEditor<DateDisplayFieldInfo>
	{
		/// <summary>
		/// The title is looked up through SR under the shared "DisplayFieldsEditor.FormText" key,
		/// so this editor shows the same title as the number display-field editor.
		/// </summary>
		public override string GetFormText()
		{
			return SR.GetString( "DisplayFieldsEditor.FormText" );
		}
	}
}

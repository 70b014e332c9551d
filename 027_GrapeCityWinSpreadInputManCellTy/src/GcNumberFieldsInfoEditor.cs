/*
 * Supplies the window title for a BaseCollectionEditor that edits NumberFieldInfo items, read from
 * the shared "FieldsEditor.FormText" resource.
 */
using System.Text;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System.Windows.Forms.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// GcNumberFieldsInfoEditorはGcNumberコンポーネントにおけるFieldInfosプロパティのエディタを定義したクラスです。
	/// </summary>
	public class GcNumberFieldsInfoEditor : BaseCollectionEditor<NumberFieldInfo>
	{
		public override string GetFormText()
		{
			return SR.GetString( "FieldsEditor.FormText" );
		}
	}
}

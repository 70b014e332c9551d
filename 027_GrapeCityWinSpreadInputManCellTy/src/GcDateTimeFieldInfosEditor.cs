/*
 * Collection editor for DateFieldInfo items that swaps in its own form so the menu used to add
 * fields is enabled or disabled by CollectionEditorMenuHelper.UpdateDateFieldInfosMenu. The title
 * comes from the shared "FieldsEditor.FormText" resource.
 */
using System.Text;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
   /// <summary>
   /// GcDateTimeFieldInfosEditorはGcDateTimeコンポーネントにおけるFieldInfosプロパティのエディタを定義したクラスです。
   /// </summary>
   public class GcDateTimeFieldInfosEditor : BaseCollectionEditor<DateFieldInfo>
	{
	  /// <summary>
	  /// Returning the nested form here is what routes menu updates through the date-specific rule
	  /// below.
	  /// </summary>
	  protected override CollectionForm GetForm()
	  {
		return new CollectionEditorForm( this );
	  }
	  public override string GetFormText()
	  {
		return SR.GetString( "FieldsEditor.FormText" );
	  }
	  private class CollectionEditorForm :
		  BaseCollectionEditor<DateFieldInfo>.FieldInfosCollectionEditorForm
	  {
		public CollectionEditorForm( BaseCollectionEditor<DateFieldInfo> owner )
			: base( owner )
		{
		}
		/// <summary>
		/// The base form calls this hook with the menu item and the UpdateMenuEventArgs, and the
		/// helper decides whether that menu item is enabled.
		/// </summary>
		internal override void OnUpdateMenu( ToolStripMenuItem menu, UpdateMenuEventArgs e )
		{
		  CollectionEditorMenuHelper.UpdateDateFieldInfosMenu( menu, e );
		}
	  }
	}
}

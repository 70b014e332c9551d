/*
 * Collection editor for NumberDisplayFieldInfo items. It swaps in its own form so that
 * NumberCollectionEditorMenuHelper decides whether each item on the add-field menu is enabled,
 * which limits the decimal-part display field to one entry.
 */
using System.Text;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System.ComponentModel.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	public class GcNumberDisplayFieldsInfoEditor : BaseCollectionEditor<NumberDisplayFieldInfo>
	{
		protected override System.ComponentModel.Design.CollectionEditor.CollectionForm GetForm()
		{
			return new CollectionEditorForm( this );
		}
		public override string GetFormText()
		{
			return SR.GetString( "DisplayFieldsEditor.FormText" );
		}
		private class CollectionEditorForm :
			BaseCollectionEditor<NumberDisplayFieldInfo>.FieldInfosCollectionEditorForm
		{
			public CollectionEditorForm( BaseCollectionEditor<NumberDisplayFieldInfo> owner )
				: base( owner )
			{
			}
			/// <summary>
			/// Runs when the base form asks for a menu item's state; the helper enables or disables
			/// that item.
			/// </summary>
			internal override void OnUpdateMenu( ToolStripMenuItem menu, UpdateMenuEventArgs e )
			{
				NumberCollectionEditorMenuHelper.UpdateNumberDisplayFieldsMenu( menu, e );
			}
		}
	}
}

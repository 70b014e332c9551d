/*
 * Adds move-up and move-down to the collection editor, acting on the selected index through the
 * collection's MoveUp/MoveDown. With 3 items, index 0 cannot move up, index 2 cannot move down,
 * and index -1 (no selection) can do neither. The list is updated through the base editor's
 * ItemMoved handling.
 */
using System;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel
{
	internal class SortableCollectionEditor<TItem, TDesigner> : CollectionEditor<TItem, TDesigner>, ISortableCollectionWithAddEditor
		where TDesigner : class, IItemDesigner<TItem>
	{
		public SortableCollectionEditor(System.IServiceProvider serviceProvider, DesignCollection<TItem, TDesigner> collection) : base(serviceProvider, collection)
		{
		}

		public SortableCollectionEditor(System.IServiceProvider serviceProvider, DesignCollection<TItem, TDesigner> collection, string toolbarTitleText) : base(serviceProvider, collection, toolbarTitleText)
		{
		}

		public void MoveUp()
		{
			if (!CanMoveUp)
			{
				return;
			}

			Collection.MoveUp(SelectedIndex);
		}

		public void MoveDown()
		{
			if (!CanMoveDown)
			{
				return;
			}

			Collection.MoveDown(SelectedIndex);
		}

		public bool CanMoveUp => SelectedIndex > 0;

		public bool CanMoveDown => SelectedIndex >= 0 && SelectedIndex < Collection.Count - 1;
	}
}

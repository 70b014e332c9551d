/*
 * Adds reordering to the collection editor: MoveUp and MoveDown shift the selected item one place
 * in the DesignCollection, and do nothing when CanMoveUp or CanMoveDown is false.
 */
using System;

using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	internal class SortableCollectionEditor<TItem, TDesigner> : CollectionEditor<TItem, TDesigner>, ISortableCollectionWithAddEditor
		where TDesigner : class, IItemDesigner<TItem>
	{
		public SortableCollectionEditor(IServiceProvider serviceProvider, DesignCollection<TItem, TDesigner> collection) : base(serviceProvider, collection) { }
		public SortableCollectionEditor(IServiceProvider serviceProvider, DesignCollection<TItem, TDesigner> collection, string toolbarTitleText) : base(serviceProvider, collection, toolbarTitleText) { }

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

		/// <summary>
		/// Index 0 can't move up, and -1, meaning no selection, fails as well.
		/// </summary>
		public bool CanMoveUp => SelectedIndex > 0;
		/// <summary>
		/// Example with 3 items: index 1 can move down, index 2 can't since 2 &lt; 2 is false, and
		/// -1 blocks the move.
		/// </summary>
		public bool CanMoveDown => SelectedIndex >= 0 && SelectedIndex < Collection.Count - 1;
	}
}

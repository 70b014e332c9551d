/*
 * Holds an editable list of items and the current selection for a collection editor. The delete
 * command is enabled only while something is selected. After a removal, the selection moves to a
 * neighbouring item.
 */
using GrapeCity.QuaveRen.Design.DataBindingWizard.ViewModels;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using System;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal class CollectionEditorViewModel<T> : ActiveModel
		where T : ActiveModel
	{
		protected T _selectedItem;

		public CollectionEditorViewModel()
		{
			Items = new BindingList<T>();

			DeleteCommand = new DelegateCommand(
				Remove,
				() => SelectedItem != null
			);
		}

		public virtual CollectionEditorAction AvailableActions { get; } = CollectionEditorAction.Add | CollectionEditorAction.Remove;

		public BindingList<T> Items { get; }

		public virtual T SelectedItem
		{
			get => _selectedItem;
			set => SetProperty(ref _selectedItem, value);
		}

		public DelegateCommand DeleteCommand { get; protected set; }
		public DelegateCommand AddCommand { get; protected set; }

		public void Remove()
		{
			// Removal is skipped when the available actions omit Remove, or when the selection is
			// not in the list (including a null selection).
			if (!AvailableActions.HasFlag(CollectionEditorAction.Remove))
				return;

			var removeIndex = Items.IndexOf(_selectedItem);
			if (removeIndex < 0)
				return;

			Items.Remove(_selectedItem);
			// The item that slid into the removed slot becomes selected, or the new last item when
			// the removed one was last. For [A,B,C], removing B selects C, and removing C selects
			// B. When the list is emptied, the selection becomes null (the default).
			SelectedItem = removeIndex < Items.Count ? Items[removeIndex] : Items.LastOrDefault();
			DeleteCommand.RaiseCanExecuteChanged();
		}
	}
}

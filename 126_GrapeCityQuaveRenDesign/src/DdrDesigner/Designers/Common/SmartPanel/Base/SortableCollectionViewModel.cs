/*
 * Wraps a DesignCollection of item designers, tracks one selected designer, and offers delete,
 * move up, move down and add commands that act on that selection through the collection's
 * notifying methods. The extension links the view model to a WinForms ListBox in both directions.
 * Collection changes refill the list, list selection is pushed into the view model, and view-model
 * selection is pushed back into the list. All three handlers are detached when the list is
 * disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Assemblies;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel.Base
{
	internal class SortableCollectionViewModel<TItem, TDesigner> : ISortableCollectionEditor, INonSortableCollectionEditor, ICollectionWithAddEditor, INotifyPropertyChanged where TDesigner : class, IItemDesigner<TItem>
	{
		private readonly DesignCollection<TItem, TDesigner> _collection;
		private TDesigner _selectedItem;

		public DesignCollection<TItem, TDesigner> Items => _collection;

		public SortableCollectionViewModel(DesignCollection<TItem, TDesigner> collection)
		{
			_collection = collection ?? throw new ArgumentNullException(nameof(collection));
		}

		public TDesigner SelectedItem
		{
			get => _selectedItem;
			set
			{
				// Compares by reference, so assigning a different but equal designer still raises
				// PropertyChanged.
				if (ReferenceEquals(_selectedItem, value))
					return;
				_selectedItem = value;
				OnPropertyChanged(nameof(SelectedItem));
			}
		}

		public void Delete()
		{
			if (SelectedItem is null)
				return;

			var item = SelectedItem;
			// The index is taken before removal so the selection stays in place. Removing index 1
			// of 3 selects the item that slid into index 1. Removing index 2 of 3 leaves Count 2,
			// so Last() is chosen.
			int prevIndex = _collection.IndexOf(item);
			_collection.RemoveWithNotify(item);

			if (_collection.Count != 0)
				SelectedItem = prevIndex < _collection.Count ? _collection[prevIndex] : _collection.Last();
			else
				SelectedItem = default;
		}

		public bool CanDelete => SelectedItem != null;

		public ICollection GetEntries() => _collection;

		public event EventHandler ItemChanged;

		public void MoveUp()
		{
			if (SelectedItem is null)
				return;
			_collection.MoveUpWithNotify(SelectedItem, _collection.IndexOf(SelectedItem));
		}

		public void MoveDown()
		{
			if (SelectedItem is null)
				return;
			_collection.MoveDownWithNotify(SelectedItem, _collection.IndexOf(SelectedItem));
		}

		public bool CanMoveUp => SelectedItem != null && _collection.IndexOf(SelectedItem) > 0;

		/// <summary>
		/// With 3 items the last index is 2, so an item at index 2 fails 2 &lt; 2 and cannot move
		/// down.
		/// </summary>
		public bool CanMoveDown => SelectedItem != null && _collection.IndexOf(SelectedItem) < _collection.Count - 1;

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
			=> PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

		public void AddItem()
		{
			// The newly added designer becomes the selection, which raises PropertyChanged and so
			// updates a bound list.
			SelectedItem = _collection.AddWithNotify();
		}
	}

	internal static class SortableCollectionViewModelExtensions
	{
		public static void BindToListBox<TI, TD>(this SortableCollectionViewModel<TI, TD> viewModel, ListBox list) where TD : class, IItemDesigner<TI>
		{
			var guard = false;

			void Fill()
			{
				list.Items.Clear();
				foreach (var item in (IEnumerable)viewModel.Items)
					list.Items.Add(item);
				// The guard stays set while Fill writes the list selection, so
				// SelectedIndexChanged does not write back into the view model during a refill.
				guard = true;
				list.SelectedItem = viewModel.SelectedItem;
				guard = false;
				list.Refresh();
			}

			Fill();

			ListChangedEventHandler onListChanged = (sender, args) => Fill();
			EventHandler onSelectedIndexChanged = (a, _) =>
			{
				if (!guard)
					viewModel.SelectedItem = (TD)list.Items[list.SelectedIndex];
			};
			PropertyChangedEventHandler onPropertyChanged = (sender, args) =>
			{
				if (args.PropertyName == nameof(SortableCollectionViewModel<TI, TD>.SelectedItem))
					list.SelectedItem = viewModel.SelectedItem;
			};

			((IBindingList)viewModel.Items).ListChanged += onListChanged;
			list.SelectedIndexChanged += onSelectedIndexChanged;
			viewModel.PropertyChanged += onPropertyChanged;
			// Unsubscribing here stops the collection and the view model from keeping the disposed
			// list referenced or calling into it later.
			list.Disposed += (sender, args) =>
			{
				viewModel.Items.ListChanged -= onListChanged;
				viewModel.PropertyChanged -= onPropertyChanged;
				list.SelectedIndexChanged -= onSelectedIndexChanged;
			};
		}
	}
}

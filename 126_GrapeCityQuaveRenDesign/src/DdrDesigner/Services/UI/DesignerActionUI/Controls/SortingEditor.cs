/*
 * Provides a smart-panel editor for a sort list. A list view shows each sort expression with an
 * ascending or descending icon, a toolbar adds and deletes entries, and an expression editor and
 * two radio buttons edit the selected entry. All edits go to a DesignSortingCollection wrapper
 * built from the provider's Sorting. Any wrapper ListChanged, expression edit or direction edit
 * runs UpdateActualCollection, which rewrites the provider's Sorting inside a ComponentUpdate
 * scope. Selection changes run SetChildEnabledState, which binds the child editors to the selected
 * entry, or to a throwaway DesignSorting when nothing is selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal class SortingEditor : DesignerActionContainer, INonSortableCollectionWithAddEditor
	{
		private TypedValueEditor _expressionEditor;
		private RadioButtonEx _radioButtonAscending;
		private RadioButtonEx _radioButtonDescending;
		private const string SortingItemFormat = " {0}"; //" " is necessary to keep distance between text and image.

		public SortingEditor(IServiceProvider serviceProvider, SortingPropertyProvider sortingPropertyProvider)
			: base(serviceProvider, false)
		{
			SortingPropertyProvider = sortingPropertyProvider;
			SortingCollection = new DesignSortingCollection(sortingPropertyProvider.Sorting);
			// InitializeComponents must run first because BindSortingsList and
			// SetChildEnabledState use the list view, expression editor and radio buttons it
			// creates.
			InitializeComponents();
			BindSortingsList();
			SetChildEnabledState();
			SortingCollection.ListChanged += ListChangedHandler;
		}

		protected DesignSortingCollection SortingCollection
		{
			get; private set;
		}

		protected ListView SortingExpressionsListView
		{
			get; private set;
		}

		protected SortingPropertyProvider SortingPropertyProvider
		{
			get; private set;
		}

		/// <summary>
		/// Any add, removal or item change in the wrapper is pushed straight back into the
		/// provider's model collection.
		/// </summary>
		private void ListChangedHandler(object sender, ListChangedEventArgs e)
		{
			UpdateActualCollection();
		}

		public void SetSortingPropertyProvider(SortingPropertyProvider sortingPropertyProvider)
		{
			// The handler is detached from the old wrapper before it is replaced, so the discarded
			// wrapper no longer triggers write-backs into the provider.
			if (SortingCollection != null)
				SortingCollection.ListChanged -= ListChangedHandler;
			SortingPropertyProvider = sortingPropertyProvider;
			SortingCollection = new DesignSortingCollection(sortingPropertyProvider.Sorting);
			BindSortingsList();
			SetChildEnabledState();
			SortingCollection.ListChanged += ListChangedHandler;
		}

		/// <summary>
		/// Rebuilds every row from the wrapper in order, so row index i always matches wrapper
		/// index i; SelectedSorting and Delete rely on that match.
		/// </summary>
		protected virtual void BindSortingsList()
		{
			SortingExpressionsListView.Items.Clear();
			foreach (DesignSorting item in SortingCollection)
			{
				SortingExpressionsListView.Items.Add(string.Format(SortingItemFormat, item), GetDirectionIconIndex(item.SortBy.Direction));
			}
		}

		/// <summary>
		/// Stretches the single column, whose header is hidden, to the full control width.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			if (SortingExpressionsListView != null)
			{
				if (SortingExpressionsListView.Columns.Count > 0)
					SortingExpressionsListView.Columns[0].Width = SortingExpressionsListView.Width;
			}
		}

		private void InitializeComponents()
		{
			CollectionToolbar toolbar =
				new CollectionToolbar(this, String.Empty, ServiceProvider);

			SortingExpressionsListView = new ListViewEx(ServiceProvider)
			{
				MultiSelect = false,
				View = View.Details,
				BorderStyle = BorderStyle.None,
				FullRowSelect = true
			};
			SortingExpressionsListView.Columns.Add(string.Empty);
			// A selection change refreshes the toolbar buttons and rebinds the child editors to
			// the newly selected entry.
			SortingExpressionsListView.SelectedIndexChanged += (o, args) =>
			{
				toolbar.UpdateButtonState();
				SetChildEnabledState();
			};
			SortingExpressionsListView.Height = SortingExpressionsListView.Height * 2;
			ImageList imageList = new ImageList();
			imageList.Images.Add(CommonResources.asc);
			imageList.Images.Add(CommonResources.desc);

			SortingExpressionsListView.SmallImageList = imageList;
			SortingExpressionsListView.HeaderStyle = ColumnHeaderStyle.None;

			AssociatedControlGroup controlGroupHeader = 
				new AssociatedControlGroup(toolbar, SortingExpressionsListView, ServiceProvider);
			controlGroupHeader.BorderStyle = BorderStyle.FixedSingle;

			// The editor starts bound to a placeholder DesignSorting; SetChildEnabledState later
			// rebinds it to the selected entry.
			_expressionEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.Expression, new DesignSorting(), "SortExpression");
			// After an expression edit, the model is rewritten and the rows are rebuilt so the row
			// text shows the new expression.
			_expressionEditor.ValueChanged += (o, args) =>
			{
				UpdateActualCollection();
				BindSortingsList();
			};
			LabelEx sortDirectionLabel = new LabelEx(ServiceProvider, null) { Text = TextBoxSmartPanel.Direction};
			_radioButtonAscending = new RadioButtonEx(ServiceProvider) { Text=CommonResources.SortingEditor_InitializeComponents_Ascending};
			// Only Ascending is wired here, but SetChildEnabledState removes and re-adds the
			// handler on both buttons, so after the constructor both buttons call
			// UpdateSortingDirection.
			_radioButtonAscending.CheckedChanged += UpdateSortingDirection;
			_radioButtonDescending = new RadioButtonEx(ServiceProvider) { Text = CommonResources.SortingEditor_InitializeComponents_Descending};

			Controls.Clear();
			Controls.Add(
				Stack(true,
					controlGroupHeader,
					_expressionEditor,
					sortDirectionLabel,
					_radioButtonAscending,
					_radioButtonDescending
				)
			);
		}

		/// <summary>
		/// The direction is read from the Ascending button alone. Switching fires the handler once
		/// per button, and both calls compute the same value. The target entry comes from the Tag
		/// set by SetChildEnabledState, and nothing happens when no entry is tagged.
		/// </summary>
		private void UpdateSortingDirection(object sender, EventArgs e)
		{
			DesignSorting sorting = _radioButtonAscending.Tag as DesignSorting;
			if (sorting == null) return;
			sorting.SortBy.Direction = _radioButtonAscending.Checked
				? SortByDirection.Ascending
				: SortByDirection.Descending;
			UpdateActualCollection();
			BindSortingsList();
		}

		/// <summary>
		/// The wrapper's sortings are read before the model is cleared, and the rewrite happens
		/// inside the ComponentUpdate scope for the owner's property.
		/// </summary>
		private void UpdateActualCollection()
		{
			var sortings = SortingCollection.GetSortings();
			using (new ComponentUpdate(SortingPropertyProvider.Owner,
				SortingPropertyProvider.PropertyDescriptor))
			{
				DoActualCollectionUpdate(sortings);
			}
		}

		/// <summary>
		/// By default the model collection is cleared, refilled in wrapper order, and then Update
		/// is called on the provider.
		/// </summary>
		protected virtual void DoActualCollectionUpdate(IEnumerable<SortBy> sortings)
		{
			SortingPropertyProvider.Sorting.Clear();
			foreach (SortBy sortBy in sortings)
			{
				SortingPropertyProvider.Sorting.Add(sortBy);
			}
			SortingPropertyProvider.Update();
		}

		/// <summary>
		/// The radio handlers are detached while Checked is set in code, so syncing the buttons to
		/// the entry does not write a direction back into the model. When nothing is selected, the
		/// editors stay bound to a placeholder and are disabled.
		/// </summary>
		private void SetChildEnabledState()
		{
			bool selectedIsNotEmpty = SelectedSorting != null;
			DesignSorting sortingToUse = selectedIsNotEmpty ? SelectedSorting : new DesignSorting();
			_expressionEditor.Enabled = selectedIsNotEmpty;
			_expressionEditor.ComponentProperty = ComponentProperty.Create(sortingToUse, "SortExpression");
			_radioButtonAscending.CheckedChanged -= UpdateSortingDirection;
			_radioButtonDescending.CheckedChanged -= UpdateSortingDirection;
			_radioButtonAscending.Enabled = selectedIsNotEmpty;
			_radioButtonAscending.Checked = sortingToUse.SortBy.Direction == SortByDirection.Ascending;
			_radioButtonAscending.Tag = sortingToUse;
			_radioButtonDescending.Enabled = selectedIsNotEmpty;
			_radioButtonDescending.Checked = sortingToUse.SortBy.Direction == SortByDirection.Descending;
			_radioButtonDescending.Tag = sortingToUse;
			_radioButtonAscending.CheckedChanged += UpdateSortingDirection;
			_radioButtonDescending.CheckedChanged += UpdateSortingDirection;
		}

		protected void OnItemChanged()
		{
			SetChildEnabledState();
			ItemChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// The loop body always returns on its first pass and reads index 0. The result is null
		/// when no row is selected or when the index is out of the wrapper's range.
		/// </summary>
		private DesignSorting SelectedSorting
		{
			get
			{
				for (int i = 0; i < SortingExpressionsListView.SelectedIndices.Count; i++)
				{
					int selectedIndex = SortingExpressionsListView.SelectedIndices[0];
					if (selectedIndex < 0)
						return null;
					if (selectedIndex >= SortingCollection.Count)
						return null;
					return SortingCollection[selectedIndex];
				}
				return null;
			}
		}

		/// <summary>
		/// The selected entry is removed from the wrapper, which triggers the write-back, and its
		/// row is removed. Then the previous row is selected. For example, deleting index 2 selects
		/// index 1, and deleting index 0 selects the new index 0 if any rows remain.
		/// </summary>
		public void Delete()
		{
			if (!CanDelete) return;
			if (SortingExpressionsListView.SelectedIndices.Count == 0) return;
			int i = SortingExpressionsListView.SelectedIndices[0];
			var collection = SortingCollection;
			int j = i;
			collection.RemoveAt(j);
			SortingExpressionsListView.SelectedIndices.Clear();
			SortingExpressionsListView.Items.RemoveAt(j);
			i = i > 0 ? i - 1 : i;

			if (SortingExpressionsListView.Items.Count > 0)
				SortingExpressionsListView.SelectedIndices.Add(i);

			OnItemChanged();
		}

		public bool CanDelete => SortingCollection.Count > 0;

		public ICollection GetEntries() => SortingCollection;
		public event EventHandler ItemChanged;
		/// <summary>
		/// AddNew appends to the wrapper, a matching row is added, and that last row is selected,
		/// so OnItemChanged binds the child editors to the new entry.
		/// </summary>
		public void AddItem()
		{
			SortingCollection.AddNew();
			var sorting = SortingCollection[SortingCollection.Count - 1];
			var item = SortingExpressionsListView.Items.Add(string.Format(SortingItemFormat, sorting), GetDirectionIconIndex(sorting.SortBy.Direction));
			SortingExpressionsListView.Select();
			SortingExpressionsListView.SelectedItems.Clear();
			SortingExpressionsListView.SelectedIndices.Add(SortingCollection.Count - 1);

			OnItemChanged();
		}

		/// <summary>
		/// Ascending maps to image 0 and any other direction maps to image 1, matching the order
		/// images are added in InitializeComponents.
		/// </summary>
		private static int GetDirectionIconIndex(SortByDirection direction)
		{
			return direction == SortByDirection.Ascending ? 0 : 1;
		}
	}
}

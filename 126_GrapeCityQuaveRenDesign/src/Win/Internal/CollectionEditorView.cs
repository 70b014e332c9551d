/*
 * Shows a view model's item collection in a list box with add and remove buttons, and keeps list
 * and model in step both ways. The constructor builds the controls first, then binds: buttons to
 * commands, a listener that mirrors the model's selected item, an initial fill, and then handlers
 * for collection changes and user selection. The flag _preventSelectedIndexUpdate is raised
 * whenever the code itself changes the list box, so the resulting selection event does not write
 * back into the view model.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DataBindingWizard;
using GrapeCity.QuaveRen.Design.DataBindingWizard.ViewModels;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal class CollectionEditorView<T> : TaskDialogView where T : ActiveModel
	{
		private Button _addButton;
		private Button _removeButton;
		private ListBox _itemsList;
		private CollectionEditorViewModel<T> _viewModel;
		/// <summary>
		/// Used as the list box DisplayMember unless a non-blank name is passed, so it must be
		/// settled before InitializeComponent reads it.
		/// </summary>
		private readonly string _displayName = "Name";

		public CollectionEditorView (CollectionEditorViewModel<T> viewModel, TaskDialogUi ui, string displayName) : base(ui)
		{
			if (!string.IsNullOrWhiteSpace(displayName))
				_displayName = displayName;

			_viewModel = viewModel;
			// Controls must exist before BindToModel, which binds and fills them.
			InitializeComponent();
			BindToModel();
		}

		private void BindToModel()
		{
			var subscription = new[]
			{
				_addButton.Bind(_viewModel.AddCommand),
				_removeButton.Bind(_viewModel.DeleteCommand),
				_viewModel.Listen(x => x.SelectedItem, () =>
				{
					// Stops the selection handler from echoing this programmatic change back into
					// the view model.
					_preventSelectedIndexUpdate = true;
					_itemsList.SelectedItem = _viewModel.SelectedItem;
					_preventSelectedIndexUpdate = false;
				})
			};

			// Filling and the initial selection happen before the SelectedIndexChanged handler is
			// attached below, so they never reach the view model.
			foreach(var item in _viewModel.Items)
				_itemsList.Items.Add(item);
			_itemsList.SelectedItem = _viewModel.SelectedItem;

			AddBindings(subscription);

			_viewModel.Items.ListChanged += OnDataSetsOnListChanged;
			_itemsList.SelectedIndexChanged += OnDataSetsListOnSelectedIndexChanged;

			// Wraps the removal of both handlers as a disposable registered with AddBindings,
			// alongside the command and listener bindings.
			AddBindings(new IDisposable[]
			{
				new DisposableAction<object>(_ =>
				{
					_viewModel.Items.ListChanged -= OnDataSetsOnListChanged;
					_itemsList.SelectedIndexChanged -= OnDataSetsListOnSelectedIndexChanged;
				}, null)
			});
		}

		private void OnDataSetsOnListChanged (object sender, ListChangedEventArgs args)
		{
			_preventSelectedIndexUpdate = true;
			switch(args.ListChangedType)
			{
				case ListChangedType.ItemAdded:
					// With three items, NewIndex 2 appends and NewIndex 0 inserts at the front,
					// keeping list box order equal to Items.
					if (args.NewIndex == _viewModel.Items.Count - 1)
						_itemsList.Items.Add(_viewModel.Items[args.NewIndex]);
					else
						_itemsList.Items.Insert(args.NewIndex, _viewModel.Items[args.NewIndex]);
					break;
				case ListChangedType.ItemChanged:
					// Reassigning the entry makes the list box redraw its text; other change types
					// such as reset or move are ignored.
					_itemsList.Items[args.NewIndex] = _viewModel.Items[args.NewIndex];
					break;
				case ListChangedType.ItemDeleted:
					_itemsList.Items.RemoveAt(args.NewIndex);
					break;
			}
			_preventSelectedIndexUpdate = false;
		}

		private bool _preventSelectedIndexUpdate;
		private void OnDataSetsListOnSelectedIndexChanged (object sender, EventArgs args)
		{
			if(_preventSelectedIndexUpdate)
				return;
			// With nothing selected, null passes through, since T is a reference type.
			_viewModel.SelectedItem = (T) _itemsList.SelectedItem;
		}

		private void InitializeComponent ()
		{
			SuspendLayout();

			Margin = Padding.Empty;
			Padding = Padding.Empty;

			_itemsList = new ListBox
			{
				IntegralHeight = false,
				DisplayMember = _displayName,
				Dock = DockStyle.Fill,
				Margin = new Padding(1, 1, 1, 5)
			};

			_addButton = Ui.Button(DataBindingWizardResources.AddCaption);
			_addButton.Dock = DockStyle.Top;
			_addButton.Height = 25;
			_addButton.Margin = new Padding(0, 0, 6, 0);
			// Each button shows only when its flag is set in AvailableActions.
			_addButton.Visible = _viewModel.AvailableActions.HasFlag(CollectionEditorAction.Add);

			_removeButton = Ui.Button(DataBindingWizardResources.RemoveCaption);
			_removeButton.Dock = DockStyle.Top;
			_removeButton.Height = 25;
			_removeButton.Margin = new Padding(6, 0, 0, 0);
			_removeButton.Visible = _viewModel.AvailableActions.HasFlag(CollectionEditorAction.Remove);

			var left = new TableLayoutPanel
			{
				RowCount = 1,
				ColumnCount = 2,
				ColumnStyles =
				{
					new ColumnStyle(SizeType.Percent, 50),
					new ColumnStyle(SizeType.Percent, 50)
				},

				Dock = DockStyle.Top,
				Padding = Padding.Empty,
				Margin = Padding.Empty,
				Font = DefaultFontFactory.DefaultWinFormsFont
			};

			left.Controls.Add(_addButton, 0, 0);
			left.Controls.Add(_removeButton, 1, 0);

			var main = new TableLayoutPanel
			{
				ColumnCount = 1,
				ColumnStyles =
				{
					new ColumnStyle(SizeType.Percent, 100)
				},
				Dock = DockStyle.Fill,
				RowCount = 2,

				Margin = Padding.Empty,
				Padding = Padding.Empty,

				Font = DefaultFontFactory.DefaultWinFormsFont
			};

			main.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
			// The list row takes all remaining height, and the button row keeps a fixed 50 pixels.
			main.RowStyles.Add(new RowStyle(SizeType.Absolute, 50));

			main.Controls.Add(_itemsList, 0, 0);
			main.Controls.Add(left, 0, 1);

			Controls.Add(main);
			ResumeLayout(true);
		}
	}
}

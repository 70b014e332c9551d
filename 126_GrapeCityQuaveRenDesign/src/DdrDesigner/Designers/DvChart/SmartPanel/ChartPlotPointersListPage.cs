/*
 * Provides a smart-panel page for editing the pointer collection of the chart designer's selected
 * plot. A list box bound to that collection sits in a control group with a collection toolbar that
 * is given this page. Selecting an entry binds four value editors to the pointer's End,
 * BackgroundColor, NeedlePinWidth and NeedleWidth properties. The editors are built on the first
 * non-null selection, and they are removed when no pointer is selected. Add, delete and move calls
 * change the collection through its notifying methods inside a list update, then rerun the
 * selection handling, which raises ItemChanged.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
	/// <summary>
	/// Represents the UI that controls pointer collection item editing
	/// </summary>
	internal class ChartPlotPointersListPage
		: ChartPageBase,
			ISortableCollectionWithControllableAddEditor
	{
		/// <summary>
		/// Read once from the selected plot at construction; it is the list's data source and the
		/// target of every add, move and delete.
		/// </summary>
		private PointerCollection _pointers;
		private ListBoxEx _pointerFields;
		private CollectionToolbar _fieldsCollectionToolbar;
		private AssociatedControlGroup _fieldsControlGroup;
		private TypedValueEditor _fieldValue;
		private TypedValueEditor _backGroundColor;
		private TypedValueEditor _needlePinWidth;
		private TypedValueEditor _needleWidth;
		/// <summary>
		/// True while the four editors are in Controls; false means only the list group is shown,
		/// and the next non-null selection rebuilds the editors.
		/// </summary>
		private bool _valueEditorInitialized;

		/// <summary>
		/// Property names that the editors bind to on each pointer; "Name" is only the list's
		/// display text.
		/// </summary>
		private const string _endPropertyName = "End";
		private const string _pointerDisplayNameProperty = "Name";
		private const string _backGroundColorPropertyName = "BackgroundColor";
		private const string _needlePinWidthPropertyName = "NeedlePinWidth";
		private const string _needleWidthPropertyName = "NeedleWidth";
		private EventHandler _itemChanged;

		public ChartPlotPointersListPage(DvChartDesigner chartDesigner)
			: base(chartDesigner, "PlotPointers_Panel")
		{
			_pointers = chartDesigner.SelectedPlot.Config.Pointers;
			InitializeComponent();
			// With an empty collection there is nothing to bind, so editor creation waits until a
			// pointer is selected.
			if (_pointers.Count > 0)
			{
				InitializePointerEditor();
			}
			VisibleChanged += OnVisibleChanged;
		}

		private void OnVisibleChanged(object? sender, EventArgs e)
		{
			// The list emptied while the editors were still shown; SelectedPointerField is now
			// null, so this call removes them.
			if (_pointerFields.Items.Count == 0 && _valueEditorInitialized)
			{
				OnSelectedPointerFieldChanged();
			}
			if (_pointerFields.Items.Count > 0)
			{
				// Each visibility change resets the selection to the first pointer and rebinds the
				// editors to it.
				_pointerFields.SelectedIndex = 0;
				OnSelectedPointerFieldChanged();
			}
			_fieldsCollectionToolbar?.UpdateButtonState();
		}

		private void InitializeComponent()
		{
			_pointerFields = new ListBoxEx(ServiceProvider, null);
			_pointerFields.BorderStyle = BorderStyle.None;
			_pointerFields.IntegralHeight = false;
			_pointerFields.TabIndex = 0;
			_pointerFields.SelectedIndexChanged += OnSelectedPointerFieldIndexChanged;
			_pointerFields.DataSource = _pointers;
			_pointerFields.DisplayMember = _pointerDisplayNameProperty;
			_fieldsCollectionToolbar = new CollectionToolbar(this, ServiceProvider);
			_fieldsControlGroup = new AssociatedControlGroup(_fieldsCollectionToolbar, _pointerFields, ServiceProvider);
			_fieldsControlGroup.BorderStyle = BorderStyle.FixedSingle;
			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();
				Controls.Add(_fieldsControlGroup);
			}
		}

		/// <summary>
		/// Each editor is bound at construction to the currently selected pointer; later selections
		/// rebind through ComponentProperty instead of recreating them.
		/// </summary>
		private void InitializePointerEditor()
		{
			_fieldValue = new TypedValueEditor(
				ServiceProvider,
				LayoutStyle.LabelAbove,
				DvChartSmartPanel.ExpressionLabel,
				SelectedPointerField,
				_endPropertyName);

			_backGroundColor = new TypedValueEditor(
				ServiceProvider,
				LayoutStyle.LabelAbove,
				DvChartSmartPanel.BackGroundColorLabel,
				SelectedPointerField,
				_backGroundColorPropertyName);

			_needlePinWidth = new TypedValueEditor(
				ServiceProvider,
				LayoutStyle.LabelAbove,
				DvChartSmartPanel.NeedlePinWidth,
				SelectedPointerField,
				_needlePinWidthPropertyName);

			_needleWidth = new TypedValueEditor(
				ServiceProvider,
				LayoutStyle.LabelAbove,
				DvChartSmartPanel.NeedleWidth,
				SelectedPointerField,
				_needleWidthPropertyName);

			// Clearing first keeps the group from being added twice; layout runs once after all
			// five controls are in place.
			using (new SuspendLayoutTransaction(this, performLayoutOnDispose: true))
			{
				Controls.Clear();
				Controls.Add(_fieldsControlGroup);
				Controls.Add(_fieldValue);
				Controls.Add(_backGroundColor);
				Controls.Add(_needlePinWidth);
				Controls.Add(_needleWidth);
			}
			_valueEditorInitialized = true;
		}

		private void OnSelectedPointerFieldIndexChanged(object? sender, EventArgs args)
		{
			OnSelectedPointerFieldChanged();
		}

		private void OnSelectedPointerFieldChanged()
		{
			// Three cases: the first selection builds the editors, a later selection rebinds them,
			// and no selection tears them down.
			if (SelectedPointerField != null && _valueEditorInitialized == false)
			{
				InitializePointerEditor();
			}
			else if (SelectedPointerField != null)
			{
				if (_valueEditorInitialized)
				{
					ComponentProperty endProperty = ComponentProperty.Create(
						SelectedPointerField,
						_endPropertyName);
					ComponentProperty bgcProperty = ComponentProperty.Create(
						SelectedPointerField,
						_backGroundColorPropertyName);
					ComponentProperty pwProperty = ComponentProperty.Create(
						SelectedPointerField,
						_needlePinWidthPropertyName);
					ComponentProperty nwProperty = ComponentProperty.Create(
						SelectedPointerField,
						_needleWidthPropertyName);

					_fieldValue.ComponentProperty = endProperty;
					_backGroundColor.ComponentProperty = bgcProperty;
					_needlePinWidth.ComponentProperty = pwProperty;
					_needleWidth.ComponentProperty = nwProperty;
				}
			}
			else if (_valueEditorInitialized)
			{
				using (new SuspendLayoutTransaction(this, performLayoutOnDispose: true))
				{
					Controls.Clear();
					Controls.Add(_fieldsControlGroup);
				}
				_valueEditorInitialized = false;
			}
			// Raised on every path, including when nothing was rebound.
			OnItemChanged();
		}

		private void OnItemChanged()
		{
			_itemChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Falls back to the first pointer when nothing is selected, e.g. Count 3 and index -1
		/// gives item 0; index 1 gives item 1.
		/// </summary>
		public PointerDesigner? SelectedPointerField
		{
			get
			{
				int selectedIndex = _pointerFields.SelectedIndex;

				if (_pointers == null)
					return null;
				if (_pointers.Count == 0)
					return null;
				if (_pointers.Count < selectedIndex)
					return null;
				if (selectedIndex == -1 && _pointers.Count > 0)
					return _pointers[0];
				return _pointers[selectedIndex];
			}
		}

		public override Guid UserContext
		{
			get { return UserContexts.DvChartPlotGaugeRangesContext; }
		}

		public void MoveUp()
		{
			if (CanMoveUp == false)
				return;

			int index = _pointerFields.SelectedIndex;
			// EndUpdate sits in finally so list redrawing resumes even if the collection call
			// throws.
			_pointerFields.BeginUpdate();
			try
			{
				PointerDesigner pointerDesigner = _pointers[_pointerFields.SelectedIndex];
				// Receives both the item and its current index; the editors are rebound to
				// whatever is selected afterwards.
				_pointers.MoveUpWithNotify(pointerDesigner, index);
				OnSelectedPointerFieldChanged();
			}
			finally
			{
				_pointerFields.EndUpdate();
			}
		}

		public void MoveDown()
		{
			if (CanMoveDown == false)
				return;

			int index = _pointerFields.SelectedIndex;
			_pointerFields.BeginUpdate();
			try
			{
				PointerDesigner pointerDesigner = _pointers[_pointerFields.SelectedIndex];
				_pointers.MoveDownWithNotify(pointerDesigner, index);
				OnSelectedPointerFieldChanged();
			}
			finally
			{
				_pointerFields.EndUpdate();
			}
		}

		public bool CanAdd()
		{
			return true;
		}

		public bool CanMoveUp
		{
			get
			{
				// The first row cannot move up; with 3 items, index 0 gives false and index 2
				// gives true.
				return _pointerFields.SelectedIndex > 0;
			}
		}

		public bool CanMoveDown
		{
			get
			{
				// The last row cannot move down; with 3 items, index 2 gives false.
				return _pointerFields.SelectedIndex < _pointerFields.Items.Count - 1;
			}
		}

		public void AddItem()
		{
			if (CanAdd() == false)
			{
				return;
			}

			_pointerFields.BeginUpdate();
			try
			{
				_pointers.AddWithNotify();
				// The new pointer is appended, so the last row is selected and its editors are
				// shown.
				_pointerFields.SelectedIndex = _pointerFields.Items.Count - 1;
				OnSelectedPointerFieldChanged();
			}
			finally
			{
				_pointerFields.EndUpdate();
			}
		}

		public void Delete()
		{
			if (CanDelete == false)
			{
				return;
			}
			int selectedIndex = _pointerFields.SelectedIndex;
			_pointerFields.BeginUpdate();
			try
			{
				PointerDesigner pointerDesigner = _pointers[selectedIndex];
				_pointers.RemoveWithNotify(pointerDesigner);

				// After removal, selection stays at the same index (the next item moves into it),
				// or moves to the new last row. For example, deleting index 2 of 3 selects 1, and
				// deleting the only item leaves -1 and removes the editors.
				if (_pointerFields.Items.Count > 0 && selectedIndex >= _pointerFields.Items.Count)
				{
					_pointerFields.SelectedIndex = _pointerFields.Items.Count - 1;
				}
				else
				{
					_pointerFields.SelectedIndex = _pointerFields.Items.Count == 0 ? -1 : selectedIndex;
				}
				OnSelectedPointerFieldChanged();
			}
			finally
			{
				_pointerFields.EndUpdate();
			}
		}

		public bool CanDelete
		{
			get
			{
				return _pointerFields.SelectedIndex >= 0;
			}
		}

		/// <summary>
		/// Returns the live collection itself, the same object the list box is bound to.
		/// </summary>
		public ICollection GetEntries()
		{
			return _pointers;
		}

		public event EventHandler ItemChanged
		{
			add { _itemChanged += value; }
			remove { _itemChanged -= value; }
		}

		override protected void Dispose(bool disposing)
		{
			// The selection handler is detached before the base disposal runs.
			_pointerFields.SelectedIndexChanged -= OnSelectedPointerFieldIndexChanged;
			base.Dispose(disposing);
		}
	}
}

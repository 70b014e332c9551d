/*
 * An abstract WinForms user control that keeps a list of hierarchy items and a selected item in
 * step with the tablix currently selected in a report designer. Assigning ReportDesigner drops the
 * cached host services and subscribes to the designer, its host and its services. Selection
 * changes resolve the selected tablix's view model, and component-change notifications only raise
 * flags. The actual rebuild is deferred to the end of the outermost transaction or an undo, where
 * a BeginInvoke call rebuilds the items and pushes the matching member back into the selection
 * service. Subclasses supply the item storage, the selected-item display and the theming members.
 */
namespace GrapeCity.QuaveRen.Design.GroupEditor
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Linq;
	using System.Runtime.InteropServices;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.Viewer.Win.Theming;
	using GrapeCity.Enterprise.Data.DataEngine.Extensions;
	using Action = System.Action;

	/// <summary>
	/// Class that handles basic user defined controls operations.
	/// </summary>
	[ToolboxItem(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	abstract public class GenericGroupEditor : 
		System.Windows.Forms.UserControl, 
		IObservableColorableControl,
		IColorableControl,
		IIconicControl
	{
		// ReSharper disable once InconsistentNaming
		internal static int ItemHeight = 20;

		// ReSharper disable once InconsistentNaming
		internal static int ItemPadding = 5;
		internal abstract HierarchyItem SelectedItem { get; set; }
		/// <summary>
		/// Called when the view model reference changes and again in the deferred refresh.
		/// UpdateSelection only finds selections among HierarchyItems, so whatever this method puts
		/// there decides which members can be shown as selected.
		/// </summary>
		protected abstract void UpdateItems();

		#region Designer/User defined properties

		private Designer _designer;
		private TxViewModel _viewModel;
		/// <summary>
		/// Set by OnComponentChanged when a Tablix itself changes; it is read and cleared only in
		/// OnUndone.
		/// </summary>
		private bool _tablixChanged;

		/// <summary>
		/// Represents a ReportDesigner.
		/// </summary>
		[Category("Designer")]
		[DescriptionRes("Desc_ReportExplorer_ReportDesigner")]
		[ComVisible(false)]
		public Designer ReportDesigner
		{
			get => _designer;
			// ResetBinding runs before InitBinding, so the cached services are cleared and are
			// fetched again from the newly assigned designer's host, even when the same designer
			// is assigned again.
			set
			{
				_designer = value;
				ResetBinding();
				InitBinding();
			}
		}

		internal TxViewModel ViewModel
		{
			get => _viewModel;
			// UpdateItems runs only when the reference actually changes, but UpdateSelection runs
			// on every assignment, so assigning the same view model still syncs the selection
			// again.
			set
			{
				if (_viewModel != value)
				{
					_viewModel = value;
					UpdateItems();
				}

				UpdateSelection();
			}
		}

		/// <summary>
		/// Created once in the constructor and never replaced; only its contents change.
		/// </summary>
		internal List<HierarchyItem> HierarchyItems { get; }

		#endregion Designer/User defined properties

		internal GenericGroupEditor()
		{
			HierarchyItems = new List<HierarchyItem>();
		}

		/// <summary>
		/// Updates selection.
		/// </summary>
		/// <param name="updateSelectionService">Value indicating whether selection service should be updated or not.</param>
		private void UpdateSelection(bool updateSelectionService = false)
		{
			// With no view model, nothing can match, so the selection is cleared, either locally
			// or in the selection service, depending on the flag.
			if (ViewModel == null)
			{
				SetSelectedItem(null, updateSelectionService);
				return;
			}

			// Matching priority: first a selected member designer, then the member of the view
			// model's first selected cell, and otherwise no item.
			var selectedComponents = SelectionService.GetSelectedComponents();

			var selectedMember = selectedComponents.OfType<TxMemberDesigner>().FirstOrDefault();

			if (selectedMember != null)
			{
				// Items are matched by component reference, not by name, so a member whose
				// designer has no item in HierarchyItems falls through to the cell check.
				var selectedItem = HierarchyItems.FirstOrDefault(f => f.Designer.Component == selectedMember.Component);
				// When updateSelectionService is true, SetSelectedItem has already replaced the
				// service selection with this designer. The Add call that follows then adds the
				// same designer again.
				if (selectedItem != null)
				{
					//update selected item
					SetSelectedItem(selectedItem, updateSelectionService);

					//notify the designer that another component is selected
					SelectionService.SetSelectedComponents(new[] { selectedItem.Designer }, SelectionTypes.Add);

					return;
				}
			}

			// This fallback covers the case where the user selects a cell in the tablix rather
			// than a member, and the row or column member of that cell becomes the selected item.
			var selectedCell = ViewModel.SelectedCells.Cells.FirstOrDefault();

			if (selectedCell != null && selectedCell.Member != null)
			{
				var selectedItem = HierarchyItems.FirstOrDefault(f => f.Designer.Component == selectedCell.Member.Component);
				if (selectedItem != null)
				{
					//update selected item
					SetSelectedItem(selectedItem, updateSelectionService);

					return;
				}
			}

			// When the service is to be updated and nothing matched, both the service and
			// SelectedItem are left as they are.
			if (!updateSelectionService)
			{
				SelectedItem = null;
			}
		}

		/// <summary>
		/// Sets selected item.
		/// </summary>
		/// <param name="item">Selected item.</param>
		/// <param name="updateSelectionService">Value indicating whether selection service shoudl be updated or not.</param>
		private void SetSelectedItem(HierarchyItem item, bool updateSelectionService)
		{
			// ReSharper disable once UseNullPropagation
			if (!updateSelectionService)
			{
				// This local path touches only the control's own SelectedItem and never raises
				// anything in the designer.
				SelectedItem = item;
				return;
			}

			// The service path does not set SelectedItem directly. If OnSelectionChanged is
			// subscribed, the resulting selection change assigns ViewModel, which calls
			// UpdateSelection(false) and sets SelectedItem from there. A null item is passed as an
			// array holding one null element.
			var newSelectedMember = item != null ? item.Designer : null;
			SelectionService.SetSelectedComponents(new[] { newSelectedMember }, SelectionTypes.Replace);
		}

		#region Designer service communication

		private CoreNotificationService _notificationService;

		private CoreNotificationService NotificationService
		{
			get
			{
				// Lazy cache. Without a designer the result is null and is not cached, so each
				// access tries the lookup again. The same pattern applies to SelectionService and
				// UndoService below.
				if (_notificationService != null) { return _notificationService; }

				return _notificationService = _designer.IfNotNull(d => d.DesignerHost.GetService(typeof(CoreNotificationService)) as CoreNotificationService);
			}
		}

		private ICoreSelectionTrackService _selectionService;

		internal ICoreSelectionTrackService SelectionService
		{
			get
			{
				if (_selectionService != null) { return _selectionService; }

				return _selectionService = _designer.IfNotNull(d => d.DesignerHost.GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService);
			}
		}

		private UndoService _undoService;

		internal UndoService UndoService
		{
			get
			{
				if (_undoService != null) { return _undoService; }

				return _undoService = _designer.IfNotNull(d => d.DesignerHost.GetService(typeof(UndoService)) as UndoService);
			}
		}

		#endregion Designer events

		/// <summary>
		/// Set by OnComponentChanged and consumed, then cleared, by OnTransactionClosed or
		/// OnUndone. In this way, several changes in one transaction lead to a single rebuild.
		/// </summary>
		private bool _updateRequired;

		private void OnUndone(object sender, EventArgs eventArgs)
		{
			// BeginInvoke below needs a window handle, so without one, or after disposal, the
			// handler does nothing.
			if (!IsHandleCreated || IsDisposed)
			{
				return;
			}

			if (_selectionService != null)
			{
				// Undo can swap the components that are selected, so the view model is resolved
				// again from the current selection.
				ViewModel = GetCurrentViewModel(_selectionService.GetSelectedComponents());
			}

			if (_updateRequired)
			{
				// The rebuild is queued to run after the current event finishes. The flag is
				// cleared at once, so changes made before the queued call runs set it again and
				// trigger another refresh.
				BeginInvoke((System.Windows.Forms.MethodInvoker)(() =>
				{
					UpdateItems();
					UpdateSelection(true);
				}));

				_updateRequired = false;
			}

			if (_tablixChanged && _selectionService != null)
			{
				// After a tablix change is undone, the current selection is assigned to the
				// selection service once more.
				_selectionService.SetSelectedComponents(_selectionService.GetSelectedComponents());
			}

			_tablixChanged = false;
		}

		/// <summary>
		/// Designer events handler.
		/// </summary>
		/// <param name="sender">Object that raised the event.</param>
		/// <param name="designerTransactionCloseEventArgs">DesignerTransactionCloseEventArgs.</param>
		private void OnTransactionClosed(object sender, DesignerTransactionCloseEventArgs designerTransactionCloseEventArgs)
		{
			if (!IsHandleCreated || IsDisposed)
			{
				return;
			}

			// Nested transactions close too; only the outermost close triggers the refresh, so one
			// user action rebuilds once.
			if (!designerTransactionCloseEventArgs.LastTransaction)
			{
				return;
			}

			if (_selectionService != null)
			{
				ViewModel = GetCurrentViewModel(_selectionService.GetSelectedComponents()); //Selection changed isn't raised. Update view model manually.
			}

			if (_updateRequired)
			{
				BeginInvoke((System.Windows.Forms.MethodInvoker)(() =>
				{
					UpdateItems();
					UpdateSelection(true);
				}));

				_updateRequired = false;
			}
		}

		/// <summary>
		/// Designer component changed event handler.
		/// </summary>
		/// <param name="sender">Object sender.</param>
		/// <param name="componentChangedEventArgs">Event data.</param>
		private void OnComponentChanged(object sender, ComponentChangedEventArgs componentChangedEventArgs)
		{
			if (IsDisposed)
			{
				return;
			}

			if (ViewModel == null)
			{
				return;
			}

			if (componentChangedEventArgs.Member != null)
			{
				// Pure layout properties are ignored. For example, changing a member's Width
				// returns here without setting _updateRequired, so moving or resizing never
				// rebuilds the items.
				if (componentChangedEventArgs.Member.Name.Equals("ComponentLocation") ||
					componentChangedEventArgs.Member.Name.Equals("ComponentSize") ||
					componentChangedEventArgs.Member.Name.Equals("Size") ||
					componentChangedEventArgs.Member.Name.Equals("Width") ||
					componentChangedEventArgs.Member.Name.Equals("Height"))
				{
					return;
				}
			}

			if (componentChangedEventArgs.Component is TxMemberDesigner ||
				componentChangedEventArgs.Component is GroupDesigner ||
				componentChangedEventArgs.Component is TxMemberCollection)
			{
				_updateRequired = true;
			}

			if (componentChangedEventArgs.Component is Tablix)
			{
				// A change to the tablix itself needs a rebuild and also marks the tablix for the
				// undo-time selection refresh.
				_updateRequired = _tablixChanged = true;
			}
		}

		/// <summary>
		/// Designer selection changed event handler.
		/// </summary>
		/// <param name="sender">Object sender.</param>
		/// <param name="eventArgs">Event data.</param>
		private void OnSelectionChanged(object sender, EventArgs eventArgs)
		{
			if (IsDisposed)
			{
				return;
			}

			// Uses the field directly. This handler is attached only after the SelectionService
			// property has filled that field in InitBinding.
			ViewModel = GetCurrentViewModel(_selectionService.GetSelectedComponents());
		}

		/// <summary>
		/// Gets the <see cref="TxViewModel" /> for the selected tablix.
		/// </summary>
		/// <param name="selectedComponents">Collection of selected components</param>
		private TxViewModel GetCurrentViewModel(ICollection selectedComponents)
		{
			Tablix tablix = null;
			// The first component that resolves to a tablix wins, and the remaining selected
			// components are not examined.
			foreach (var component in selectedComponents)
			{
				if (component is Tablix)
				{
					tablix = (Tablix)component;
					break;
				}

				var reportItem = component as ReportItem;
				if (reportItem?.Parent is Tablix)
				{
					tablix = reportItem.Parent as Tablix;
					break;
				}

				if (component is TablixColumnDescriptor)
				{
					tablix = (Tablix)((TablixColumnDescriptor)component).Parent;
					break;
				}

				if (component is TablixRowDescriptor)
				{
					tablix = (Tablix)((TablixRowDescriptor)component).Parent;
					break;
				}

				if (component is TxMemberDesigner tablixMemberDesigner)
				{
					// A member designer has no direct tablix parent, so FindParent walks up its
					// member chain.
					tablix = FindParent(tablixMemberDesigner.Component);
					break;
				}
			}

			// A null result assigned to ViewModel clears the items and the selection through the
			// setter.
			if (tablix == null) { return null; }

			// The view model belongs to the tablix's designer. If the host returns some other
			// designer type, the result is null.
			var tablixDesigner = _designer.DesignerHost.GetDesigner(tablix) as TablixDesigner;
			return tablixDesigner?.ViewModel;
		}

		/// <summary>
		/// Walks up through nested TablixMember parents until a TablixHierarchy is reached. For
		/// example, member → member → hierarchy → tablix gives that tablix, while any other parent
		/// type along the way gives null.
		/// </summary>
		private Tablix FindParent(IReportComponent component)
		{
			if (component == null)
			{
				return null;
			}

			Tablix parent = null;

			while (component != null)
			{
				if (!(component.Parent is TablixMember || component.Parent is TablixHierarchy))
				{
					return null;
				}

				if (component.Parent is TablixMember)
				{
					component = component.Parent;
					continue;
				}

				if (component.Parent is TablixHierarchy)
				{
					parent = (component.Parent as TablixHierarchy).Parent as Tablix;
					break;
				}
			}

			if (parent != null)
			{
				// The tablix found by walking parents is exchanged for the container component
				// whose site name equals its name, and that sited component is what is returned.
				return _designer.DesignerHost.Container.Components.Cast<IComponent>().FirstOrDefault(c => c.Site?.Name == parent.Name) as Tablix;
			}

			return null;
		}

		#region Binding

		/// <summary>
		/// Resets the bindings for designer events.
		/// </summary>
		protected void ResetBinding()
		{
			// Clearing the view model first runs UpdateItems (if one was set) and clears the
			// selection while the services are still reachable.
			ViewModel = null;

			if (_designer != null)
			{
				_designer.LayoutChanged -= DesignerOnLayoutChanged;
				_designer.Disposed -= DesignerOnDisposed;
				if (_designer.DesignerHost != null)
				{
					_designer.DesignerHost.TransactionClosed -= OnTransactionClosed;
				}
			}

			if (_selectionService != null)
			{
				_selectionService.SelectionChanged -= OnSelectionChanged;
				_selectionService = null;
			}

			if (_notificationService != null)
			{
				_notificationService.ComponentChanged -= OnComponentChanged;
				_notificationService = null;
			}

			if (_undoService != null)
			{
				// Reads the property, which returns the cached instance because the field is
				// non-null.
				UndoService.Undone -= OnUndone;
				_undoService = null;
			}
		}

		/// <summary>
		/// Sets the bindings for selection and component changed event handling.
		/// </summary>
		private void InitBinding()
		{
			// Order of binding: designer events always, host transaction events only with a host,
			// and the service events only when the root designer is a ReportDefinitionDesigner.
			if (_designer == null) { return; }

			_designer.LayoutChanged += DesignerOnLayoutChanged;
			_designer.Disposed += DesignerOnDisposed;

			if (_designer.DesignerHost == null) { return; }
			_designer.DesignerHost.TransactionClosed += OnTransactionClosed;

			// Let other documents change the selection
			if ((_designer.DesignerHost.GetDesigner(_designer.DesignerHost.RootComponent) as ReportDefinitionDesigner) == null)
			{
				return;
			}

			// Reading these properties fills the cached fields that ResetBinding later
			// unsubscribes from and clears.
			if (NotificationService != null)
			{
				NotificationService.ComponentChanged += OnComponentChanged;
			}

			if (SelectionService != null)
			{
				SelectionService.SelectionChanged += OnSelectionChanged;
			}

			if (UndoService != null)
			{
				UndoService.Undone += OnUndone;
			}
		}

		/// <summary>
		/// A disposed designer detaches every handler and drops all cached services.
		/// </summary>
		private void DesignerOnDisposed(object sender, EventArgs eventArgs)
		{
			ResetBinding();
		}

		private void DesignerOnLayoutChanged(object sender, LayoutChangedArgs args)
		{
			var type = args.Type;
			// Only loading or clearing a report rebinds, so that services and the view model are
			// fetched again for the new report.
			if (type != LayoutChangeType.ReportLoad && type != LayoutChangeType.ReportClear)
			{
				return;
			}

			ResetBinding();
			InitBinding();
		}
		#endregion Event handlers

		#region Selectable Group Items

		/// <summary>
		/// A list of components that can be selected before the rh editor is opened.
		/// </summary>
		public IComponent[] SelectableComponents => !HierarchyItems.Any() ? new IComponent[0] : HierarchyItems.Select(i => i.Designer).ToArray();

		#endregion Selectable Group Items

		#region SelectionChanged event wrapper

		/// <summary>
		/// Occures when selection is changed
		/// </summary>
		public event Action<GroupSelectionChangedEventArgs> SelectionChanged;

		/// <summary>
		/// Raises the 'SelectionChanged' event
		/// </summary>
		protected void RaiseSelectionChanged()
		{
			// Subscribers receive the selected item's designer, or null when nothing is selected.
			SelectionChanged?.Invoke(new GroupSelectionChangedEventArgs(SelectedItem == null ? null : SelectedItem.Designer));
		}

		/// <summary>
		/// Class that defines event arguments.
		/// </summary>
		public sealed class GroupSelectionChangedEventArgs : EventArgs
		{
			/// <summary>
			/// Gets component that's selected.
			/// </summary>
			public IComponent SelectedMember { get; private set; }

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="selectedMember">Selected member.</param>
			public GroupSelectionChangedEventArgs(IComponent selectedMember)
			{
				SelectedMember = selectedMember;
			}
		}
		#endregion SelectionChanged event wrapper

		#region properties migrated from Themed user visible classes

		/// <summary>
		/// Collection of child controls that implement <see cref="T:GrapeCity.QuaveRen.Viewer.Win.Theming.IColorableControl" />.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract IEnumerable<ColorableElement> GetElements();

		/// <summary>
		/// Child controls
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract IEnumerable<IColorableControl> GetChildControls();

		/// <summary>
		/// Method that's registered when the <see cref="M:GrapeCity.QuaveRen.Viewer.Win.Theming.IObservableColorableControl.BeginChangeColors" /> method is invoked
		/// so that colors can be recalculated when <see cref="M:GrapeCity.QuaveRen.Viewer.Win.Theming.IColorableControl.SetColor(System.Drawing.Color,System.String)" />
		/// is invoked.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract Action<IColorableControl> ReApplyColors { get; set; }

		/// <summary>
		/// Abstract like the other theming members, so each subclass provides its own storage for
		/// this callback.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract Action ColorsChanged { get; set; }

		/// <summary>
		/// Method used to invert icons for warm light and warm dark themes.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public abstract Func<Bitmap, Color, Bitmap> InvertIcon { get; set; }

		/// <summary>
		/// Inverts all images.
		/// </summary>
		protected abstract void InvertImages();
		#endregion
	}
}

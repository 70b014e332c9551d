/*
 * A user control that lists a report's design layers in a grid and keeps the grid's selection in
 * step with the designer's active layer. Setting ReportDesigner drops the old designer's events
 * and layer binding, then binds to the new designer's report, its layer collection and its
 * notification service; a report load or clear rebinds. Layer list changes and component changes
 * rebuild the rows through UpdateUI, which then re-selects the active layer. While the code moves
 * the selection itself, _selectionChangedSupressed keeps DataGridOnSelectionChanged from sending
 * LayerSetActive back to the designer. Services are looked up through the bound report's site and
 * cached until ResetReportBinding clears them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using IServiceProvider = System.IServiceProvider;

namespace GrapeCity.QuaveRen.Design
{
	internal class LayerListBase : UserControl, IObservableColorableControl
	{
		private Designer _designer;
		private ReportDesigner _report;
		private ReportDesigner.LayersCollection _designLayers;
		private ReportDesigner.LayerDesigner _selectedLayer;
		/// <summary>
		/// Names of the wrapper properties the grid binds to; nameof keeps them in step with
		/// LayerDesignerWrapper.
		/// </summary>
		internal static string LayerNameProperty = nameof(LayerDesignerWrapper.Name);
		internal static string LayerDesignerVisibleProperty = nameof(LayerDesignerWrapper.DesignerVisible);
		internal static string LayerDesignerLockProperty = nameof(LayerDesignerWrapper.DesignerLock);
		internal Action UpdateUIAction { get; set; }
		private CustomGridView _dataGrid;
		protected bool _isDisposed;
		/// <summary>
		/// Set around rebuilds and re-selection done by code, so the grid's SelectionChanged does
		/// not turn them into LayerSetActive actions.
		/// </summary>
		private bool _selectionChangedSupressed;
		/// <summary>
		/// _loaded is set by Load and _visible follows the grid's visibility; together they block
		/// write-back before the control is shown.
		/// </summary>
		private bool _loaded;
		internal bool _visible;
		private readonly Dictionary<string, CustomGridViewColumnDescriptor> _visibleColumns;

		/// <summary>
		/// Same as the themed constructor, with no theme manager.
		/// </summary>
		internal LayerListBase(Dictionary<string, CustomGridViewColumnDescriptor> visibleColumns) : this(visibleColumns, null)
		{
		}

		internal LayerListBase(Dictionary<string, CustomGridViewColumnDescriptor> visibleColumns, IThemeManager themeManager)
		{
			_visibleColumns = visibleColumns;

			InitializeComponent(themeManager);
			// Repaints the control and its children whenever the theme colours change.
			ColorsChanged += () => Invalidate(true);

			_dataGrid.SelectionChanged += DataGridOnSelectionChanged;
			_dataGrid.CellClick += DataGridOnCellClick;
			_dataGrid.DataError += DataGridOnDataError;
			_dataGrid.VisibleChanged += DataGridOnVisibleChanged;
			Load += OnLoad;
		}

		internal Designer ReportDesigner
		{
			get => _designer;
			// The old designer is unsubscribed first, while its report is still bound, so its
			// selection can be cleared. UpdateUI runs even for null, which empties the grid.
			set
			{
				Unsubsribe(_designer);
				_designer = value;
				Subscribe(_designer);
				UpdateUI();
			}
		}

		internal ReportDesigner Report => _report;
		internal CustomGridView DataGridView => _dataGrid;

		private void Subscribe(Designer designer)
		{
			if (designer == null) return;
			designer.LayoutChanged += DesignerOnLayoutChanged;
			designer.Disposed += DesignerOnDisposed;
			BindToCurrentReport();
		}

		private void Unsubsribe(Designer designer)
		{
			if (designer == null) return;
			// Needs the old report's selection service, so this must run before ResetReportBinding
			// nulls _report.
			if (!designer.IsDisposed && _report != null)
			{
				SelectionService.SetSelectedComponents(new IComponent[] { SelectedLayer }, SelectionTypes.Remove);
			}
			designer.LayoutChanged -= DesignerOnLayoutChanged;
			designer.Disposed -= DesignerOnDisposed;
			ResetReportBinding();
		}

		private void DesignerOnDisposed(object sender, EventArgs e)
		{
			ResetReportBinding();
			UpdateUI();
		}

		private void DesignerOnLayoutChanged(object sender, LayoutChangedArgs args)
		{
			// Only load and clear replace the report; other layout changes keep the current
			// binding.
			if (args.Type != LayoutChangeType.ReportLoad && args.Type != LayoutChangeType.ReportClear) return;
			ResetReportBinding();
			BindToCurrentReport();
			UpdateUI();
		}

		internal void UpdateSizeOfDataGrid()
		{
			_dataGrid.Parent.Height = ClientSize.Height;
		}

		private void BindToCurrentReport()
		{
			if (_designer == null) return;
			// The report is reached through the designer of the host's root component; if any step
			// yields null, nothing is bound.
			var reportDefinition = _designer.DesignerHost.GetDesigner(_designer.DesignerHost.RootComponent) as ReportDefinitionDesigner;
			if (reportDefinition == null) return;
			_report = reportDefinition.ReportDesigner;
			if (_report == null) return;
			_designLayers = _report.DesignerProperties.Layers;
			_designLayers.ListChanged += DesignLayersOnListChanged;
			// Without a notification service only layer list changes are tracked.
			if (NotificationService == null) return;
			NotificationService.ComponentChanged += OnComponentChanged;
		}

		/// <summary>
		/// Clearing the cached services makes the next access resolve them from the newly bound
		/// report.
		/// </summary>
		private void ResetReportBinding()
		{
			_report = null;
			_designerService = null;
			_selectionService = null;
			if (_notificationService != null)
			{
				_notificationService.ComponentChanged -= OnComponentChanged;
				_notificationService = null;
			}
			if (_designLayers != null)
			{
				_designLayers.ListChanged -= DesignLayersOnListChanged;
				_designLayers = null;
			}
		}

		private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			if (_isDisposed) return;
			if (e?.Member == null) return;
			// && binds tighter than ||, so this matches a change of the Layers collection or of
			// ActiveLayer on the designer properties.
			if ((e.Member.Name == "Layers") && (e.Component == _report.DesignerProperties.Layers) ||
				(e.Member.Name == "ActiveLayer") && (e.Component == _report.DesignerProperties))
			{
				UpdateUIAction?.Invoke();
			}
			// A change on any layer, such as a rename or a visibility toggle, rebuilds the rows
			// without writing the selection back.
			if (e.Component is ReportDesigner.LayerDesigner)
			{
				_selectionChangedSupressed = true;
				UpdateUI();
				_selectionChangedSupressed = false;
			}
			// An active-layer change only moves the row selection; no rebuild is needed.
			if (e.Member.Name == "ActiveLayer" && e.Component == _report.DesignerProperties)
			{
				_selectionChangedSupressed = true;
				SelectActiveLayer();
				_selectionChangedSupressed = false;
			}
		}

		private void DataGridOnCellClick(object sender, DataGridViewCellEventArgs dataGridViewCellEventArgs)
		{
			// A click makes the row's layer the designer's only selected component.
			SelectionService?.SetSelectedComponents(new[] { SelectedLayer }, SelectionTypes.Replace);
		}

		private void OnLoad(object sender, EventArgs eventArgs)
		{
			_loaded = true;
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);

			// A disabled list is drawn in grey text on a control background; enabling restores the
			// window colours.
			if (!Enabled)
			{
				_dataGrid.ForeColor = SystemColors.GrayText;
				_dataGrid.DefaultCellStyle.ForeColor = SystemColors.GrayText;
				_dataGrid.DefaultCellStyle.BackColor = SystemColors.Control;
			}
			else
			{
				_dataGrid.ForeColor = SystemColors.ControlText;
				_dataGrid.DefaultCellStyle.ForeColor = SystemColors.ControlText;
				_dataGrid.DefaultCellStyle.BackColor = SystemColors.Window;
			}
			UpdateUIAction?.Invoke();
		}

		private void DesignLayersOnListChanged(object sender, ListChangedEventArgs listChangedEventArgs)
		{
			// Any add, remove or reorder rebuilds the rows with write-back suppressed.
			if (_isDisposed) return;
			_selectionChangedSupressed = true;
			UpdateUI();
			_selectionChangedSupressed = false;

		}

		private IARDesignerService _designerService;
		/// <summary>
		/// Cached until ResetReportBinding; a null result is not stored, so the lookup repeats on
		/// the next access.
		/// </summary>
		internal IARDesignerService DesignerService => _designerService ??=
		   _report.IfNotNull(x => x.Component.Site.GetService(typeof(IARDesignerService)) as IARDesignerService);

		private ICoreSelectionTrackService _selectionService;
		/// <summary>
		/// Resolved through the bound report's site. It stays null while no report is bound.
		/// </summary>
		internal ICoreSelectionTrackService SelectionService => _selectionService ??=
		   _report.IfNotNull(x => x.Component.Site.GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService);

		private CoreNotificationService _notificationService;
		/// <summary>
		/// Same caching as DesignerService; BindToCurrentReport subscribes to its ComponentChanged.
		/// </summary>
		internal CoreNotificationService NotificationService => _notificationService ??=
		   _report.IfNotNull(x => x.Component.Site.GetService(typeof(CoreNotificationService)) as CoreNotificationService);

		internal ReportDesigner.LayerDesigner SelectedLayer
		{
			get
			{
				if (_dataGrid == null) return null;
				// Null unless exactly one row is selected and it is bound to a wrapper.
				if (_dataGrid.SelectedRows.Count != 1) return null;
				if (!(_dataGrid.SelectedRows[0].DataBoundItem is LayerDesignerWrapper layer)) return null;
				return layer.Designer;
			}
		}

		private void DataGridOnSelectionChanged(object sender, EventArgs eventArgs)
		{
			// Only a selection made by the user on a loaded, visible grid sets the active layer.
			if (_selectionChangedSupressed || !_loaded || !_visible || SelectedLayer == null) return;
			DesignerService?.ExecuteAction(DesignerAction.LayerSetActive, SelectedLayer.Name);
		}

		private void DataGridOnDataError(object sender, DataGridViewDataErrorEventArgs args)
		{
			// Handling DataError replaces the grid's default error dialog; only the exception
			// message is shown.
			if (args.Exception != null)
			{
				MessageBox.Show(args.Exception.Message);
			}
		}

		private void DataGridOnVisibleChanged(object sender, EventArgs eventArgs)
		{
			// Visibility is recorded before the early return so _visible stays current even when
			// nothing is bound or the report is RDL.
			_visible = _dataGrid.Visible;
			if (_report == null || _designer == null || _designer.ReportType == DesignerReportType.Rdl) return;
			SelectActiveLayer();

			if (!DesignMode)
			{
				SelectionService.SetSelectedComponents(new[] { SelectedLayer }, SelectionTypes.Replace);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// A second call does nothing; base.Dispose runs in finally even if unsubscribing
			// throws.
			if (_isDisposed) return;
			try
			{
				if (disposing)
				{
					// Passing the current designer drops its events, the layer binding and the
					// notification subscription.
					Unsubsribe(ReportDesigner);
					_dataGrid.DataError -= DataGridOnDataError;
					_dataGrid.CellClick -= DataGridOnCellClick;
					_dataGrid.SelectionChanged -= DataGridOnSelectionChanged;
					Load -= OnLoad;
				}
				_isDisposed = true;
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// Builds the grid from the column descriptors given to the constructor and docks it to
		/// fill the control.
		/// </summary>
		private void InitializeComponent(IThemeManager themeManager = null)
		{
			_dataGrid = new CustomGridView(_visibleColumns);
			((System.ComponentModel.ISupportInitialize)(_dataGrid)).BeginInit();
			_dataGrid.DataMember = "";
			_dataGrid.Dock = DockStyle.Fill;
			_dataGrid.Location = new System.Drawing.Point(0, 0);
			_dataGrid.Name = "_dataGrid";
			_dataGrid.TabIndex = 0;
			Controls.Add(_dataGrid);
			_dataGrid.BringToFront();
			((System.ComponentModel.ISupportInitialize)(_dataGrid)).EndInit();
		}

		/// <summary>
		/// The host callback runs, the rows are rebuilt from fresh wrappers, the first column is
		/// made read-only and the active layer is selected again.
		/// </summary>
		internal virtual void UpdateUI()
		{
			UpdateUIAction?.Invoke();
			_dataGrid.UpdateView(WrapLayerDesigners(_designLayers));
			if (_dataGrid.Columns.Count > 0 && _dataGrid.Columns[0] != null)
				_dataGrid.Columns[0].ReadOnly = true;
			SelectActiveLayer();

		}

		/// <summary>
		/// The layer index is used as the row index, which holds because the rows are built from
		/// the same collection in the same order. Names match ignoring case, so an active layer of
		/// "Main" selects a layer named "main". Every matching row is selected and the last match
		/// is kept.
		/// </summary>
		private void SelectActiveLayer()
		{
			if (_designLayers == null || _dataGrid.Rows.Count == 0) return;
			_selectedLayer = null;
			for (int index = 0; index < _designLayers.Count; index++)
			{
				var _layer = _designLayers[index];
				if (String.Equals(_layer.Name, _report.ActiveLayer, StringComparison.InvariantCultureIgnoreCase))
				{
					_selectedLayer = _layer;
					_dataGrid.Rows[index].Selected = true;
					// Scrolls only when the row is off screen and the grid shows at least one row.
					if (!_dataGrid.Rows[index].Displayed && _dataGrid.DisplayedRowCount(true) > 0)
						_dataGrid.FirstDisplayedScrollingRowIndex = index;
				}
			}
			// Raised even when nothing matched, in which case the args carry null.
			RaiseSelectionChanged();
		}

		public event Action<LayerSelectionChangedEventArgs> SelectionChanged;
		private void RaiseSelectionChanged()
		{
			SelectionChanged?.Invoke(new LayerSelectionChangedEventArgs(_selectedLayer));
		}

		/// <summary>
		/// Null input gives a null list, which leaves the grid without rows.
		/// </summary>
		private IList<LayerDesignerWrapper> WrapLayerDesigners(IEnumerable<ReportDesigner.LayerDesigner> layerCollection)
		{
			if (layerCollection == null) return null;
			return layerCollection.Select(t => new LayerDesignerWrapper(t)).ToList();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public IEnumerable<ColorableElement> GetElements()
		{
			// A single element: the theme's panel separator background colour becomes this
			// control's BackColor.
			return new[]
			{
				new ColorableElement()
				{
					ControlType = ControlType.PanelSeparator,
					ElementType = ElementType.Background,
					ApplyColor = color => BackColor = color
				}
			};
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public IEnumerable<IColorableControl> GetChildControls()
		{
			return new IColorableControl[] { _dataGrid };
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public Action<IColorableControl> ReApplyColors { get; set; }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Action ColorsChanged { get; set; }

		/// <summary>
		/// Answers each service request by calling the given function; nothing is cached.
		/// </summary>
		internal class DelegatingServiceProvider : IServiceProvider
		{
			private readonly Func<Type, object> _lookup;

			public DelegatingServiceProvider(Func<Type, object> serviceLookup)
			{
				_lookup = serviceLookup;
			}

			public object GetService(Type serviceType)
			{
				return _lookup(serviceType);
			}
		}

		/// <summary>
		/// Exposes a layer's name, visibility and lock as plain properties for grid binding; reads
		/// and writes go straight to the layer designer.
		/// </summary>
		private class LayerDesignerWrapper
		{
			private readonly ReportDesigner.LayerDesigner _layerDesigner;

			public LayerDesignerWrapper(ReportDesigner.LayerDesigner layerDesigner)
			{
				_layerDesigner = layerDesigner;
			}

			internal ReportDesigner.LayerDesigner Designer => _layerDesigner;

			public string Name
			{
				get => _layerDesigner.Name;
				set => _layerDesigner.Name = value;
			}

			public bool DesignerVisible
			{
				// Visibility and lock go through property descriptors on the layer component, so
				// the values must be bool.
				get => (bool)_layerDesigner.DesignerVisibleProperty.GetValue(_layerDesigner.Component);
				set => _layerDesigner.DesignerVisibleProperty.SetValue(_layerDesigner.Component, value);
			}

			public bool DesignerLock
			{
				get => (bool)_layerDesigner.DesignerLockProperty.GetValue(_layerDesigner.Component);
				set => _layerDesigner.DesignerLockProperty.SetValue(_layerDesigner.Component, value);
			}
		}
	}

	/// <summary>
	/// Carries the selected layer's component, or null when no layer matched the active one.
	/// </summary>
	public sealed class LayerSelectionChangedEventArgs : EventArgs
	{
		public IComponent SelectedLayer { get; private set; }

		public LayerSelectionChangedEventArgs(IComponent selectedLayer)
		{
			SelectedLayer = selectedLayer;
		}
	}
}

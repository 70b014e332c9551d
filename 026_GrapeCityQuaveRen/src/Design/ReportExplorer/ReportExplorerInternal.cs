using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Win;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
	/// <summary>
	/// Represents a base class for internal Report Explorer.
	/// <para>Exposes a common model and method signatures,
	/// in case internal Report Explorer is used in version Windows Forms.
	/// </para> 
	/// </summary>
	[System.ComponentModel.ToolboxItem(false), EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class ReportExplorerInternal : UserControl, IObservableColorableControl
	{
		internal GenericExplorer explorer;
		private ReportTypeChangingContext _reportTypeChangingContext;

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public abstract IEnumerable<ColorableElement> GetElements();

		#region Model of the explorer

		/// <summary>
		/// Dummy explorer model. Each control holds its own, so _model is never null before
		/// disposal; dummy models are recognised by type.
		/// </summary>
		internal sealed class DummyModel : ExplorerModelBase
		{
			public override IExplorerItem SelectedItem { get => null; set { } }
			public override void ProcessDoubleClick(IExplorerItem item)
			{ }

			public override void ProcessMouseClick(IExplorerItem item)
			{ }

			public override void ProcessContextMenu(IExplorerItem item, Point p)
			{ }

			public override void ProcessKeyDown(Keys key)
			{ }

			public override object GetItemDragnDropValue(IExplorerItem item)
			{
				return null;
			}

			public override IServiceProvider ServiceProvider { get => null; protected set { } }
			public override void Dispose()
			{ }
		}

		//common model for both ARModel and DDRExplorerModel
		private ExplorerModelBase _model = new DummyModel();
		
		internal ExplorerModelBase Model => _model;
		#endregion

		internal ReportExplorerInternal()
		{
			AutoScaleMode = AutoScaleMode.Font;
			// Invalidate(true) repaints child controls as well, so the tree picks up new colours
			// too.
			ColorsChanged += () =>
			{
				Invalidate(true);
			};
			// Detaches this control from the model so the model no longer calls back into a
			// disposed control.
			Disposed += (b, j) =>
			{
				if (_model != null)
				{
					_model.ContentsVisibleChanged -= ContentsVisibleChanged;
				}
			};
		}

		/// <inheritdoc />
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				UnsubscribeFromModelEvents(_model);
				if (_model.ReportDesigner != null)
				{
					UnsubscribeFromDesignerEvents(_model.ReportDesigner);
				}
				UnbindFromModel();
			}
			base.Dispose(disposing);
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public IEnumerable<IColorableControl> GetChildControls()
		{
			return new[] { explorer };
		}

		/// <summary>
		/// Cyclic dependency action for selfdesign explorer.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public Action<IColorableControl> ReApplyColors { get; set; }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public Action ColorsChanged { get; set; }
		
		//for selfdesign
		private ArExplorerModel ARModel => _model as ArExplorerModel;

		#region Model management
		private ExplorerModelBase CurrentModel
		{
			set
			{
				// Null is rejected; use a DummyModel to mean "no model".
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				// Unbind before any replacement, so the tree view is never bound to a model that
				// is about to be disposed.
				UnbindFromModel();
				if (!ReferenceEquals(_model, value))
				{
					// Carries the user's settings over to the new model before the old one is
					// disposed. This is skipped when the same instance is set again.
					value.ContentsVisible = _model.ContentsVisible;
					value.VisibleNodes = _model.VisibleNodes;
					value.ParametersModifiable = _model.ParametersModifiable;
					_model.Dispose();
				}
				// Order matters: toolbar visibility depends on the new _model, binding must follow
				// the swap, and subscribers see the selection change last.
				_model = value;
				SetToolbarVisibility(ToolbarVisible);
				BindToModel();
				RaiseSelectionChanged();
			}
		}

		private void UnbindFromModel()
		{
			if (_model == null)
			{
				return;
			}
			explorer.UnbindFromModel();
			_model.ContentsVisibleChanged -= ContentsVisibleChanged;
		}


		protected void BindToModel()
		{
			if (_model == null)
			{
				return;
			}
			explorer.BindToModel(_model);
			_model.ContentsVisibleChanged += ContentsVisibleChanged;
		}

		private void ContentsVisibleChanged(object sender, EventArgs e)
		{
			SetToolbarVisibility(ToolbarVisible);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Defines if the toolbar with buttons should be shown.
		/// <para><value>True</value> if it should be active, <value>False</value> otherwise.</para>
		/// </summary>
		protected bool ToolbarVisible => ARModel == null && !(_model is DummyModel) && ContentsVisible;

		internal abstract void InitializeToolbar();

		/// <summary>
		/// Is raised when the selection in the report explorer has changed.
		/// </summary>
		public event Action SelectionChanged;

		/// <summary>
		/// Defines if the report explorer is visible.
		/// <para>If the value is "true", the explorer is visible, otherwise if the value is "false", it is not visible.</para>
		/// </summary>
		[ComVisible(false)]
		[Category("Appearance")]
		[DescriptionRes("Desc_ReportExplorer_ContentsVisible")]
		[DefaultValue(true)]
		public bool ContentsVisible
		{
			// While a report type switch is pending, the new model was created hidden. The value
			// saved before the switch is reported instead of the model's.
			get => _reportTypeChangingContext.UpdateRequested ? 
				_reportTypeChangingContext.ContentsVisible : _model.ContentsVisible;
			set
			{
				// An explicit set cancels the pending restore, so a deferred update cannot
				// overwrite the caller's value.
				_reportTypeChangingContext.UpdateRequested = false;
				_model.ContentsVisible = value;
			}
		}

		internal abstract void SetToolbarVisibility(bool visible);

		/// <summary>
		/// Only for backward compatibility.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), ComVisible(false), DefaultValue(true)]
		[Obsolete("This properties is obsolete, use VisibleNodes")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FieldsVisible { get; set; }

		/// <summary>
		/// Defines the types of elements that are visible in the Report explorer window.
		/// <para>The property is obsolete. Instead use the
		/// <see cref="VisibleNodes"/>
		/// property.
		/// <para>If the value is "true" then the <see cref="DataSources"/> and 
		/// <see cref="Fields"/> nodes are shown in the report Tree View. 
		///Otherwise the nodes are hidden.
		/// </para>
		/// </para>
		/// <seealso cref="DataSources"/>
		/// <seealso cref="VisibleNodes"/>
		/// </summary>
		[Editor(typeof(FlagEnumUiEditor), typeof(UITypeEditor))]
		[ComVisible(false)]
		[Category("Appearance")]
		[DefaultValue(ReportExplorerNodes.All)]
		[DescriptionRes("Desc_ReportExplorer_VisibleNodes")]
		public ReportExplorerNodes VisibleNodes
		{
			get => _model.VisibleNodes;
			set
			{
				_model.VisibleNodes = value;
				// Reads back through the getter, so the menus follow what the model actually
				// stored.
				SetAddDataSourceMenuVisibility((VisibleNodes & ReportExplorerNodes.DataSourceAndFields) != 0);
				SetAddParameterMenuVisibility((VisibleNodes & ReportExplorerNodes.Parameters) != 0);
			}
		}
		internal abstract void SetAddDataSourceMenuVisibility(bool visible);

		internal abstract void SetAddParameterMenuVisibility(bool visible);

		/// <summary>
		/// Only for backward compatibility.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DefaultValue(true), ComVisible(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Obsolete("This properties is obsolete, use VisibleNodes")]
		public bool ParametersVisible { get; set; }
		
		/// <summary>
		/// Only for backward compatibility.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Obsolete("This properties is obsolete, use VisibleNodes"), ComVisible(false), DefaultValue(true)]
		public bool ReportSettingsVisible { get; set; }

		/// <summary>
		/// Defines if the report parameters can be modified in the parameters dialog.
		/// <para>
		/// If if the value is "true", the parameters can be modified, in this case they can only by added and deleted
		///     in the Parameters dialog.
		///Otherwise the parameters are read-only.</para>
		/// </summary>
		[ComVisible(false)]
		[Category("Behavior")]
		[DefaultValue(true)]
		[DescriptionRes("Desc_ReportExplorer_ModifyParameters")]
		public bool ParametersModifiable
		{
			get => _model.ParametersModifiable;
			set
			{
				_model.ParametersModifiable = value;
				UpdateToolbarCommandsAvailability();
			}
		}

		/// <summary>
		/// A reference to the <see cref="Designer"/> instance.
		/// </summary>
		[DescriptionRes("Desc_ReportExplorer_ReportDesigner")]
		[Category("Designer")]
		[ComVisible(false)]
		public Designer ReportDesigner
		{
			get => _model.ReportDesigner;
			set
			{
				// Model and designer events are detached before the model is replaced, because
				// CurrentModel disposes the old one.
				UnsubscribeFromModelEvents(_model);
				if (_model.ReportDesigner != null)
				{
					UnsubscribeFromDesignerEvents(_model.ReportDesigner);
				}
				if (value == null)
				{
					// The dummy model gets no event subscriptions.
					CurrentModel = new DummyModel();
				}
				else
				{
					CurrentModel = CreateModel(value, ContentsVisible);

					SubscribeToModelEvents(_model);
					SubscribeToDesignerEvents(_model.ReportDesigner);

					// Refresh runs after subscribing, so Reset and selection events from the
					// refresh reach this control.
					_model.Refresh();
				}
				UpdateToolbarCommandsAvailability();
			}
		}

		private ExplorerModelBase CreateModel(Designer designer, bool contentsVisible)
		{
			ExplorerModelBase result;
			// A null designer selects the section model; this is the path used by the Report
			// setter. The default branch is reached only with a non-null designer.
			switch (designer == null ? DesignerReportType.Section : designer.ReportType)
			{
				case DesignerReportType.Section:
					result = CreateARModel();
					break;
				case DesignerReportType.Page:
				case DesignerReportType.Rdl:
					result = CreateDDRModel();
					break;
				default:
					throw new ArgumentOutOfRangeException(designer.ReportType.ToString());
			}
			// Settings are read from the current model through this control's properties, so a new
			// model inherits them.
			result.ContentsVisible = contentsVisible;
			result.VisibleNodes = VisibleNodes;
			result.ParametersModifiable = ParametersModifiable;
			result.ReportDesigner = designer;
			return result;
		}

		private void SubscribeToDesignerEvents(Designer designer)
		{
			designer.ReportTypeChanged += OnReportTypeChanged;
			designer.LayoutChanged += OnLayoutChanged;
		}

		private void UnsubscribeFromDesignerEvents(Designer designer)
		{
			designer.ReportTypeChanged -= OnReportTypeChanged;
			designer.LayoutChanged -= OnLayoutChanged;
		}

		private void SubscribeToModelEvents(ExplorerModelBase model)
		{
			model.SelectionChanged += OnExplorerSelectionChanged;
			model.Reset += OnModelReset;
			model.ItemChildrenChanged += OnItemChildrenChanged;
		}

		private void OnItemChildrenChanged(IExplorerItem item)
		{
			// Only changes under the data sources and shared data sets roots can change which
			// toolbar commands apply.
			if (item.Tag is DdrExplorerModel.RootTag tag)
			{
				if (tag == DdrExplorerModel.RootTag.DataSources || tag == DdrExplorerModel.RootTag.SharedDataSets)
				{
					UpdateToolbarCommandsAvailability();
				}
			}
		}

		private void UnsubscribeFromModelEvents(ExplorerModelBase model)
		{
			model.SelectionChanged -= OnExplorerSelectionChanged;
			model.Reset -= OnModelReset;
			model.ItemChildrenChanged -= OnItemChildrenChanged;
		}

		private void OnLayoutChanged(object sender, LayoutChangedArgs e)
		{
			// Only a report clear or load can finish a report type switch; other layout changes
			// are ignored.
			if (e.Type != LayoutChangeType.ReportClear && e.Type != LayoutChangeType.ReportLoad)
			{
				return;
			}

			// Events raised while OnReportTypeChanged runs are ignored. Otherwise the first
			// qualifying event after a switch only arms the context (Enabled = true), and the
			// second one restores visibility. Example: type change, then ReportClear arms, then
			// ReportLoad restores.
			if (_reportTypeChangingContext.ReportTypeChangingInProgress
				|| TryHandlePendingUpdateRequest())
			{
				return;
			}

			_reportTypeChangingContext.Enabled = true;
		}

		private void OnModelReset(object sender, EventArgs eventArgs)
		{
			if (_reportTypeChangingContext.ReportTypeChangingInProgress
				|| TryHandlePendingUpdateRequest())
			{
				return;
			}

			_reportTypeChangingContext.Enabled = true;
		}

		private bool TryHandlePendingUpdateRequest()
		{
			// Both flags are required: a request made during a switch is honoured only after a
			// later event has armed it.
			if (_reportTypeChangingContext.Enabled && _reportTypeChangingContext.UpdateRequested)
			{
				_reportTypeChangingContext.UpdateRequested = false;
				PostUpdateReportExplorerContentVisibility();
				return true;
			}
			return false;
		}

		private void PostUpdateReportExplorerContentVisibility()
		{
			// The value is copied now because the context can change before a posted delegate
			// runs.
			var contentsVisible = _reportTypeChangingContext.ContentsVisible;
			ThreadSafeUpdateUI(() => { _model.ContentsVisible = contentsVisible; });
		}

		private void ThreadSafeUpdateUI(Action updateAction)
		{
			// Ensures a window handle exists so InvokeRequired reflects the owning thread and
			// BeginInvoke has a target. Disposed controls are not given a new handle.
			if (!this.IsHandleCreated && !this.IsDisposed)
				this.CreateHandle();

			if (this.InvokeRequired)
			{
				// Calls from other threads are queued asynchronously; on the UI thread the action
				// runs immediately.
				this.BeginInvoke(updateAction);
			}
			else
			{
				updateAction();
			}
		}
		private void OnReportTypeChanged(object sender, EventArgs e)
		{
			// If an earlier switch is still pending, its saved value is kept rather than the
			// hidden state this method sets below.
			var contentVisible = _model.ContentsVisible;
			if (_reportTypeChangingContext.UpdateRequested)
			{
				contentVisible = _reportTypeChangingContext.ContentsVisible;
			}

			_reportTypeChangingContext.ReportTypeChangingInProgress = true;

			_reportTypeChangingContext.UpdateRequested = true;
			_reportTypeChangingContext.Enabled = false;
			_reportTypeChangingContext.ContentsVisible = contentVisible;

			// Hides the old model's contents before detaching it. CurrentModel copies this false
			// value, and CreateModel also gets false, so the new model starts hidden.
			_model.ContentsVisible = false;

			// Detaches the old model from the designer and clears its selection before it is
			// replaced and disposed.
			_model.ReportDesigner = null;
			_model.SelectedItem = null;
			UnsubscribeFromModelEvents(_model);
			CurrentModel = CreateModel((Designer)sender, false);
			SubscribeToModelEvents(_model);
			UpdateToolbarCommandsAvailability();

			// Cleared last, so clear and load events raised during the rebuild above are ignored.
			_reportTypeChangingContext.ReportTypeChangingInProgress = false;
		}

		private IMenuCommandService MenuCommandService
		{
			get
			{
				// Null when there is no designer or host; commands then do nothing and buttons
				// stay disabled.
				if (ReportDesigner == null)
				{
					return null;
				}
				var host = ReportDesigner.DesignerHost;
				return host == null ? null : (IMenuCommandService)host.GetService(typeof(IMenuCommandService));
			}
		}

		protected void ExecuteCommand(CommandID id)
		{
			if (id != null)
			{
				var commandService = MenuCommandService;
				commandService?.GlobalInvoke(id);
			}
		}
		private void OnExplorerSelectionChanged(object sender, EventArgs args)
		{
			UpdateToolbarCommandsAvailability();
			RaiseSelectionChanged();
		}

		private void RaiseSelectionChanged()
		{
			if (SelectionChanged != null)
			{
				SelectionChanged();
			}
		}

		/// <summary>
		/// Updates the state of buttons in the toolbar.
		/// </summary>
		protected void UpdateToolbarCommandsAvailability()
		{
			ThreadSafeUpdateUI(UpdateToolbarCommandsAction);
		}

		internal abstract void UpdateToolbarCommandsAction();

		protected bool IsCommandButtonEnabled(CommandID commandId)
		{
			// A button is enabled only when the selected item has a tag and its command is both
			// visible and enabled.
			var entityExists = _model.SelectedItem != null && _model.SelectedItem.Tag != null;
			var menuCommand = MenuCommandService?.FindCommand(commandId);

			return entityExists && menuCommand != null && menuCommand.Visible && menuCommand.Enabled;
		}

		protected bool IsCommandButtonVisible(CommandID commandId)
		{
			var entityExists = _model.SelectedItem != null && _model.SelectedItem.Tag != null;
			var menuCommand = MenuCommandService?.FindCommand(commandId);

			return entityExists && menuCommand != null && menuCommand.Visible;
		}
		
		#region SelfDesign
		
		/// <summary>
		/// A reference to the <see cref="SectionReport"/> instance that implements the <see cref="ActiveReport"/> or <see cref="RdlSectionReport"/>.
		/// <para>For internal use of the ReportExplorer only.</para>
		/// </summary>
		[Browsable(false), Category("Designer")]
		[DescriptionRes("Desc_ReportExplorer_Report")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ComVisible(false)]
		public IComponent Report
		{
			// Null whenever the current model is not the section model.
			get => ARModel?.Report;
			
			set
			{
				UnsubscribeFromModelEvents(_model);
				// Always builds a fresh section model, because CreateModel maps a null designer to
				// the section type.
				CurrentModel = CreateModel(null, ContentsVisible);

				SubscribeToModelEvents(_model);

				if (ARModel != null)
				{
					if (ARModel.Report != null)
					{
						// Any report wrapper already held by the model is disposed before a new
						// one is assigned.
						ARModel.Report.Dispose();
					}

					ARModel.Report = value != null ? new Wrapper.SectionReportWrapper(value) : null;
				}
			}
		}

		/// <summary>
		/// Creates the ActiveReport Explorer model.
		/// </summary>
		/// <returns>The Explorer model.</returns>
		internal abstract ArExplorerModel CreateARModel();

		/// <summary>
		/// Creates the DDR Explorer model.
		/// </summary>
		/// <returns>The Explorer model.</returns>
		internal abstract DdrExplorerModel CreateDDRModel();
	#endregion
	#endregion

		#region ReportTypeChangingContext
		/// <summary>
		/// Mutable struct held in a field: it must be changed through the field itself, because a
		/// copy in a local would change only the copy.
		/// </summary>
		private struct ReportTypeChangingContext
		{
			public bool ReportTypeChangingInProgress;
			public bool UpdateRequested;
			public bool Enabled;
			public bool ContentsVisible;
		}
		#endregion
	}
}

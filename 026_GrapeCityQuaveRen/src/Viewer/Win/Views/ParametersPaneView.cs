#nullable enable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.Viewer.Win.Views.ParameterViews;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	/// <summary>
	/// Class that presents view for report parameters
	/// </summary>
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	internal sealed class ParametersPaneView: UserControl, IColorableControl
	{
		/// <summary>
		/// One RepresentedWith binding per parameter view model; released when the list is rebuilt,
		/// replaced when its control is swapped, and cleared on dispose.
		/// </summary>
		private readonly Dictionary<ParameterViewModel, IDisposable> _subscribes;
		private IContainer? components;
		private Panel panelParameters = null!;
		private Panel panelCommands = null!;
		private Button buttonExecute = null!;

		/// <summary>
		/// Creates and initializes view for parameters pane
		/// </summary>
		/// <param name="model">View model for parameters pane</param>
		public ParametersPaneView(ParametersViewModel model)
		{
			_subscribes = new Dictionary<ParameterViewModel, IDisposable>();
			InitializeComponent();
			// Rebuilds the parameter controls whenever Params changes on the model.
			var paramsBinding = model.Bind(m => m.Params, panelParameters, PopulateParametersControls);
			buttonExecute.Click += (sender, e) => {
				IDelegateCommand command = model.RefreshReport;
				// The refresh runs only when the command allows it; otherwise the click does
				// nothing.
				if (command.CanExecute(null))
				command.Execute(null);
			};
			// The model first receives the menu this control already has; the binding below then
			// keeps ContextMenuStrip in step with it, and a value that is not a ContextMenuStrip
			// clears the menu.
			model.ContextMenu = this.ContextMenuStrip;
			var menuBinding = model.Bind(m => m.ContextMenu, this, (c, menu) => c.ContextMenuStrip = menu as ContextMenuStrip);
			var textBinding = model.Bind(m => m.Text, this, (c, text) => c.Text = text);
			// Releases the model bindings and the per-parameter representation bindings along with the pane.
			this.Disposed += (_, __) =>
			{
				paramsBinding.Dispose();
				menuBinding.Dispose();
				textBinding.Dispose();
				UnSubscribe();
			};
		}

		#region IColorableControl

		public Action<IColorableControl>? ReApplyColors { get; set; }

		public IEnumerable<ColorableElement> GetElements()
		{
			return new[] {
						  new ColorableElement {
							  ControlType = ControlType.Panel,
							  ElementType = ElementType.Background,
							  ApplyColor = color =>
										   {
											   this.BackColor = color;
										   }
						  },
						  new ColorableElement() {
							  ControlType = ControlType.Panel,
							  ElementType = ElementType.Text,
							  ApplyColor = color =>
							  {
								  this.ForeColor = color;
							  }
						  }
					  }
						  .Concat(buttonExecute.GetComponentElements())
						  .Concat(panelParameters.GetComponentElements())
						  .Concat(panelCommands.GetComponentElements());
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			return panelParameters.Controls.OfType<IColorableControl>();
		}

		#endregion IColorableControl

		#region Private part

		/// <summary>
		/// Unsubscribes from all subscribes
		/// </summary>
		private void UnSubscribe()
		{
			if (_subscribes.Count == 0)
				return;
			foreach (IDisposable subscribe in _subscribes.Values)
			{
				subscribe.Dispose();
			}
			_subscribes.Clear();
		}

		/// <summary>
		/// Populates parameters controls by list of models
		/// </summary>
		/// <param name="contentHolder">Control that holds property controls</param>
		/// <param name="parameters">List of view models</param>
		private void PopulateParametersControls(Control contentHolder, IList<ParameterViewModel>? parameters)
		{
			// A null list is treated as empty: every parameter control is removed and disposed,
			// leaving only the command panel.
			if (parameters == null)
			{
				PopulateParametersControls(contentHolder, new ParameterViewModel[0]);
				return;
			}

			// The previous bindings capture controls that are about to be disposed, so they are
			// released before rebuilding.
			UnSubscribe();

			//Remember old controls to dispose them
			var oldControls = contentHolder.Controls.Cast<Control>().ToList();

			// Layout is suspended so docking is computed once, at ResumeLayout, instead of after
			// every remove and add.
			contentHolder.SuspendLayout();

			foreach (Control ctrl in panelParameters.Controls)
			{
				if (ctrl == panelCommands)
					continue;

				// The command panel stays in place; other controls are only detached here and
				// disposed after layout resumes.
				panelParameters.Controls.Remove(ctrl);
			}

			foreach (ParameterViewModel parameter in parameters)
			{
				var control = CreateValueControl(parameter);
				var pvm = parameter;
				// A representation change posts the swap to the UI thread; it is skipped when the
				// holder is disposed or has no handle yet, because BeginInvoke needs a handle.
				_subscribes[pvm] = parameter.Bind(p => p.RepresentedWith, this, (view, representation) =>
				{
					if (!contentHolder.IsDisposed && contentHolder.IsHandleCreated)
						contentHolder.BeginInvoke(new MethodInvoker(() => ReplaceControl(pvm, control)));
				});

				control.Dock = DockStyle.Top;
				//keep parameter order
				contentHolder.Controls.Add(control);
				// With DockStyle.Top, the control brought to front last docks lowest, so each
				// parameter lands below the previous one.
				control.BringToFront();
			}

			panelCommands.Dock = DockStyle.Top;
			// Brought to front last, the command panel docks below every parameter control.
			panelCommands.BringToFront();

			contentHolder.ResumeLayout();
			foreach (Control oldControl in oldControls)
			{
				if (oldControl == panelCommands)
					continue;
				// The command panel is reused, so it is never disposed.
				oldControl.Dispose();
			}

			// New controls start with default colors, so the theme is applied again.
			ReApplyColors?.Invoke(this);
		}

		/// <summary>
		/// Replaces value control when its type no longer matches the parameter representation
		/// </summary>
		/// <param name="pvm">Parameter view model</param>
		/// <param name="oldControl">Control to replace</param>
		internal void ReplaceControl(ParameterViewModel pvm, Control oldControl)
		{
			// A posted call can arrive after the control already matches the representation, or
			// after the list was rebuilt and the control disposed; then nothing changes.
			if (oldControl.IsDisposed || !RequiredNewValueControl(pvm, oldControl))
			{
				return;
			}

			var newControl = CreateValueControl(pvm);
			// The new control takes over the old control's tab position.
			newControl.TabIndex = oldControl.TabIndex;
			var controlsOrdered = new List<Control>();
			foreach (Control ctrl in panelParameters.Controls)
			{
				if (ctrl == panelCommands)
					continue;
				if (ctrl == oldControl)
				{
					controlsOrdered.Add(newControl);
				}
				else
				{
					controlsOrdered.Add(ctrl);
				}
			}

			panelParameters.SuspendLayout();
			foreach (Control ctrl in panelParameters.Controls)
			{
				if (ctrl == panelCommands)
					continue;
				panelParameters.Controls.Remove(ctrl);
			}

			foreach (Control ctrl in controlsOrdered)
			{
				ctrl.Dock = DockStyle.Top;
				//keep parameter order
				panelParameters.Controls.Add(ctrl);
				ctrl.BringToFront();
			}

			panelCommands.Dock = DockStyle.Top;
			panelCommands.BringToFront();

			panelParameters.ResumeLayout();

			// The previous binding captured oldControl, so it is replaced by one that captures
			// newControl.
			_subscribes[pvm].Dispose();
			_subscribes[pvm] = pvm.Bind(p => p.RepresentedWith, this, (view, representation) =>
			{
				if (!panelParameters.IsDisposed && panelParameters.IsHandleCreated)
					panelParameters.BeginInvoke(new MethodInvoker(() => ReplaceControl(pvm, newControl)));
			});
			// Disposed only after it is detached and no binding refers to it.
			oldControl.Dispose();

			ReApplyColors?.Invoke(this);
		}

		/// <summary>
		/// Generates new control by view model
		/// </summary>
		/// <param name="parameter">Parameter view model</param>
		/// <returns>Control for view model</returns>
		private static Control CreateValueControl(ParameterViewModel parameter)
		{
			// MultiLine and SingleValue share the type-based choice; an unknown representation
			// throws.
			switch (parameter.RepresentedWith)
			{
				case VisualRepresentation.MultiValue:
					return new MultivalueParameterControl(parameter);
				case VisualRepresentation.SelectOneFromMany:
					return new ChooseOneParameterControl(parameter);
				case VisualRepresentation.MultiLine:
				case VisualRepresentation.SingleValue:
					return CreateSingleValueControl(parameter);
				default:
					throw new ArgumentOutOfRangeException("unknown representation: " + parameter.RepresentedWith);
			}
		}

		/// <summary>
		/// Generates new control by view model
		/// </summary>
		/// <param name="parameter">Parameter view model</param>
		/// <returns>Control for view model</returns>
		private static Control CreateSingleValueControl(ParameterViewModel parameter)
		{
			// String, Int and Float all use the same text control.
			switch (parameter.ParameterType)
			{
				case ReportParameterType.Bool:
					return new BoolParameterControl(parameter);
				case ReportParameterType.String:
				case ReportParameterType.Int:
				case ReportParameterType.Float:
					return new TextParameterControl(parameter);
				case ReportParameterType.DateTime:
					return new DateTimeParameterControl(parameter);
				default:
					throw new ArgumentOutOfRangeException("Unknown parameter type:" + parameter.ParameterType);
			}
		}

		/// <summary>
		/// Checks if value control has to be replaced with new one
		/// </summary>
		/// <param name="parameter">Parameter view model</param>
		/// <param name="oldControl">Old value control</param>
		/// <returns>True if required</returns>
		private bool RequiredNewValueControl(ParameterViewModel parameter, Control oldControl)
		{
			// This mapping must match CreateValueControl; otherwise a control would be rebuilt on
			// every change or never rebuilt. Exact type comparison means a subclass also counts as
			// a mismatch.
			switch (parameter.RepresentedWith)
			{
				case VisualRepresentation.MultiValue:
					return oldControl.GetType() != typeof(MultivalueParameterControl);
				case VisualRepresentation.SelectOneFromMany:
					return oldControl.GetType() != typeof(ChooseOneParameterControl);
                case VisualRepresentation.MultiLine:
                case VisualRepresentation.SingleValue:
                    return RequiredNewSingleValueControl(parameter, oldControl);
                default:
					throw new ArgumentOutOfRangeException("unknown representation: " + parameter.RepresentedWith);
			}
		}

		/// <summary>
		/// Checks if single value control has to be replaced with new one
		/// </summary>
		/// <param name="parameter">Parameter view model</param>
		/// <param name="oldControl">Old value control</param>
		/// <returns>True if required</returns>
		private bool RequiredNewSingleValueControl(ParameterViewModel parameter, Control oldControl)
		{
			switch (parameter.ParameterType)
			{
				case ReportParameterType.Bool:
					return oldControl.GetType() != typeof(BoolParameterControl);
				case ReportParameterType.String:
				case ReportParameterType.Int:
				case ReportParameterType.Float:
					return oldControl.GetType() != typeof(TextParameterControl);
				case ReportParameterType.DateTime:
					return oldControl.GetType() != typeof(DateTimeParameterControl);
				default:
					throw new ArgumentOutOfRangeException("Unknown parameter type:" + parameter.ParameterType);
			}
		}

		#endregion

		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(ParametersPaneView));
			this.panelParameters = new Panel();
			this.panelCommands = new Panel();
			this.buttonExecute = new Button();
			this.panelParameters.SuspendLayout();
			this.panelCommands.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelParameters
			// 
			resources.ApplyResources(this.panelParameters, "panelParameters");
			this.panelParameters.Controls.Add(this.panelCommands);
			this.panelParameters.Name = "panelParameters";
			// 
			// panelCommands
			// 
			this.panelCommands.Controls.Add(this.buttonExecute);
			resources.ApplyResources(this.panelCommands, "panelCommands");
			this.panelCommands.Name = "panelCommands";
			// 
			// buttonExecute
			// 
			resources.ApplyResources(this.buttonExecute, "buttonExecute");
			this.buttonExecute.Name = "buttonExecute";
			this.buttonExecute.UseVisualStyleBackColor = true;
			// 
			// ParametersPaneView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.panelParameters);
			this.Name = "ParametersPaneView";
			this.panelParameters.ResumeLayout(false);
			this.panelCommands.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}

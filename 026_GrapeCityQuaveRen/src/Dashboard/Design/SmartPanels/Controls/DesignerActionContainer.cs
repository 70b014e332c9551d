using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Controls {
	internal class DesignerActionContainer : Panel, ILayoutContainer, ILayoutIndentable, ILayoutElement {
		protected readonly System.ComponentModel.Container _componentsToDispose;
		/// <summary>
		/// The service provider.
		/// </summary>
		protected IServiceProvider ServiceHost;

		/// <summary>
		/// The control rendering.
		/// </summary>
		private ControlRendering _controlRendering;

		/// <summary>
		/// The user message provider.
		/// It shows user error messages.
		/// </summary>
		private readonly GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.IUserMessageProvider _userMessageProvider;

		/// <summary>
		/// The indentions.
		/// </summary>
		private int _indentions;

		/// <summary>
		/// Constructs a new instance of DesignerActionContainer.
		/// </summary>
		/// <param name="serviceProvider">The service provider.</param>
		public DesignerActionContainer(IServiceProvider serviceProvider) {
			// With no provider the constructor returns early, so ServiceHost, the message provider
			// and the disposal container all stay null and the style is left unchanged. Members
			// that use them must allow for null.
			if (serviceProvider == null) {
				Trace.TraceWarning("A service provider was not passed into the DesignerActionContainer.");
				return;
			}
			this.ServiceHost = serviceProvider;
			this._userMessageProvider =
				serviceProvider.GetService(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.IUserMessageProvider)) as GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.IUserMessageProvider;
			this._componentsToDispose = new System.ComponentModel.Container();
			this.UpdateStyle();
		}
		private void UpdateStyle() {
			// Keeps the panel from being treated as opaque, so its background is still painted.
			this.SetStyle(ControlStyles.Opaque, false);
		}
		protected override void Dispose(bool isDisposing) {
			if (isDisposing) {
				// This null check is needed because the container is never created when no service
				// provider was passed.
				if (_componentsToDispose != null) {
					_componentsToDispose.Dispose();
				}
			}
			base.Dispose(isDisposing);
		}

		/// <summary>
		/// Gets the components to dispose.
		/// </summary>
		/// <value>The components to dispose.</value>
		protected System.ComponentModel.Container ComponentsToDispose {
			get {
				return this._componentsToDispose;
			}
		}

		/// <summary>
		/// Gets the service provider.
		/// </summary>
		/// <value>The service provider.</value>
		protected IServiceProvider ServiceProvider {
			get {
				return this.ServiceHost;
			}
		}

		/// <summary>
		/// Gets the control rendering.
		/// </summary>
		/// <value>The control rendering.</value>
		protected ControlRendering ControlRendering {
			get {
				if (this.ServiceProvider == null) {
					return null;
				}
				// The rendering object is created on first use and cached, and it is null while no
				// service provider is set.
				return this._controlRendering ?? (this._controlRendering = new ControlRendering(this.ServiceProvider));
			}
		}

		/// <summary>
		/// Gets the user message provider.
		/// </summary>
		/// <value>The user message provider.</value>
		protected GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.IUserMessageProvider UserMessageProvider {
			get {
				return this._userMessageProvider;
			}
		}

		#region ILayoutElement Members

		/// <summary>
		/// Gets the top control.
		/// </summary>
		/// <value>The top control.</value>
		public virtual Control TopControl {
			get {
				// Controls[0] is the first child in the collection, which is not always the one
				// shown highest.
				if (this.Controls.Count == 0) {
					return null;
				}
				return this.Controls[0];
			}
		}

		/// <summary>
		/// Gets the bottom control.
		/// </summary>
		/// <value>The bottom control.</value>
		public virtual Control BottomControl {
			get {
				int controlsCount = this.Controls.Count;
				if (controlsCount == 0) {
					return null;
				}
				return this.Controls[controlsCount - 1];
			}
		}

		/// <summary>
		/// The method is used to determine the height of the 
		/// layout element (e.g., row(s)) with respect to the 
		/// available width.
		/// </summary>
		/// <param name="availableSize">The available size.</param>
		/// <returns>The preferred size of the layout element.</returns>
		public virtual Size GetDesiredSize(Size availableSize) {
			// Subtracts the part of the client width to the right of the container's Left offset.
			// For example, with an available width of 300, a client width of 280 and Left of 10,
			// the width becomes 30.
			availableSize.Width -= (this.ClientSize.Width - this.Left);
			// An empty container asks for no height. Nested containers are followed down through
			// their bottom child, adding each Top offset along the way.
			Control currentControl = this.BottomControl;
			if (currentControl == null)
				return new Size(availableSize.Width, 0);
			int desiredHeight = currentControl.Top;
			while (currentControl is ILayoutContainer && ((ILayoutContainer)currentControl).BottomControl != null) {
				currentControl = ((ILayoutContainer)currentControl).BottomControl;
				desiredHeight += currentControl.Top;
			}
			// The innermost element is asked for its own height when it supports layout, otherwise
			// its current Height is used.
			if (currentControl is ILayoutElement) {
				Size size = ((ILayoutElement)currentControl).GetDesiredSize(availableSize);
				return new Size(availableSize.Width, desiredHeight + size.Height);
			}
			return new Size(availableSize.Width, desiredHeight + currentControl.Height);
		}

		#endregion

		#region ILayoutIndentable Members

		/// <summary>
		/// Gets or sets the indentions.
		/// </summary>
		/// <value>The indentions.</value>
		public int Indentions {
			// This value is only stored; the container itself never reads it.
			get {
				return _indentions;
			}
			set {
				_indentions = value;
			}
		}

		#endregion
	}
}

/*
 * Serves as the base panel for designer action editors. It keeps the service provider and the
 * message provider it looks up, and it can attach a vertical stack layout manager that is disposed
 * together with the panel. ControlRendering is created lazily from the same provider. TopControl
 * and BottomControl expose the first and last child. GetDesiredSize uses BottomControl, and the
 * last child of any nested container below it, to work out how tall the panel needs to be.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms;
using DdrResources = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal class DesignerActionContainer : Panel, ILayoutContainer, ILayoutIndentable, ILayoutElement
	{
		/// <summary>
		/// Holds components such as the layout manager so that they are disposed with the panel; it
		/// stays null when no service provider was given.
		/// </summary>
		protected readonly Container _componentsToDispose;
		protected IServiceProvider HostServices;
		private ControlRendering _controlRendering;
		private readonly IUserMessageProvider _userMessageProvider;

		public static readonly DdrResources.ResourceKey[] ValueExpression =
			new[] { DdrResources.ResourceKey.ValueExpression };

		public DesignerActionContainer(IServiceProvider serviceProvider)
			: this(serviceProvider, true)
		{
		}

		public DesignerActionContainer(IServiceProvider serviceProvider, bool useStackLayoutManager)
		{
			// With a null provider the constructor returns early, so HostServices, the message
			// provider and the container stay null, no layout manager is attached and UpdateStyle
			// never runs; ControlRendering then returns null and Dispose skips the container.
			if (serviceProvider == null)
			{
				Trace.TraceWarning("A service provider was not passed into the DesignerActionContainer.");
				return;

			}
			HostServices = serviceProvider;
			_userMessageProvider = serviceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider;
			_componentsToDispose = new Container();

			if (useStackLayoutManager)
			{
				StackLayoutManager layout = new StackLayoutManager(this, HostServices);
				layout.Direction = StackLayoutDirection.Vertical;
				// Adding the layout manager to the container ties its disposal to this panel's
				// Dispose.
				ComponentsToDispose.Add(layout);
			}

			UpdateStyle();
		}

		private void UpdateStyle()
		{
			// Clearing the Opaque style lets the panel's background be painted.
			this.SetStyle(ControlStyles.Opaque, false);
		}

		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing && _componentsToDispose != null)
			{
				_componentsToDispose.Dispose();
			}
			base.Dispose(isDisposing);
		}

		protected Container ComponentsToDispose
		{
			get { return _componentsToDispose; }
		}

		protected IServiceProvider ServiceProvider
		{
			get { return HostServices; }
		}

		protected ControlRendering ControlRendering
		{
			get
			{
				if (ServiceProvider == null)
				{
					return null;
				}
				// Created on first access and reused by later calls.
				return _controlRendering ?? (_controlRendering = new ControlRendering(ServiceProvider, null));
			}
		}

		protected IUserMessageProvider UserMessageProvider
		{
			get { return _userMessageProvider; }
		}

		/// <summary>
		/// Appends the localized string for each key in array order, and keeps any items the combo
		/// box already holds.
		/// </summary>
		public static void PopulateComboFromResources(ComboBox cbx, DdrResources.ResourceKey[] resourceIds)
		{
			foreach (DdrResources.ResourceKey key in resourceIds)
			{
				cbx.Items.Add(DdrResources.GetString(key));
			}
		}

		/// <summary>
		/// Returns the first child in the Controls collection, or null when the panel has no
		/// children.
		/// </summary>
		public virtual Control TopControl
		{
			get
			{
				if (Controls.Count == 0)
				{
					return null;
				}
				return Controls[0];
			}
		}

		public virtual Control BottomControl
		{
			get
			{
				int count = Controls.Count;
				if (count == 0)
				{
					return null;
				}
				return Controls[count - 1];
			}
		}

		#region Implementation of ILayoutElement

		/// <summary>
		/// Gets or sets how many level deep the action panel is.
		/// </summary>
		public int Indentions { get; set; }

		/// <summary>
		/// Get the desired size of element.
		/// </summary>
		/// <param name="availableSize">The available size that element can give to child.</param>
		/// <returns>The size that element want to be.</returns>
		public virtual System.Drawing.Size GetDesiredSize(System.Drawing.Size availableSize)
		{
			// Example: an available width of 300, a client width of 250 and a Left of 10 give 300
			// - (250 - 10) = 60.
			availableSize.Width = availableSize.Width - (ClientSize.Width - Left);

			// An empty panel asks for no height.
			Control bottomControl = BottomControl;
			if (bottomControl == null)
				return new System.Drawing.Size(availableSize.Width, 0);
			var top = bottomControl.Top;
			// Descends through nested containers, adding each child's Top so that top becomes the
			// offset of the deepest last control; a child at Top 40 whose last child sits at Top
			// 15 gives 55.
			while (bottomControl is ILayoutContainer && ((ILayoutContainer)bottomControl).BottomControl != null)
			{
				bottomControl = ((ILayoutContainer)bottomControl).BottomControl;
				top += bottomControl.Top;
			}

			// A layout element reports its own height for the reduced width; any other control
			// contributes its current Height.
			if (bottomControl is ILayoutElement)
			{
				var size = ((ILayoutElement)bottomControl).GetDesiredSize(availableSize);
				return new System.Drawing.Size(availableSize.Width, top + size.Height);
			}

			return new System.Drawing.Size(availableSize.Width, top + bottomControl.Height);
		}
		#endregion
	}
}

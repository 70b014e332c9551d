using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
	/// <summary>
	/// Represents a design time base class for the predefined object on which other objects are built.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class SidebarPanel : DependencyObject, IDisposable
	{
		/// <summary>
		/// Specifies the <see cref="ViewerViewModel"/> object.
		/// </summary>
		protected ViewerViewModel ViewerViewModel;

		/// <summary>
		/// The internal constructor means only this assembly can derive panels.
		/// </summary>
		internal SidebarPanel(ViewerViewModel viewerViewModel)
		{
			// Derived members read through this model, so it must be non-null for them to work.
			ViewerViewModel = viewerViewModel;
		}

		/// <summary>
		/// Gets or sets the text that indicates the text for the tab where the report control (viewer) is located.
		/// </summary>
		public virtual string Text
		{
			get;
			set;
		}

		/// <summary>
		/// When overridden in a derived class, disposes the specific objects.
		/// </summary>
		public abstract void Dispose();

		/// <summary>
		/// Updates the sidebar panel after modification.
		/// </summary>
		public virtual void Refresh()
		{
		}

		/// <summary>
		/// Clears the specific sidebar panel.
		/// </summary>
		public virtual void Clear()
		{
		}

		/// <summary>
		/// When overridden in a derived class, gets or sets a Boolean value that determines the visibility of the parameter panel.
		/// </summary>
		protected internal abstract bool VisibleRuntime
		{
			get;
			set;
		}

		/// <summary>
		/// When overridden in a derived class, gets or sets a Boolean value that determines whether the parameter panel is enabled.
		/// </summary>
		protected internal abstract bool EnabledRuntime
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Represents the object of the parameter panel.
	/// </summary>
	[DesignTimeVisible(false)]
	public sealed class ParametersPanel : SidebarPanel
	{
		/// <summary>
		/// Identifies the <see cref="Visible"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(ParametersPanel), new PropertyMetadata(false, OnVisible));

		/// <summary>
		/// Identifies the <see cref="Enabled"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty EnabledProperty = DependencyProperty.Register("Enabled", typeof(bool), typeof(ParametersPanel), new PropertyMetadata(false, OnEnabled));

		readonly DisposablesCollection _listeners;

		internal ParametersPanel(ViewerViewModel viewerViewModel, SynchronizationContext context)
			: base(viewerViewModel)
		{
			// The view model's state is sent back to the dependency properties on the UI thread, as
			// Sidebar does for its Width; the equality check stops the echo through OnVisible/OnEnabled.
			_listeners = new DisposablesCollection();
			_listeners.Add(ViewerViewModel.Sidebar.Listen(m => m.ParamsPanelVisible, () =>
			{
				if (VisibleRuntime != Visible)
					context.Send(x => Visible = VisibleRuntime, null);
			}));
			_listeners.Add(ViewerViewModel.Sidebar.Listen(m => m.ParamsPanelEnabled, () =>
			{
				if (EnabledRuntime != Enabled)
					context.Send(x => Enabled = EnabledRuntime, null);
			}));
		}

		/// <summary>
		/// Cleans up unmanaged resources.
		/// </summary>
		public override void Dispose()
		{
			_listeners.Dispose();
		}

		/// <summary>
		/// Gets or sets a Boolean value that determines the visibility of the parameter panel.
		/// </summary>
		protected internal override bool VisibleRuntime
		{
			get
			{
				// No local copy is kept; the sidebar model holds the real state.
				return ViewerViewModel.Sidebar.ParamsPanelVisible;
			}
			set
			{
				ViewerViewModel.Sidebar.ParamsPanelVisible = value;
			}
		}

		/// <summary>
		/// Gets or sets a Boolean value that determines whether the parameter panel is enabled.
		/// </summary>
		protected internal override bool EnabledRuntime
		{
			get
			{
				return ViewerViewModel.Sidebar.ParamsPanelEnabled;
			}
			set
			{
				ViewerViewModel.Sidebar.ParamsPanelEnabled = value;
			}
		}

		/// <summary>
		/// Updates the sidebar panel after modification.
		/// </summary>
		public override void Refresh()
		{
			// Delegates to the parameters view model; the panel itself holds nothing to update.
			ViewerViewModel.Sidebar.ParamsViewModel.Refresh();
		}

		/// <summary>
		/// Pushes the new value to the sidebar model. If the model keeps a different value, that
		/// value is written back to Visible. That write re-enters here once with matching values
		/// and stops. For example, setting true while the model stays false turns Visible back to
		/// false.
		/// </summary>
		private static void OnVisible(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var sidebarParams = (ParametersPanel)d;
			var newValue = (bool)e.NewValue;
			sidebarParams.VisibleRuntime = newValue;
			if(sidebarParams.VisibleRuntime != newValue)
				sidebarParams.Visible = sidebarParams.VisibleRuntime;
		}

		/// <summary>
		/// Gets or sets a Boolean value that determines the visibility of the parameter panel.
		/// </summary>
		[DefaultValue(false)]
		public bool Visible
		{
			// Reads the dependency property, not the model. Because the callback runs only on
			// change, setting false while the property is already false never reaches the model,
			// even if the model shows the panel.
			get
			{
				return (bool)GetValue(VisibleProperty);
			}
			set
			{
				SetValue(VisibleProperty, value);
			}
		}

		/// <summary>
		/// Same write-then-reconcile as OnVisible, applied to ParamsPanelEnabled.
		/// </summary>
		private static void OnEnabled(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var sidebarParams = (ParametersPanel)d;
			var newValue = (bool)e.NewValue;
			sidebarParams.EnabledRuntime = newValue;
			if(sidebarParams.EnabledRuntime != newValue)
				sidebarParams.Enabled = sidebarParams.EnabledRuntime;
		}

		/// <summary>
		/// Gets or sets a Boolean value that determines whether the parameter panel is enabled.
		/// </summary>
		[DefaultValue(false)]
		public bool Enabled
		{
			get
			{
				return (bool)GetValue(EnabledProperty);
			}
			set
			{
				SetValue(EnabledProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the text that indicates the text for the tab where parameter panel is located.
		/// </summary>
		[DefaultValue("")]
		public override string Text
		{
			get
			{
				// Text is stored in the parameters view model rather than the base auto-property.
				return ViewerViewModel.Sidebar.ParamsViewModel.Text;
			}
			set
			{
				ViewerViewModel.Sidebar.ParamsViewModel.Text = value;
			}
		}
	}
}

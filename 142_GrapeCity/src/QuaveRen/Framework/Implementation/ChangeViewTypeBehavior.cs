/*
 * Toggles a ScrollViewer's view model between ShowWholePage and ShowPages when the user
 * double-clicks inside the viewport. Attach hooks the events and caches the DataContext as a
 * ViewTypeViewModel, DataContextChanged refreshes that cache, and the click handler passes the
 * cached model to SwitchViewType.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using GrapeCity.Viewer.Wpf.Common;
using GrapeCity.Viewer.Wpf.Internal;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
	/// <summary>
	/// Defines a behavior for switching the ShowPages/ShowWholePage view modes of the <see cref="ScrollViewer"/> by a double-click.
	/// </summary>
	public sealed class ChangeViewTypeBehavior : ScrollBehavior
	{
		private ViewTypeViewModel _model;

		/// <inheritdoc/>
		protected override void Attach(ScrollViewer host)
		{
			host.PreviewMouseDoubleClick += HostOnMouseDoubleClick;
			host.DataContextChanged += HostOnDataContextChanged;

			// Read once at attach time so a DataContext set before attachment is picked up; this
			// is null when the DataContext is not a ViewTypeViewModel.
			_model = HostObject.DataContext as ViewTypeViewModel;
		}

		/// <inheritdoc/>
		protected override void Detach(ScrollViewer host)
		{
			host.PreviewMouseDoubleClick -= HostOnMouseDoubleClick;
			host.DataContextChanged -= HostOnDataContextChanged;

			_model = null;
		}

		private void HostOnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			_model = HostObject.DataContext as ViewTypeViewModel;
		}

		private void HostOnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (e.Handled) return;
			if (!IsEnabled) return;
			var position = e.GetPosition(HostObject);
			// Points to the right of or below the viewport area are ignored, and the event is left
			// unhandled.
			if (position.X > HostObject.ViewportWidth) return;
			if (position.Y > HostObject.ViewportHeight) return;
			
			SwitchViewType(_model);
			// Marks the event handled so that later handlers do not also act on this double-click.
			e.Handled = true;
		}

		internal static void SwitchViewType(ViewTypeViewModel model)
		{
			if (model == null) return;

			// Only the two view types toggle, and any other type returns with no change. Only the
			// ShowPages-to-ShowWholePage switch reaches the ZoomMode line, because the other
			// branch returns first.
			switch (model.ViewType)
			{
				case ViewType.ShowWholePage:
					model.ViewType = ViewType.ShowPages;
					return;
				case ViewType.ShowPages:
					model.ViewType = ViewType.ShowWholePage;
					break;
				default:
					return;
			}
			model.ZoomMode = ZoomMode.Percent;
		}
	}
}

/*
 * Hosts a single-page and a multi-page report view inside one selectable control and forwards
 * their mouse, keyboard, click and double-click events to an optional input consumer. Events from
 * either child and events raised on the pane itself go through the same OnView handlers, so the
 * consumer sees one stream of input. A click on a child also marks the pane's view model active.
 * Dispose detaches those handlers and disposes both children, and FocusVisibleView moves focus to
 * whichever child is visible.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	internal sealed class ReportPaneView : Control
	{
		/// <summary>
		/// Required, since the constructor rejects null. It supplies both child view models and
		/// receives the IsActive flag when a child is clicked.
		/// </summary>
		private readonly ReportPaneViewModel _viewModel;

		private readonly SinglePageView _singlePageView;
		private readonly MultiPageView _multiPageView;
		/// <summary>
		/// May be null. Every forwarding handler uses ?. so input is then dropped without error.
		/// </summary>
		private readonly IUserInputConsumer _inputConsumer;

		public ReportPaneView(IApplicationContext context, ReportPaneViewModel viewModel, IUserInputConsumer consumer)
		{
			RightToLeft = RightToLeft.No;
			// Selectable lets the pane itself take focus, so its own key overrides below can fire.
			SetStyle(ControlStyles.Selectable, true);
			if (viewModel == null) throw new ArgumentNullException(nameof(viewModel));
			_viewModel = viewModel;
			_inputConsumer = consumer;


			// Both children fill the whole client area, and Visible is never set in this class, so
			// which one shows is decided elsewhere.
			_singlePageView = new SinglePageView(context, _viewModel.SinglePageViewModel)
			{
				Dock = DockStyle.Fill
			};

			
			// The same eight handlers are attached to each child, and this list must match the
			// detach list in Dispose.
			_singlePageView.Click += OnViewClicked;
			_singlePageView.KeyDown += OnViewKeyDown;
			_singlePageView.KeyPress += OnViewKeyPress;
			_singlePageView.KeyUp += OnViewKeyUp;
			_singlePageView.MouseDown += OnViewMouseDown;
			_singlePageView.MouseMove += OnViewMouseMove;
			_singlePageView.MouseUp += OnViewMouseUp;
			_singlePageView.DoubleClick += OnViewDoubleClick;

			_multiPageView = new MultiPageView(context, _viewModel.MultiPageViewModel)
			{
				Dock = DockStyle.Fill
			};

			_multiPageView.Click += OnViewClicked;
			_multiPageView.KeyDown += OnViewKeyDown;
			_multiPageView.KeyPress += OnViewKeyPress;
			_multiPageView.KeyUp += OnViewKeyUp;
			_multiPageView.MouseDown += OnViewMouseDown;
			_multiPageView.MouseMove += OnViewMouseMove;
			_multiPageView.MouseUp += OnViewMouseUp;
			_multiPageView.DoubleClick += OnViewDoubleClick;

			Controls.Add(_singlePageView);
			Controls.Add(_multiPageView);
		}

		private void OnViewDoubleClick(object sender, EventArgs e)
		{
			_inputConsumer?.ConsumeDoubleClick(e);
		}

		private void OnViewMouseUp(object sender, MouseEventArgs e)
		{
			_inputConsumer?.ConsumeMouseUp(e);
		}

		private void OnViewMouseMove(object sender, MouseEventArgs e)
		{
			_inputConsumer?.ConsumeMouseMove(e);
		}

		private void OnViewMouseDown(object sender, MouseEventArgs e)
		{
			_inputConsumer?.ConsumeMouseDown(e);
		}

		private void OnViewKeyUp(object sender, KeyEventArgs e)
		{
			_inputConsumer?.ConsumeKeyUp(e);
		}

		private void OnViewKeyPress(object sender, KeyPressEventArgs e)
		{
			_inputConsumer?.ConsumeKeyPress(e);
		}

		private void OnViewKeyDown(object sender, KeyEventArgs e)
		{
			_inputConsumer?.ConsumeKeyDown(e);
		}

		/// <summary>
		/// Base disposal runs first. Only when disposing is true are handlers detached and each
		/// child disposed; a finalizer call (disposing false) leaves the children untouched.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (!disposing)
				return;

			if (_singlePageView != null)
			{
				_singlePageView.Click -= OnViewClicked;
				_singlePageView.KeyDown -= OnViewKeyDown;
				_singlePageView.KeyPress -= OnViewKeyPress;
				_singlePageView.KeyUp -= OnViewKeyUp;
				_singlePageView.MouseDown -= OnViewMouseDown;
				_singlePageView.MouseMove -= OnViewMouseMove;
				_singlePageView.MouseUp -= OnViewMouseUp;
				_singlePageView.DoubleClick -= OnViewDoubleClick;
				_singlePageView.Dispose();
			}

			if (_multiPageView != null)
			{
				_multiPageView.Click -= OnViewClicked;
				_multiPageView.KeyDown -= OnViewKeyDown;
				_multiPageView.KeyPress -= OnViewKeyPress;
				_multiPageView.KeyUp -= OnViewKeyUp;
				_multiPageView.MouseDown -= OnViewMouseDown;
				_multiPageView.MouseMove -= OnViewMouseMove;
				_multiPageView.MouseUp -= OnViewMouseUp;
				_multiPageView.DoubleClick -= OnViewDoubleClick;
				_multiPageView.Dispose();
			}
		}

		internal void FocusVisibleView()
		{
			// The single-page view wins when both are visible. If neither is visible, nothing
			// receives focus.
			if (_singlePageView.Visible)
				_singlePageView.Focus();
			else if (_multiPageView.Visible)
				_multiPageView.Focus();
		}

		/// <summary>
		/// Only child clicks set IsActive. A click on the pane's own surface goes through OnClick,
		/// which forwards the click without setting IsActive.
		/// </summary>
		private void OnViewClicked(object sender, EventArgs e)
		{
			_viewModel.IsActive = true;
			_inputConsumer?.ConsumeClick(e);
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			_inputConsumer?.ConsumeClick(e);
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			// Each override calls base first so the pane's own subscribers see the event, then
			// reuses the child handler with a null sender, which the handlers never read.
			OnViewDoubleClick(null, e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			OnViewKeyDown(null, e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			OnViewKeyPress(null, e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			OnViewKeyUp(null, e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			OnViewMouseDown(null, e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			OnViewMouseMove(null, e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			OnViewMouseUp(null, e);
		}

		/// <summary>
		/// Exposes the single-page child as a plain Control.
		/// </summary>
		internal Control GetSinglePageView()
		{
			return _singlePageView;
		}
	}
}

/*
 * Hosts a single-page and a multi-page report view inside one pane and routes keyboard and mouse
 * input from them to an optional input consumer. Both children are wired to the same set of
 * handlers, and the pane's own input overrides call those handlers too. So input on either child
 * or on the pane itself reaches the consumer the same way. Clicks on a child also mark the pane's
 * view model as active. Disposal detaches every handler and disposes both children.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	/// <summary>
	/// Provides view for report pane
	/// </summary>
	internal sealed class ReportPaneView : Control
	{
		/// <summary>
		/// The view model supplies the children's own view models, and a click on either child sets
		/// its IsActive flag.
		/// </summary>
		private readonly ReportPaneViewModel _viewModel;
		private readonly SinglePageView _singlePageView;
		private readonly MultiPageView _multiPageView;

		/// <summary>
		/// How to handle keyboard and mouse input
		/// </summary>
		private readonly IUserInputConsumer _inputConsumer;

		/// <summary>
		/// Creates instance for this class
		/// </summary>
		/// <param name="context">Application context</param>
		/// <param name="viewModel">View model for report pane</param>
		/// <param name="consumer">Object that handle keyboard and mouse input</param>
		public ReportPaneView(IApplicationContext context, ReportPaneViewModel viewModel,
			IUserInputConsumer consumer)
		{
			// The Selectable style lets the pane take focus itself, so its own key overrides can
			// run when neither child has focus.
			RightToLeft = RightToLeft.No;
			SetStyle(ControlStyles.Selectable, true);

			// Only viewModel is checked; context and consumer are passed on unchecked, and a null
			// consumer is tolerated by every forwarding handler.
			if (viewModel == null)
			{
				throw new ArgumentNullException("viewModel");
			}
			_viewModel = viewModel;
			_inputConsumer = consumer;
			// Both children get identical handler sets, so the consumer cannot tell from the event
			// which child raised it.
			_singlePageView = new SinglePageView(context, _viewModel.SinglePageViewModel);
			_singlePageView.Dock = DockStyle.Fill;
			_singlePageView.Click += OnViewClicked;
			_singlePageView.KeyDown += OnViewKeyDown;
			_singlePageView.KeyPress += OnViewKeyPress;
			_singlePageView.KeyUp += OnViewKeyUp;
			_singlePageView.MouseDown += OnViewMouseDown;
			_singlePageView.MouseMove += OnViewMouseMove;
			_singlePageView.MouseUp += OnViewMouseUp;
			_singlePageView.DoubleClick += OnViewDoubleClick;
			_multiPageView = new MultiPageView(context, _viewModel.MultiPageViewModel);
			_multiPageView.Dock = DockStyle.Fill;
			_multiPageView.Click += OnViewClicked;
			_multiPageView.KeyDown += OnViewKeyDown;
			_multiPageView.KeyPress += OnViewKeyPress;
			_multiPageView.KeyUp += OnViewKeyUp;
			_multiPageView.MouseDown += OnViewMouseDown;
			_multiPageView.MouseMove += OnViewMouseMove;
			_multiPageView.MouseUp += OnViewMouseUp;
			_multiPageView.DoubleClick += OnViewDoubleClick;

			// Both children fill the whole pane; FocusVisibleView depends on their Visible flags
			// to pick one.
			Controls.Add(_singlePageView);
			Controls.Add(_multiPageView);
		}

		private void OnViewDoubleClick(object sender, EventArgs e)
		{
			// With no consumer, each forwarding handler simply drops the event.
			if (_inputConsumer == null) return;
			_inputConsumer.ConsumeDoubleClick(e);
		}

		private void OnViewMouseUp(object sender, MouseEventArgs e)
		{
			if (_inputConsumer == null) return;
			_inputConsumer.ConsumeMouseUp(e);
		}

		private void OnViewMouseMove(object sender, MouseEventArgs e)
		{
			if (_inputConsumer == null) return;
			_inputConsumer.ConsumeMouseMove(e);
		}

		private void OnViewMouseDown(object sender, MouseEventArgs e)
		{
			if (_inputConsumer == null) return;
			_inputConsumer.ConsumeMouseDown(e);
		}

		private void OnViewKeyUp(object sender, KeyEventArgs e)
		{
			if (_inputConsumer == null) return;
			_inputConsumer.ConsumeKeyUp(e);
		}

		private void OnViewKeyPress(object sender, KeyPressEventArgs e)
		{
			if (_inputConsumer == null) return;
			_inputConsumer.ConsumeKeyPress(e);
		}

		private void OnViewKeyDown(object sender, KeyEventArgs e)
		{
			if (_inputConsumer == null) return;
			_inputConsumer.ConsumeKeyDown(e);
		}

		protected override void Dispose(bool disposing)
		{
			// When disposing is false, the method returns before touching the child controls,
			// which are managed objects.
			base.Dispose(disposing);
			if (!disposing) return;

			if (_singlePageView != null)
			{
				// Handlers are removed before disposal so the children keep no delegates pointing
				// back to this pane.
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

		/// <summary>
		/// Sets focus to visible page view control.
		/// </summary>
		internal void FocusVisibleView()
		{
			// The single-page view wins if both are visible; if neither is visible, focus does not
			// move.
			if (_singlePageView.Visible)
			{
				_singlePageView.Focus();
				return;
			}

			if (_multiPageView.Visible)
			{
				_multiPageView.Focus();
			}
		}

		private void OnViewClicked(object sender, EventArgs e)
		{
			// IsActive is set even without a consumer, and before the click is forwarded.
			_viewModel.IsActive = true;
			if (_inputConsumer == null) return;
			_inputConsumer.ConsumeClick(e);
		}

		protected override void OnClick(EventArgs e)
		{
			// Unlike a child click, a click on the pane itself does not set the view model's
			// IsActive flag.
			base.OnClick(e);
			if (_inputConsumer == null) return;
			_inputConsumer.ConsumeClick(e);
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			// The override passes a null sender to the shared handler, which is harmless because
			// the handlers ignore the sender.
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

		internal Control GetSinglePageView()
		{
			// The single-page child is returned whether or not it is currently visible.
			return _singlePageView;
		}
	}
}

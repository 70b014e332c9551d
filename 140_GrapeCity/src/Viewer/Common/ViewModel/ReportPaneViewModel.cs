/*
 * Exposes one report pane to the view. IsActive passes straight through to the pane model, and the
 * grayed area color comes from the viewer model. Single-page and multi-page child view models are
 * built over the same viewer model, pane model and context.
 */
using System;
using System.Drawing;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.QuaveRen.Viewer.Common.Internal;

namespace GrapeCity.Viewer.Common.ViewModel {
	public class ReportPaneViewModel : ActiveModel {

		public ReportPaneViewModel(IApplicationContext context, ReportPaneModel model, ViewerModel viewerModel) {
			if (context == null) {
				throw new ArgumentNullException("context");
			}
			if (model == null) {
				throw new ArgumentNullException("model");
			}
			if (viewerModel == null) {
				throw new ArgumentNullException("viewerModel");
			}
			_model = model;
			_viewerModel = viewerModel;
			// Outside the design tool, changes to the model's IsActive are re-raised as this
			// object's IsActive change. The IsActive setter raises nothing itself and relies on
			// this path.
			if (DesignToolState.NotInDesignTool) {
				_model.Listen(m => m.IsActive, () => RaisePropertyChanged(() => IsActive));
			}
			SinglePageViewModel = new SinglePageViewModel(viewerModel, model, context);
			MultiPageViewModel = new MultiPageViewModel(viewerModel, model, context);
		}

		public bool IsActive {
			get {
				return _model.IsActive;
			}

			set {
				_model.IsActive = value;
			}
		}

		public Color GrayedAreaColor {
			get {
				return _viewerModel.GrayedAreaColor;
			}
		}

		public MultiPageViewModel MultiPageViewModel { get; private set; }

		public SinglePageViewModel SinglePageViewModel { get; private set; }

		private readonly ViewerModel _viewerModel;
		private readonly ReportPaneModel _model;
	}
}

/*
 * Exposes a report pane model to the view. It checks its three arguments, forwards IsActive to the
 * pane model and GrayedAreaColor from the viewer model, and builds the single-page and multi-page
 * child view models over the same models and context. IsActive changes are relayed only outside a
 * design tool.
 */
using System;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public class ReportPaneViewModel : ActiveModel
    {
        private readonly ViewerModel _viewerModel;
        private readonly ReportPaneModel _model;

        public ReportPaneViewModel(IApplicationContext context, ReportPaneModel model, ViewerModel viewerModel)
        {
            // A null argument throws ArgumentNullException naming it; context is kept only by the
            // child view models.
            if (context == null) { throw new ArgumentNullException("context"); }
            if (model == null) { throw new ArgumentNullException("model"); }
            if (viewerModel == null) { throw new ArgumentNullException("viewerModel"); }

            _model = model;
            _viewerModel = viewerModel;

            // Outside a design tool, the model's IsActive changes are re-raised here as this view
            // model's notifications.
            if (DesignModeDetector.NotInDesignTool)
            {
                _model.Listen(m => m.IsActive, () =>
                {
                    RaisePropertyChanged(() => IsActive);
                });
            }

            SinglePageViewModel = new SinglePageViewModel(viewerModel, model, context);
            MultiPageViewModel = new MultiPageViewModel(viewerModel, model, context);
        }
        
        public bool IsActive
        {
            get { return _model.IsActive; }
            // Writing here raises no event directly; the listener above raises IsActive when the
            // model reports the change.
            set { _model.IsActive = value; }
        }

        public Color GrayedAreaColor
        {
            get { return _viewerModel.GrayedAreaColor; }
        }

        public MultiPageViewModel MultiPageViewModel { get; private set; }

        public SinglePageViewModel SinglePageViewModel { get; private set; }
    }
}

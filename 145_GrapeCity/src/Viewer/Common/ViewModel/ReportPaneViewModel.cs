/*
 * Groups the view models for one report pane. It rejects null dependencies, forwards IsActive
 * reads and writes to the pane model, and exposes the viewer's grayed-area color. The single-page
 * and multi-page view models are created once from the same viewer model, pane model and context.
 * Outside a design tool, IsActive changes on the pane model are re-raised here so that bindings
 * update.
 */
using System;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public class ReportPaneViewModel : ActiveModel
	{
	    private readonly ViewerModel _viewerModel;
		private readonly ReportPaneModel _model;

		#region ctor
		public ReportPaneViewModel(IApplicationContext context, ReportPaneModel model, ViewerModel viewerModel)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			if (model == null)
				throw new ArgumentNullException("model");
			if (viewerModel == null)
				throw new ArgumentNullException("viewerModel");

			_model = model;
		    _viewerModel = viewerModel;
			if (DesignModeDetector.NotInDesignTool)
			{
				_model.Listen(m => m.IsActive, () => RaisePropertyChanged(() => IsActive));
			}
			SinglePageViewModel = new SinglePageViewModel(viewerModel, model, context);
			MultiPageViewModel = new MultiPageViewModel(viewerModel, model, context);
		}

		#endregion

		#region public bool IsActive

		public bool IsActive
		{
			get { return _model.IsActive; }
			// The change notice for this write returns through the listener registered in the
			// constructor, and only outside a design tool.
			set { _model.IsActive = value; }
		}

		#endregion

        public Color GrayedAreaColor
	    {
            get
            {
                return _viewerModel.GrayedAreaColor;
            }
	    }

		#region public MultiPageViewModel MultiPageViewModel

		public MultiPageViewModel MultiPageViewModel { get; private set; }

		#endregion

		#region public SinglePageViewModel SinglePageViewModel

		public SinglePageViewModel SinglePageViewModel { get; private set; }

		#endregion
	}
}

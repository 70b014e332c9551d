/*
 * Backs one report pane. It checks its three dependencies and builds single-page and multi-page
 * child view models from the same viewer model, pane model and context. It exposes the pane's
 * active flag, which writes through to the pane model, and the viewer's grayed-area color.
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
      if (context == null)
      {
        throw new ArgumentNullException(nameof(context));
      }
      if(model == null)
      {
        throw new ArgumentNullException(nameof(model));
      }
      if(viewerModel == null)
      {
        throw new ArgumentNullException(nameof(viewerModel));
      }
      _model = model;
      _viewerModel = viewerModel;
      // In design tools no listener is attached, so IsActive changes raise no notification there.
      if(DesignModeDetector.NotInDesignTool)
      {
        _model.Listen(m=>m.IsActive, ()=>RaisePropertyChanged(()=>IsActive));
      }
      SinglePageViewModel = new SinglePageViewModel(viewerModel, model, context);
      MultiPageViewModel = new MultiPageViewModel(viewerModel, model, context);
    }

    public bool IsActive
    {
      get { return _model.IsActive; }
      set { _model.IsActive = value; }
    }

    public Color GrayedAreaColor
    {
      // Read live from the viewer model; this view model raises no change notification for it.
      get { return _viewerModel.GrayedAreaColor; }
    }

    public MultiPageViewModel MultiPageViewModel
    {
      get; private set;
    }

    public SinglePageViewModel SinglePageViewModel
    {
      get; private set;
    }

  }
}

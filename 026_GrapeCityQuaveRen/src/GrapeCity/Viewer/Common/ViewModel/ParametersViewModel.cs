/*
 * Builds the list of parameter view models for the viewer's current report and exposes a refresh
 * command that runs the report. Outside design tools, replacing the report rebuilds the list and
 * rebinds the command. For parameterized reports, the list is also rebuilt whenever the report
 * raises a "Parameters" change. Validity changes re-raise IsValid and the command's can-execute
 * state. A report that isn't parameterized yields an empty list.
 */
using System.Linq;

using System.Collections.Generic;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Properties;

namespace GrapeCity.Viewer.Common.ViewModel
{
  public class ParametersViewModel : ActiveModel
  {
    private readonly ViewerModel _viewerModel;
    /// <summary>
    /// Bindings keep this one wrapper while its inner command is repointed to the current report's
    /// Run.
    /// </summary>
    private readonly DoubleDelegateCommand _refreshCommand;
    private object _contextMenu;
    private string _text;

    public ParametersViewModel(ViewerModel model)
    {
      _viewerModel = model;
      _refreshCommand = new DoubleDelegateCommand();
      if (DesignModeDetector.NotInDesignTool)
      {
        _refreshCommand.Command = _viewerModel.Report.Run;
        _viewerModel.Listen(m => m.Report, () =>
        {
          RefreshParameters();
          _refreshCommand.Command = _viewerModel.Report.Run;
          _refreshCommand.RaiseCanExecuteChanged();
          if (model.Report is IParameterizedReport)
          {
            // Subscribed on each report swap to a parameterized report, to rebuild when that
            // report replaces its parameter set.
            model.Report.PropertyChanged += (_, args) =>
            {
              if (args.PropertyName == "Parameters")
              {
                RefreshParameters();
              }
            };
          }
        });
        // Tracks AllParametersValid on whichever report is current.
        _viewerModel.Listen(m => m.Report, r => r.AllParametersValid, () =>
                                                                      {
                                                                        RaisePropertyChanged(() => IsValid);
                                                                        _refreshCommand.RaiseCanExecuteChanged();
                                                                      });
      }
      // Also runs in design tools, so Params is set before first use.
      RefreshParameters();
    }

    public bool IsValid => _viewerModel.Report.AllParametersValid;

    private void RefreshParameters()
    {
      var paramContainer = _viewerModel.Report as IParameterizedReport;
      // Builds fresh view models each time, so local per-parameter state such as error text is
      // lost.
      Params = paramContainer != null
        ? (IList<ParameterViewModel>)paramContainer.Parameters.Select(parameter => new ParameterViewModel(parameter, _viewerModel)).ToList().AsReadOnly()
        : new ParameterViewModel[] {};
      RaisePropertyChanged(() => Params);
      _refreshCommand.RaiseCanExecuteChanged();
    }
    public IDelegateCommand RefreshReport => _refreshCommand;

    public IList<ParameterViewModel> Params { get; private set; }

    public void Refresh()
    {
      var paramContainer = _viewerModel.Report as IParameterizedReport;
      // Only parameterized reports reload their parameters, but the list is rebuilt either way.
      paramContainer?.Refresh();
      RefreshParameters();
    }

    public object ContextMenu
    {
      get { return _contextMenu; }
      set
      {
        _contextMenu = value;
        RaisePropertyChanged(() => ContextMenu);
      }
    }

    public string Text
    {
      get { return _text; }
      set
      {
        _text = value;
        RaisePropertyChanged(() => Text);
      }
    }
  }
}

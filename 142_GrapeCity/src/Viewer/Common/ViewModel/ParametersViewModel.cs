/*
 * Exposes the current report's parameters to a view as a list of ParameterViewModel items. The
 * list is rebuilt from the ViewerModel's report when that report is replaced, when a parameterized
 * report signals a Parameters change, or when Refresh is called. One DoubleDelegateCommand wraps
 * the report's Run command. Its can-execute state is re-raised after every rebuild and whenever
 * AllParametersValid changes. IsValid reads that flag from the report on each access instead of
 * caching it.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public class ParametersViewModel : ActiveModel
    {
        readonly ViewerModel _viewerModel;
        readonly DoubleDelegateCommand _refreshCommand;
        object _contextMenu;
        string _text;

        public ParametersViewModel(ViewerModel model)
        {
            _viewerModel = model;
            _refreshCommand = new DoubleDelegateCommand();
            // Report wiring happens only outside the design tool. Inside it, the command is never
            // given a report's Run, and only the initial RefreshParameters call below takes
            // effect.
            if (QuaveRen.Design.Win.Internal.DesignUtility.NotInDesignTool)
            {
                _refreshCommand.Command = _viewerModel.Report.Run;
                // When Report is replaced, the command is repointed to the new report's Run. For
                // parameterized reports, a handler is also added that rebuilds Params whenever
                // Parameters is reported as changed.
                _viewerModel.Listen(m => m.Report, () =>
                {
                    _refreshCommand.Command = _viewerModel.Report.Run;
                    _refreshCommand.RaiseCanExecuteChanged();
                    if (_viewerModel.Report is IParameterizedReport)
                    {
                        _viewerModel.Report.PropertyChanged += (a, args) =>
                        {
                            if (args.PropertyName == nameof(IParameterizedReport.Parameters))
                                RefreshParameters();
                        };
                    }
                    RefreshParameters();
                });
                // The two-part selector follows AllParametersValid on whichever report is current,
                // so IsValid bindings and the command's can-execute state update together.
                _viewerModel.Listen(m => m.Report, r => r.AllParametersValid, () =>
                {
                    RaisePropertyChanged(() => IsValid);
                    _refreshCommand.RaiseCanExecuteChanged();
                });
            }
            // Fills Params once at construction, so it is set before any change notification
            // arrives.
            RefreshParameters();
        }

        public bool IsValid
        {
            get
            {
                return _viewerModel.Report.AllParametersValid;
            }
        }

        private void RefreshParameters()
        {
            if (_viewerModel.Report is IParameterizedReport report)
            {
                Params = report
                    .Parameters
                    .Select(parameter => new ParameterViewModel(parameter, _viewerModel))
                    .ToList()
                    .AsReadOnly();
            }
            else
            {
                // A report without parameters yields an empty array, so bindings show zero items
                // rather than items left over from the previous report.
                Params = new ParameterViewModel[0];
            }
            RaisePropertyChanged(() => Params);
            _refreshCommand.RaiseCanExecuteChanged();
        }

        public IDelegateCommand RefreshReport
        {
            get { return _refreshCommand; }
        }

        public IList<ParameterViewModel> Params { get; private set; }
        
        public void Refresh()
        {
            // A parameterized report is asked to refresh itself before the rebuild, so the new
            // view models reflect its updated Parameters.
            if (_viewerModel.Report is IParameterizedReport report)
            {
                report.Refresh();
            }
            RefreshParameters();
        }

        public object ContextMenu
        {
            get { return _contextMenu; }
            // A change is raised on every set, even when the value is unchanged.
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

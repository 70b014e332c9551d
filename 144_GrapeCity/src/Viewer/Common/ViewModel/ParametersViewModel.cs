/*
 * Builds the viewer's list of report parameter view models and a refresh command that runs the
 * current report. Outside design tools, it watches the viewer model for a replaced report and for
 * changes in parameter validity. On either change it rebuilds the parameter list, points the
 * command at the new report's Run and re-raises CanExecuteChanged. Params is also rebuilt when a
 * parameterized report raises "Parameters" or when Refresh is called.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public class ParametersViewModel : ActiveModel
	{
		private readonly ViewerModel _viewerModel;
		private readonly DoubleDelegateCommand _refreshCommand;
		private object _contextMenu;
		private string _text;
		
		public ParametersViewModel(ViewerModel model)
		{
			_viewerModel = model;
			_refreshCommand = new DoubleDelegateCommand();
			if (DesignModeDetector.NotInDesignTool)
			{
				// Initial binding only; the report-change handler rebinds it, so the command
				// always targets the current report.
				_refreshCommand.Command = _viewerModel.Report.Run;
				_viewerModel.Listen(m => m.Report, () =>
				{
					RefreshParameters();
					_refreshCommand.Command = _viewerModel.Report.Run;
					_refreshCommand.RaiseCanExecuteChanged();
					if (model.Report is IParameterizedReport)
					{
						// Only parameterized reports get this handler, so a later change to their
						// parameter set rebuilds Params.
						model.Report.PropertyChanged += (a, args) =>
						{
							if (args.PropertyName == "Parameters")
								RefreshParameters();
						}; 
					}
				});
				_viewerModel.Listen(m => m.Report, r => r.AllParametersValid, () =>
				{
					RaisePropertyChanged(() => IsValid);
					_refreshCommand.RaiseCanExecuteChanged();
				});
			}
			// Runs in design tools too, so Params is never null; a report that is not
			// parameterized yields an empty array.
			RefreshParameters(); 
		}

		public bool IsValid
		{
			get { return _viewerModel.Report.AllParametersValid; }
		}

		private void RefreshParameters()
		{
			var parameterizedReport = _viewerModel.Report as IParameterizedReport;
			if (parameterizedReport != null)
			{
				IList<IReportParameter> parameters = parameterizedReport.Parameters;
				Params = parameters.Select(parameter => new ParameterViewModel(parameter, _viewerModel)).ToList().AsReadOnly();
			}  
			else
			{
				Params = new ParameterViewModel[0];
			}
			RaisePropertyChanged(() => Params);
			// CanExecute is re-queried after every rebuild so bound controls update their enabled
			// state.
			_refreshCommand.RaiseCanExecuteChanged();
		}

		#region IParameters

		public IDelegateCommand RefreshReport
		{
			get { return _refreshCommand; }
		}

		public IList<ParameterViewModel> Params { get; private set; }

		/// <summary>
		/// Asks a parameterized report to refresh itself first, then rebuilds the view models from
		/// its possibly changed Parameters list.
		/// </summary>
		public void Refresh()
		{
			var parameterizedReport = _viewerModel.Report as IParameterizedReport;
			if (parameterizedReport != null) parameterizedReport.Refresh();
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

		#endregion
	}
}

/*
 * Exposes the current report's parameters as a read-only list of ParameterViewModel objects,
 * together with a refresh command bound to the report's Run command. Outside a design tool, it
 * rebuilds the list and rebinds the command whenever the report is replaced, and re-raises IsValid
 * and the command state when AllParametersValid changes. Each rebuild creates new parameter view
 * models, so bindings must follow the Params change notice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common;
using GrapeCity.QuaveRen.Viewer.Wpf.ViewerBase;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public class ParametersViewModel : ActiveModel
	{
		private readonly ViewerModel _viewerModel;
        private readonly DoubleDelegateCommand _refreshCommand;
		private Object _contextMenu;
		private string _text;

		public ParametersViewModel(ViewerModel model)
		{
			_viewerModel = model;
			_refreshCommand = new DoubleDelegateCommand();
			// In a design tool, no listeners are attached and the command stays unbound, but the
			// list is still built once below.
			if (DesignModeDetector.NotInDesignTool)
			{
				_refreshCommand.Command = _viewerModel.Report.Run;
				model.Listen(m => m.Report, () =>
				    {
				        RefreshParameters();
                        _refreshCommand.Command = _viewerModel.Report.Run;
                        _refreshCommand.RaiseCanExecuteChanged();
				        var report = model.Report as IParameterizedReport;
				        if (report != null)
				        {
				            // A handler is attached each time a parameterized report is set, so a
				            // later Parameters notice rebuilds the list.
				            model.Report.PropertyChanged += (a, args) =>
				                {
				                    if (args.PropertyName == "Parameters")
				                        RefreshParameters();
				                };
				        }
				    });
				model.Listen(m => m.Report, r => r.AllParametersValid, () =>
				    {
				        RaisePropertyChanged(() => IsValid);
				        _refreshCommand.RaiseCanExecuteChanged();
				    });
			}
			RefreshParameters();
		}

		public bool IsValid
		{
			get { return _viewerModel.Report.AllParametersValid; }
		}

		private void RefreshParameters()
		{
			var param = _viewerModel.Report as IParameterizedReport;
			if (param != null)
			{
				Params = param.Parameters
					.Select(parameter => new ParameterViewModel(parameter))
					.ToList().AsReadOnly();
			}
			else
			{
				// A report without parameters yields an empty list, never null.
				Params = new ParameterViewModel[0];
			}
			RaisePropertyChanged(() => Params);
            _refreshCommand.RaiseCanExecuteChanged();
		}

		#region public IDelegateCommand RefreshReport

        public IDelegateCommand RefreshReport
		{
			get { return _refreshCommand; }
		}
		#endregion

		#region public IList<ParameterViewModel> Params

		public IList<ParameterViewModel> Params { get; private set; }

		#endregion

		#region public void Refresh()

		/// <summary>
		/// The report refreshes its parameters first, so the rebuild that follows wraps the updated
		/// parameter objects.
		/// </summary>
		public void Refresh()
		{
			var param = _viewerModel.Report as IParameterizedReport;
			if (param != null)
			{
				param.Refresh();
			}
			RefreshParameters();
		}

		#endregion

		#region public object ContextMenu

		public object ContextMenu
		{
			get { return _contextMenu; }
			set
			{
				_contextMenu = value;
				RaisePropertyChanged(() => ContextMenu);
			}
		}

		#endregion

		#region public string Text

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

/*
 * Drives an error panel and its detail dialog from the viewer model's error list. Each change to
 * model.Errors is copied into the observable Errors collection and refreshes LastError,
 * MessageText and command states. The same change opens the panel when errors exist, or closes
 * both panel and dialog when the list is empty. Commands hide the panel, show or hide the dialog,
 * clear errors through the model and copy all error details to the clipboard. Their can-execute
 * checks read the visibility flags and the error count, so every setter that changes those calls
 * UpdateCommandStatus.
 */
using System.Collections.ObjectModel;
using System.Text;
using System.Security;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public class ErrorPaneViewModel:ActiveModel
    {
        private const string NewLineText = "\r\n";

        public IDelegateCommand HidePanel { get; private set; }
        public IDelegateCommand ShowDialog { get; private set; }
        public IDelegateCommand HideDialog { get; private set; }
        public IDelegateCommand ClearErrors { get; private set; }
        public IDelegateCommand Copy { get; private set; }

        private readonly ObservableCollection<ErrorInfo> _errors = new ObservableCollection<ErrorInfo>();
        private bool _isPanelVisible;
        private bool _isDialogVisible;
        private ViewerModel _model;
        private IApplicationContext _context;

        public ErrorPaneViewModel(ViewerModel model, IApplicationContext applicationContext)
        {
            _model = model;
            _context = applicationContext;
            if (DesignModeDetector.NotInDesignTool)
            {
                SubscribeToModelChanges();
            }
            // HidePanel is enabled only while the panel shows; ShowDialog needs the panel visible
            // and the dialog closed.
            HidePanel = new DelegateCommand(() => { IsPanelVisible = false; }, () => IsPanelVisible);
            ShowDialog = new DelegateCommand(() => { IsDialogVisible = true; },
                                             () => IsPanelVisible && !IsDialogVisible);
            HideDialog = new DelegateCommand(() => { IsDialogVisible = false; }, () => IsDialogVisible);
            // Clearing goes through the model; the local collection is emptied only by the Errors
            // listener.
            ClearErrors = new DelegateCommand(() =>
                                                  { 
                                                      _model.ClearErrors();
                                                      UpdateCommandStatus(ClearErrors);
                                                  },
                                              () => _errors.Count > 0);
            Copy = new DelegateCommand(CopyAdvancedInfoAction, () => _errors.Count > 0);
        }

        private void SubscribeToModelChanges()
        {
            _model.Listen(model => model.Errors, () =>
            {
                // Rebuilt in full on each change rather than diffed, so Errors mirrors the model's
                // order, with the newest error last.
                _errors.Clear();
                _model.Errors.ForEach(x => _errors.Add(x));
                UpdateCommandStatus(Copy);
                RaisePropertyChanged(() => LastError);
                RaisePropertyChanged(() => Errors);
                if (_errors.Count > 0)
                {
                    RaisePropertyChanged(() => MessageText);
                    UpdateCommandStatus(ClearErrors);
                    IsPanelVisible = true;
                }
                else
                {
                    // An empty list hides the dialog as well as the panel.
                    IsPanelVisible = IsDialogVisible = false;
                }
            });
        }

        private void CopyToClipBoard(string text)
        {
            try
            {
                // With no ICopySelectionService registered, nothing is copied and no error is
                // reported; a SecurityException from the copy goes to the model's error handling
                // instead of propagating.
                var copyService = _context.ServiceContainer.GetService<ICopySelectionService>();
                if (copyService != null)
                {
                    copyService.CopyToClipBoard(text);
                }
            }
            catch (SecurityException ex)
            {
                _model.HandleError(ex);
            }
        }

        private void CopyAdvancedInfoAction()
        {
            var sb = new StringBuilder();
            // Errors with an exception contribute message, stack trace and a blank line; others
            // contribute only their Info text.
            foreach (var error in Errors)
            {
                if (error.Exception != null)
                {
                    sb.Append(error.Exception.Message).Append(NewLineText);
                    sb.Append(error.Exception.StackTrace).Append(NewLineText).Append(NewLineText);
                }
                else
                {
                    sb.Append(error.Info).Append(NewLineText);
                }
            }
            CopyToClipBoard(sb.ToString());
        }

        public bool IsPanelVisible
        {
            get { return _isPanelVisible; }
            set
            {
                SetProperty(() => IsPanelVisible, ref _isPanelVisible, value);
                UpdateCommandStatus(HidePanel);
                UpdateCommandStatus(ShowDialog);
            }
        }

        public bool IsDialogVisible
        {
            get { return _isDialogVisible; }
            set
            {
                SetProperty(() => IsDialogVisible, ref _isDialogVisible, value);
                RaisePropertyChanged(() => IsDialogVisibleInvert);
                UpdateCommandStatus(ShowDialog);
                UpdateCommandStatus(HideDialog);
            }
        }

        /// <summary>
        /// Negated flag for bindings that need the opposite of IsDialogVisible; the IsDialogVisible
        /// setter raises its change.
        /// </summary>
        public bool IsDialogVisibleInvert
        {
            get { return !IsDialogVisible; }
        }

        public string MessageText
        {
            get
            {
                if (Errors.Count <= 0) return string.Empty;
                var lastError = Errors[Errors.Count - 1];
                // Shows the newest error: its exception message when present, otherwise its Info
                // text; empty when there are no errors.
                return lastError.Exception == null? lastError.Info : lastError.Exception.Message;
            }
        }

        public ObservableCollection<ErrorInfo> Errors
        {
            get { return _errors; }
        }

        public ErrorInfo LastError
        {
            get
            {
                if (Errors.Count == 0)
                {
                    // A fresh Info-level placeholder is returned instead of null, so bindings on
                    // LastError always get an object.
                    return new ErrorInfo(ErrorInfo.Level.Info, "Null");
                }
                return Errors[Errors.Count - 1];
            }
        }
    }
}

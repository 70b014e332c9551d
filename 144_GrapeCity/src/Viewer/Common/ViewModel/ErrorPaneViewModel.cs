/*
 * Mirrors the model's error list into an observable collection and drives an error panel and a
 * details dialog from it. When the model's Errors change, the listener copies them in, refreshes
 * LastError, Errors and MessageText, and then either shows the panel or, on an empty list, hides
 * both panel and dialog. The commands toggle the two visibility flags, and each flag's setter
 * re-evaluates the commands whose enablement reads it. Copy builds a text report of every error
 * and hands it to a copy service taken from the application context.
 */
using GrapeCity.Viewer.Common.Model;
using System;
using System.Collections.ObjectModel;
using System.Security;
using System.Text;

namespace GrapeCity.Viewer.Common.ViewModel
{
  public class ErrorPaneViewModel : ActiveModel
  {
    private readonly ObservableCollection<ErrorInfo> _errors = new ObservableCollection<ErrorInfo>();
    private const string NewLineText = "\r\n";
    private bool _isPanelVisible;
    private bool _isDialogVisible;
    private ViewerModel _model;
    private IApplicationContext _context;

    public IDelegateCommand HidePanel { get; private set; }

    public IDelegateCommand ShowDialog { get; private set; }

    public IDelegateCommand HideDialog { get; private set; }

    public IDelegateCommand ClearErrors { get; private set; }

    public IDelegateCommand Copy { get; private set; }

    public ErrorPaneViewModel(ViewerModel model, IApplicationContext applicationContext)
    {
      this._model = model;
      this._context = applicationContext;
      // In a design tool no subscription is made, so the collection stays empty and the panel
      // stays hidden.
      if (DesignModeDetector.NotInDesignTool)
        this.SubscribeToModelChanges();
      this.HidePanel = new DelegateCommand(() => this.IsPanelVisible = false, (Func<bool>) (() => this.IsPanelVisible));
      // The dialog can be opened only while the panel is up and the dialog is not already open.
      this.ShowDialog = new DelegateCommand(() => this.IsDialogVisible = true, (Func<bool>) (() => this.IsPanelVisible && !this.IsDialogVisible));
      this.HideDialog = new DelegateCommand(() => this.IsDialogVisible = false, (Func<bool>) (() => this.IsDialogVisible));
      this.ClearErrors = new DelegateCommand((Action) (() =>
      {
        this._model.ClearErrors();
        // The model listener refreshes ClearErrors only when errors remain, so its status is
        // refreshed here as well.
        ActiveModel.UpdateCommandStatus(this.ClearErrors);
      }), (Func<bool>) (() => this._errors.Count > 0));
      this.Copy = new DelegateCommand(new Action(this.CopyAdvancedInfoAction), (Func<bool>) (() => this._errors.Count > 0));
    }

    private void SubscribeToModelChanges()
    {
      this._model.Listen(m => m.Errors, (Action) (() =>
      {
        // The collection is rebuilt wholesale, so bindings see a reset followed by one Add per
        // error.
        this._errors.Clear();
        this._model.Errors.ForEach(x => this._errors.Add(x));
        ActiveModel.UpdateCommandStatus(this.Copy);
        this.RaisePropertyChanged(() => this.LastError);
        this.RaisePropertyChanged(() => this.Errors);
        if (this._errors.Count > 0)
        {
          this.RaisePropertyChanged(() => this.MessageText);
          ActiveModel.UpdateCommandStatus(this.ClearErrors);
          this.IsPanelVisible = true;
        }
        else
          this.IsPanelVisible = this.IsDialogVisible = false;
      }));
    }

    private void CopyToClipBoard(string text)
    {
      try
      {
        ICopySelectionService service = this._context.ServiceContainer.GetService<ICopySelectionService>();
        // Without a registered copy service the copy does nothing.
        if (service == null)
          return;
        service.CopyToClipBoard(text);
      }
      catch (SecurityException ex)
      {
        // A SecurityException from the copy goes to the model's HandleError instead of propagating
        // out of the command.
        this._model.HandleError(ex);
      }
    }

    private void CopyAdvancedInfoAction()
    {
      StringBuilder stringBuilder = new StringBuilder();
      // An error with an exception adds its message, stack trace and a blank line, and one without
      // adds only its Info line; for example an exception "X" followed by info "Y" gives
      // "X\r\n<trace>\r\n\r\nY\r\n".
      foreach (ErrorInfo error in this.Errors)
      {
        if (error.Exception != null)
        {
          stringBuilder.Append(error.Exception.Message).Append(NewLineText);
          stringBuilder.Append(error.Exception.StackTrace).Append(NewLineText).Append(NewLineText);
        }
        else
          stringBuilder.Append(error.Info).Append(NewLineText);
      }
      this.CopyToClipBoard(stringBuilder.ToString());
    }

    public bool IsPanelVisible
    {
      get => this._isPanelVisible;
      set
      {
        this.SetProperty<bool>(() => this.IsPanelVisible, ref this._isPanelVisible, value);
        ActiveModel.UpdateCommandStatus(this.HidePanel);
        // ShowDialog's enablement reads IsPanelVisible, so it is refreshed along with HidePanel.
        ActiveModel.UpdateCommandStatus(this.ShowDialog);
      }
    }

    public bool IsDialogVisible
    {
      get => this._isDialogVisible;
      set
      {
        this.SetProperty<bool>(() => this.IsDialogVisible, ref this._isDialogVisible, value);
        // IsDialogVisibleInvert is derived from this flag and has no setter of its own, so its
        // change is raised here.
        this.RaisePropertyChanged(() => this.IsDialogVisibleInvert);
        ActiveModel.UpdateCommandStatus(this.ShowDialog);
        ActiveModel.UpdateCommandStatus(this.HideDialog);
      }
    }

    public bool IsDialogVisibleInvert => !this.IsDialogVisible;

    public string MessageText
    {
      get
      {
        if (this.Errors.Count <= 0)
          return string.Empty;
        // The last entry is taken as the current error, and its exception message is preferred
        // over Info.
        ErrorInfo error = this.Errors[this.Errors.Count - 1];
        return error.Exception == null ? error.Info : error.Exception.Message;
      }
    }

    public ObservableCollection<ErrorInfo> Errors => this._errors;

    /// <summary>
    /// An empty list yields a placeholder Info-level entry with the text "Null" rather than null.
    /// </summary>
    public ErrorInfo LastError => this.Errors.Count == 0 ? new ErrorInfo(ErrorInfo.Level.Info, "Null") : this.Errors[this.Errors.Count - 1];
  }
}

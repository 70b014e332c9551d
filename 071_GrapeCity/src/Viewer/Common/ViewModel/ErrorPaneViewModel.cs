/*
 * Mirrors the model's error list into an observable collection and drives an error panel and a
 * details dialog from it. Outside a design tool, each change to the model's Errors refills the
 * collection and raises LastError and Errors. A non-empty list also raises MessageText and shows
 * the panel, while an empty list hides both the panel and the dialog. Five commands show or hide
 * these, clear the model's errors, and copy all error text to the clipboard. Their can-execute
 * states are refreshed when the visibility flags or the list change. MessageText and LastError
 * both read the newest entry, the last in the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security;
using System.Text;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public class ErrorPaneViewModel : ActiveModel
	{
		/// <summary>
		/// Copied text always uses CRLF line breaks, whatever the platform.
		/// </summary>
		private const string NewLineText = "\r\n";

		public IDelegateCommand HidePanel { get; private set; }
		public IDelegateCommand ShowDialog { get; private set; }
		public IDelegateCommand HideDialog { get; private set; }
		public IDelegateCommand ClearErrors { get; private set; }
		public IDelegateCommand Copy { get; private set; }

		private bool _isPanelVisible;
		private bool _isDialogVisible;
		private readonly ObservableCollection<ErrorInfo> _errors = new ObservableCollection<ErrorInfo>();

		private ViewerModel _model;
		private IApplicationContext _context;

		public ErrorPaneViewModel(ViewerModel model, IApplicationContext applicationContext)
		{
			_model = model;
			_context = applicationContext;

			if (DesignModeProperties.NotInDesignTool)
			{
				SubscribeToModelChanges();
			}

			HidePanel = new DelegateCommand(() => { IsPanelVisible = false; }, () => IsPanelVisible);
			// The dialog can open only from a visible panel and only when it is not already open.
			ShowDialog = new DelegateCommand(() => { IsDialogVisible = true; }, () => IsPanelVisible && !IsDialogVisible);
			HideDialog = new DelegateCommand(() => { IsDialogVisible = false; }, () => IsDialogVisible);
			ClearErrors = new DelegateCommand(() =>
			{
				_model.ClearErrors();
				// The Errors listener refreshes ClearErrors only when errors remain, so this call
				// is what disables the command once the list is empty.
				UpdateCommandStatus(ClearErrors);
			}, () => _errors.Count > 0);
			Copy = new DelegateCommand(CopyAdvancedInfoAction, () => _errors.Count > 0);
		}

		private void SubscribeToModelChanges()
		{
			_model.Listen(m => m.Errors, () =>
			{
				_errors.Clear();
				_model.Errors.ForEach(x => { _errors.Add(x); });
				// Copy is refreshed on every change, while ClearErrors is refreshed only when the
				// list is non-empty.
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
					// An emptied list closes the dialog as well as the panel.
					IsPanelVisible = IsDialogVisible = false;
				}
			});
		}

		/// <summary>
		/// A missing clipboard service copies nothing. A SecurityException is passed to the model's
		/// error handling instead of escaping the command.
		/// </summary>
		private void CopyToClipBoard(string text)
		{
			try
			{
				var service = _context.ServiceContainer.GetService<ICopySelectionService>();
				service?.CopyToClipBoard(text);
			}
			catch (SecurityException ex)
			{
				_model.HandleError(ex);
			}
		}

		/// <summary>
		/// An error with an exception becomes its message and stack trace followed by a blank line,
		/// for example "Bad\r\nat X\r\n\r\n"; any other error becomes its Info text and one line
		/// break.
		/// </summary>
		private void CopyAdvancedInfoAction()
		{
			var sb = new StringBuilder();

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
			get => _isPanelVisible;
			set
			{
				// Dependent commands are refreshed on every set, even when the value does not
				// change.
				SetProperty(() => IsPanelVisible, ref _isPanelVisible, value);
				UpdateCommandStatus(HidePanel);
				UpdateCommandStatus(ShowDialog);
			}
		}

		public bool IsDialogVisible
		{
			get => _isDialogVisible;
			set
			{
				SetProperty(() => IsDialogVisible, ref _isDialogVisible, value);
				RaisePropertyChanged(() => IsDialogVisibleInvert);
				UpdateCommandStatus(ShowDialog);
				UpdateCommandStatus(HideDialog);
			}
		}

		public bool IsDialogVisibleInvert => !IsDialogVisible;

		public string MessageText
		{
			get
			{
				// With no errors the text is empty; otherwise the newest error's exception
				// message, or its Info when it has no exception.
				if (Errors.Count <= 0)
					return string.Empty;

				var lastError = Errors[Errors.Count - 1];
				if (lastError.Exception == null)
					return lastError.Info;
				return lastError.Exception.Message;
			}
		}

		public ObservableCollection<ErrorInfo> Errors => _errors;

		/// <summary>
		/// With no errors this returns a new Info-level placeholder with text "Null" rather than
		/// null.
		/// </summary>
		public ErrorInfo LastError =>
			Errors.Count > 0 ? Errors[Errors.Count - 1] : new ErrorInfo(ErrorInfo.Level.Info, "Null");
	}
}

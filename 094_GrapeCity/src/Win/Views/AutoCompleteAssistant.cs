/*
 * Gives an editor view autocompletion. Key input from the editor starts a small step runner
 * (Robot) with a three-step schedule. The first step clears the candidate list on the UI thread.
 * The second gathers matching candidates from the configured source, on a background thread for
 * the file-system, history and URL sources. The third fills a drop-down list box and may append
 * the completion to the editor text. The runner returns to the UI thread by posting a private
 * window message to the owner's container window and catching it in an application message filter.
 * Choosing a list item writes its text back into the editor while __fromRolling stops the editor's
 * own TextChanged handling from reacting. Nested classes draw matched parts of each item and
 * decide which candidates match for each matching mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using static GrapeCity.Framework.Spread.InputMan.CellType.Input.AutoComplete;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using GrapeCity.Win.Views.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using Control = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;
using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;

namespace GrapeCity.Win.Views
{
	using ScrollBarMode = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBarMode;
// the source lists, candidate selectors and completion rules are the framework AutoComplete's static helpers
using AutoCompleteAssistantHelper = GrapeCity.Framework.Spread.InputMan.CellType.Input.AutoComplete;
	/// <summary>
	/// Creates the list box, the drop-down holder and the Robot lazily on first use. The
	/// constructor subscribes to the editor's key-input and TextChanged events, and nothing shown
	/// unsubscribes them.
	/// </summary>
	class AutoCompleteAssistant
	{
		internal delegate IEnumerator GetListItemsIEnumeratorDelegate();
		/// <summary>
		/// Supplies the items for the ListItems source. The gathering step calls it on every run,
		/// and passes null to CreateSourceList when it is unset. That step runs on a background
		/// thread for the file-system, history and URL sources, so the delegate can be called off
		/// the UI thread.
		/// </summary>
		internal GetListItemsIEnumeratorDelegate GetListItemsIEnumerator;
		#region AutoCompleteRobot inner class
		/// <summary>
		/// Runs an ordered schedule of tasks against one shared context. Consecutive Foreground
		/// tasks run on the thread that calls Run or handles the posted message. Consecutive
		/// Background tasks run on a freshly started thread. Control passes back and forth until
		/// the step index passes the end or the run is aborted.
		/// </summary>
		private sealed class Robot
		{
			internal delegate void Action<T>(T workContext);

			internal interface ITask
			{
				RunMode RunMode { get; }
				System.Threading.ApartmentState BackgroundApartmentState { get; }
				void Run(object context);
			}

			/// <summary>
			/// Private message id posted to the container window. WParam carries the robot id and
			/// LParam carries the run id, so the filter can tell which robot and which run a
			/// message belongs to.
			/// </summary>
			private const int WM_SWITCH_TO_FORGROUND = 0x421;

			private Thread _backgroundThread;
			private Control _view;
			/// <summary>
			/// _RobotId is fixed per instance and taken from the static counter. _runningId goes up
			/// by one on each Run, so a message posted during an earlier run can be recognised as
			/// stale.
			/// </summary>
			private int _RobotId;
			private int _runningId;
			private delegate IntPtr GetForegroundWindowHandleCallback();
			private MessageHook _hook;
			private bool _isRunning;
			/// <summary>
			/// Step position shared by both threads. Only the thread currently executing steps
			/// advances it, because the other side is waiting for the hand-off.
			/// </summary>
			private int _stepIndex;
			private object _context;
			private List<ITask> _schedule = new List<ITask>();
			/// <summary>
			/// Starts at -1 so that the first robot created gets id 0.
			/// </summary>
			private static int CurrentRobotId = -1;

			internal enum RunMode
			{
				Background,
				Foreground
			}

			class MessageHook : IMessageFilter
			{
				private Robot _Robot;
				public MessageHook(Robot Robot)
				{
					this._Robot = Robot;
				}
				/// <summary>
				/// Accepts only messages with the private id, this robot's id in WParam and the
				/// container handle as target. Such a message is consumed (returns true) even when
				/// it is stale, so posts from an aborted run never reach the window procedure.
				/// </summary>
				public bool PreFilterMessage(ref Message m)
				{
					if(m.Msg == WM_SWITCH_TO_FORGROUND && NativeMethods.LoIntPtrToInt(m.WParam) == _Robot._RobotId && m.HWnd == _Robot.GetForegroundWindowHandle())
					{
						// Example: run 3 is aborted after its background step posted (robot, 3),
						// and Run then starts run 4. The message carrying 3 is swallowed without
						// resuming run 4.
						if(NativeMethods.LoIntPtrToInt(m.LParam) == _Robot._runningId)
						{
							_Robot.ForegroundRun();
						}
						return true;
					}
					else
					{
						return false;
					}
				}
			}
			/// <summary>
			/// Wraps an action typed on the context. The one-argument constructor leaves the mode
			/// at default(RunMode), which is Background because Background is the first enum
			/// member.
			/// </summary>
			internal class Task<T> : ITask
			{
				private RunMode _runMode;
				private Action<T> _action;
				/// <summary>
				/// Unknown is passed as-is to TrySetApartmentState when no state was given.
				/// </summary>
				private ApartmentState _backgroundApartmentState = ApartmentState.Unknown;
				public Task(Action<T> action)
				{
					_action = action;
				}
				public Task(RunMode runMode, Action<T> action)
				{
					_runMode = runMode;
					_action = action;
				}
				public Task(RunMode runMode, ApartmentState backgroundApartmentState, Action<T> action)
				{
					_runMode = runMode;
					_action = action;
					_backgroundApartmentState = backgroundApartmentState;
				}
				public RunMode RunMode
				{
					get { return _runMode; }
				}

				public ApartmentState BackgroundApartmentState
				{
					get
					{
						return _backgroundApartmentState;
					}
				}

				public void Run(object context)
				{
					// The context given to Robot.Run must be a T, otherwise this cast throws
					// InvalidCastException.
					T typedContext = (T)context;
					this._action(typedContext);
				}
			}

			/// <summary>
			/// Returns the handle of the view's container when it is an undisposed WinForms
			/// control, otherwise IntPtr.Zero. When called from the background thread (through
			/// SwitchToForeground), it marshals itself onto the control's thread with Invoke.
			/// PreFilterMessage also calls it to compare targets.
			/// </summary>
			private IntPtr GetForegroundWindowHandle()
			{
				if(_view.Container is System.Windows.Forms.Control && !(_view.Container as System.Windows.Forms.Control).IsDisposed)
				{
					System.Windows.Forms.Control cnt = _view.Container as System.Windows.Forms.Control;
					if(cnt.InvokeRequired)
					{
						GetForegroundWindowHandleCallback callBack = new GetForegroundWindowHandleCallback(this.GetForegroundWindowHandle);
						return (IntPtr)cnt.Invoke(callBack);
					}
					else
					{
						return (_view.Container as System.Windows.Forms.Control).Handle;
					}
				}
				else
				{
					return IntPtr.Zero;
				}
			}
			/// <summary>
			/// Runs at the end of BackgroundRun. PostMessage returns at once, and the foreground
			/// steps resume only when the UI message loop passes the message through the filter.
			/// </summary>
			private void SwitchToForeground()
			{
				// The run may have been aborted while background steps executed; in that case
				// nothing is posted.
				if(!_isRunning)
					return;
				IntPtr hWnd = GetForegroundWindowHandle();
				// With no live container window the message could never be delivered, so the run
				// is finished here instead.
				if(hWnd == IntPtr.Zero)
				{
					Finish();
				}
				else
				{
					UnsafeNativeMethods.PostMessage(hWnd, WM_SWITCH_TO_FORGROUND, new IntPtr(_RobotId), new IntPtr(_runningId));
				}
			}
			/// <summary>
			/// Starts a new thread for each stretch of Background steps. The apartment state comes
			/// from the first task of that stretch. IsBackground keeps the thread from holding the
			/// process open.
			/// </summary>
			private void SwitchToBackground(System.Threading.ApartmentState backgroundThreadApartmentState)
			{
				if(IsBackgroundThreadAlive())
				{
					_backgroundThread.Abort();
				}
				_backgroundThread = new Thread(BackgroundRun);
				_backgroundThread.IsBackground = true;
				_backgroundThread.TrySetApartmentState(backgroundThreadApartmentState);
				_backgroundThread.Start();
			}

			/// <summary>
			/// Counts any existing thread as alive unless its state equals Aborted or
			/// AbortRequested.
			/// </summary>
			private bool IsBackgroundThreadAlive()
			{
				return _backgroundThread != null
					&& _backgroundThread.ThreadState != System.Threading.ThreadState.Aborted
					&& _backgroundThread.ThreadState != System.Threading.ThreadState.AbortRequested;
			}

			/// <summary>
			/// Tasks are added here before the first Run. The list is then read by index during
			/// runs on both threads.
			/// </summary>
			public List<ITask> Schedule
			{
				get
				{
					return _schedule;
				}
			}

			public Robot(Control view)
			{
				this._view = view;
				_RobotId = ++CurrentRobotId;
				_runningId = 0;
				_hook = new MessageHook(this);
			}

			public bool IsRunning
			{
				get
				{
					return _isRunning;
				}
			}

			/// <summary>
			/// Precondition: not already running, otherwise it throws. The filter is installed
			/// before the foreground steps so the hand-back message can be caught. If every task is
			/// Foreground, the whole run completes inside this call.
			/// </summary>
			public void Run(object context)
			{
				if(_isRunning)
					throw new Exception();
				this._isRunning = true;
				this._stepIndex = 0;
				this._context = context;
				_runningId++;
				Application.AddMessageFilter(this._hook);
				this.ForegroundRun();
			}

			/// <summary>
			/// Safe to call more than once: a second call returns early. It clears the context,
			/// removes the filter and stops any background thread, so no later step or message acts
			/// on this run.
			/// </summary>
			private void Finish()
			{
				if(!_isRunning)
					return;
				_isRunning = false;
				this._context = null;
				Application.RemoveMessageFilter(this._hook);
				if(IsBackgroundThreadAlive())
				{
					_backgroundThread.Abort();
				}
				_backgroundThread = null;
			}

			/// <summary>
			/// Throws when nothing is running, so callers check IsRunning first, as
			/// AutoCompleteAssistant.Abort does.
			/// </summary>
			public void Abort()
			{
				if(!_isRunning)
					throw new Exception();
				this.Finish();
			}

			/// <summary>
			/// Trace for the schedule [Foreground clear, Background gather, Foreground show]. Run
			/// executes step 0; index 1 is Background, so SwitchToBackground starts the thread.
			/// That thread executes step 1 and posts; the filter calls this again. Step 2 runs, the
			/// index reaches Count (3) and Finish ends the run.
			/// </summary>
			private void ForegroundRun()
			{
				while(_isRunning && this._stepIndex < _schedule.Count && _schedule[_stepIndex].RunMode == RunMode.Foreground)
				{
					_schedule[_stepIndex].Run(_context);
					_stepIndex++;
				}
				// A step may have aborted the run; stop without starting a thread or finishing
				// twice.
				if(!_isRunning)
					return;
				if(this._stepIndex < _schedule.Count)
				{
					this.SwitchToBackground(_schedule[this._stepIndex].BackgroundApartmentState);
				}
				else
				{
					this.Finish();
				}
			}

			/// <summary>
			/// _isRunning is checked before each step, so a Finish from the UI thread stops further
			/// steps. It always ends with SwitchToForeground, which does nothing once the run is
			/// over.
			/// </summary>
			private void BackgroundRun()
			{
				while(_isRunning && this._stepIndex < _schedule.Count && _schedule[this._stepIndex].RunMode == RunMode.Background)
				{
					this._schedule[_stepIndex].Run(_context);
					_stepIndex++;
				}
				this.SwitchToForeground();
			}
		}
		#endregion
		/// <summary>
		/// Per-run data. Text is the editor input at the moment the run started. The gathering step
		/// fills Candidates and AppendedString, and the display step reads them.
		/// </summary>
		private class AutoCompleteContext
		{
			public string Text;
			public List<string> Candidates;
			public string AppendedString;
			public AutoCompleteContext(string text)
			{
				this.Text = text;
				Candidates = new List<string>();
				AppendedString = string.Empty;
			}
		}

		/// <summary>
		/// A concrete subclass with no added behaviour, used as the holder type.
		/// </summary>
		private class SuggestionDialogHolderImpl : InputComboContainer.DropDownDialog
		{
			public SuggestionDialogHolderImpl(IElement owner)
				: base(owner)
			{
			}
		}

		/// <summary>
		/// The initial drop-down height fits this many items plus HOLDER_HEIGHT_VARIABLE_FOR_BORDER
		/// pixels. For example, with a 16-pixel item height: 16*7+2 = 114.
		/// </summary>
		public const int DEFAULT_MAX_SHOWING_ITEMS = 7;
		private const int HOLDER_HEIGHT_VARIABLE_FOR_BORDER = 2;
		private Control _suggestionDialogView;
		private IAutoCompleteEditor _targetEditorView;
		private Control _owner;
		/// <summary>
		/// Editor text restored when the list selection returns to -1, and refreshed each time the
		/// dialog is shown or Enter confirms a selection.
		/// </summary>
		private string _editorTextBeforePopup = string.Empty;
		/// <summary>
		/// True after an ordinary character, false after the deleting inputs. The display step
		/// appends a completion only while this is true.
		/// </summary>
		private bool _isInputKeyPressed = true;
		private AutoCompleteMode _autoCompleteMode;
		private AutoCompleteStringCollection _autoCompleteCustomSource = new AutoCompleteStringCollection();
		private AutoCompleteSource _autoCompleteSource = AutoCompleteSource.None;
		private Robot _autoCompleteRobot;
		private ListBoxView _listBox;
		private InputComboContainer.DropDownDialog _suggestionDropDownHolder;
		/// <summary>
		/// True while this class itself sets the editor text. TextChanged ignores changes made
		/// during that time, and IsAppendingTextForEditor exposes the flag to callers.
		/// </summary>
		private bool __fromRolling;
		/// <summary>
		/// Editor text recorded together with _guardForTextBeforeLastAppend, which holds the
		/// (SelectionStart, SelectionLength) pair at the moment of recording. ProcessMessage
		/// re-records the text whenever the caret or selection has moved since.
		/// </summary>
		private string _textBeforeLastAppend = string.Empty;
		private Point _guardForTextBeforeLastAppend = Point.Empty;
		/// <summary>
		/// Mirror of the list box selection, -1 for none. It is reset directly, without side
		/// effects, when the list empties or the text is cleared.
		/// </summary>
		private int _selectedIndex = -1;
		/// <summary>
		/// Number of pending FrameSizeChanged events to ignore, because they come from this class
		/// setting the size in Opening rather than from the user resizing.
		/// </summary>
		private int _suppressFrameSizeChangedCounter;
		/// <summary>
		/// Size the user last resized the drop-down to. It stays null until the first real resize;
		/// from then on each opening reuses it instead of the initial size.
		/// </summary>
		private Size? _dropDownSize;

		/// <summary>
		/// The editor reports keystrokes through AutoCompleteKeyInput and text changes through
		/// TextChanged; these two handlers drive every run.
		/// </summary>
		public AutoCompleteAssistant(Control owner, IAutoCompleteEditor targetEditorView)
		{
			this._owner = owner;
			this._targetEditorView = targetEditorView;
			this._targetEditorView.AutoCompleteKeyInput += this.OnTargetEditorViewr_AutoCompleteKeyInput;
			this._targetEditorView.TextChanged += this.TargetEditorViewr_TextChanged;
		}
		/// <summary>
		/// The setter accepts null; the getter then replaces it with a new empty collection, so
		/// readers never see null.
		/// </summary>
		public AutoCompleteStringCollection AutoCompleteCustomSource
		{
			get
			{
				if(this._autoCompleteCustomSource == null)
				{
					this._autoCompleteCustomSource = new AutoCompleteStringCollection();
				}
				return this._autoCompleteCustomSource;
			}
			set { this._autoCompleteCustomSource = value; }
		}

		/// <summary>
		/// Append and SuggestAppend are rejected with NotSupportedException while the matching mode
		/// is any MatchAll variant. Assigning the current value again is a no-op even in that
		/// state.
		/// </summary>
		public AutoCompleteMode AutoCompleteMode
		{
			get { return this._autoCompleteMode; }
			set
			{
				if(this._autoCompleteMode != value)
				{
					if((value == AutoCompleteMode.Append || value == AutoCompleteMode.SuggestAppend)
						&& (
								this.AutoCompleteSettings.MatchingMode == AutoCompleteMatchingMode.MatchAll
								|| this.AutoCompleteSettings.MatchingMode == AutoCompleteMatchingMode.AmbiguousMatchAll
								|| this.AutoCompleteSettings.MatchingMode == AutoCompleteMatchingMode.ExactMatchAll
						)
					)
					{
						throw new NotSupportedException("MatchAll setting only supports AutoComplete when Mode is Suggest.");
					}
					else
					{
						this._autoCompleteMode = value;
					}
				}
			}
		}

		private AutoComplete _autoCompleteSettings;
		/// <summary>
		/// Created by the editor on first read. The handler below keeps an existing list box in
		/// step with later changes to the settings.
		/// </summary>
		public AutoComplete AutoCompleteSettings
		{
			get
			{
				if(_autoCompleteSettings == null)
				{
					this._autoCompleteSettings = this._targetEditorView.CreateAutoCompleteSettings();
					_autoCompleteSettings.PropertyChanged += delegate(object sender, PropertyChangedEventArgs e)
					{
						// Property names are compared upper-cased, so the letter case of the
						// raised name does not matter.
						switch(e.PropertyName.ToUpperInvariant())
						{
							case "CANDIDATELISTITEMFONT":
								if(_listBox != null)
									this._listBox.Font = AutoCompleteSettings.CandidateListItemFont;
								break;
							case "HIGHLIGHTSTYLE":
								if(_listBox != null)
									(_listBox as AutoCompleteDropDownListBox).HighlightStyle = AutoCompleteSettings.HighlightStyle;
								break;
							case "MATCHINGMODE":
								// When a MatchAll variant is chosen, an Append or SuggestAppend
								// mode falls back to None. This keeps the rule enforced by the
								// AutoCompleteMode setter, which accepts None.
								AutoCompleteMatchingMode newMatchingMode = _autoCompleteSettings.MatchingMode;
								if(newMatchingMode == AutoCompleteMatchingMode.MatchAll
									|| newMatchingMode == AutoCompleteMatchingMode.AmbiguousMatchAll
									|| newMatchingMode == AutoCompleteMatchingMode.ExactMatchAll
									)
								{
									if(AutoCompleteMode == AutoCompleteMode.Append || AutoCompleteMode == AutoCompleteMode.SuggestAppend)
									{
										AutoCompleteMode = AutoCompleteMode.None;
									}
								}
								// Same mapping as in ListBox. Exact modes get a case-sensitive
								// string splitter, MatchAll and MatchStartWith a case-insensitive
								// one, and the ambiguous modes the ambiguous splitter.
								if(_listBox != null)
								{
									if(newMatchingMode == AutoCompleteMatchingMode.ExactMatchAll
										|| newMatchingMode == AutoCompleteMatchingMode.ExactMatchStartWith)
									{
										(_listBox as AutoCompleteDropDownListBox).ElementSelector = new StringTextElementSelector(false);
									}
									else if(newMatchingMode == AutoCompleteMatchingMode.MatchAll
										|| newMatchingMode == AutoCompleteMatchingMode.MatchStartWith)
									{
										(_listBox as AutoCompleteDropDownListBox).ElementSelector = new StringTextElementSelector(true);
									}
									else
									{
										(_listBox as AutoCompleteDropDownListBox).ElementSelector = new AmbiguousTextElementSelector();
									}
								}
								break;
						}
					};
				}
				return _autoCompleteSettings;
			}
		}

		/// <summary>
		/// A new source aborts any current run and drops the Robot. The next use then rebuilds the
		/// schedule, whose gathering step runs in the foreground or background depending on the
		/// source.
		/// </summary>
		public AutoCompleteSource AutoCompleteSource
		{
			get { return this._autoCompleteSource; }
			set
			{
				if(this._autoCompleteSource != value)
				{
					this.Abort();
					this._autoCompleteSource = value;
					this._autoCompleteRobot = null;
				}
			}
		}

		internal bool IsAppendingTextForEditor
		{
			get { return this.__fromRolling; }
		}

		internal bool IsSuggestionDialogDropped
		{
			get { return this._suggestionDropDownHolder != null && this._suggestionDropDownHolder.DroppedDown; }
		}

		/// <summary>
		/// Built on first access from the current settings, which may create those settings. The
		/// selection is mirrored and committed through the MouseUp and CollectionChanged handlers.
		/// </summary>
		internal ListBoxView ListBox
		{
			get
			{
				if(_listBox == null)
				{
					_listBox = new AutoCompleteDropDownListBox(this._owner);
					_listBox.EnableHoverSelection = true;
					_listBox.AllowSelectToNullByKeyboard = true;
					_listBox.Font = AutoCompleteSettings.CandidateListItemFont;
					_listBox.MouseUp += this.ListBox_MouseUp;
					_listBox.Items.CollectionChanged += this.Items_CollectionChanged;
					(_listBox as AutoCompleteDropDownListBox).HighlightStyle = AutoCompleteSettings.HighlightStyle;
					if(AutoCompleteSettings.MatchingMode == AutoCompleteMatchingMode.ExactMatchAll
						|| AutoCompleteSettings.MatchingMode == AutoCompleteMatchingMode.ExactMatchStartWith)
					{
						(_listBox as AutoCompleteDropDownListBox).ElementSelector = new StringTextElementSelector(false);
					}
					else if(AutoCompleteSettings.MatchingMode == AutoCompleteMatchingMode.MatchAll
						|| AutoCompleteSettings.MatchingMode == AutoCompleteMatchingMode.MatchStartWith)
					{
						(_listBox as AutoCompleteDropDownListBox).ElementSelector = new StringTextElementSelector(true);
					}
					else
					{
						(_listBox as AutoCompleteDropDownListBox).ElementSelector = new AmbiguousTextElementSelector();
					}
				}
				return _listBox;
			}
		}

		/// <summary>
		/// Builds a border around a scrollable container that holds the list box. Horizontal
		/// scrolling is hidden and a size grip is shown so the user can resize the drop-down.
		/// </summary>
		internal Control SuggestDialogView
		{
			get
			{
				if(_suggestionDialogView == null)
				{
					ControlBorder border = new ControlBorder();
					border.BorderStyle = BorderStyle.FixedSingle;
					border.SingleBorderColor = SystemColors.WindowFrame;
					ScrollableContainer sc = new ScrollableContainer();
					sc.AssignContent(ListBox);
					sc.HorizontalScrollBarMode = ScrollBarMode.Hidden;
					sc.ShowMouseNavigator = false;
					sc.ShowSizeGrip = true;
					border.Children.Add(sc);
					this._suggestionDialogView = border;
				}
				return _suggestionDialogView;
			}
		}

		/// <summary>
		/// Created on first access. Opening sizes the drop-down, and FrameSizeChanged records sizes
		/// the user chose.
		/// </summary>
		internal InputComboContainer.DropDownDialog SuggestionDialogHolder
		{
			get
			{
				if(_suggestionDropDownHolder == null)
				{
					_suggestionDropDownHolder = new SuggestionDialogHolderImpl(this._owner);
					_suggestionDropDownHolder.AllowResize = true;
					// Keyboard notifications passed to the holder, such as those from
					// ProcessPreviewKey, are routed to the list box.
					_suggestionDropDownHolder.QueryNotifiedTargetElement = m => this.ListBox;
					_suggestionDropDownHolder.Opening += SuggestionDropDownHolder_Opening;
					_suggestionDropDownHolder.FrameSizeChanged += this.SuggestionDropDownHolder_FrameSizeChanged;
				}
				return _suggestionDropDownHolder;
			}
		}

		/// <summary>
		/// All three conditions must hold: the editor supports autocompletion, the mode is not None
		/// and the source is not None.
		/// </summary>
		internal bool AutoCompleteEnabled
		{
			get { return this._targetEditorView.AutoCompleteSupported && this.AutoCompleteMode != AutoCompleteMode.None && this.AutoCompleteSource != AutoCompleteSource.None; }
		}

		/// <summary>
		/// Assigning a new value pushes it into the list box and then rewrites the editor text
		/// through OnSelectedIndexChanged. Assigning the current value does nothing.
		/// </summary>
		internal int SelectedIndex
		{
			get { return this._selectedIndex; }
			set
			{
				if(_selectedIndex != value)
				{
					this._selectedIndex = value;
					if(this.ListBox.SelectedIndex != value)
						this.ListBox.SelectedIndex = value;

					this.OnSelectedIndexChanged();
				}
			}
		}

		private Point GuardForTextBeforeLastAppend
		{
			get
			{
				return new Point(this._targetEditorView.SelectionStart, this._targetEditorView.SelectionLength);
			}
		}

		/// <summary>
		/// Built once per source and reused by every run. The three tasks share one
		/// AutoCompleteContext per run.
		/// </summary>
		private Robot AutoCompleteRobot
		{
			get
			{
				if(_autoCompleteRobot != null)
					return _autoCompleteRobot;
				_autoCompleteRobot = new Robot(this._owner);
				_autoCompleteRobot.Schedule.Add(new Robot.Task<AutoCompleteContext>(Robot.RunMode.Foreground
					, context =>
					{
						// Step 1 always runs on the UI thread, so the list is emptied before any
						// candidates are gathered.
						this.ListBox.SuspendLayout();
						this.ListBox.Items.Clear();
						this.ListBox.ResumeLayout();
					}));
				// The file-system, history, recently-used and URL sources gather in the
				// background. Custom, None and ListItems gather on the UI thread.
				bool runInBackground = false;
				switch(this._autoCompleteSource)
				{
					case AutoCompleteSource.FileSystem:
					case AutoCompleteSource.HistoryList:
					case AutoCompleteSource.RecentlyUsedList:
					case AutoCompleteSource.AllUrl:
					case AutoCompleteSource.AllSystemSources:
					case AutoCompleteSource.FileSystemDirectories:
						runInBackground = true;
						break;
					case AutoCompleteSource.CustomSource:
					case AutoCompleteSource.None:
					case AutoCompleteSource.ListItems:
						break;
				}
				// ApartmentState.STA only affects the thread started when this step runs in
				// Background mode.
				this._autoCompleteRobot.Schedule.Add(new Robot.Task<AutoCompleteContext>(runInBackground ? Robot.RunMode.Background : Robot.RunMode.Foreground, ApartmentState.STA, context =>
				{
					// Any exception while building candidates is swallowed and leaves the context
					// empty. The display step then finds no items and hides the dialog.
					try
					{
						CandidateBookBuilder builder = new CandidateBookBuilder(AutoCompleteAssistantHelper.CreateSourceList(this.AutoCompleteSource, this.AutoCompleteCustomSource == null ? null : new CustomSourceList(((IEnumerable)this.AutoCompleteCustomSource).GetEnumerator()), this.GetListItemsIEnumerator == null ? null : GetListItemsIEnumerator()));
						CandidateBook candidateBook = builder.Build(CreateCandidateSelectorIndirect(context.Text));
						// Append needs only the appended string, Suggest only the candidate list,
						// and SuggestAppend both.
						if(this.AutoCompleteMode != AutoCompleteMode.Append)
						{
							while(candidateBook.Candidates.MoveNext())
							{
								context.Candidates.Add(candidateBook.Candidates.Current);
							}
						}
						if(this.AutoCompleteMode != AutoCompleteMode.Suggest)
						{
							context.AppendedString = AutoCompleteAssistantHelper.GetAppendedString(candidateBook);
						}
					}
						// ReSharper disable once EmptyGeneralCatchClause
					catch
					{
					}
				}));
				this._autoCompleteRobot.Schedule.Add(new Robot.Task<AutoCompleteContext>(Robot.RunMode.Foreground, context =>
				{
					// Prevent displaying candidates end made by invalid text.
					if(this._targetEditorView.InputText != context.Text)
						return;

					// Begin and EndUpdate wrap the item additions so the list is refreshed once
					// rather than per item.
					this.ListBox.BeginUpdate();

					if(this.AutoCompleteMode != AutoCompleteMode.Append)
					{
						for(var i = 0; i < context.Candidates.Count; i++)
						{
							this.ListBox.Items.Add(new ListBoxView.ListBoxItem(context.Candidates[i]));
						}
						if(AutoCompleteSettings.HighlightMatchedText)
						{
							(this.ListBox as AutoCompleteDropDownListBox).MatchString = context.Text;
						}
						else
						{
							(this.ListBox as AutoCompleteDropDownListBox).MatchString = string.Empty;
						}
					}

					this.ListBox.EndUpdate();

					// The dialog hides when there is nothing to show or when IsComplete accepts
					// the text against the candidates. In Append mode the list stays empty, so the
					// dialog is always hidden.
					if(this.ListBox.Items.Count == 0 || AutoCompleteAssistantHelper.IsComplete(context.Text, context.Candidates))
					{
						this.HideSuggestionDialog();
					}
					else
					{
						// Remembered so that moving the selection back to -1 restores exactly this
						// text.
						this._editorTextBeforePopup = this._targetEditorView.InputText;
						this.ShowSuggestionDialog();
					}

					if(this._autoCompleteMode == AutoCompleteMode.Append
						|| this._autoCompleteMode == AutoCompleteMode.SuggestAppend)
					{
						//Whether appending text in editor is controlled by AutoCompleteMode and user's operation.
						bool rollInEditor = this._isInputKeyPressed && this._targetEditorView.IsCaretAtInputTextEnd() && !string.IsNullOrEmpty(context.AppendedString);
						if(rollInEditor)
						{
							this.__fromRolling = true;
							// The editor text becomes input plus appended string, and Select
							// receives the original and the new lengths. For example, "ab" plus
							// "cde" gives "abcde" and the call Select(2, 5).
							int originalLength = this._targetEditorView.Length;
							try
							{
								this._targetEditorView.SetText(this._targetEditorView.InputText + context.AppendedString);
							}
							catch
							{ }
							// The selection step is skipped when the text got shorter than before,
							// for example when SetText threw and was ignored.
							if(originalLength <= this._targetEditorView.Length) //见Bug 303136
								this._targetEditorView.Select(originalLength, this._targetEditorView.Length);
							this.__fromRolling = false;
						}
						// Records the text that existed before appending, together with the
						// current selection, so ProcessMessage can detect when the user later
						// moves the caret.
						this._textBeforeLastAppend = context.Text;
						this._guardForTextBeforeLastAppend = this.GuardForTextBeforeLastAppend;
					}
				}));
				return this._autoCompleteRobot;
			}
		}

		internal void ShowSuggestionDialog()
		{
			this.SuggestionDialogHolder.Show(SuggestDialogView);

			// The scrollable container is the border's first child, as built in SuggestDialogView.
			var sc = this.SuggestDialogView.Children[0] as ScrollableContainer;

			if(sc != null) // 避免在Show前就更改SizeGripMode，因为Show输出前可能会重设FrameSize计算SizeGrip的状态
			{
				if(this.IsSuggestionDialogDropped)
				{
					sc.SizeGripMode = this.SuggestionDialogHolder.GetSizeGripMode();
				}
			}
		}

		internal void HideSuggestionDialog()
		{
			this.SuggestionDialogHolder.Hide();
		}

		// To avoid automaton operation to the context and then there will be a conflict.
		public void Abort()
		{
			// Does nothing when no Robot exists or none is running, so callers may invoke it at
			// any time.
			if(this._autoCompleteRobot == null)
				return;
			if(this._autoCompleteRobot.IsRunning)
				this._autoCompleteRobot.Abort();
		}

		/// <summary>
		/// Returns true when the key was consumed. The arrow and page keys are forwarded to the
		/// list box whether or not the dialog is open, and Escape is consumed only when the dialog
		/// is open.
		/// </summary>
		internal bool ProcessPreviewKey(KeyEventArgs e)
		{
			bool handled = false;
			switch(e.KeyData)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.PageDown:
				case Keys.PageUp:
					this.SuggestionDialogHolder.Notify(KeyboardDevice.KeyDownMessage, e, true);
					handled = true;
					// To sync SelectedIndex of the AutoCompleteAssistant in case that there is deselecting case when SelectedIndex isn't -1
					SelectedIndex = ListBox.SelectedIndex;
					break;
				case Keys.Enter:
					// With a selection, the current text becomes the new restore baseline, and the
					// text is selected if the dialog is open. Without a selection, only
					// SuggestAppend selects all.
					if(this.SelectedIndex != -1)
					{
						this._editorTextBeforePopup = this._targetEditorView.InputText;
						if(this.IsSuggestionDialogDropped)
						{
							this._targetEditorView.SelectAll();
						}
					}
					else if(this.AutoCompleteMode == AutoCompleteMode.SuggestAppend)
					{
						this._targetEditorView.SelectAll();
					}
					this._targetEditorView.NotifyAutoCompleteComfirmInput(); // Enter may directly or indirectly change text of editor view.
					this.HideSuggestionDialog();
					handled = true;
					break;
				case Keys.Escape:
					if(this.IsSuggestionDialogDropped)
					{
						this.HideSuggestionDialog();
						handled = true;

						// Without clearning _textBeforeLastAppend, following situation will cause "repeat appending" bug.
						// Input "a", an appended string is "bc" ("a|bc","|" is caret); Press "Esc", the caret is "ab|c"; Input "a", then appended string is "bc" again ("aa|bc");
						if(this.AutoCompleteEnabled && this.AutoCompleteMode != AutoCompleteMode.Append)
						{
							this._textBeforeLastAppend = string.Empty; // Indicate next "SendKeys.Send("{DEL}")" from ControlPlus will not be handled 
						}
					}
					break;
			}
			return handled;
		}

		/// <summary>
		/// When a message targets the editor and its (SelectionStart, SelectionLength) pair differs
		/// from the one recorded, the current text and pair are re-recorded.
		/// </summary>
		internal void ProcessMessage(ElementMessageContext context)
		{
			if(context.Destination == this._targetEditorView && this.AutoCompleteEnabled && this._guardForTextBeforeLastAppend != this.GuardForTextBeforeLastAppend)
			{
				this._guardForTextBeforeLastAppend = this.GuardForTextBeforeLastAppend;
				this._textBeforeLastAppend = this._targetEditorView.InputText;
			}
		}

		#region Processing for Editor

		/// <summary>
		/// Reacts only when the text becomes empty or InputText is null, for example when the
		/// owner's Text is set from outside. Typed input is handled by the key-input handler
		/// instead.
		/// </summary>
		private void TargetEditorViewr_TextChanged(object sender, EventArgs e)
		{
			if(!this.AutoCompleteEnabled || this.__fromRolling)
				return;
			if(this._targetEditorView.Length == 0 		// Changed by set property "Text" of owner.
				|| this._targetEditorView.InputText == null	) // When text of owner is null, InputText will be maybe empty, but property "Text" can be null.
			{
				if(this.AutoCompleteRobot.IsRunning)
					this.AutoCompleteRobot.Abort();
				this._textBeforeLastAppend = string.Empty;
				this.ListBox.Items.Clear();
				// The field is set directly, not through SelectedIndex, so OnSelectedIndexChanged
				// does not rewrite the just-cleared editor text.
				this._selectedIndex = -1;
				this.HideSuggestionDialog();
				this._guardForTextBeforeLastAppend = this.GuardForTextBeforeLastAppend;
			}
		}

		/// <summary>
		/// Starts a new run for printable characters, the listed control codes and the Delete key;
		/// every other input returns without effect. Codes 8, 24 and 26 and the Delete key clear
		/// _isInputKeyPressed, so the next run shows suggestions but does not append.
		/// </summary>
		private void OnTargetEditorViewr_AutoCompleteKeyInput(object sender, EventArgs e)
		{
			if(!this.AutoCompleteEnabled)
				return;
			if(e is KeyPressEventArgs)
			{
				KeyPressEventArgs kpe = e as KeyPressEventArgs;
				if((!char.IsControl(kpe.KeyChar) || kpe.KeyChar == 22 || kpe.KeyChar == 127 || kpe.KeyChar == 8 || kpe.KeyChar == 26 || kpe.KeyChar == 24 ))
				{
					if(kpe.KeyChar == 8 || kpe.KeyChar == 24 || kpe.KeyChar == 26)
					{
						this._isInputKeyPressed = false;
					}
					else
					{
						this._isInputKeyPressed = true;
					}
				}
				else // Send{BACKSPACE}\x26:ESC\x5b:[; and  Send{BACKSPACE}\x07:^G\x5b:[ (there are appended characters because IME is opening.) Used to cancel suggesting. 
				{
					return;
				}
			}
			else if(e is KeyEventArgs)
			{
				KeyEventArgs ke = e as KeyEventArgs;
				if(ke.KeyData != Keys.Delete)
				{
					return;
				}
				else
				{
					this._isInputKeyPressed = false;
				}
			}
			else
			{
				return;
			}

			// A run still in progress is aborted first, because Robot.Run throws if one is already
			// running.
			if(this.AutoCompleteRobot.IsRunning)
			{
				this.AutoCompleteRobot.Abort();
			}
			// Starting needs non-empty text and focus on either the editor or the owner's
			// container. Otherwise the list and dialog are cleared and the baseline is
			// re-recorded.
			if(!string.IsNullOrEmpty(this._targetEditorView.InputText)
				&& (this._targetEditorView.Focused || (this._owner.Container as System.Windows.Forms.Control).Focused)) //当Empty或者当前Focus不在控件上Abort,因为_autoCompleteRobot会重新产生
				this.AutoCompleteRobot.Run(new AutoCompleteContext(this._targetEditorView.InputText));
			else
			{
				this._textBeforeLastAppend = string.Empty;
				this.ListBox.Items.Clear();
				this.HideSuggestionDialog();
				this._guardForTextBeforeLastAppend = this.GuardForTextBeforeLastAppend;
			}
		}

		#endregion

		#region Processing for ListBox
		/// <summary>
		/// A left-button release commits the choice. If the click left the list with no selection,
		/// the previous one is put back; otherwise the assistant adopts the list's index, which
		/// writes that item's text into the editor.
		/// </summary>
		private void ListBox_MouseUp(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				if(this.ListBox.SelectedIndex == -1)
				{
					this.ListBox.SelectedIndex = this.SelectedIndex;
				}
				else
				{
					this.SelectedIndex = this.ListBox.SelectedIndex;
				}
				this._targetEditorView.SelectAll();

				this._targetEditorView.NotifyAutoCompleteComfirmInput(); // Mouse button release maybe directly or indirectly change text of editor view.
				this.HideSuggestionDialog();
			}
		}

		/// <summary>
		/// A real selection writes the item text and records it with the current selection as the
		/// new baseline. -1 restores the text saved before the popup.
		/// </summary>
		private void OnSelectedIndexChanged()
		{
			if(this.SelectedIndex != -1)
			{
				this.UpdateEditorText(this.ListBox.Items[this.SelectedIndex].Text);
				this._textBeforeLastAppend = this._targetEditorView.InputText;
				this._guardForTextBeforeLastAppend = this.GuardForTextBeforeLastAppend;
			}
			else
				this.UpdateEditorText(this._editorTextBeforePopup);
		}

		/// <summary>
		/// Sets __fromRolling around the update so TextChanged ignores it, then places the caret at
		/// the end with an empty selection. The combo editor uses its own update path.
		/// </summary>
		private void UpdateEditorText(string text)
		{
			this.__fromRolling = true;
			if(this._owner is ComboPlusEditorView)
			{
				(this._owner as ComboPlusEditorView).UpdateTextForAutoComplete(text);
			}
			else
			{
				this._targetEditorView.SetText(text, true);
			}
			this.__fromRolling = false;

			int idx = this._targetEditorView.Length;
			this._targetEditorView.Select(idx, 0);
		}
		#endregion

		#region Processing for DropDownDialog
		/// <summary>
		/// Sizes set by Opening are skipped by the counter; any other frame size change is taken as
		/// the user's choice and kept for later openings.
		/// </summary>
		private void SuggestionDropDownHolder_FrameSizeChanged(object sender, EventArgs e)
		{
			if(this._suppressFrameSizeChangedCounter > 0)
			{
				this._suppressFrameSizeChangedCounter--;
				return;
			}
			this._dropDownSize = this.SuggestionDialogHolder.Size;
		}

		/// <summary>
		/// Returns at once when another handler has cancelled the opening, so nothing is resized
		/// for a drop-down that will not appear.
		/// </summary>
		private void SuggestionDropDownHolder_Opening(object sender, CancelEventArgs e)
		{
			if(e.Cancel)
				return;

			EditBase edit = this._owner.Container as EditBase;
			if(edit != null)
			{
				edit.DeviceTypeCauseDropDown = edit.DeviceType; // Opening event can be canceled, So we need to check e.Cancel to get the DeviceType causing DropDown.
			}
			// Counts the size change made below. Example: the counter goes from 0 to 1, setting
			// Size raises FrameSizeChanged, and the handler brings the counter back to 0 without
			// saving. A later drag by the user is then saved.
			this._suppressFrameSizeChangedCounter++;
			(this.ListBox as AutoCompleteDropDownListBox).UpdateItemSize();
			if(this._dropDownSize.HasValue)
			{
				this.SuggestionDialogHolder.Size = this._dropDownSize.Value;
			}
			else
			{
				this.SuggestionDialogHolder.Size = GetDropDownInitSize();
			}
		}
		#endregion

		/// <summary>
		/// Once the list is empty no index can be valid, so the mirror is reset to -1 without
		/// touching the editor.
		/// </summary>
		void Items_CollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			if(this.ListBox.Items.Count == 0)
				this._selectedIndex = -1;
		}

		/// <summary>
		/// The width comes from the editor and the height fits DEFAULT_MAX_SHOWING_ITEMS items plus
		/// the border allowance. Negative values are clamped to 0.
		/// </summary>
		private Size GetDropDownInitSize()
		{
			int width = this._targetEditorView.GetDropDownInitWidth();
			int height = this.ListBox.ItemSize.Height * DEFAULT_MAX_SHOWING_ITEMS + HOLDER_HEIGHT_VARIABLE_FOR_BORDER;
			if(width < 0)
				width = 0;
			if(height < 0)
				height = 0;
			return new Size(width, height);
		}


		/// <summary>
		/// Each explicit mode builds the same wrapper tree of prefix selectors and prefix comparer,
		/// and differs only in the leaf selector that receives the search string. MatchStartWith
		/// and any unlisted mode use the helper's default selector.
		/// </summary>
		private CandidateSelector CreateCandidateSelectorIndirect(string searchString)
		{
			CandidateSelector candidateSelector = null;
			switch(this.AutoCompleteSettings.MatchingMode)
			{
				case AutoCompleteMatchingMode.MatchAll:
					candidateSelector = new PrefixCandidateComparer(new[] { "www.", "file:///", "http://www.", "http://", "https://" },
						new MultiCandidateSelector(
							new PrefixCandidateSelector(new[] { "http://", "https://" },
								new PrefixCandidateSelector(new[] { "www." }, false, new[] { "/" }, new NormalMatchAllCandidateSelector(searchString))
								),
								new PrefixCandidateSelector(new[] { "file:///" }, true, new[] { "/" }, new NormalMatchAllCandidateSelector(searchString))
							)
							);
					break;
				case AutoCompleteMatchingMode.AmbiguousMatchStartWith:
					candidateSelector = new PrefixCandidateComparer(new[] { "www.", "file:///", "http://www.", "http://", "https://" },
						new MultiCandidateSelector(
							new PrefixCandidateSelector(new[] { "http://", "https://" },
								new PrefixCandidateSelector(new[] { "www." }, false, new[] { "/" }, new AmbiguousMatchStartWithCandidateSelector(searchString))
							),
							new PrefixCandidateSelector(new[] { "file:///" }, true, new[] { "/" }, new AmbiguousMatchStartWithCandidateSelector(searchString))
							)
							);
					break;
				case AutoCompleteMatchingMode.AmbiguousMatchAll:
					candidateSelector = new PrefixCandidateComparer(new[] { "www.", "file:///", "http://www.", "http://", "https://" },
						new MultiCandidateSelector(
							new PrefixCandidateSelector(new[] { "http://", "https://" },
								new PrefixCandidateSelector(new[] { "www." }, false, new[] { "/" }, new AmbiguousMatchAllCandidateSelector(searchString))
							),
							new PrefixCandidateSelector(new[] { "file:///" }, true, new[] { "/" }, new AmbiguousMatchAllCandidateSelector(searchString))
							)
							);
					break;
				case AutoCompleteMatchingMode.ExactMatchStartWith:
					candidateSelector = new PrefixCandidateComparer(new[] { "www.", "file:///", "http://www.", "http://", "https://" },
						new MultiCandidateSelector(
							new PrefixCandidateSelector(new[] { "http://", "https://" },
								new PrefixCandidateSelector(new[] { "www." }, false, new[] { "/" }, new NormalCandidateSelectorEx(searchString, false))
							),
							new PrefixCandidateSelector(new[] { "file:///" }, true, new[] { "/" }, new NormalCandidateSelectorEx(searchString, false))
							)
							);
					break;
				case AutoCompleteMatchingMode.ExactMatchAll:
					candidateSelector = new PrefixCandidateComparer(new[] { "www.", "file:///", "http://www.", "http://", "https://" },
						new MultiCandidateSelector(
							new PrefixCandidateSelector(new[] { "http://", "https://" },
								new PrefixCandidateSelector(new[] { "www." }, false, new[] { "/" }, new NormalMatchAllCandidateSelector(searchString, false))
							),
							new PrefixCandidateSelector(new[] { "file:///" }, true, new[] { "/" }, new NormalMatchAllCandidateSelector(searchString, false))
							)
							);
					break;
				case AutoCompleteMatchingMode.MatchStartWith:
				default:
					candidateSelector = AutoCompleteAssistantHelper.CreateCandidateSelector(searchString);
					break;
			}
			return candidateSelector;
		}

		#region ListBox Draw

		/// <summary>
		/// A list box that draws the parts of each item matching MatchString with the highlight
		/// style's font and colours. It recalculates item height whenever the fonts involved
		/// change.
		/// </summary>
		class AutoCompleteDropDownListBox : ListBoxView
		{
			public AutoCompleteDropDownListBox(Control owner)
			{
				this._owner = owner;
				UpdateItemSize();
			}
			Control _owner;
			/// <summary>
			/// Falls back to the list's ForeColor when there is no style or the style's ForeColor
			/// is Empty.
			/// </summary>
			public Color MatchForeColor
			{
				get
				{
					if(this._highlighStyle == null)
						return this.ForeColor;
					Color backcolor = this._highlighStyle.ForeColor;
					if(backcolor == Color.Empty)
						return this.ForeColor;
					else
						return backcolor;
				}
			}

			/// <summary>
			/// Uses the style's BackColor as it is, with no fallback for Empty.
			/// </summary>
			public Color MatchBackColor
			{
				get
				{
					if(this._highlighStyle == null)
						return this.BackColor;
					return this._highlighStyle.BackColor;
				}
			}

			public Font MatchFont
			{
				get
				{
					if(this._highlighStyle == null)
						return this.Font;
					return this._highlighStyle.Font;
				}
			}

			private string _matchString = string.Empty;

			/// <summary>
			/// Item height depends on whether the match font is used, so it is recomputed only when
			/// switching between empty and non-empty. For example, "" to "a" recomputes, while "a"
			/// to "ab" only repaints.
			/// </summary>
			public string MatchString
			{
				get { return this._matchString; }
				set
				{
					if(this._matchString != value)
					{
						if(string.IsNullOrEmpty(value) || string.IsNullOrEmpty(_matchString))
						{
							_matchString = value;
							this.UpdateItemSize();
						}
						else
						{
							this._matchString = value;
						}
						this.Refresh();
					}
				}
			}

			private TextElementsSelector _textElementSelector;

			/// <summary>
			/// Defaults to a case-insensitive string splitter until a matching mode assigns one.
			/// </summary>
			public TextElementsSelector ElementSelector
			{
				get
				{
					if(this._textElementSelector == null)
					{
						this._textElementSelector = new StringTextElementSelector();
					}
					return this._textElementSelector;
				}
				set
				{
					this._textElementSelector = value;
				}
			}

			private AutoCompleteHighlightStyle _highlighStyle;
			/// <summary>
			/// Moves the PropertyChanged subscription from the old style to the new one and
			/// recomputes item height, since the match font may differ.
			/// </summary>
			public AutoCompleteHighlightStyle HighlightStyle
			{
				get
				{
					return this._highlighStyle;
				}
				set
				{
					if(this._highlighStyle != value)
					{
						if(this._highlighStyle != null)
						{
							this._highlighStyle.PropertyChanged -= this.OnHighlightStylePropertyChanged;
						}
						this._highlighStyle = value;
						if(this._highlighStyle != null)
						{
							this._highlighStyle.PropertyChanged += this.OnHighlightStylePropertyChanged;
						}
						UpdateItemSize(); //Even if HighliteStyle's font does'nt change size, you can judge it when you run the program[you can use text with different sizes to input, but meaningless]
					}
				}
			}

			/// <summary>
			/// Draws matched text when MatchString is set, otherwise the base item. When the list
			/// sits in a frame container and the item overlaps the size grip, the grip region is
			/// excluded from the clip while drawing, and the old clip is restored afterwards.
			/// </summary>
			protected override void DrawItem(int index, PaintEventArgs e, Rectangle bounds)
			{
				bool hasMatchedString = !string.IsNullOrEmpty(this.MatchString);
				FrameElementContainer fec = this.Container as FrameElementContainer;

				if(fec != null)
				{
					Rectangle rect = fec.GetSizeGripBounds();
					// The grip bounds are converted into the same coordinates as bounds before the
					// intersection test.
					rect.Location = PointContainerToVisual(rect.Location);
					rect = ViewToLogic(rect);
					if(!rect.IntersectsWith(bounds)) //Except sizegrip's bounds
					{
						if(hasMatchedString)
							this.DrawMatchedString(index, e, bounds);
						else
							base.DrawItem(index, e, bounds);
						return;
					}
					Region oldClip = e.Context.GdiplusGraphics.Clip;
					Region r = fec.GetSizeGripRegion();
					e.Context.GdiplusGraphics.SetClip(r, CombineMode.Exclude);
					if(hasMatchedString)
						this.DrawMatchedString(index, e, bounds);
					else
						base.DrawItem(index, e, bounds);
					e.Context.GdiplusGraphics.Clip = oldClip;
					r.Dispose();
					return;
				}
				if(hasMatchedString)
				{
					this.DrawMatchedString(index, e, bounds);
					return;
				}
				else
				{
					base.DrawItem(index, e, bounds);
					return;
				}
			}

			/// <summary>
			/// Splits the item text into runs, measures each run with its own font to get x
			/// offsets, and stops adding runs at the first one reaching the item width. It then
			/// fills the background (the Control brush when selected) and draws the runs from last
			/// to first, 2 pixels in from their offsets. For example, runs "ab" at 12 pixels and
			/// "cd" give offsets 0 and 12, drawn at x 2 and 14.
			/// </summary>
			private void DrawMatchedString(int index, PaintEventArgs e, Rectangle bounds)
			{
				string source = this.Items[index].Text;
				List<bool> elementMatchState;
				List<string> texts = this.ElementSelector.SplitElements(source, this.MatchString, out elementMatchState);
				int x = 0;
				List<int> recOffset = new List<int>();
				int preLen = 0;
				for(int i = 0; i < texts.Count; i++)
				{
					recOffset.Add(x);
					int len;
					if(elementMatchState[i])
						len = TextRenderer.MeasureText(e.Context.GdiplusGraphics, texts[i], this.MatchFont, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine).Width;
					else
						len = TextRenderer.MeasureText(e.Context.GdiplusGraphics, texts[i], this.Font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine).Width;
					preLen = len;
					if(x + len >= bounds.Width)
						break;
					else
						x = x + len;
				}
				if(SelectedIndex == index)
				{
					e.Context.GdiplusGraphics.FillRectangle(SystemBrushes.Control, bounds);
				}
				else
				{
					using(Brush backBrush = new SolidBrush(this.BackColor))
					{
						e.Context.GdiplusGraphics.FillRectangle(backBrush, bounds);
					}
				}

				// A transparent match colour is drawn as white.
				Color fontDrawColor = MatchForeColor == Color.Transparent ? Color.White : MatchForeColor;
				for(int i = recOffset.Count - 1; i >= 0; i--)
				{
					x = recOffset[i] + 2;
					if(elementMatchState[i])
					{

						TextRenderer.DrawText(e.Context.GdiplusGraphics, texts[i], this.MatchFont, new Rectangle(x, bounds.Y, preLen, this.ItemSize.Height), fontDrawColor, this.MatchBackColor, TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
					}
					else
					{
						TextRenderer.DrawText(e.Context.GdiplusGraphics, texts[i], this.Font, new Rectangle(x, bounds.Y, preLen, this.ItemSize.Height), this.ForeColor, TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
					}
					if(i > 0)
						preLen = recOffset[i] - recOffset[i - 1];
				}
			}

			/// <summary>
			/// Keeps the current width. The height is the taller of the list font and the match
			/// font when MatchString is set, otherwise the list font alone. An editor container may
			/// then adjust the height through GetDropDownDisplayLength.
			/// </summary>
			internal void UpdateItemSize()
			{
				Size newSize = Size.Empty;
				if(!string.IsNullOrEmpty(this.MatchString))
				{
					newSize = new Size(this.ItemSize.Width, Math.Max(new FontHeightCache(this.Font).FontHeightInPixel, new FontHeightCache(this.MatchFont).FontHeightInPixel));
				}
				else
				{
					newSize = new Size(this.ItemSize.Width, new FontHeightCache(this.Font).FontHeightInPixel);
				}
				EditBase edit = this._owner.Container as EditBase;
				if(edit != null)
				{
					newSize = new Size(newSize.Width, edit.GetDropDownDisplayLength(newSize.Height));
				}
				this.ItemSize = newSize;
			}

			/// <summary>
			/// A font change alters item height and needs a resize; colour changes only need a
			/// repaint.
			/// </summary>
			private void OnHighlightStylePropertyChanged(object sender, PropertyChangedEventArgs e)
			{
				switch(e.PropertyName.ToUpperInvariant())
				{
					case "FONT":
						this.UpdateItemSize();
						this.Refresh();
						break;
					case "BACKCOLOR":
					case "FORECOLOR":
						this.Refresh();
						break;
					default:
						break;
				}
			}

			protected override void OnFontChanged(EventArgs e)
			{
				this.UpdateItemSize();
				base.OnFontChanged(e);
			}
		}
		#endregion
		/// <summary>
		/// Selects a value when the ambiguous helper finds at least one match in it. Values equal
		/// without regard to case count as duplicates, and the second one is kept.
		/// </summary>
		internal class AmbiguousMatchAllCandidateSelector : CandidateSelector
		{
			private string _serchingString = string.Empty;
			public AmbiguousMatchAllCandidateSelector(string serchingString)
			{
				this._serchingString = serchingString;
			}
			public override string SearchingString
			{
				get { return this._serchingString; }
			}
			public override bool IsDuplicate(string first, string second, out bool selectSecondOne)
			{
				selectSecondOne = true;
				return string.Compare(first, second, true) == 0;
			}
			public override bool Select(string value)
			{
				if(string.IsNullOrEmpty(value))
					return false;
				var list = AmbiguousStringCompareHelper.MatchAll(value, this._serchingString);
				return list != null && list.Count > 0;
			}
		}

		/// <summary>
		/// Selects non-empty values that start with the search string under the ambiguous helper's
		/// comparison. Duplicates are found and chosen as in the MatchAll selector.
		/// </summary>
		internal class AmbiguousMatchStartWithCandidateSelector : CandidateSelector
		{
			private string _serchingString = string.Empty;
			public AmbiguousMatchStartWithCandidateSelector(string serchingString)
			{
				this._serchingString = serchingString;
			}
			public override string SearchingString
			{
				get { return this._serchingString; }
			}
			public override bool IsDuplicate(string first, string second, out bool selectSecondOne)
			{
				selectSecondOne = true;
				return string.Compare(first, second, true) == 0;
			}
			public override bool Select(string value)
			{
				if(string.IsNullOrEmpty(value))
					return false;

				return AmbiguousStringCompareHelper.StartWith(value, _serchingString);
			}
		}

		/// <summary>
		/// Orders candidates case-sensitively with string.Compare(x, y, false), which uses the
		/// current culture.
		/// </summary>
		internal class NormalCandidateExactComparer : IComparer<string>
		{
			#region IComparer<string> Members

			public int Compare(string x, string y)
			{
				return string.Compare(x, y, false);
			}

			#endregion
		}

		/// <summary>
		/// Case-insensitive by default, and then defers to the base selector and comparer. In
		/// case-sensitive mode it uses a culture-sensitive StartsWith and the exact comparer, and
		/// never selects null.
		/// </summary>
		internal class NormalCandidateSelectorEx : NormalCandidateSelector
		{
			public NormalCandidateSelectorEx(string searchingString)
				: this(searchingString, true)
			{
			}
			bool _ignoreCase = true;
			public NormalCandidateSelectorEx(string searchingString, bool ignoreCase)
				: base(searchingString)
			{
				this._ignoreCase = ignoreCase;
			}
			public override bool IsDuplicate(string first, string second, out bool selectSecondOne)
			{
				selectSecondOne = true;
				return string.Compare(first, second, this._ignoreCase) == 0;
			}
			public override IComparer<string> Comparer
			{
				get
				{
					if(!this._ignoreCase)
						return new NormalCandidateExactComparer();
					return base.Comparer;
				}
			}
			public override bool Select(string value)
			{
				if(!this._ignoreCase)
				{
					if(value == null)
						return false;
					return value.StartsWith(SearchingString, StringComparison.CurrentCulture);
				}
				return base.Select(value);
			}
		}

		/// <summary>
		/// Selects non-empty values that contain the search string anywhere, with or without case.
		/// A null search string becomes empty, and IndexOf of "" returns 0, so every non-empty
		/// value is then selected.
		/// </summary>
		internal class NormalMatchAllCandidateSelector : CandidateSelector
		{
			string _searchingString;
			bool _ignoreCase = true;
			public NormalMatchAllCandidateSelector(string searchingString)
			{
				this._searchingString = searchingString != null ? searchingString : string.Empty;
			}
			public NormalMatchAllCandidateSelector(string searchingString, bool ignoreCase)
			{
				this._searchingString = searchingString != null ? searchingString : string.Empty;
				this._ignoreCase = ignoreCase;
			}
			public override string SearchingString
			{
				get { return this._searchingString; }
			}
			public override bool Select(string value)
			{
				if(string.IsNullOrEmpty(value))
					return false;
				if(this._ignoreCase)
					return value.IndexOf(SearchingString, StringComparison.CurrentCultureIgnoreCase) != -1;
				return value.IndexOf(SearchingString, StringComparison.CurrentCulture) != -1;
			}
			public override bool IsDuplicate(string first, string second, out bool selectSecondOne)
			{
				selectSecondOne = true;
				return string.Compare(first, second, this._ignoreCase) == 0;
			}
		}

		/// <summary>
		/// Returns the text runs of an item with a parallel list of flags, where true marks a run
		/// to draw in the match style. Both lists have the same length.
		/// </summary>
		private abstract class TextElementsSelector
		{
			public abstract List<string> SplitElements(string source, string matchString, out List<bool> elementMatchState);
		}

		// Split text by match string with ignore case.
		private class AmbiguousTextElementSelector : TextElementsSelector
		{
			/// <summary>
			/// Relies on the helper returning matches ordered by StartIndex without overlap;
			/// otherwise the Substring length goes negative and throws. Matched runs use the
			/// helper's MatchString, so the runs need not rebuild the source exactly.
			/// </summary>
			public override List<string> SplitElements(string source, string matchString, out List<bool> elementMatchState)
			{
				List<CharElementMatch> matchList = AmbiguousStringCompareHelper.MatchAll(source, matchString);
				List<string> elementTextList = new List<string>();
				elementMatchState = new List<bool>();
				int lastPos = 0;
				for(int i = 0; i < matchList.Count; i++)
				{
					CharElementMatch charElementMatch = matchList[i];
					string elementText = source.Substring(lastPos, charElementMatch.StartIndex - lastPos);
					if(!string.IsNullOrEmpty(elementText))
					{
						elementTextList.Add(elementText);
						elementMatchState.Add(false);
					}
					elementTextList.Add(charElementMatch.MatchString);
					elementMatchState.Add(true);
					lastPos = charElementMatch.StartIndex + charElementMatch.Length;
				}

				if(lastPos < source.Length)
				{
					elementTextList.Add(source.Substring(lastPos));
					elementMatchState.Add(false);
				}

				return elementTextList;
			}
		}

		// Split text by match string.
		private class StringTextElementSelector : TextElementsSelector
		{
			public StringTextElementSelector()
				: this(true)
			{ }
			private bool _ignoreCase = true;
			public StringTextElementSelector(bool ignoreCase)
			{
				this._ignoreCase = ignoreCase;
			}
			/// <summary>
			/// The runs always rebuild the source. Example: source "abcab" with match "ab". Offset
			/// 0 matches at 0, giving "ab" true. Offset 2 finds the next match at 3, giving "c"
			/// false and "ab" true. Offset 5 ends the loop.
			/// </summary>
			public override List<string> SplitElements(string source, string matchString, out List<bool> elementMatchState)
			{
				List<string> result = new List<string>();
				elementMatchState = new List<bool>();
				// An empty match yields the whole source as one unmatched run. An empty source
				// yields two empty lists, so nothing is drawn.
				if(string.IsNullOrEmpty(matchString) || string.IsNullOrEmpty(source))
				{
					if(!string.IsNullOrEmpty(source))
					{
						result.Add(source);
						elementMatchState.Add(false);
					}
					return result;
				}
				int offset = 0;
				while(offset >= 0 && offset < source.Length)
				{
					int pos = source.IndexOf(matchString, offset, this._ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
					if(pos < 0)
					{
						if(offset >= source.Length)
							break;

						result.Add(source.Substring(offset));
						elementMatchState.Add(false);
						break;
					}
					else if(pos == offset)
					{
						result.Add(source.Substring(offset, matchString.Length));
						elementMatchState.Add(true);
					}
					else
					{
						result.Add(source.Substring(offset, pos - offset));
						elementMatchState.Add(false);
						result.Add(source.Substring(pos, matchString.Length));
						elementMatchState.Add(true);

					}
					// matchString is non-empty here, so offset always moves forward and the loop
					// ends.
					offset = pos + matchString.Length;
				}
				return result;
			}
		}

		/// <summary>
		/// Exposes the remembered user size. Setting null makes the next opening fall back to
		/// GetDropDownInitSize.
		/// </summary>
		internal Size? DropDownSize
		{
			get
			{
				return this._dropDownSize;
			}
			set
			{
				this._dropDownSize = value;
			}
		}

	}
}

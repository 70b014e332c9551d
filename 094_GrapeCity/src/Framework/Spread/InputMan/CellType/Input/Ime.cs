/*
 * Exposes one host window's input method editor as a set of objects. An Ime owns at most one
 * status window wrapper, one composition window wrapper, one candidate window collection and up to
 * four candidate window wrappers; each is created lazily and registers itself on the Ime in its
 * constructor. The wrappers open a short-lived ImeContext on the host for each query or command,
 * check IsValid, call the native Imm functions and dispose the context. The only context the Ime
 * keeps between calls is the one held while the editor is disabled. In Bidirection mode a private
 * message processor is added to a host that implements IMessageWindow, and PerProcessMessage
 * passes incoming IME messages to the wrappers, which raise them as .NET events.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Input
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
	internal sealed class Ime : IDisposable
	{
		/// <summary>
		/// 0x0282 is 642, the message number that PerProcessMessage and the wrappers'
		/// ProcessMessage methods test as a literal.
		/// </summary>
		internal const int WM_IME_NOTIFY = 0x0282;

		/// <summary>
		/// Host whose handle every ImeContext reads and IsActive compares with the focused window.
		/// </summary>
		private IWin32Window _window;

		private ImeType _imeType;

		private bool _disposed;

		private ImeMessageProcessor _processor;

		private ImeStatusWindow _statusWindow;

		private ImeCompositionWindow _compositionWindow;

		/// <summary>
		/// Four slots indexed by candidate list number. Bit i of a candidate notification's lParam
		/// refers to slot i, and ImeCandidateWindow's constructor fills its own slot.
		/// </summary>
		private ImeCandidateWindow[] _candidateWindows = new ImeCandidateWindow[4];

		private ImeCandidateWindowCollection _candidateWindowCollection;


		/// <summary>
		/// Non-null exactly while the editor is disabled through Enable. It holds the context whose
		/// disposal puts the editor back.
		/// </summary>
		private ImeContext _disabledImeContext;

		public Ime(IWin32Window imeHost) : this(imeHost, ImeType.Unidirection)
		{
		}

		/// <summary>
		/// Bidirection is honored only when the host implements IMessageWindow, because the
		/// processor must be registered on it. Otherwise the Ime falls back to Unidirection and no
		/// processor is added, so property calls still work but no messages are routed from here.
		/// </summary>
		public Ime(IWin32Window imeHost, ImeType imeType)
		{
			_window = imeHost;
			_processor = new ImeMessageProcessor(this);
			if (imeType == ImeType.Bidirection && imeHost is IMessageWindow)
			{
				_imeType = ImeType.Bidirection;
				(_window as IMessageWindow).AddMessageProcessor(_processor);
			}
			else
			{
				_imeType = ImeType.Unidirection;
			}
		}

		public ImeType ImeType
		{
			get
			{
				return _imeType;
			}
		}

		/// <summary>
		/// Reads the thread's current input language. The setter changes it only while the host has
		/// focus and is ignored otherwise.
		/// </summary>
		public InputLanguage Language
		{
			get
			{
				return InputLanguage.CurrentInputLanguage;
			}
			set
			{
				if (IsActive)
				{
					InputLanguage.CurrentInputLanguage = value;
				}
			}
		}

		public bool IsActive
		{
			get
			{
				if (_disposed)
				{
					return false;
				}
				// GetFocus is compared with the host handle, so the Ime counts as active only when
				// the host window itself holds keyboard focus.
				return _window.Handle == UnsafeNativeMethods.GetFocus();
			}
		}

		public bool IsEditing
		{
			get
			{
				// Reading StatusWindow and CompositionWindow here creates and registers those
				// wrappers if they did not exist yet.
				return StatusWindow.Visible && CompositionWindow.Visible;
			}
		}

		public ImeStatusWindow StatusWindow
		{
			get
			{
				// The constructor stores the new instance in _statusWindow, so the next read
				// returns the same object. Constructing a second one directly would throw.
				if (_statusWindow == null)
				{
					return new ImeStatusWindow(this);
				}
				return _statusWindow;
			}
		}

		public ImeCompositionWindow CompositionWindow
		{
			get
			{
				if (_compositionWindow == null)
				{
					return new ImeCompositionWindow(this);
				}
				return _compositionWindow;
			}
		}

		public ImeCandidateWindowCollection CandidateWindows
		{
			get
			{
				if (_candidateWindowCollection == null)
				{
					return new ImeCandidateWindowCollection(this);
				}
				return _candidateWindowCollection;
			}
		}

		public bool Enable
		{
			get
			{
				return _disabledImeContext == null;
			}
			set
			{
				// Enabling hands back the held context. Setting its Enable to true creates and
				// associates a new context, then Dispose reassociates the original context and
				// destroys the new one, so the host ends with the context it had before.
				if (value)
				{
					if (!Enable)
					{
						ImeContext imeContext = _disabledImeContext;
						_disabledImeContext = null;
						imeContext.Enable = true;
						imeContext.Dispose();
						StatusWindow.RaiseStatusChangedEvent(EventArgs.Empty);
					}
				}
				else
				{
					// Disabling twice first disposes the earlier held context, so at most one is
					// kept. A fresh context is then taken and disabled, which leaves the host
					// associated with no context.
					if (!Enable)
					{
						ImeContext imeContext2 = _disabledImeContext;
						_disabledImeContext = null;
						imeContext2.Dispose();
					}
					_disabledImeContext = new ImeContext(this);
					_disabledImeContext.Enable = false;
					// StatusChanged is raised directly because no IME message is guaranteed to
					// report this change.
					StatusWindow.RaiseStatusChangedEvent(EventArgs.Empty);
				}
			}
		}

		public string[] ConvertToConversionList(string readingString)
		{
			return ConvertToConversionListImplementation(readingString, reverse: false);
		}

		/// <summary>
		/// Same lookup as ConvertToConversionList, with the reverse flag passed instead.
		/// </summary>
		public string[] ConvertToReverseConversionList(string resultString)
		{
			return ConvertToConversionListImplementation(resultString, reverse: true);
		}

		private string[] ConvertToConversionListImplementation(string source, bool reverse)
		{
			// Null or empty input yields an empty array without opening a context.
			if (source == null || source == string.Empty)
			{
				return new string[0];
			}
			using (ImeContext imeContext = new ImeContext(this))
			{
				if (imeContext.IsValid)
				{
					int uFlag = reverse ? 2 : 1;
					// GetKeyboardLayout(0) returns the current thread's layout. The first
					// ImmGetConversionList call, with no buffer, returns the byte size the list
					// needs, and zero or less means no candidates.
					int keyboardLayout = UnsafeNativeMethods.GetKeyboardLayout(0);
					int num = UnsafeNativeMethods.ImmGetConversionList(keyboardLayout, imeContext.Handle, source, IntPtr.Zero, 0, uFlag);
					if (num <= 0)
					{
						return new string[0];
					}
					IntPtr intPtr = Marshal.AllocHGlobal(num);
					UnsafeNativeMethods.ImmGetConversionList(keyboardLayout, imeContext.Handle, source, intPtr, num, uFlag);
					// The buffer starts with a header. The candidate count is read at byte 8, and
					// a table of 4-byte offsets, measured from the buffer start, begins at byte
					// 24.
					int num2 = Marshal.ReadInt32(intPtr, 8);
					int[] array = new int[num2 + 1];
					for (int i = 0; i < num2; i++)
					{
						array[i] = Marshal.ReadInt32(intPtr, i * 4 + 24);
					}
					// An extra end offset at the buffer size lets each candidate's length be
					// taken as the next offset minus its own. For example, with offsets 40 and 52
					// and a size of 64, the byte lengths are 12 and 12.
					array[num2] = num;
					string[] array2 = new string[num2];
					for (int j = 0; j < num2; j++)
					{
						int num3 = array[j + 1] - array[j];
						int num4 = array[j];
						byte[] array3 = new byte[num3];
						for (int k = 0; k < num3; k++)
						{
							array3[k] = Marshal.ReadByte(intPtr, num4++);
						}
						// Each candidate's bytes are decoded with Encoding.Default and cut at the
						// first null, because the span between two offsets includes the
						// terminator.
						System.Text.Decoder decoder = System.Text.Encoding.Default.GetDecoder();
						char[] array4 = new char[num3];
						decoder.GetChars(array3, 0, num3, array4, 0);
						array2[j] = new string(array4);
						array2[j] = array2[j].Substring(0, array2[j].IndexOf('\0'));
					}
					Marshal.FreeHGlobal(intPtr);
					// Duplicates are dropped and first-seen order is kept, for example a, b, a
					// becomes a, b.
					List<string> list = new List<string>();
					string[] array5 = array2;
					foreach (string item in array5)
					{
						if (!list.Contains(item))
						{
							list.Add(item);
						}
					}
					return list.ToArray();
				}
			}
			// Reached when the context is invalid, such as a disposed Ime, a host without a handle
			// or a disabled editor.
			return new string[0];
		}

		public void SimulateHotKey(ImeHotKeys hotKey)
		{
			// Ignored unless the host has focus. The enum value is passed unchanged as the hot key
			// id.
			if (IsActive)
			{
				UnsafeNativeMethods.ImmSimulateHotKey(_window.Handle, (int)hotKey);
			}
		}

		private bool PerProcessMessage(ref Message m)
		{
			// Returns false for every message. Each wrapper only sees a message if it has already
			// been created.
			switch (m.Msg)
			{
			// For this message, a nonzero WParam raises Activated before the wrappers see it, and
			// a zero WParam raises Deactivated after they do. The candidate window collection is
			// not given this message.
			case 641:
				if (m.WParam != IntPtr.Zero)
				{
					RaiseActivatedEvent(EventArgs.Empty);
				}
				if (_statusWindow != null)
				{
					_statusWindow.ProcessMessage(ref m);
				}
				if (_compositionWindow != null)
				{
					_compositionWindow.ProcessMessage(ref m);
				}
				foreach (ImeCandidateWindow imeCandidateWindow in _candidateWindows)
				{
					if (imeCandidateWindow != null)
					{
						imeCandidateWindow.ProcessMessage(ref m);
					}
				}
				if (m.WParam != IntPtr.Zero)
				{
					break;
				}
				RaiseDeactivatedEvent(EventArgs.Empty);
				break;
			// 642 equals WM_IME_NOTIFY. It goes to every existing wrapper, including the
			// collection, which turns the candidate bit masks into index lists.
			case 642:
			{
				if (_statusWindow != null)
				{
					_statusWindow.ProcessMessage(ref m);
				}
				if (_compositionWindow != null)
				{
					_compositionWindow.ProcessMessage(ref m);
				}
				if (_candidateWindowCollection != null)
				{
					_candidateWindowCollection.ProcessMessage(ref m);
				}
				ImeCandidateWindow[] array = _candidateWindows;
				foreach (ImeCandidateWindow imeCandidateWindow2 in array)
				{
					if (imeCandidateWindow2 != null)
					{
						imeCandidateWindow2.ProcessMessage(ref m);
					}
				}
				break;
			}
			// These four composition messages go only to the composition wrapper.
			case 269:
			case 270:
			case 271:
			case 644:
				if (_compositionWindow != null)
				{
					_compositionWindow.ProcessMessage(ref m);
				}
				break;
			}
			return false;
		}

		private void PostProcessMessage(ref Message m)
		{
		}

		public void Dispose()
		{
			// A disabled editor is re-enabled first, so the host is not left associated with no
			// context once the Ime is gone.
			if (_disabledImeContext != null)
			{
				_disabledImeContext.Enable = true;
				_disabledImeContext.Dispose();
				_disabledImeContext = null;
			}
			// The cast cannot fail here, because Bidirection is chosen only for an IMessageWindow
			// host.
			if (_imeType == ImeType.Bidirection)
			{
				(_window as IMessageWindow).RemoveMessageProcessor(_processor);
			}
			// From here IsActive and every ImeContext.IsValid return false, so wrapper calls that
			// check IsValid return their defaults or do nothing.
			_disposed = true;
		}

		public event EventHandler Activated;

		private void RaiseActivatedEvent(EventArgs e)
		{
			if (Activated != null)
			{
				Activated(this, e);
			}
		}

		public event EventHandler Deactivated;

		private void RaiseDeactivatedEvent(EventArgs e)
		{
			if (Deactivated != null)
			{
				Deactivated(this, e);
			}
		}

		/// <summary>
		/// Scoped view of the host's input context. It remembers the context the window had at
		/// construction, Enable can swap in a created context or none, and Dispose undoes the swap.
		/// Callers wrap it in using and check IsValid before calling Imm functions.
		/// </summary>
		internal sealed class ImeContext : IDisposable
		{
			private Ime _ime;

			private IntPtr _handle;

			/// <summary>
			/// Context the host had at construction. It is zero when the host had no handle then,
			/// which makes Enable and IsValid false.
			/// </summary>
			private IntPtr _originalHandle;

			/// <summary>
			/// Set once Enable has changed the host's association. From then on, Handle returns
			/// _handle instead of the original context.
			/// </summary>
			private bool _modified;

			private bool _enable = true;

			public ImeContext(Ime device)
			{
				_ime = device;
				if (_ime._window.Handle != IntPtr.Zero)
				{
					_originalHandle = UnsafeNativeMethods.ImmGetContext(device._window.Handle);
				}
			}

			~ImeContext()
			{
				Dispose(disposing: false);
			}

			public Ime Ime
			{
				get
				{
					return _ime;
				}
			}

			public IntPtr Handle
			{
				get
				{
					// Before any Enable change this is the context from the constructor. After a
					// change it is the created context, or zero after disabling.
					if (!_modified)
					{
						return _originalHandle;
					}
					return _handle;
				}
			}

			public bool IsValid
			{
				get
				{
					// Needs a nonzero context, a live host handle and an undisposed Ime. The
					// wrappers gate their native calls on this check.
					if (Enable && _ime._window.Handle != IntPtr.Zero)
					{
						return !_ime._disposed;
					}
					return false;
				}
			}

			public void Dispose()
			{
				Dispose(disposing: true);
				GC.SuppressFinalize(this);
			}

			/// <summary>
			/// An unmodified context only releases the original context taken in the constructor.
			/// A modified one is undone: the original context is associated with the
			/// window again, and any context created here is destroyed. Reading the handle of a
			/// Control whose handle is gone would recreate or throw, so that case is checked first.
			/// Other hosts are guarded with a try block.
			/// </summary>
			private void Dispose(bool disposing)
			{
				lock (this)
				{
					if (_modified || _originalHandle != IntPtr.Zero)
					{
						IntPtr intPtr = IntPtr.Zero;
						if (_ime._window is Control)
						{
							Control control = _ime._window as Control;
							if (control.IsHandleCreated && !control.IsDisposed)
							{
								intPtr = control.Handle;
							}
						}
						else
						{
							try
							{
								intPtr = _ime._window.Handle;
							}
							catch
							{
								intPtr = IntPtr.Zero;
							}
						}
						if (intPtr != IntPtr.Zero && !_modified)
						{
							UnsafeNativeMethods.ImmReleaseContext(intPtr, _originalHandle);
						}
						else if (intPtr != IntPtr.Zero)
						{
							if (_handle != IntPtr.Zero)
							{
								UnsafeNativeMethods.ImmReleaseContext(intPtr, _handle);
							}
							UnsafeNativeMethods.ImmAssociateContext(intPtr, _originalHandle);
						}
						if (_handle != IntPtr.Zero)
						{
							UnsafeNativeMethods.ImmDestroyContext(_handle);
							_handle = IntPtr.Zero;
						}
						// Clearing both fields makes a repeated call skip the whole block.
						_modified = false;
						_originalHandle = IntPtr.Zero;
					}
				}
			}

			public bool Enable
			{
				get
				{
					if (!_enable)
					{
						return false;
					}
					return Handle != IntPtr.Zero;
				}
				set
				{
					// Does nothing unless the host has a handle and the value actually changes.
					if (_ime._window.Handle != IntPtr.Zero && Enable != value)
					{
						_enable = value;
						if (value)
						{
							// A context is created only when none was created before, for example
							// after a disable, and it is then associated with the host.
							if (_handle == IntPtr.Zero)
							{
								_handle = UnsafeNativeMethods.ImmCreateContext();
								_modified = true;
							}
							UnsafeNativeMethods.ImmAssociateContext(_ime._window.Handle, _handle);
							return;
						}
						// Disabling releases the current context. A created context is destroyed,
						// while the original is left for Dispose; setting _modified makes Handle
						// return zero. The host is then associated with no context, so a later
						// enable must create one.
						UnsafeNativeMethods.ImmReleaseContext(_ime._window.Handle, Handle);
						if (_modified)
						{
							UnsafeNativeMethods.ImmDestroyContext(_handle);
							_handle = IntPtr.Zero;
						}
						else
						{
							_modified = true;
						}
						UnsafeNativeMethods.ImmAssociateContext(_ime._window.Handle, IntPtr.Zero);
					}
				}
			}
		}

		internal enum ImeStatus
		{
			Off = 0,
			On = 1
		}

		[Flags]
		internal enum ImeConversionMode
		{
			/// <summary>
			/// Values overlap: Native and its language aliases all equal 1, and Language is 1 or 2
			/// combined (3), so a mode ANDed with Language keeps only the low two bits.
			/// </summary>
			Language = 3,
			Alphanumeric = 0,
			Native = 1,
			Chinese = 1,
			Hangeul = 1,
			Hangul = 1,
			Japanese = 1,
			Katakana = 2,
			FullShape = 8,
			Roman = 16,
			CharCode = 32,
			Hanja = 64,
			SoftBoard = 128,
			NoConversion = 256,
			Eudc = 512,
			Symbol = 1024
		}

		[Flags]
		internal enum ImeSentenceMode
		{
			None = 0,
			PluralClause = 1,
			SingleConvert = 2,
			Automatic = 4,
			PhrasePredict = 8,
			Conversation = 0x10
		}

		/// <summary>
		/// Base for the wrappers. Show and Hide only set Visible, and ProcessMessage does nothing
		/// unless overridden.
		/// </summary>
		internal abstract class ImeWindow
		{
			private Ime _ime;

			public Ime Ime
			{
				get
				{
					return _ime;
				}
			}

			public abstract bool Visible { get; set; }

			public abstract System.Drawing.Point Position { get; set; }

			public ImeWindow(Ime device)
			{
				_ime = device;
			}

			internal virtual void ProcessMessage(ref Message m)
			{
			}

			public void Show()
			{
				Visible = true;
			}

			public void Hide()
			{
				Visible = false;
			}
		}

		internal sealed class ImeStatusWindow : ImeWindow
		{
			public override bool Visible
			{
				get
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						// Reports true whenever a valid context can be opened. It does not ask
						// whether the status window is actually shown.
						if (imeContext.IsValid)
						{
							return true;
						}
					}
					return false;
				}
				set
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							// The request is sent to the host's default IME window, and the value
							// picks one of two message parameters.
							IntPtr hWnd = UnsafeNativeMethods.ImmGetDefaultIMEWnd(Ime._window.Handle);
							UnsafeNativeMethods.SendMessage(hWnd, 643, value ? 34 : 33, 0);
						}
					}
				}
			}

			public override System.Drawing.Point Position
			{
				get
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							NativeMethods.POINT position = default(NativeMethods.POINT);
							UnsafeNativeMethods.ImmGetStatusWindowPos(imeContext.Handle, ref position);
							return new System.Drawing.Point(position.X, position.Y);
						}
					}
					return System.Drawing.Point.Empty;
				}
				set
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							NativeMethods.POINT position = new NativeMethods.POINT(value.X, value.Y);
							UnsafeNativeMethods.ImmSetStatusWindowPos(imeContext.Handle, ref position);
						}
					}
				}
			}

			public ImeStatus Status
			{
				get
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							return UnsafeNativeMethods.ImmGetOpenStatus(imeContext.Handle) ? ImeStatus.On : ImeStatus.Off;
						}
					}
					return ImeStatus.Off;
				}
				set
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							UnsafeNativeMethods.ImmSetOpenStatus(imeContext.Handle, value == ImeStatus.On);
						}
					}
				}
			}

			public ImeConversionMode ConversionMode
			{
				get
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							int conv = 0;
							int sent = 0;
							UnsafeNativeMethods.ImmGetConversionStatus(imeContext.Handle, ref conv, ref sent);
							return (ImeConversionMode)conv;
						}
					}
					return ImeConversionMode.Alphanumeric;
				}
				set
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							int conv = 0;
							int sent = 0;
							// The current sentence mode is read first, so it is written back
							// unchanged together with the new conversion mode.
							UnsafeNativeMethods.ImmGetConversionStatus(imeContext.Handle, ref conv, ref sent);
							conv = (int)value;
							UnsafeNativeMethods.ImmSetConversionStatus(imeContext.Handle, conv, sent);
						}
					}
				}
			}

			public ImeSentenceMode SentenceMode
			{
				get
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							int conv = 0;
							int sent = 0;
							UnsafeNativeMethods.ImmGetConversionStatus(imeContext.Handle, ref conv, ref sent);
							return (ImeSentenceMode)sent;
						}
					}
					return ImeSentenceMode.None;
				}
				set
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (!imeContext.IsValid)
						{
							return;
						}
						// Control's static IgnoreWmImeNotify is found by reflection, set true
						// around the change and set false in finally even if the native call
						// throws. If the property is not found, the change is still made.
						PropertyInfo property = typeof(Control).GetProperty("IgnoreWmImeNotify", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
						try
						{
							if (property != null)
							{
								property.SetValue(null, true, null);
							}
							int conv = 0;
							int sent = 0;
							UnsafeNativeMethods.ImmGetConversionStatus(imeContext.Handle, ref conv, ref sent);
							sent = (int)value;
							UnsafeNativeMethods.ImmSetConversionStatus(imeContext.Handle, conv, sent);
						}
						finally
						{
							if (property != null)
							{
								property.SetValue(null, false, null);
							}
						}
					}
				}
			}

			public ImeStatusWindow(Ime device)
				: base(device)
			{
				// Registers itself on the Ime, and a second instance for the same Ime throws. The
				// Ime's StatusWindow property therefore creates one only when the field is null.
				if (device._statusWindow != null)
				{
					throw new Exception("Only one ime status window is supported by given ime device.");
				}
				device._statusWindow = this;
			}

			internal override void ProcessMessage(ref Message m)
			{
				switch (m.Msg)
				{
				case 642:
					switch ((int)m.WParam)
					{
					case 2:
						RaiseOpeningEvent(EventArgs.Empty);
						break;
					case 1:
						RaiseClosingEvent(EventArgs.Empty);
						break;
					case 6:
						RaiseConversionModeChangedEvent(EventArgs.Empty);
						break;
					case 7:
						RaiseSentenceModeChangedEvent(EventArgs.Empty);
						break;
					case 8:
						RaiseStatusChangedEvent(EventArgs.Empty);
						break;
					}
					break;
				}
			}

			public event EventHandler Opening;

			private void RaiseOpeningEvent(EventArgs e)
			{
				if (Opening != null)
				{
					Opening(this, e);
				}
			}

			public event EventHandler Closing;

			private void RaiseClosingEvent(EventArgs e)
			{
				if (Closing != null)
				{
					Closing(this, e);
				}
			}

			public event EventHandler ConversionModeChanged;

			private void RaiseConversionModeChangedEvent(EventArgs e)
			{
				if (ConversionModeChanged != null)
				{
					ConversionModeChanged(this, e);
				}
			}

			public event EventHandler SentenceModeChanged;

			private void RaiseSentenceModeChangedEvent(EventArgs e)
			{
				if (SentenceModeChanged != null)
				{
					SentenceModeChanged(this, e);
				}
			}

			public event EventHandler StatusChanged;

			internal void RaiseStatusChangedEvent(EventArgs e)
			{
				if (StatusChanged != null)
				{
					StatusChanged(this, e);
				}
			}
		}

		/// <summary>
		/// These values match the index numbers passed to ImmGetCompositionString in this file, for
		/// example String is 8 and ResultString is 0x800, or 2048.
		/// </summary>
		[Flags]
		internal enum ImeCompositionDetails
		{
			ReadingString = 1,
			ReadingAttribute = 2,
			ReadingClause = 4,
			String = 8,
			Attribute = 0x10,
			Clause = 0x20,
			CursorPosition = 0x80,
			DeltaStart = 0x100,
			ResultReadingString = 0x200,
			ResultReadingClause = 0x400,
			ResultString = 0x800,
			ResultClause = 0x1000
		}

		internal class ImeCompositionChangedEventArgs : EventArgs
		{
			private char _latestCharacter;

			private ImeCompositionDetails _details;

			public char LatestCharacter
			{
				get
				{
					return _latestCharacter;
				}
			}

			public ImeCompositionDetails Details
			{
				get
				{
					return _details;
				}
			}

			/// <summary>
			/// ImeCompositionWindow.ProcessMessage fills these from the message: the character from
			/// WParam and the flags from LParam.
			/// </summary>
			public ImeCompositionChangedEventArgs(char lastestCharacter, ImeCompositionDetails detials)
			{
				_latestCharacter = lastestCharacter;
				_details = detials;
			}
		}

		internal struct ImeCompositionClause
		{
			private int _start;

			private int _length;

			public int Start
			{
				get
				{
					return _start;
				}
			}

			public int Length
			{
				get
				{
					return _length;
				}
			}

			public ImeCompositionClause(int start, int length)
			{
				_start = start;
				_length = length;
			}

			/// <summary>
			/// Start and Length are character positions in the string passed in, and Substring
			/// throws if the clause does not fit inside it.
			/// </summary>
			public string GetClauseString(string compositionString)
			{
				return compositionString.Substring(_start, _length);
			}
		}

		internal sealed class ImeCompositionWindow : ImeWindow
		{
			public override bool Visible
			{
				get
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							// Uses the same query as String without a buffer, so a nonzero size
							// means composition text is pending.
							return UnsafeNativeMethods.ImmGetCompositionString(imeContext.Handle, 8, null, 0) != 0;
						}
					}
					return false;
				}
				set
				{
					// Setting true has no effect. Setting false sends the same notification as
					// Cancel.
					if (value)
					{
						return;
					}
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							UnsafeNativeMethods.ImmNotifyIME(imeContext.Handle, 21, 4, 0);
						}
					}
				}
			}

			public override System.Drawing.Point Position
			{
				get
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							NativeMethods.COMPOSITIONFORM form = default(NativeMethods.COMPOSITIONFORM);
							// Position reads the form with style 2 and WorkArea with style 1, the
							// same styles the two PositionWindow overloads write.
							form.Style = 2;
							UnsafeNativeMethods.ImmGetCompositionWindow(imeContext.Handle, ref form);
							return new System.Drawing.Point(form.CurrentPosition.X, form.CurrentPosition.Y);
						}
					}
					return System.Drawing.Point.Empty;
				}
				set
				{
					throw new NotSupportedException("We are not support this set any more, please use PositionWindow instead");
				}
			}

			public System.Drawing.Rectangle WorkArea
			{
				get
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							NativeMethods.COMPOSITIONFORM form = default(NativeMethods.COMPOSITIONFORM);
							form.Style = 1;
							UnsafeNativeMethods.ImmGetCompositionWindow(imeContext.Handle, ref form);
							return new System.Drawing.Rectangle(form.Area.Left, form.Area.Top, form.Area.Width, form.Area.Height);
						}
					}
					return System.Drawing.Rectangle.Empty;
				}
				set
				{
					throw new NotSupportedException("We are not support this set any more, please use PositionWindow instead");
				}
			}

			public bool IsFloating
			{
				get
				{
					// Floating means both the point and the area read back empty, which takes two
					// separate context round trips.
					if (Position == System.Drawing.Point.Empty)
					{
						return WorkArea == System.Drawing.Rectangle.Empty;
					}
					return false;
				}
			}

			public bool IsSingleLine
			{
				get
				{
					// Any read that returns an all-zero rectangle counts as single line, including
					// one from an invalid context.
					return WorkArea.IsEmpty;
				}
			}

			public int CursorPosition
			{
				get
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							// The size query's return value is the result itself, and -1 below
							// stands for an invalid context.
							return UnsafeNativeMethods.ImmGetCompositionString(imeContext.Handle, 128, null, 0);
						}
					}
					return -1;
				}
			}

			public int DeltaStart
			{
				get
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							return UnsafeNativeMethods.ImmGetCompositionString(imeContext.Handle, 256, null, 0);
						}
					}
					return -1;
				}
			}

			public string String
			{
				get
				{
					return GetCompositionString(8);
				}
				set
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							if (value == null)
							{
								value = string.Empty;
							}
							// The byte length is twice the character count, so "abc" is passed as
							// 6. Null is sent as an empty string, and the reading slot is left
							// null.
							UnsafeNativeMethods.ImmSetCompositionString(imeContext.Handle, 9, value, value.Length << 1, null, 0);
						}
					}
				}
			}

			public string ReadingString
			{
				get
				{
					return GetCompositionString(1);
				}
				set
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							if (value == null)
							{
								value = string.Empty;
							}
							// Same call as the String setter, with the text moved into the reading
							// slot and the composition slot left null.
							UnsafeNativeMethods.ImmSetCompositionString(imeContext.Handle, 9, null, 0, value, value.Length << 1);
						}
					}
				}
			}

			public string ResultString
			{
				get
				{
					return GetCompositionString(2048);
				}
			}

			public string ResultReadingString
			{
				get
				{
					return GetCompositionString(512);
				}
			}

			public ImeCompositionAttribute[] Attributes
			{
				get
				{
					return GetCompositionAttributes(16);
				}
			}

			public ImeCompositionAttribute[] ReadingAttributes
			{
				get
				{
					return GetCompositionAttributes(2);
				}
			}

			public ImeCompositionClause[] Clauses
			{
				get
				{
					return GetCompositionClauses(32);
				}
			}

			public ImeCompositionClause[] ReadingClauses
			{
				get
				{
					return GetCompositionClauses(4);
				}
			}

			public ImeCompositionClause[] ResultClauses
			{
				get
				{
					return GetCompositionClauses(4096);
				}
			}

			public ImeCompositionClause[] ResultReadingClauses
			{
				get
				{
					return GetCompositionClauses(1024);
				}
			}

			public ImeCompositionWindow(Ime device)
				: base(device)
			{
				if (device._compositionWindow != null)
				{
					throw new Exception("Only one ime composition window is supported by given ime device.");
				}
				device._compositionWindow = this;
			}

			public void Float()
			{
				using (ImeContext imeContext = new ImeContext(Ime))
				{
					if (imeContext.IsValid)
					{
						NativeMethods.COMPOSITIONFORM form = default(NativeMethods.COMPOSITIONFORM);
						// Sends a default-initialized form, with its style, position and area all
						// zero.
						UnsafeNativeMethods.ImmSetCompositionWindow(imeContext.Handle, ref form);
					}
				}
			}

			private string GetCompositionString(int index)
			{
				using (ImeContext imeContext = new ImeContext(Ime))
				{
					if (imeContext.IsValid)
					{
						// The first call, with no buffer, returns the size. The second fills a
						// string of that many nulls plus one, and trailing nulls are trimmed.
						int num = UnsafeNativeMethods.ImmGetCompositionString(imeContext.Handle, index, null, 0);
						if (num == 0)
						{
							return string.Empty;
						}
						string text = new string('\0', num + 1);
						UnsafeNativeMethods.ImmGetCompositionString(imeContext.Handle, index, text, num);
						return text.TrimEnd('\0');
					}
				}
				return string.Empty;
			}

			private ImeCompositionAttribute[] GetCompositionAttributes(int index)
			{
				using (ImeContext imeContext = new ImeContext(Ime))
				{
					if (imeContext.IsValid)
					{
						// Each attribute takes one byte, so num is 1 and the byte count equals the
						// attribute count.
						int num = Marshal.SizeOf(typeof(byte));
						int num2 = UnsafeNativeMethods.ImmGetCompositionString(imeContext.Handle, index, IntPtr.Zero, 0);
						if (num2 == 0)
						{
							return new ImeCompositionAttribute[0];
						}
						IntPtr ptr = Marshal.AllocHGlobal(num * num2);
						UnsafeNativeMethods.ImmGetCompositionString(imeContext.Handle, index, ptr, num2);
						ImeCompositionAttribute[] array = new ImeCompositionAttribute[num2];
						for (int i = 0; i < num2; i++)
						{
							array[i] = (ImeCompositionAttribute)Marshal.ReadByte(ptr, num * i);
						}
						Marshal.FreeHGlobal(ptr);
						return array;
					}
				}
				return new ImeCompositionAttribute[0];
			}

			private ImeCompositionClause[] GetCompositionClauses(int index)
			{
				using (ImeContext imeContext = new ImeContext(Ime))
				{
					if (imeContext.IsValid)
					{
						int num = Marshal.SizeOf(typeof(int));
						int num2 = UnsafeNativeMethods.ImmGetCompositionString(imeContext.Handle, index, IntPtr.Zero, 0);
						if (num2 == 0)
						{
							return new ImeCompositionClause[0];
						}
						IntPtr ptr = Marshal.AllocHGlobal(num2);
						UnsafeNativeMethods.ImmGetCompositionString(imeContext.Handle, index, ptr, num2);
						// The buffer is a run of 4-byte offsets, and n offsets bound n-1 clauses.
						// For example, 12 bytes holding 0, 2 and 5 give clauses (0,2) and (2,3).
						int num3 = num2 / num;
						ImeCompositionClause[] array = new ImeCompositionClause[num3 - 1];
						int num4 = Marshal.ReadInt32(ptr);
						for (int i = 1; i < num3; i++)
						{
							int num5 = Marshal.ReadInt32(ptr, num * i);
							array[i - 1] = new ImeCompositionClause(num4, num5 - num4);
							num4 = num5;
						}
						Marshal.FreeHGlobal(ptr);
						return array;
					}
				}
				return new ImeCompositionClause[0];
			}

			public void Cancel()
			{
				using (ImeContext imeContext = new ImeContext(Ime))
				{
					if (imeContext.IsValid)
					{
						// Cancel, Complete, Convert and Revert all send notification 21 and differ
						// only in the third argument: 4, 1, 2 and 3.
						UnsafeNativeMethods.ImmNotifyIME(imeContext.Handle, 21, 4, 0);
					}
				}
			}

			public void Complete()
			{
				using (ImeContext imeContext = new ImeContext(Ime))
				{
					if (imeContext.IsValid)
					{
						UnsafeNativeMethods.ImmNotifyIME(imeContext.Handle, 21, 1, 0);
					}
				}
			}

			public void Convert()
			{
				using (ImeContext imeContext = new ImeContext(Ime))
				{
					if (imeContext.IsValid)
					{
						UnsafeNativeMethods.ImmNotifyIME(imeContext.Handle, 21, 2, 0);
					}
				}
			}

			public void Revert()
			{
				using (ImeContext imeContext = new ImeContext(Ime))
				{
					if (imeContext.IsValid)
					{
						UnsafeNativeMethods.ImmNotifyIME(imeContext.Handle, 21, 3, 0);
					}
				}
			}

			public FontBuilder LogicalFont
			{
				get
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						NativeMethods.LOGFONT font = default(NativeMethods.LOGFONT);
						// Returns null when the context is invalid or the native read fails. The
						// setter ignores null.
						if (imeContext.IsValid && UnsafeNativeMethods.ImmGetCompositionFont(imeContext.Handle, ref font))
						{
							return FontBuilder.FromNative(font);
						}
					}
					return null;
				}
				set
				{
					if (value == null)
					{
						return;
					}
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							NativeMethods.LOGFONT font = FontBuilder.ToNative(value);
							UnsafeNativeMethods.ImmSetCompositionFont(imeContext.Handle, ref font);
						}
					}
				}
			}

			public bool CanReconvert()
			{
				int keyboardLayout = UnsafeNativeMethods.GetKeyboardLayout(0);
				int num = UnsafeNativeMethods.ImmGetProperty(new IntPtr(keyboardLayout), 20);
				// Queries property 20 of the current keyboard layout. Reconversion is ruled out
				// only by a nonzero result without bit 4: 6 or 0 allow it, 2 does not.
				if (num != 0 && (num & 4) == 0)
				{
					return false;
				}
				return true;
			}

			public bool Reconvert(string convertString)
			{
				if (!CanReconvert())
				{
					return false;
				}
				// Empty text, a lone line break or a lone tab is refused before any context is
				// opened.
				if (convertString == null || convertString.Length == 0 || convertString == "\r\n" || convertString == "\t")
				{
					return false;
				}
				using (ImeContext imeContext = new ImeContext(Ime))
				{
					if (imeContext.IsValid)
					{
						NativeMethods.RECONVERTSTRING structure = default(NativeMethods.RECONVERTSTRING);
						int length = convertString.Length;
						int num = Marshal.SizeOf<NativeMethods.RECONVERTSTRING>(structure);
						// The header is followed by the text as UTF-16. For "abc" and a header of
						// S bytes, dwSize is S+6 and the characters land at S, S+2 and S+4. The
						// composition span covers the whole text and the target span is empty.
						structure.dwSize = num + length * 2;
						structure.dwVersion = 0;
						structure.dwStrLen = (structure.dwCompStrLen = length);
						structure.dwTargetStrLen = 0;
						structure.dwStrOffset = num;
						structure.dwCompStrOffset = (structure.dwTargetStrOffset = 0);
						IntPtr intPtr = Marshal.AllocHGlobal(structure.dwSize);
						Marshal.StructureToPtr(structure, intPtr, fDeleteOld: true);
						char[] array = convertString.ToCharArray();
						foreach (char value in array)
						{
							Marshal.WriteInt16(intPtr, num, value);
							num += 2;
						}
						bool result = false;
						// Two calls with different flags use the same buffer, and only the second
						// call's result is returned.
						result = UnsafeNativeMethods.ImmSetCompositionString(imeContext.Handle, 131072, intPtr, structure.dwSize, IntPtr.Zero, 0);
						result = UnsafeNativeMethods.ImmSetCompositionString(imeContext.Handle, 65536, intPtr, structure.dwSize, IntPtr.Zero, 0);
						Marshal.FreeHGlobal(intPtr);
						return result;
					}
				}
				return false;
			}

			internal override void ProcessMessage(ref Message m)
			{
				switch (m.Msg)
				{
				// Start raises Opened before StartComposition, and end raises EndComposition
				// before Closed, so each start pair has a matching end pair.
				case 269:
					RaiseOpenedEvent(EventArgs.Empty);
					RaiseStartCompositionEvent(EventArgs.Empty);
					break;
				case 644:
					RaiseCompositionFullEvent(EventArgs.Empty);
					break;
				case 270:
					RaiseEndCompositionEvent(EventArgs.Empty);
					RaiseClosedEvent(EventArgs.Empty);
					break;
				case 271:
					RaiseCompositionChanged(new ImeCompositionChangedEventArgs((char)(int)m.WParam, (ImeCompositionDetails)(int)m.LParam));
					break;
				}
			}

			public void PositionWindow(System.Drawing.Point position)
			{
				using (ImeContext imeContext = new ImeContext(Ime))
				{
					if (imeContext.IsValid)
					{
						NativeMethods.COMPOSITIONFORM form = default(NativeMethods.COMPOSITIONFORM);
						form.CurrentPosition = new NativeMethods.POINT(position.X, position.Y);
						form.Style = 2;
						UnsafeNativeMethods.ImmSetCompositionWindow(imeContext.Handle, ref form);
					}
				}
			}

			public void PositionWindow(System.Drawing.Point position, System.Drawing.Rectangle workArea)
			{
				using (ImeContext imeContext = new ImeContext(Ime))
				{
					if (imeContext.IsValid)
					{
						NativeMethods.COMPOSITIONFORM form = default(NativeMethods.COMPOSITIONFORM);
						form.CurrentPosition = new NativeMethods.POINT(position.X, position.Y);
						form.Style = 1;
						form.Area = new NativeMethods.RECT(workArea);
						UnsafeNativeMethods.ImmSetCompositionWindow(imeContext.Handle, ref form);
					}
				}
			}

			public event EventHandler Opened;

			private void RaiseOpenedEvent(EventArgs e)
			{
				if (Opened != null)
				{
					Opened(this, e);
				}
			}

			public event EventHandler Closed;

			private void RaiseClosedEvent(EventArgs e)
			{
				if (Closed != null)
				{
					Closed(this, e);
				}
			}

			private void RaiseStartCompositionEvent(EventArgs e)
			{
				if (StartComposition != null)
				{
					StartComposition(this, e);
				}
			}

			public event EventHandler StartComposition;

			private void RaiseEndCompositionEvent(EventArgs e)
			{
				if (EndComposition != null)
				{
					EndComposition(this, e);
				}
			}

			public event EventHandler EndComposition;

			private void RaiseCompositionFullEvent(EventArgs e)
			{
				if (CompositionFull != null)
				{
					CompositionFull(this, e);
				}
			}

			public event EventHandler CompositionFull;

			private void RaiseCompositionChanged(ImeCompositionChangedEventArgs e)
			{
				if (CompositionChanged != null)
				{
					CompositionChanged(this, e);
				}
			}

			public event ImeCompositionChangedEventHandler CompositionChanged;
		}

		internal delegate void ImeCandidateWindowsEventHandler(object sender, ImeCandidateWindowsEventArgs e);

		internal class ImeCandidateWindowsEventArgs : EventArgs
		{
			private int[] _indices;

			public int[] Indices
			{
				get
				{
					return _indices;
				}
			}

			public ImeCandidateWindowsEventArgs(int[] indices)
			{
				// Null becomes an empty array, so handlers can always iterate Indices.
				if (indices == null)
				{
					_indices = new int[0];
				}
				else
				{
					_indices = indices;
				}
			}
		}

		internal enum ImeCandidateListStyle
		{
			Unknown = 0,
			Read = 1,
			Code = 2,
			Meaning = 3,
			Radical = 4,
			Stroke = 5
		}

		internal sealed class ImeCandidateList
		{
			/// <summary>
			/// Shared empty list. With null candidates, Count is 0 and the indexer throws
			/// ArgumentOutOfRangeException.
			/// </summary>
			public static readonly ImeCandidateList Empty = new ImeCandidateList(ImeCandidateListStyle.Unknown, null);

			private ImeCandidateListStyle _style;

			public string[] _candidates;

			public ImeCandidateListStyle Style
			{
				get
				{
					return _style;
				}
			}

			public int Count
			{
				get
				{
					if (_candidates == null)
					{
						return 0;
					}
					return _candidates.Length;
				}
			}

			public string this[int index]
			{
				get
				{
					if (_candidates == null)
					{
						throw new ArgumentOutOfRangeException();
					}
					return _candidates[index];
				}
			}

			public ImeCandidateList(ImeCandidateListStyle style, string[] candidates)
			{
				_style = style;
				_candidates = candidates;
			}
		}

		internal sealed class ImeCandidateWindow : ImeWindow
		{
			private int _index;

			public int Index
			{
				get
				{
					return _index;
				}
			}

			public override System.Drawing.Point Position
			{
				get
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							NativeMethods.CANDIDATEFORM candidateWindow = default(NativeMethods.CANDIDATEFORM);
							// Style 64 with this window's index is used both to read and to write
							// the position.
							candidateWindow.Index = _index;
							candidateWindow.Style = 64;
							UnsafeNativeMethods.ImmGetCandidateWindow(imeContext.Handle, _index, ref candidateWindow);
							return new System.Drawing.Point(candidateWindow.CurrentPosition.X, candidateWindow.CurrentPosition.Y);
						}
					}
					return System.Drawing.Point.Empty;
				}
				set
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							NativeMethods.CANDIDATEFORM candidateWindow = default(NativeMethods.CANDIDATEFORM);
							candidateWindow.Index = _index;
							candidateWindow.Style = 64;
							candidateWindow.CurrentPosition = new NativeMethods.POINT(value.X, value.Y);
							UnsafeNativeMethods.ImmSetCandidateWindow(imeContext.Handle, ref candidateWindow);
						}
					}
				}
			}

			public override bool Visible
			{
				get
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							IntPtr intPtr = Marshal.AllocHGlobal(4 * Ime._candidateWindows.Length);
							UnsafeNativeMethods.ImmGetCandidateListCount(imeContext.Handle, intPtr);
							// One 32-bit count of candidate lists is written; a list exists for
							// this index when the count is above it.
							int num = Marshal.ReadInt32(intPtr) > _index ? 1 : 0;
							Marshal.FreeHGlobal(intPtr);
							return num != 0;
						}
					}
					return false;
				}
				set
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							// Showing and hiding send one of two notifications, 16 or 17, for this
							// list index.
							UnsafeNativeMethods.ImmNotifyIME(imeContext.Handle, value ? 16 : 17, _index, 0);
						}
					}
				}
			}

			public ImeCandidateList Candidates
			{
				get
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							IntPtr intPtr = Marshal.AllocHGlobal(4 * Ime._candidateWindows.Length);
							// Only the first 4-byte count is read. The call's return value is then
							// used as the size of the buffer for this index's list.
							int listSize = UnsafeNativeMethods.ImmGetCandidateListCount(imeContext.Handle, intPtr);
							int value = Marshal.ReadInt32(intPtr) > _index ? 1 : 0;
							Marshal.FreeHGlobal(intPtr);
							if (value == 0)
							{
								return ImeCandidateList.Empty;
							}
							value = listSize;
							IntPtr intPtr2 = Marshal.AllocHGlobal(value);
							UnsafeNativeMethods.ImmGetCandidateList(imeContext.Handle, _index, intPtr2, value);
							int num = 0;
							// The header is read field by field: style at byte 4, count at byte 8,
							// and the offset table from byte 24. Each offset is measured from the
							// buffer start and points at an ANSI string.
							num += 4;
							ImeCandidateListStyle style = (ImeCandidateListStyle)Marshal.ReadInt32(intPtr2, num);
							num += 4;
							int num2 = Marshal.ReadInt32(intPtr2, num);
							num += 4;
							num += 4;
							num += 4;
							num += 4;
							string[] array = new string[num2];
							for (int i = 0; i < num2; i++)
							{
								IntPtr ptr = IntPtr.Add(intPtr2, Marshal.ReadInt32(intPtr2, num));
								num += 4;
								array[i] = Marshal.PtrToStringAnsi(ptr);
							}
							Marshal.FreeHGlobal(intPtr2);
							return new ImeCandidateList(style, array);
						}
					}
					return ImeCandidateList.Empty;
				}
			}

			public int PageStart
			{
				get
				{
					GetCandidateInfo(out var pageStart, out var _, out var _);
					return pageStart;
				}
				set
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							// The PageStart, PageSize and SelectedCandidateIndex setters send
							// notifications 22, 23 and 18 for this list index, with the new value
							// as the last argument. Their getters read back through
							// GetCandidateInfo.
							UnsafeNativeMethods.ImmNotifyIME(imeContext.Handle, 22, _index, value);
						}
					}
				}
			}

			public int PageSize
			{
				get
				{
					GetCandidateInfo(out var _, out var pageSize, out var _);
					return pageSize;
				}
				set
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							UnsafeNativeMethods.ImmNotifyIME(imeContext.Handle, 23, _index, value);
						}
					}
				}
			}

			public int SelectedCandidateIndex
			{
				get
				{
					GetCandidateInfo(out var _, out var _, out var selectedCandidateIndex);
					return selectedCandidateIndex;
				}
				set
				{
					using (ImeContext imeContext = new ImeContext(Ime))
					{
						if (imeContext.IsValid)
						{
							UnsafeNativeMethods.ImmNotifyIME(imeContext.Handle, 18, _index, value);
						}
					}
				}
			}

			public ImeCandidateWindow(Ime device, int index)
				: base(device)
			{
				_index = index;
				// _index is stored first. An index outside 0 to 3 throws IndexOutOfRangeException
				// at the array access, and a second window for the same index throws.
				if (device._candidateWindows[index] != null)
				{
					throw new Exception("This ime candidate window has been created.");
				}
				device._candidateWindows[index] = this;
			}

			private void GetCandidateInfo(out int pageStart, out int pageSize, out int selectedCandidateIndex)
			{
				// These defaults stay in place when the context is invalid or no list exists for
				// this index.
				selectedCandidateIndex = -1;
				pageStart = -1;
				pageSize = 0;
				using (ImeContext imeContext = new ImeContext(Ime))
				{
					if (!imeContext.IsValid)
					{
						return;
					}
					IntPtr intPtr = Marshal.AllocHGlobal(4 * Ime._candidateWindows.Length);
					int listSize = UnsafeNativeMethods.ImmGetCandidateListCount(imeContext.Handle, intPtr);
					int value = Marshal.ReadInt32(intPtr) > _index ? 1 : 0;
					Marshal.FreeHGlobal(intPtr);
					if (value != 0)
					{
						value = listSize;
						IntPtr intPtr2 = Marshal.AllocHGlobal(value);
						UnsafeNativeMethods.ImmGetCandidateList(imeContext.Handle, _index, intPtr2, value);
						int num = 0;
						num += 4;
						num += 4;
						num += 4;
						// Same header layout as Candidates: selection at byte 12, page start at 16
						// and page size at 20.
						selectedCandidateIndex = Marshal.ReadInt32(intPtr2, num);
						num += 4;
						pageStart = Marshal.ReadInt32(intPtr2, num);
						num += 4;
						pageSize = Marshal.ReadInt32(intPtr2, num);
						num += 4;
						Marshal.FreeHGlobal(intPtr2);
					}
				}
			}

			internal override void ProcessMessage(ref Message m)
			{
				if (m.Msg != 642)
				{
					return;
				}
				// A notification applies to this window only if bit _index of lParam is set. 5
				// means opening, 4 closing and 3 the content changing.
				if ((int)m.WParam == 5)
				{
					if (((int)m.LParam & (1 << _index)) != 0)
					{
						RaiseOpeningEvent(EventArgs.Empty);
					}
				}
				else if ((int)m.WParam == 4)
				{
					if (((int)m.LParam & (1 << _index)) != 0)
					{
						RaiseClosingEvent(EventArgs.Empty);
					}
				}
				else if ((int)m.WParam == 3 && ((int)m.LParam & (1 << _index)) != 0)
				{
					RaiseContentChangingEvent(EventArgs.Empty);
				}
			}

			public event EventHandler Opening;

			private void RaiseOpeningEvent(EventArgs e)
			{
				if (Opening != null)
				{
					Opening(this, e);
				}
			}

			public event EventHandler Closing;

			private void RaiseClosingEvent(EventArgs e)
			{
				if (Closing != null)
				{
					Closing(this, e);
				}
			}

			private void RaiseContentChangingEvent(EventArgs e)
			{
				if (ContentChanging != null)
				{
					ContentChanging(this, e);
				}
			}

			public event EventHandler ContentChanging;
		}

		internal sealed class ImeCandidateWindowCollection
		{
			private Ime _ime;

			public ImeCandidateWindow this[int index]
			{
				get
				{
					// Returns the registered window for the index, or creates one, which registers
					// itself. Indices out of range reach the constructor and throw there.
					if (index >= 0 && index < _ime._candidateWindows.Length && _ime._candidateWindows[index] != null)
					{
						return _ime._candidateWindows[index];
					}
					return new ImeCandidateWindow(_ime, index);
				}
			}

			public ImeCandidateWindowCollection(Ime device)
			{
				// Only one collection per Ime is allowed, and the Ime's CandidateWindows property
				// creates it lazily.
				if (device._candidateWindowCollection != null)
				{
					throw new Exception("The ImeCandidateWindowCollection of given device have been created.");
				}
				_ime = device;
				_ime._candidateWindowCollection = this;
			}

			internal void ProcessMessage(ref Message m)
			{
				// Only candidate notifications 5, 4 and 3 are handled, the same ones
				// ImeCandidateWindow reacts to.
				if (m.Msg != 642 || ((int)m.WParam != 5 && (int)m.WParam != 4 && (int)m.WParam != 3))
				{
					return;
				}
				List<int> list = new List<int>();
				// Set bits of lParam below four become window indices, for example lParam 5
				// (binary 101) gives 0 and 2. A single event reports them all.
				for (int i = 0; i < _ime._candidateWindows.Length; i++)
				{
					if (((int)m.LParam & (1 << i)) != 0)
					{
						list.Add(i);
					}
				}
				if ((int)m.WParam == 5)
				{
					RaiseCandidateWindowsOpeningEvent(new ImeCandidateWindowsEventArgs(list.ToArray()));
				}
				else if ((int)m.WParam == 4)
				{
					RaiseCandidateWindowsClosingEvent(new ImeCandidateWindowsEventArgs(list.ToArray()));
				}
				else
				{
					RaiseCandidateWindowsContentChangingEvent(new ImeCandidateWindowsEventArgs(list.ToArray()));
				}
			}

			private void RaiseCandidateWindowsOpeningEvent(ImeCandidateWindowsEventArgs e)
			{
				if (CandidateWindowsOpening != null)
				{
					CandidateWindowsOpening(this, e);
				}
			}

			public event ImeCandidateWindowsEventHandler CandidateWindowsOpening;

			private void RaiseCandidateWindowsClosingEvent(ImeCandidateWindowsEventArgs e)
			{
				if (CandidateWindowsClosing != null)
				{
					CandidateWindowsClosing(this, e);
				}
			}

			public event ImeCandidateWindowsEventHandler CandidateWindowsClosing;

			private void RaiseCandidateWindowsContentChangingEvent(ImeCandidateWindowsEventArgs e)
			{
				if (CandidateWindowsContentChanging != null)
				{
					CandidateWindowsContentChanging(this, e);
				}
			}

			public event ImeCandidateWindowsEventHandler CandidateWindowsContentChanging;
		}

		/// <summary>
		/// Adapter registered on an IMessageWindow host in Bidirection mode. It forwards both hooks
		/// to the owning Ime.
		/// </summary>
		private class ImeMessageProcessor : IMessageProcessor
		{
			private Ime _ime;

			public ImeMessageProcessor(Ime device)
			{
				_ime = device;
			}

			public bool PreProcess(ref Message m)
			{
				return _ime.PerProcessMessage(ref m);
			}

			public void PostProcess(ref Message m)
			{
				_ime.PostProcessMessage(ref m);
			}
		}

		/// <summary>
		/// Declared as byte, so each attribute byte read by GetCompositionAttributes casts directly
		/// to a member.
		/// </summary>
		internal enum ImeCompositionAttribute : byte
		{
			Input = 0,
			TargetConverted = 1,
			Converted = 2,
			TargetNotConverted = 3,
			InputError = 4,
			FixedConverted = 5
		}

		internal delegate void ImeCompositionChangedEventHandler(object sender, ImeCompositionChangedEventArgs e);
	}
}

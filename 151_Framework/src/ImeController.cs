/*
 * Wraps the Windows IMM32 input method API for one host window, so callers can drive IME status,
 * composition and candidate lists through managed objects. The controller lazily creates one
 * status window, one composition window and one candidate window collection. Each of these
 * registers itself on the controller and throws if a second is constructed, and candidate windows
 * fill a fixed table of four slots. Most properties open a short-lived ImeContext, check IsValid,
 * call the native function, and fall back to an empty or default value when the context is not
 * valid. Native notifications reach ProcessMessage overrides that turn message codes into events;
 * in bidirectional mode an ImeMessageProcessor is registered with the host to forward messages to
 * the controller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Diagnostics;
using GrapeCity.Framework;
using GrapeCity.Framework.Drawing.Gdi;
// 094's IME layer names the message processor, its host window, the hot keys and the extension mode otherwise.
using IMessageProcessor = GrapeCity.Framework.Spread.InputMan.CellType.Input.IMessageProcessor;
using IMessageProcessorHost = GrapeCity.Framework.Spread.InputMan.CellType.Input.IMessageWindow;
using ImeHotKey = GrapeCity.Framework.Spread.InputMan.CellType.Input.ImeHotKeys;
using ImeExtensionMode = GrapeCity.Framework.Spread.InputMan.CellType.Input.ImeType;

/// <summary>
/// This class wraps up IMM32 API functions, and make ime features (conversion, composition, candidate, etc.)
/// easier to implement.
/// </summary>
internal sealed partial class ImeController : IDisposable
{
	#region Nested types

	/// <summary>
	///     Represents state (open or closed) of IME.
	/// </summary>
	internal enum ImeOpenStatus
	{
		/// <summary>
		///     IME is closed.
		/// </summary>
		Closed = 0,
		/// <summary>
		///     IME is open.
		/// </summary>
		Open = 1,
	}

	/// <summary>
	///     Represents conversion modes of IME.
	/// </summary>
	[Flags()]
	internal enum ImeConversionMode
	{
		/// <summary>
		/// Values mirror the IMM32 IME_CMODE bits. NativeKatakana is Native|Katakana (1|2=3).
		/// Native, Chinese, Hangul, Japanese and Korean all share the value 1, so ToString on a
		/// value of 1 cannot tell them apart. Alphanumeric is 0, meaning no bits are set.
		/// </summary>
		NativeKatakana = 3,
		Alphanumeric = 0,
		Native = 1,
		Chinese = 1,
		Hangul = 1,
		Japanese = 1,
		Korean = 1,
		Katakana = 2,
		FullShape = 8,
		Roman = 16,
		CharCode = 32,
		Hanja = 64,
		SoftKeyboard = 128,
		NoConversion = 256,
		Eudc = 512,
		Symbol = 1024,
	}

	/// <summary>
	///     Represents sentence conversion modes of IME.
	/// </summary>
	[Flags()]
	internal enum ImeSentenceMode2
	{
		/// <summary>
		/// Values mirror the IMM32 IME_SMODE bits and are exchanged as the sentence word of
		/// ImmGetConversionStatus and ImmSetConversionStatus.
		/// </summary>
		None = 0,
		PluralClause = 1,
		SingleConvert = 2,
		Automatic = 4,
		PhrasePredict = 8,
		Conversation = 16,
	}

	/// <summary>
	///     Represents the parts of a composition that changed.
	/// </summary>
	[Flags()]
	internal enum ImeCompositionFlags
	{
		/// <summary>
		/// Values are the IMM32 GCS_ flags. They are passed as the index to ImmGetCompositionString
		/// to choose which part to read, and they arrive as the lParam of WM_IME_COMPOSITION to
		/// tell which parts changed.
		/// </summary>
		ReadingString2 = 1,
		ReadingAttributes2 = 2,
		ReadingClauses2 = 4,
		CompositionString = 8,
		CompositionAttributes = 16,
		CompositionClauses = 32,
		CursorPosition2 = 128,
		DeltaStart2 = 256,
		ResultReadingString2 = 512,
		ResultReadingClauses2 = 1024,
		ResultString2 = 2048,
		ResultClauses2 = 4096,
	}

	#endregion

	/// <summary>
	///     Construct an ImeController instance for given <see cref="IWin32Window.Handle"/>.
	/// </summary>
	/// <param name="window">
	///     Window to enable IME.
	/// </param>
	public ImeController(IWin32Window window) : this(window, ImeExtensionMode.Unidirection)
	{
	}

	/// <summary>
	///     Construct an ImeController instance for given <see cref="IWin32Window.Handle"/> and <see cref="ImeExtensionMode"/>.
	/// </summary>
	/// <param name="window">
	///     Window to enable IME.
	/// </param>
	/// <param name="imeType">
	///     Extension mode of IME.
	/// </param>
	public ImeController(IWin32Window window, ImeExtensionMode imeType)
	{
		// The window is kept for its Handle, which the native calls use. messageProcessor is
		// created even in unidirectional mode, but it is only registered with the host below.
		host = window;
		messageProcessor = new ImeMessageProcessor(this);

		// Bidirectional mode needs both the request and a host that implements
		// IMessageProcessorHost. Otherwise the controller falls back to Unidirection without
		// error, so ImeType reports the mode actually in effect, not the one asked for.
		if (imeType == ImeExtensionMode.Bidirection && window is IMessageProcessorHost)
		{
			_ImeType = ImeExtensionMode.Bidirection;
			(host as IMessageProcessorHost).AddMessageProcessor(messageProcessor);
		}
		else
		{
			_ImeType = ImeExtensionMode.Unidirection;
		}
	}

	#region Fields

	/// <summary>
	/// Host window whose Handle is passed to the IMM32 calls. Dispose casts it back to
	/// IMessageProcessorHost when ImeType is Bidirection, which the constructor only allows for
	/// hosts implementing that interface.
	/// </summary>
	private IWin32Window host;
	private ImeExtensionMode _ImeType;
	private bool disposed = false;
	/// <summary>
	/// Adapter handed to the host in bidirectional mode. The same instance must be passed to
	/// RemoveMessageProcessor in Dispose.
	/// </summary>
	private ImeMessageProcessor messageProcessor;
	/// <summary>
	/// One slot for each candidate list index from 0 to 3. The length also bounds the bit scan of
	/// the WM_IME_NOTIFY lParam in the collection, and it sizes the count buffers (4 bytes per
	/// slot) in ImeCandidateWindow.
	/// </summary>
	private ImeCandidateWindow[] candidateWindowSlots = new ImeCandidateWindow[4];

	/// <summary>
	/// Each of these three is assigned by the matching object's own constructor, not by the
	/// controller. A non-null value makes a second construction throw.
	/// </summary>
	ImeStatusWindow statusWindow = null;
	ImeCompositionWindow compositionWindow = null;
	ImeCandidateWindowCollection candidateWindowCollection = null;
	/// <summary>
	/// Non-null only while Enable is false. It holds the context that detached the IME from the
	/// host, and that context is switched back on before it is disposed.
	/// </summary>
	ImeContext context = null;

	#endregion

	#region Properties

	/// <summary>
	///     Get the extend mode of Ime device.
	/// </summary>
	public ImeExtensionMode ImeType
	{
		get
		{
			return _ImeType;
		}
	}

	/// <summary>
	///     Language of Ime.
	///     The value set to the property will be invalid if you are not the <see cref="Form.ActiveForm"/>.
	/// </summary>
	public InputLanguage Language
	{
		get
		{
			return InputLanguage.CurrentInputLanguage;
		}
		set
		{
			// Assignments made while IsActive is false are dropped without error, so a later get
			// can still return the previous language.
			if (IsActive)
			{
				InputLanguage.CurrentInputLanguage = value;
			}
		}
	}

	/// <summary>
	///     <c>true</c> if user is editing on this ime device, otherwise <c>false</c>.
	/// </summary>
	public bool IsEditing
	{
		get
		{
			// True only when a valid context exists (StatusWindow.Visible) and a composition
			// string is non-empty (CompositionWindow.Visible). Each part queries IMM32 afresh, so
			// the result can change between calls.
			return StatusWindow.Visible && CompositionWindow.Visible;
		}
	}

	/// <summary>
	///     An instance of <see cref="ImeStatusWindow"/> class.
	/// </summary>
	public ImeStatusWindow StatusWindow
	{
		get
		{
			// The ImeStatusWindow constructor stores itself in statusWindow, so the first read
			// creates and caches the instance and every later read returns it. If one is
			// constructed elsewhere first, this getter returns that one.
			return statusWindow == null ? new ImeStatusWindow(this) : statusWindow;
		}
	}

	/// <summary>
	///     An instance of <see cref="ImeCompositionWindow"/> class.
	/// </summary>
	public ImeCompositionWindow CompositionWindow
	{
		get
		{
			// Same lazy pattern as StatusWindow: the ImeCompositionWindow constructor registers
			// itself in compositionWindow.
			return compositionWindow == null ? new ImeCompositionWindow(this) : compositionWindow;
		}
	}

	/// <summary>
	///     An instance of <see cref="ImeCandidateWindowCollection"/> class.
	/// </summary>
	public ImeCandidateWindowCollection CandidateWindows
	{
		get
		{
			// Same lazy pattern: the collection's constructor assigns candidateWindowCollection.
			return candidateWindowCollection == null ? new ImeCandidateWindowCollection(this) : candidateWindowCollection;
		}
	}

	/// <summary>
	///     Enable native ime by setting this property to <c>true</c>, disable it by setting to
	///     <c>false</c>.
	/// </summary>
	/// <remarks>
	///     Disabling native ime is usefull when we doing conversion list by ourselves.
	/// </remarks>
	public bool Enable
	{
		get
		{
			// True while no disabling context is held, so a newly built controller reports
			// enabled.
			return context == null;
		}
		set
		{
			if (value)
			{
				// Re-enabling acts only when a disabling context exists. Assigning true to an
				// enabled controller raises no event.
				if (!Enable)
				{
					// The field is cleared first, so Enable reads true from here on. Switching the
					// context's Enable to true then creates or reuses an IME context and
					// associates it with the host window, and only after that is the wrapper
					// disposed.
					ImeContext fw = context;
					context = null;
					fw.Enable = true;
					fw.Dispose();
					StatusWindow.RaiseStatusChangedEvent(EventArgs.Empty);
				}
			}
			else
			{
				if (!Enable)
				{
					// Disabling again disposes any disabling context already held before a new one
					// replaces it, so only one is kept at a time.
					ImeContext disposing = context;
					context = null;
					disposing.Dispose();
				}
				// Setting the new context's Enable to false releases the host's IME context and
				// associates a null context with the window, which turns native IME off for it.
				// StatusChanged is raised on every false assignment, even a repeated one.
				context = new ImeContext(this);
				context.Enable = false;
				StatusWindow.RaiseStatusChangedEvent(EventArgs.Empty);
			}
		}
	}
	#endregion

	#region ConvertToXXXXList Methods

	/// <summary>
	///     Search candidate string list(s) to convert from reading string to result string(s).
	/// </summary>
	/// <param name="reading">
	///     Reading string to search result string(s) from.
	/// </param>
	/// <returns>
	///     All of result string(s) which are converted from <paramref name="reading"/> by the IME.
	/// </returns>
	public string[] ConvertToConversionList(string reading)
	{
		return ConvertToConversionList(reading, false);
	}

	/// <summary>
	///     Search candidate string list(s) to revert from result string to reading string(s).
	/// </summary>
	/// <param name="result">
	///     Result string to search reading string(s) from.
	/// </param>
	/// <returns>
	///     All of reading string(s) which are reverted from <paramref name="result"/> by the IME.
	/// </returns>
	public string[] ConvertToReverseConversionList(string result)
	{
		return ConvertToConversionList(result, true);
	}

	/// <summary>
	/// Shared worker for both public conversion methods; reverse selects the list direction. The
	/// first ImmGetConversionList call, with a null buffer, returns the byte size of the
	/// CANDIDATELIST. The second call fills an unmanaged buffer of that size, and the entries are
	/// then decoded and de-duplicated. Null or empty input, an invalid context and a non-positive
	/// size all yield an empty array.
	/// </summary>
	private string[] ConvertToConversionList(string reading, bool reverse)
	{
		if (reading == null || reading == string.Empty)
		{
			return new string[0];
		}

		using (ImeContext ctx = new ImeContext(this))
		{
			if (ctx.IsValid)
			{
				int flags = reverse ? 2 : 1; /* GCL_REVERSECONVERSION : GCL_CONVERSION */
				// The calling thread's keyboard layout selects which IME performs the conversion.
				int hkl = NativeMethods.GetKeyboardLayout(0);
				int size = NativeMethods.ImmGetConversionList(hkl, ctx.Handle, reading, IntPtr.Zero, 0, flags);
				if (size <= 0)
				{
					return new string[0];
				}

				IntPtr lpCandList = Marshal.AllocHGlobal(size);
				NativeMethods.ImmGetConversionList(hkl, ctx.Handle, reading, lpCandList, size, flags);
				// read candidate list structure.
				int count = Marshal.ReadInt32(lpCandList, 8);
				// The CANDIDATELIST offsets start at byte 24, 4 bytes each, measured from the
				// buffer start. One extra slot holds the total size, so entry i spans offsets[i]
				// to offsets[i+1]: with count 2, offsets 32 and 40 and size 48, each candidate
				// spans 8 bytes.
				int[] offsets = new int[count + 1];
				for (int i = 0; i < count; ++i)
				{
					offsets[i] = Marshal.ReadInt32(lpCandList, 24 + 4 * i);
				}
				offsets[count] = size; /* a dummy entry to make reading strings easy */
				string[] candidates = new string[count];
				/* read candidates */
				for (int i = 0; i < count; ++i)
				{
					// The span includes the terminator and any padding, so the decoded text is cut
					// at the first '\0' below.
					int length = offsets[i + 1] - offsets[i];
					int offset = offsets[i];

					byte[] rawBuffer = new byte[length];
					for (int j = 0; j < length; ++j)
					{
						rawBuffer[j] = Marshal.ReadByte(lpCandList, offset++);
					}
					// A new decoder for each candidate keeps decoder state from carrying over from
					// one entry to the next.
					Decoder decoder = Encoding.Default.GetDecoder();
					// A char buffer as long as the byte span is enough, since each decoded char
					// uses at least one byte.
					char[] charBuffer = new char[length];
					decoder.GetChars(rawBuffer, 0, length, charBuffer, 0);
					candidates[i] = new string(charBuffer);
					candidates[i] = candidates[i].Substring(0, candidates[i].IndexOf('\0'));
				}
				// Freed once every entry has been copied into managed strings.
				Marshal.FreeHGlobal(lpCandList);

				/* We may have duplicated string in conversion list, eliminate these items */
				List<string> finalList = new List<string>();
				// Duplicates are dropped while each string keeps the position of its first
				// occurrence.
				foreach (string candidate in candidates)
				{
					if (!finalList.Contains(candidate))
					{
						finalList.Add(candidate);
					}
				}

				return finalList.ToArray();
			}
		}

		return new string[0];
	}
	#endregion

	/// <summary>
	///     Send HotKey message to system, it will accept one <see cref="ImeHotKey"/> parameter.
	/// </summary>
	public void SimulateHotKey(ImeHotKey hotKey)
	{
		if (IsActive)
		{
			// Applied only while IsActive. The hot key's integer value is sent for the host
			// window.
			NativeMethods.ImmSimulateHotKey(host.Handle, (int)hotKey);
		}
	}

	private void PostProcessMessage(ref Message m)
	{
	}

	#region IDisposable Members

	public void Dispose()
	{
		// Switching the context back on before disposing it re-associates an IME context with the
		// host, so disposing a disabled controller turns native IME back on for the window.
		if (context != null)
		{
			context.Enable = true;
			context.Dispose();
			context = null;
		}

		// The cast cannot yield null here, because Bidirection is only chosen when the host
		// implements IMessageProcessorHost.
		if (_ImeType == ImeExtensionMode.Bidirection)
		{
			(host as IMessageProcessorHost).RemoveMessageProcessor(messageProcessor);
		}

		disposed = true;
	}

	#endregion

	#region Personal Events

	private void OnStateChanged(EventArgs e)
	{
		if (StateChanged != null)
		{
			StateChanged(this, e);
		}
	}

	public event EventHandler StateChanged;

	private void OnContextChanged(EventArgs e)
	{
		if (ContextChanged != null)
		{
			ContextChanged(this, e);
		}
	}

	public event EventHandler ContextChanged;
	#endregion

	#region Personal Classes

	internal sealed partial class ImeContext : IDisposable
	{
		/// <summary>
		/// Finalizer path for contexts that were never disposed; Dispose(bool) does the release
		/// work.
		/// </summary>
		~ImeContext()
		{
			Dispose(false);
		}

		private ImeController ime;
		/// <summary>
		/// createdContext is an IME context this wrapper made with ImmCreateContext, and
		/// defaultContext is the other handle that Handle can return. ownsContext picks between the
		/// two.
		/// </summary>
		private IntPtr createdContext;
		private IntPtr defaultContext;
		private bool ownsContext = false;
		private bool enabled = true;

		public ImeController Ime
		{
			get
			{
				return ime;
			}
		}

		public IntPtr Handle
		{
			get
			{
				// Returns createdContext once ownsContext is set, otherwise defaultContext. The
				// IMM32 calls in this file are made with this value.
				return ownsContext ? createdContext : defaultContext;
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

		public bool Enable
		{
			get
			{
				return enabled;
			}
			set
			{
				// Does nothing when the host has no window handle yet or the state is unchanged,
				// so repeated assignments do not create or release contexts twice.
				if (ime.host.Handle == IntPtr.Zero || Enable == value)
				{
					return;
				}

				enabled = value;
				if (value)
				{
					// Enabling reuses an existing created context, or else creates one and takes
					// ownership of it. It then associates that context with the host window.
					if (createdContext == IntPtr.Zero)
					{
						createdContext = NativeMethods.ImmCreateContext();
						ownsContext = true;
					}

					NativeMethods.ImmAssociateContext(ime.host.Handle, createdContext);
				}
				else
				{
					// Disabling first releases the current handle for the host. It destroys the
					// context if this wrapper created it; otherwise it sets ownsContext so that
					// Handle switches to createdContext. Finally it associates a null context,
					// which leaves the window without IME input.
					NativeMethods.ImmReleaseContext(ime.host.Handle, Handle);
					if (ownsContext)
					{
						NativeMethods.ImmDestroyContext(createdContext);
						createdContext = IntPtr.Zero;
					}
					else
					{
						ownsContext = true;
					}

					NativeMethods.ImmAssociateContext(ime.host.Handle, IntPtr.Zero);
				}
			}
		}
	}

	internal abstract class ImeWindow
	{
		private ImeController ime;
		/// <summary>
		/// Base for the three native IME window wrappers; it only holds the owning controller.
		/// </summary>
		public ImeWindow(ImeController ime)
		{
			this.ime = ime;
		}

		public ImeController Ime
		{
			get
			{
				return ime;
			}
		}

		/// <summary>
		/// Show and Hide are shortcuts for the Visible setter, so they follow each subclass's
		/// rules; for example, Show on the composition window does nothing.
		/// </summary>
		public void Show()
		{
			Visible = true;
		}

		public void Hide()
		{
			Visible = false;
		}

		public abstract bool Visible
		{
			get;
			set;
		}

		public abstract Point Position
		{
			get;
			set;
		}

		/// <summary>
		/// The default ignores every message; subclasses override it to turn IME notifications into
		/// their events.
		/// </summary>
		internal virtual void ProcessMessage(ref Message m)
		{
		}
	}

	internal sealed class ImeStatusWindow : ImeWindow
	{
		public ImeStatusWindow(ImeController ime) : base(ime)
		{
			// Enforces one status window per controller. Use the controller's StatusWindow
			// property to obtain the shared instance rather than constructing another.
			if (ime.statusWindow != null)
			{
				throw new Exception("Only one ime status window is supported by given ime device.");
			}

			ime.statusWindow = this;
		}

		public override bool Visible
		{
			get
			{
				// Reports only whether a valid context can be obtained, not whether the IME
				// actually draws its status window on screen.
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						return true;
					}
					else
					{
						return false;
					}
				}
			}
			set
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					// The request goes as WM_IME_CONTROL to the host's default IME window, not to
					// the context handle.
					if (ctx.IsValid)
					{
						/* WM_IME_CONTROL, IMC_OPENSTATUSWINDOW : IMC_CLOSESTATUSWINDOW */
						NativeMethods.SendMessage(NativeMethods.ImmGetDefaultIMEWnd(Ime.host.Handle), 0x0283, value ? 0x22 : 0x21, 0);
					}
				}
			}

		}

		public override Point Position
		{
			get
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						// Point.Empty is also returned when no valid context exists, so (0,0) can
						// mean either a real position or no IME.
						NativeTypes.NativePoint p = new NativeTypes.NativePoint();
						NativeMethods.ImmGetStatusWindowPos(ctx.Handle, ref p);
						return new Point(p.X, p.Y);
					}
					return Point.Empty;
				}
			}
			set
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						NativeTypes.NativePoint Pos = new NativeTypes.NativePoint(value.X, value.Y);
						NativeMethods.ImmSetStatusWindowPos(ctx.Handle, ref Pos);
					}
				}
			}
		}

		public ImeOpenStatus Status
		{
			get
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						// The boolean from ImmGetOpenStatus maps to Open or Closed; without a
						// valid context the status reads as Closed.
						return NativeMethods.ImmGetOpenStatus(ctx.Handle) ? ImeOpenStatus.Open : ImeOpenStatus.Closed;
					}
					return ImeOpenStatus.Closed;
				}
			}
			set
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						NativeMethods.ImmSetOpenStatus(ctx.Handle, value == ImeOpenStatus.Open);
					}
				}
			}
		}

		public ImeConversionMode ConversionMode
		{
			get
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						int im = 0, sm = 0;

						NativeMethods.ImmGetConversionStatus(ctx.Handle, ref im, ref sm);
						// The conversion word is cast straight to the flags type, so combined bits
						// such as Native|FullShape (1|8=9) come through unchanged, and unknown
						// bits are kept.
						return (ImeConversionMode)im;
					}
					return ImeConversionMode.Alphanumeric; /* not supported */
				}
			}
			set
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						int im = 0, sm = 0;
						// The current status is read first so that the sentence word sm is written
						// back unchanged and only the conversion word is replaced.
						NativeMethods.ImmGetConversionStatus(ctx.Handle, ref im, ref sm);
						im = (int)value;
						NativeMethods.ImmSetConversionStatus(ctx.Handle, im, sm);
					}
				}
			}
		}

		public ImeSentenceMode2 SentenceMode
		{
			get
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						int im = 0, sm = 0;

						NativeMethods.ImmGetConversionStatus(ctx.Handle, ref im, ref sm);
						// The sentence word from the same call is returned. None stands both for
						// an invalid context and for no bits set.
						return (ImeSentenceMode2)sm;
					}
					return ImeSentenceMode2.None; /* not supported */
				}
			}
			set
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						// The property is looked up on Control by reflection as a non-public
						// static member. If it cannot be found, the sentence mode is still
						// changed, just without the flag.
						PropertyInfo ignoreWMIMEProperty = typeof(Control).GetProperty(ReflectionHelper.GetNewName(ReflectionType.Property, typeof(Control), "IgnoreWmImeNotify"), BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly);
						try
						{
							if (ignoreWMIMEProperty != null)
							{
								// The flag is set only around the native call and cleared in the
								// finally block, so an exception from ImmSetConversionStatus
								// cannot leave it set.
								ignoreWMIMEProperty.SetValue(null, true, null);
							}

							// As in ConversionMode, the conversion word is read and written back
							// unchanged; only the sentence word is replaced.
							int im = 0, sm = 0;

							NativeMethods.ImmGetConversionStatus(ctx.Handle, ref im, ref sm);
							sm = (int)value;
							NativeMethods.ImmSetConversionStatus(ctx.Handle, im, sm);
						}
						finally
						{
							if (ignoreWMIMEProperty != null)
							{
								ignoreWMIMEProperty.SetValue(null, false, null);
							}
						}
					}
				}
			}
		}

		#region Protected Methods

		internal override void ProcessMessage(ref Message m)
		{
			// Notification codes 1, 2, 6, 7 and 8 in wParam each raise one event of this window;
			// other codes are ignored, and the message itself is not altered.
			if (m.Msg == 0x0282) /* WM_IME_NOTIFY */
			{
				int pNotify = (int)m.WParam;
				switch (pNotify)
				{
					case 1:
						OnConversionChanged(EventArgs.Empty);
						break;

					case 2:
						OnShown(EventArgs.Empty);
						break;

					case 6:
						OnSentenceChanged(EventArgs.Empty);
						break;

					case 7:
						OnOpenStatusChanged(EventArgs.Empty);
						break;

					case 8:
						RaiseStatusChangedEvent(EventArgs.Empty);
						break;
				}
			}
		}
		#endregion

		#region Personal Events
		public event EventHandler Shown;

		private void OnShown(EventArgs e)
		{
			if (Shown != null)
			{
				Shown(this, e);
			}
		}

		public event EventHandler ConversionChanged;

		private void OnConversionChanged(EventArgs e)
		{
			if (ConversionChanged != null)
			{
				ConversionChanged(this, e);
			}
		}

		public event EventHandler SentenceChanged;

		private void OnSentenceChanged(EventArgs e)
		{
			if (SentenceChanged != null)
			{
				SentenceChanged(this, e);
			}
		}

		public event EventHandler OpenStatusChanged;

		private void OnOpenStatusChanged(EventArgs e)
		{
			if (OpenStatusChanged != null)
			{
				OpenStatusChanged(this, e);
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
		#endregion
	}

	internal class ImeCharEventArgs : EventArgs
	{
		private char _LatestCharacter;
		private ImeCompositionFlags _Details;

		/// <summary>
		/// Carries the wParam of WM_IME_COMPOSITION as a character and its lParam as the set of
		/// composition parts that changed.
		/// </summary>
		public ImeCharEventArgs(char chr, ImeCompositionFlags details)
		{
			_LatestCharacter = chr;
			_Details = details;
		}

		public char LatestCharacter
		{
			get
			{
				return _LatestCharacter;
			}
		}

		public ImeCompositionFlags Details
		{
			get
			{
				return _Details;
			}
		}
	}
	/// <summary>
	///     Represents information about clause in composition string or
	///     result string.
	/// </summary>
	internal struct ImeClause
	{
		private int start;
		private int length;

		/// <summary>
		/// Clause boundaries given as positions in the string, as produced by GetClausesInternal.
		/// </summary>
		public ImeClause(int nStart, int nLength)
		{
			start = nStart;
			length = nLength;
		}

		public int Start
		{
			get
			{
				return start;
			}
		}

		public int Length
		{
			get
			{
				return length;
			}
		}

		/// <summary>
		///     Get a substring from given <paramref name="str"/>, it starts with
		///     <see cref="Start"/> and with a length <see cref="Length"/>.
		/// </summary>
		/// <param name="str">
		///     A string to get a substring from.
		/// </param>
		/// <returns>
		///     A substring.
		/// </returns>
		public string GetClauseString(string str)
		{
			// Substring throws ArgumentOutOfRangeException when the clause runs past the end of
			// str, so pass the string the clauses were read from.
			return str.Substring(start, length);
		}
	}

	/// <summary>
	///     Class used to get/set status of composition string.
	/// </summary>
	internal sealed class ImeCompositionWindow : ImeWindow
	{
		public ImeCompositionWindow(ImeController ime) : base(ime)
		{
			// Enforces one composition window per controller; obtain it through CompositionWindow.
			if (ime.compositionWindow != null)
			{
				throw new Exception("Only one ime composition window is supported by given ime device.");
			}

			ime.compositionWindow = this;
		}

		public override bool Visible
		{
			get
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						// With a null buffer of size 0, ImmGetCompositionString returns the byte
						// size of the composition string, so any non-zero size counts as visible.
						return NativeMethods.ImmGetCompositionString(ctx.Handle, (int)ImeCompositionFlags.CompositionString, (string)null, 0) != 0;
					}
				}
				return false;
			}
			set
			{
				// Showing cannot be requested from IMM32, so true is ignored. Only false has an
				// effect, cancelling the composition the same way Cancel does.
				if (value)
				{
					return;
				}

				/* IME doesn't support set composition status visible or not, we just can cancel it  by software */
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						NativeMethods.ImmNotifyIME(ctx.Handle, 0x15, 4, 0); /* NI_COMPOSITIONSTR, CPS_CANCEL */
					}
				}
			}
		}

		public override Point Position
		{
			get
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						NativeTypes.COMPOSITIONFORM cf = new NativeTypes.COMPOSITIONFORM();
						// The CurrentPosition of the returned COMPOSITIONFORM is used. Without a
						// valid context, Point.Empty is returned.
						cf.Style = 2; /* CFS_POINT */
						NativeMethods.ImmGetCompositionWindow(ctx.Handle, ref cf);
						return new Point(cf.CurrentPosition.X, cf.CurrentPosition.Y);
					}
					return Point.Empty;
				}
			}
			set
			{
				// Both setters throw; move the window through the PositionWindow overloads.
				throw new NotSupportedException("We are not support this set any more, please use PositionWindow instead");
			}
		}

		public Rectangle WorkArea
		{
			get
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						NativeTypes.COMPOSITIONFORM cf = new NativeTypes.COMPOSITIONFORM();
						cf.Style = 1; /* CFS_RECT */
						NativeMethods.ImmGetCompositionWindow(ctx.Handle, ref cf);
						// Area comes from the same native query. Rectangle.Empty stands for an
						// invalid context.
						return new Rectangle(cf.Area.Left, cf.Area.Top, cf.Area.Width, cf.Area.Height);
					}

					return Rectangle.Empty;
				}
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
				// Counts as floating when neither a position nor an area is reported, which is
				// also the case when no valid context exists.
				return Position == Point.Empty && WorkArea == Rectangle.Empty;
			}
		}

		public bool IsSingleLine
		{
			get
			{
				// Counts as single line when the work area is empty, which includes the case
				// without a valid context.
				return WorkArea.IsEmpty;
			}
		}

		public int CursorPosition
		{
			get
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						// With this flag, ImmGetCompositionString returns the cursor position
						// itself rather than a size. -1 marks an invalid context.
						return NativeMethods.ImmGetCompositionString(ctx.Handle, (int)ImeCompositionFlags.CursorPosition2, (string)null, 0);
					}
				}
				return -1; /* Not supported */
			}
		}

		public int DeltaStart
		{
			get
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						// Like CursorPosition, the position where the composition string starts to
						// change is read directly from the return value.
						return NativeMethods.ImmGetCompositionString(ctx.Handle, (int)ImeCompositionFlags.DeltaStart2, (string)null, 0);
					}
				}
				return -1; /* Not supported */
			}
		}

		public string String
		{
			get
			{
				return GetCompositionStringInternal((int)ImeCompositionFlags.CompositionString);
			}
			set
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						if (value == null)
						{
							value = string.Empty;
						}

						// The length is passed in bytes, two per UTF-16 char, so "abc" gives 3 <<
						// 1 = 6. Null becomes an empty string, and the reading part is left out.
						NativeMethods.ImmSetCompositionString(ctx.Handle, 9 /* SCS_SETSTR */, value, value.Length << 1, (string)null, 0);
					}
				}
			}
		}

		public string ReadingString
		{
			get
			{
				return GetCompositionStringInternal((int)ImeCompositionFlags.ReadingString2);
			}
			set
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						if (value == null)
						{
							value = string.Empty;
						}

						// Mirror of the String setter: only the reading part is passed, with the
						// composition part given as null and 0.
						NativeMethods.ImmSetCompositionString(ctx.Handle, 9 /* SCS_SETSTR */, (string)null, 0, value, value.Length << 1);
					}
				}
			}
		}

		public string ResultString
		{
			get
			{
				return GetCompositionStringInternal((int)ImeCompositionFlags.ResultString2);
			}
		}

		public string ResultReadingString
		{
			get
			{
				return GetCompositionStringInternal((int)ImeCompositionFlags.ResultReadingString2);
			}
		}

		public ImeAttribute[] Attributes
		{
			get
			{
				return GetAttributesInternal((int)ImeCompositionFlags.CompositionAttributes);
			}
		}

		public ImeAttribute[] ReadingAttributes
		{
			get
			{
				return GetAttributesInternal((int)ImeCompositionFlags.ReadingAttributes2);
			}
		}

		public ImeClause[] Clauses
		{
			get
			{
				return GetClausesInternal((int)ImeCompositionFlags.CompositionClauses);
			}
		}

		public ImeClause[] ReadingClauses
		{
			get
			{
				return GetClausesInternal((int)ImeCompositionFlags.ReadingClauses2);
			}
		}

		public ImeClause[] ResultClauses
		{
			get
			{
				return GetClausesInternal((int)ImeCompositionFlags.ResultClauses2);
			}
		}

		public ImeClause[] ResultReadingClauses
		{
			get
			{
				return GetClausesInternal((int)ImeCompositionFlags.ResultReadingClauses2);
			}
		}

		/// <summary>
		/// A default form has Style 0 (CFS_DEFAULT), which hands placement of the composition
		/// window back to the IME.
		/// </summary>
		public void Float()
		{
			using (ImeContext ctx = new ImeContext(Ime))
			{
				if (ctx.IsValid)
				{
					NativeTypes.COMPOSITIONFORM cf = new NativeTypes.COMPOSITIONFORM();
					NativeMethods.ImmSetCompositionWindow(ctx.Handle, ref cf);
				}
			}
		}

		/// <summary>
		/// Two-call pattern: a null buffer returns the byte length, then a string buffer is filled.
		/// A zero length and an invalid context both give an empty string.
		/// </summary>
		private string GetCompositionStringInternal(int index)
		{
			using (ImeContext ctx = new ImeContext(Ime))
			{
				if (ctx.IsValid)
				{
					int length = NativeMethods.ImmGetCompositionString(ctx.Handle, index, (string)null, 0);
					if (length == 0)
					{
						return string.Empty;
					}

					// The buffer has length + 1 chars, at least as many as the bytes requested,
					// and starts filled with '\0'. Unused tail chars stay '\0' and are removed by
					// TrimEnd, which also removes any '\0' at the end of the real text.
					string buffer = new string('\0', length + 1);
					NativeMethods.ImmGetCompositionString(ctx.Handle, index, buffer, length);
					return buffer.TrimEnd('\0');
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Attributes come one byte per character of the matching string, each cast to
		/// ImeAttribute; a 4-byte reply gives four entries. A zero size and an invalid context both
		/// give an empty array.
		/// </summary>
		private ImeAttribute[] GetAttributesInternal(int index)
		{
			using (ImeContext ctx = new ImeContext(Ime))
			{
				if (ctx.IsValid)
				{
					int unitSize = Marshal.SizeOf(typeof(byte));
					int retSize = NativeMethods.ImmGetCompositionString(ctx.Handle, index, IntPtr.Zero, 0);
					if (retSize == 0)
					{
						return new ImeAttribute[0];
					}

					IntPtr attribPtr = Marshal.AllocHGlobal(unitSize * retSize);
					NativeMethods.ImmGetCompositionString(ctx.Handle, index, attribPtr, retSize);
					ImeAttribute[] ret = new ImeAttribute[retSize];
					for (int i = 0; i < retSize; ++i)
					{
						ret[i] = (ImeAttribute)(Marshal.ReadByte(attribPtr, unitSize * i));
					}

					Marshal.FreeHGlobal(attribPtr);
					return ret;
				}
			}
			return new ImeAttribute[0];
		}

		/// <summary>
		/// Clause data is an array of 32-bit boundaries, and n boundaries make n - 1 clauses. For
		/// example, a 12-byte reply gives count 3, and boundaries 0, 2 and 5 become clauses (0, 2)
		/// and (2, 3). A reply holding one boundary gives an empty array.
		/// </summary>
		private ImeClause[] GetClausesInternal(int index)
		{
			using (ImeContext ctx = new ImeContext(Ime))
			{
				if (ctx.IsValid)
				{
					int unitSize = Marshal.SizeOf(typeof(int));
					int retSize = NativeMethods.ImmGetCompositionString(ctx.Handle, index, IntPtr.Zero, 0);
					if (retSize == 0)
					{
						return new ImeClause[0];
					}

					IntPtr buffer = Marshal.AllocHGlobal(retSize);
					NativeMethods.ImmGetCompositionString(ctx.Handle, index, buffer, retSize);
					int count = retSize / unitSize;
					// Each clause runs from one boundary to the next, so start carries the
					// previous end through the loop.
					ImeClause[] ret = new ImeClause[count - 1];
					int start = Marshal.ReadInt32(buffer);
					for (int i = 1; i < count; ++i)
					{
						int end = Marshal.ReadInt32(buffer, unitSize * i);
						ret[i - 1] = new ImeClause(start, end - start);
						start = end;
					}

					Marshal.FreeHGlobal(buffer);
					return ret;
				}
			}
			return new ImeClause[0];
		}

		#region Converting Methods (Revert, Complete, Convert, Cancel)

		/// <summary>
		///     Cancel current converting composition string and revert it
		///     back, no result string is generated for doing this.
		/// </summary>
		public void Cancel()
		{
			// Cancel, Complete, Convert and Revert each send one composition notification and do
			// nothing when no valid context exists.
			using (ImeContext ctx = new ImeContext(Ime))
			{
				if (ctx.IsValid)
				{
					NativeMethods.ImmNotifyIME(ctx.Handle, 0x15, 4, 0); /* NI_COMPOSITIONSTR, CPS_CANCEL */
				}
			}
		}

		/// <summary>
		///     Complete current composition string, and result string will be generated,
		///     it sends application the result string even if native ime in middle of
		///     conversion.
		/// </summary>
		public void Complete()
		{
			using (ImeContext ctx = new ImeContext(Ime))
			{
				if (ctx.IsValid)
				{
					NativeMethods.ImmNotifyIME(ctx.Handle, 0x15, 1, 0); /* NI_COMPOSITIONSTR, CPS_COMPLETE */
				}
			}
		}

		/// <summary>
		///     Convert current composition string.
		/// </summary>
		public void Convert()
		{
			using (ImeContext ctx = new ImeContext(Ime))
			{
				if (ctx.IsValid)
				{
					NativeMethods.ImmNotifyIME(ctx.Handle, 0x15, 2, 0); /* NI_COMPOSITIONSTR, CPS_CONVERT */
				}
			}
		}

		/// <summary>
		///     Revert current composition string.
		/// </summary>
		public void Revert()
		{
			using (ImeContext ctx = new ImeContext(Ime))
			{
				if (ctx.IsValid)
				{
					NativeMethods.ImmNotifyIME(ctx.Handle, 0x15, 3, 0); /* NI_COMPOSITIONSTR, CPS_REVERT */
				}
			}
		}
		#endregion

		#region Logical Font Methods

		/// <summary>
		///     Gets or sets the Win32 logical font information of the composition.
		/// </summary>
		public FontBuilder LogicalFont
		{
			get
			{
				// Returns null when there is no valid context or ImmGetCompositionFont reports
				// failure. Assigning null is ignored.
				using (ImeContext ctx = new ImeContext(Ime))
				{
					NativeTypes.LOGFONT info = new NativeTypes.LOGFONT();
					if (ctx.IsValid && NativeMethods.ImmGetCompositionFont(ctx.Handle, ref info))
					{
						return FontBuilder.FromNative(info);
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

				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						NativeTypes.LOGFONT info = FontBuilder.ToNative(value);
						NativeMethods.ImmSetCompositionFont(ctx.Handle, ref info);
					}
				}
			}
		}
		#endregion

		/// <summary>
		///     Determine whether current ime is support to revert a result string back to reading
		///     string.
		/// </summary>
		/// <returns>
		///     <c>true</c> if current reconversion support by ime, otherwise <c>false</c>.
		/// </returns>
		public bool CanReconvert()
		{
			// Asks the IME behind the current thread's keyboard layout which
			// ImmSetCompositionString capabilities it supports.
			int CmissMode = NativeMethods.ImmGetProperty(new IntPtr(NativeMethods.GetKeyboardLayout(0)), 0x14); /* IGP_SETCOMPSTR */
			// Reconversion is refused only when capability bits are reported but bit 4 is missing;
			// a reply of 0 is treated as supported. For example, 0, 4 and 7 give true, while 3
			// gives false.
			if (CmissMode != 0 && (CmissMode & 4) != 4) /* SCS_CAP_SETRECONVERTSTRING */
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		///     Revert given result string into reading string, reconvert result string
		///     later.
		/// </summary>
		/// <param name="result">
		///     Result string to reconvert from.
		/// </param>
		public bool Reconvert(string result)
		{
			// Returns false without touching the IME when reconversion is unsupported, or when the
			// text is null, empty, or exactly "\r\n" or "\t".
			if (CanReconvert() == false)
			{
				return false;
			}

			if (result == null || result.Length == 0 || result == "\r\n" || result == "\t")
			{
				return false;
			}

			using (ImeContext ctx = new ImeContext(Ime))
			{
				if (ctx.IsValid)
				{
					NativeTypes.RECONVERTSTRING rs = new NativeTypes.RECONVERTSTRING();
					int slen = result.Length;
					// The buffer is a RECONVERTSTRING header followed by the UTF-16 text.
					// dwStrOffset is the header size, dwSize adds two bytes per char, and the
					// composition part covers the whole text from offset 0. For "abc" with a
					// header of H bytes, dwSize is H + 6.
					int ssize = Marshal.SizeOf<NativeTypes.RECONVERTSTRING>(rs);
					rs.dwSize = ssize + slen * 2;
					rs.dwVersion = 0;
					rs.dwStrLen = rs.dwCompStrLen = slen;
					rs.dwStrOffset = ssize;
					rs.dwCompStrOffset = rs.dwTargetStrLen = 0;
					rs.dwTargetStrOffset = 0;

					// The header is copied to the start of the unmanaged block, and the text is
					// written after it.
					IntPtr mem = Marshal.AllocHGlobal(rs.dwSize);
					Marshal.StructureToPtr(rs, mem, true);

					/* Write reconvert string to buffer */
					char[] chars = result.ToCharArray();
					for (int i = 0; i < chars.Length; ++i)
					{
						char c = chars[i];
						// Each char is stored as a 16-bit value at ssize, which then advances by
						// 2, so for "abc" the chars land at H, H + 2 and H + 4.
						Marshal.WriteInt16(mem, ssize, c);
						ssize += 2;
					}

					// The query call goes first with the same buffer so the IME can adjust the
					// structure before the set call. Only the set call's result is returned.
					NativeMethods.ImmSetCompositionString(ctx.Handle, 0x20000 /* SCS_QUERYRECONVERTSTRING */, mem, rs.dwSize, IntPtr.Zero, 0);
					bool ret = NativeMethods.ImmSetCompositionString(ctx.Handle, 0x10000 /* SCS_SETRECONVERTSTRING */, mem, rs.dwSize, IntPtr.Zero, 0);
					Marshal.FreeHGlobal(mem);
					return ret;
				}
			}
			return false;
		}

		#region Personal Events
		internal override void ProcessMessage(ref Message m)
		{
			switch (m.Msg)
			{
				// Start raises CompositionStarted and then CompositionStateChanged. End raises
				// CompositionUpdated before CompositionEnded, so update handlers run before the
				// end notice.
				case 0x010D: /* WM_IME_STARTCOMPOSITION */
					OnCompositionStarted(EventArgs.Empty);
					OnCompositionStateChanged(EventArgs.Empty);
					break;

				case 0x010E: /* WM_IME_ENDCOMPOSITION */
					OnCompositionUpdated(EventArgs.Empty);
					OnCompositionEnded(EventArgs.Empty);
					break;

				case 0x010F: /* WM_IME_COMPOSITION */
					// wParam carries the latest character, truncated to 16 bits by the cast, and
					// lParam carries the GCS flags of the changed parts.
					OnCharacterComposed(new ImeCharEventArgs((char)(int)m.WParam, (ImeCompositionFlags)(int)m.LParam));
					break;

				case 0x0284: /* WM_IME_COMPOSITIONFULL */
					OnCompositionNotified(EventArgs.Empty);
					break;
			}
		}

		public event EventHandler CompositionStarted;

		private void OnCompositionStarted(EventArgs e)
		{
			if (CompositionStarted != null)
			{
				CompositionStarted(this, e);
			}
		}

		public event EventHandler CompositionEnded;

		private void OnCompositionEnded(EventArgs e)
		{
			if (CompositionEnded != null)
			{
				CompositionEnded(this, e);
			}
		}

		private void OnCompositionStateChanged(EventArgs e)
		{
			if (CompositionStateChanged != null)
			{
				CompositionStateChanged(this, e);
			}
		}

		public event EventHandler CompositionStateChanged;

		private void OnCompositionUpdated(EventArgs e)
		{
			if (CompositionUpdated != null)
			{
				CompositionUpdated(this, e);
			}
		}

		public event EventHandler CompositionUpdated;

		private void OnCompositionNotified(EventArgs e)
		{
			if (CompositionNotified != null)
			{
				CompositionNotified(this, e);
			}
		}

		public event EventHandler CompositionNotified;

		private void OnCharacterComposed(ImeCharEventArgs e)
		{
			if (CharacterComposed != null)
			{
				CharacterComposed(this, e);
			}
		}

		public event ImeCharEventHandler CharacterComposed;
		#endregion

		/// <summary>
		///		Move current Composition Window to given <paramref name="pt"/>.
		/// </summary>
		/// <param name="pt">
		///		New position (client coords) of composition window.
		/// </param>
		public void PositionWindow(Point pt)
		{
			using (ImeContext ctx = new ImeContext(Ime))
			{
				if (ctx.IsValid)
				{
					NativeTypes.COMPOSITIONFORM cf = new NativeTypes.COMPOSITIONFORM();
					// Point style places the composition window at pt in client coordinates and
					// leaves the work area unset.
					cf.CurrentPosition = new NativeTypes.NativePoint(pt.X, pt.Y);
					cf.Style = 2; /* CFS_POINT */
					NativeMethods.ImmSetCompositionWindow(ctx.Handle, ref cf);
				}
			}
		}

		/// <summary>
		///		Move current Composition Window which is non-floating to given <paramref name="pt"/>
		///		and resize its work area into given <paramref name="window"/>.
		/// </summary>
		/// <param name="pt">
		///		New position (client coords) of composition window.
		/// </param>
		/// <param name="window">
		///		Composition window(work area) in client coords to resize into.
		/// </param>
		public void PositionWindow(Point pt, Rectangle window)
		{
			using (ImeContext ctx = new ImeContext(Ime))
			{
				if (ctx.IsValid)
				{
					NativeTypes.COMPOSITIONFORM cf = new NativeTypes.COMPOSITIONFORM();
					cf.CurrentPosition = new NativeTypes.NativePoint(pt.X, pt.Y);
					// Rect style sends both the position and the work area, so the IME keeps the
					// composition inside window.
					cf.Style = 1; /* CFS_RECT */
					cf.Area = new NativeTypes.RECT(window);
					NativeMethods.ImmSetCompositionWindow(ctx.Handle, ref cf);
				}
			}
		}
	}

	/// <summary>
	///     Handles a character composed by the IME.
	/// </summary>
	internal delegate void ImeCharEventHandler(object sender, ImeCharEventArgs e);

	/// <summary>
	/// Values mirror the IMM32 ATTR_ codes, one for each character of a composition or reading
	/// string.
	/// </summary>
	internal enum ImeAttribute : byte
	{
		Input = 0,
		TargetConverted = 1,
		Converted = 2,
		TargetNotConverted = 3,
		InputError = 4,
		FixedConverted = 5,
	}

	/// <summary>
	/// Values mirror the IMM32 IME_CAND_ styles, as read from the dwStyle field of a candidate
	/// list.
	/// </summary>
	internal enum ImeCandidateStyle
	{
		Unknown = 0,
		Reading = 1,
		Code = 2,
		Meaning = 3,
		Radical = 4,
		Stroke = 5,
	}

	/// <summary>
	///     This class represents a candidate list of a candidate window.
	/// </summary>
	internal sealed class ImeCandidateList
	{
		/// <summary>
		///		Represents a empty <see cref="ImeCandidateList"/> object.
		/// </summary>
		public static readonly ImeCandidateList Empty = new ImeCandidateList(ImeCandidateStyle.Unknown, null);

		private ImeCandidateStyle _Style;

		/// <summary>
		/// candidate may be null, as it is in Empty; Count then reports 0 and the indexer throws.
		/// </summary>
		public ImeCandidateList(ImeCandidateStyle style, string[] candidate)
		{
			_Style = style;
			_candidates = candidate;
		}

		public ImeCandidateStyle Style
		{
			get
			{
				return _Style;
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
				// A null array throws ArgumentOutOfRangeException; an index outside a real array
				// throws from the array access instead.
				if (_candidates == null)
				{
					throw new ArgumentOutOfRangeException();
				}

				return _candidates[index];
			}
		}

		/// <summary>
		/// Public field shared with callers. Count and the indexer read it on every call, so any
		/// replacement is seen immediately.
		/// </summary>
		public string[] _candidates;
	}

	/// <summary>
	///     This class represents native ime candidate window. Given create a native ime candidate
	///     window instance, we can position/hide/show native candidate window; by the way, we can
	///     get/set update status of candidate list from candidate windows.
	/// </summary>
	internal sealed class ImeCandidateWindow : ImeWindow
	{
		private int _Index;

		/// <summary>
		/// The index must lie between 0 and 3: any other index fails on the slot array, and an
		/// occupied slot throws. Reuse windows through CandidateWindows.
		/// </summary>
		public ImeCandidateWindow(ImeController ime, int index) : base(ime)
		{
			_Index = index;
			if (ime.candidateWindowSlots[index] != null)
			{
				throw new Exception("This ime candidate window has been created.");
			}

			ime.candidateWindowSlots[index] = this;
		}

		public int Index
		{
			get
			{
				return _Index;
			}
		}

		public override Point Position
		{
			get
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						// Index and Style are set on the query form, and its CurrentPosition is
						// returned. Point.Empty is returned when no valid context exists.
						NativeTypes.CANDIDATEFORM cdd = new NativeTypes.CANDIDATEFORM();
						cdd.Index = _Index;
						cdd.Style = 0x40; /* CFS_CANDIDATEPOS */
						NativeMethods.ImmGetCandidateWindow(ctx.Handle, _Index, ref cdd);
						return new Point(cdd.CurrentPosition.X, cdd.CurrentPosition.Y);
					}
					return Point.Empty;
				}
			}
			set
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						NativeTypes.CANDIDATEFORM cdf = new NativeTypes.CANDIDATEFORM();
						cdf.Index = _Index;
						cdf.Style = 0x40; /* CFS_CANDIDATEPOS */
						cdf.CurrentPosition = new NativeTypes.NativePoint(value.X, value.Y);
						// Writes a CFS_CANDIDATEPOS form for this list index, placing its
						// candidate window at value.
						NativeMethods.ImmSetCandidateWindow(ctx.Handle, ref cdf);
					}
				}
			}
		}

		public override bool Visible
		{
			get
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						// One int holds the number of candidate lists; the list is closed when
						// that number does not reach past this window's index.
						IntPtr counters = Marshal.AllocHGlobal(4 * Ime.candidateWindowSlots.Length);
						NativeMethods.ImmGetCandidateListCount(ctx.Handle, counters);
						// For example, with 2 open lists, indices 0 and 1 report visible while 2
						// and 3 report hidden.
						int selOffset = Marshal.ReadInt32(counters) > _Index ? 1 : 0;
						Marshal.FreeHGlobal(counters);
						return selOffset != 0;
					}

					return false;
				}
			}
			set
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					// Open or close is requested for this list index only.
					if (ctx.IsValid)
					{
						/* NI_OPENCANDIDATE : NI_CLOSECANDIDATE */
						NativeMethods.ImmNotifyIME(ctx.Handle, value ? 0x10 : 0x11, _Index, 0);
					}
				}
			}
		}

		public ImeCandidateList Candidates
		{
			get
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						IntPtr counter = Marshal.AllocHGlobal(4 * Ime.candidateWindowSlots.Length);
						// The return value is the byte size needed for all candidate lists. It
						// sizes the buffer below, even though only this index is read.
						int count = NativeMethods.ImmGetCandidateListCount(ctx.Handle, counter);
						int selOffset = Marshal.ReadInt32(counter) > _Index ? 1 : 0;
						Marshal.FreeHGlobal(counter);
						if (selOffset == 0)
						{
							return ImeCandidateList.Empty;
						}

						IntPtr buffer = Marshal.AllocHGlobal(count);
						NativeMethods.ImmGetCandidateList(ctx.Handle, _Index, buffer, count);

						// Walks the CANDIDATELIST header: skip dwSize, read dwStyle at 4 and
						// dwCount at 8, then skip dwSelection, dwPageStart and dwPageSize to reach
						// the offset table at 24.
						int offset = 0;
						offset += 4;
						ImeCandidateStyle style = (ImeCandidateStyle)(Marshal.ReadInt32(buffer, offset));
						offset += 4;
						int cand = Marshal.ReadInt32(buffer, offset);
						offset += 4;
						offset += 4;
						offset += 4;
						offset += 4;

						string[] candidates = new string[cand];
						for (int i = 0; i < cand; ++i)
						{
							// Each offset is relative to the buffer start. The strings are read as
							// null-terminated ANSI text and copied before the buffer is freed.
							IntPtr ptrCand = IntPtr.Add(buffer, Marshal.ReadInt32(buffer, offset));
							offset += 4;

							candidates[i] = Marshal.PtrToStringAnsi(ptrCand);
						}

						Marshal.FreeHGlobal(buffer);
						return new ImeCandidateList(style, candidates);
					}
				}
				return ImeCandidateList.Empty;
			}
		}

		/// <summary>
		/// Each getter of PageStart, PageSize and SelectedCandidateIndex performs a full native
		/// retrieval and discards the other two values.
		/// </summary>
		public int PageStart
		{
			get
			{
				int pageStart, pageSize, index;
				RetrieveCandListEx(out pageStart, out pageSize, out index);
				return pageStart;
			}
			set
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						// The setters send their value as the notification's value argument, with
						// this window's index as the list index.
						NativeMethods.ImmNotifyIME(ctx.Handle, 0x16 /* NI_SETCANDIDATE_PAGESTART */, _Index, value);
					}
				}
			}
		}

		public int PageSize
		{
			get
			{
				int pageStart, pageSize, index;
				RetrieveCandListEx(out pageStart, out pageSize, out index);
				return pageSize;
			}
			set
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						NativeMethods.ImmNotifyIME(ctx.Handle, 0x17 /* NI_SETCANDIDATE_PAGESIZE */, _Index, value);
					}
				}
			}
		}

		public int SelectedCandidateIndex
		{
			get
			{
				int pageStart, pageSize, index;
				RetrieveCandListEx(out pageStart, out pageSize, out index);
				return index;
			}
			set
			{
				using (ImeContext ctx = new ImeContext(Ime))
				{
					if (ctx.IsValid)
					{
						NativeMethods.ImmNotifyIME(ctx.Handle, 0x12 /* NI_SELECTCANDIDATESTR */, _Index, value);
					}
				}
			}
		}

		/// <summary>
		/// The defaults of -1, -1 and 0 stay in place when no valid context exists or this list is
		/// not open. Otherwise it reads the same header as Candidates, taking dwSelection at 12,
		/// dwPageStart at 16 and dwPageSize at 20.
		/// </summary>
		private void RetrieveCandListEx(out int pageStart, out int pageSize, out int selection)
		{
			selection = -1;
			pageStart = -1;
			pageSize = 0;
			using (ImeContext ctx = new ImeContext(Ime))
			{
				if (ctx.IsValid)
				{
					IntPtr counter = Marshal.AllocHGlobal(4 * Ime.candidateWindowSlots.Length);
					int count = NativeMethods.ImmGetCandidateListCount(ctx.Handle, counter);
					int selOffset = Marshal.ReadInt32(counter) > _Index ? 1 : 0;
					Marshal.FreeHGlobal(counter);
					if (selOffset == 0)
					{
						return;
					}

					IntPtr buffer = Marshal.AllocHGlobal(count);
					NativeMethods.ImmGetCandidateList(ctx.Handle, _Index, buffer, count);

					int offset = 0;
					offset += 4;
					offset += 4;
					offset += 4;
					selection = Marshal.ReadInt32(buffer, offset);
					offset += 4;
					pageStart = Marshal.ReadInt32(buffer, offset);
					offset += 4;
					pageSize = Marshal.ReadInt32(buffer, offset);
					offset += 4;
					Marshal.FreeHGlobal(buffer);
				}
			}
		}

		#region Protected Methods

		internal override void ProcessMessage(ref Message m)
		{
			if (m.Msg == 0x0282) /* WM_IME_NOTIFY */
			{
				int pNotify = (int)m.WParam;
				switch (pNotify)
				{
					case 5: /* IMN_OPENCANDIDATE */
						// lParam is a bit mask of list indices, and this window reacts only when
						// bit _Index is set. For example, lParam 5 (binary 101) concerns windows 0
						// and 2.
						if (((int)m.LParam & (1 << _Index)) != 0)
						{
							OnCandidateShown(EventArgs.Empty);
						}

						break;

					case 4: /* IMN_CLOSECANDIDATE */
						if (((int)m.LParam & (1 << _Index)) != 0)
						{
							OnCandidateHidden(EventArgs.Empty);
						}

						break;

					case 3: /* IMN_CHANGECANDIDATE */
						if (((int)m.LParam & (1 << _Index)) != 0)
						{
							OnCandidateClicked(EventArgs.Empty);
						}

						break;
				}
			}
		}
		#endregion

		#region Personal Events
		public event EventHandler CandidateShown;

		private void OnCandidateShown(EventArgs e)
		{
			if (CandidateShown != null)
			{
				CandidateShown(this, e);
			}
		}

		public event EventHandler CandidateHidden;

		private void OnCandidateHidden(EventArgs e)
		{
			if (CandidateHidden != null)
			{
				CandidateHidden(this, e);
			}
		}

		private void OnCandidateClicked(EventArgs e)
		{
			if (CandidateClicked != null)
			{
				CandidateClicked(this, e);
			}
		}

		public event EventHandler CandidateClicked;
		#endregion
	}

	internal class ImeCandidateIndicesEventArgs : EventArgs
	{
		private int[] _Indices;

		public ImeCandidateIndicesEventArgs(int[] indices)
		{
			// Null indices become an empty array, so Indices is never null.
			if (indices == null)
			{
				_Indices = new int[0];
			}
			else
			{
				_Indices = indices;
			}
		}

		public int[] Indices
		{
			get
			{
				return _Indices;
			}
		}
	}

	internal delegate void ImeCandidateIndicesEventHandler(object sender, ImeCandidateIndicesEventArgs e);

	/// <summary>
	///     Collection of ImeCandidateWindow.
	/// </summary>
	internal sealed class ImeCandidateWindowCollection
	{
		private ImeController ime;

		public ImeCandidateWindowCollection(ImeController ime)
		{
			// Enforces one collection per controller; obtain it through CandidateWindows.
			if (ime.candidateWindowCollection != null)
			{
				throw new Exception("The ImeCandidateWindowCollection of given device have been created.");
			}

			this.ime = ime;
			this.ime.candidateWindowCollection = this;
		}
		public ImeCandidateWindow this[int index]
		{
			get
			{
				// Existing windows are returned from their slot; otherwise a new window is built,
				// which registers itself. An index outside 0 to 3 throws from the slot array
				// inside that constructor.
				if (index >= 0 && index < ime.candidateWindowSlots.Length && ime.candidateWindowSlots[index] != null)
				{
					return ime.candidateWindowSlots[index];
				}
				else
				{
					return new ImeCandidateWindow(ime, index);
				}
			}
		}

		#region Process Message

		internal void ProcessMessage(ref Message m)
		{
			if (m.Msg == 0x0282) /* WM_IME_NOTIFY */
			{
				/* IMN_OPENCANDIDATE, IMN_CLOSECANDIDATE, IMN_CHANGECANDIDATE */
				if ((int)m.WParam == 5 || (int)m.WParam == 4 || (int)m.WParam == 3)
				{
					// Collects the set bits of lParam among the four slots in ascending order, so
					// lParam 3 yields indices 0 and 1. Bits above the slot count are ignored.
					System.Collections.Generic.List<int> indexs = new System.Collections.Generic.List<int>();
					for (int i = 0; i < ime.candidateWindowSlots.Length; ++i)
					{
						if (((int)m.LParam & (1 << i)) != 0)
						{
							indexs.Add(i);
						}
					}

					// wParam 5 raises CandidatesShown, 4 raises CandidatesHidden and 3 raises
					// CandidatesUpdated, each with the same index array.
					if ((int)m.WParam == 5)
					{
						OnCandidatesShown(new ImeCandidateIndicesEventArgs(indexs.ToArray()));
					}
					else if ((int)m.WParam == 4)
					{
						OnCandidatesHidden(new ImeCandidateIndicesEventArgs(indexs.ToArray()));
					}
					else
					{
						OnCandidatesUpdated(new ImeCandidateIndicesEventArgs(indexs.ToArray()));
					}
				}
			}
		}

		private void OnCandidatesShown(ImeCandidateIndicesEventArgs e)
		{
			if (CandidatesShown != null)
			{
				CandidatesShown(this, e);
			}
		}

		public event ImeCandidateIndicesEventHandler CandidatesShown;

		private void OnCandidatesHidden(ImeCandidateIndicesEventArgs e)
		{
			if (CandidatesHidden != null)
			{
				CandidatesHidden(this, e);
			}
		}

		public event ImeCandidateIndicesEventHandler CandidatesHidden;

		private void OnCandidatesUpdated(ImeCandidateIndicesEventArgs e)
		{
			if (CandidatesUpdated != null)
			{
				CandidatesUpdated(this, e);
			}
		}

		public event ImeCandidateIndicesEventHandler CandidatesUpdated;
		#endregion
	}

	/// <summary>
	///     Implement IMessageProcessor, used to process messages from native ime.
	/// </summary>
	private class ImeMessageProcessor : IMessageProcessor
	{
		/// <summary>
		/// Bridge given to the host in bidirectional mode. It forwards each message to the
		/// controller's pre-processing and post-processing methods.
		/// </summary>
		private ImeController ime;
		public ImeMessageProcessor(ImeController ime)
		{
			this.ime = ime;
		}

		public bool PreProcess(ref Message m)
		{
			// The controller's return value is passed straight back to the host.
			return ime.PreProcessMessage(ref m);
		}

		public void PostProcess(ref Message m)
		{
			ime.PostProcessMessage(ref m);
		}
	}
	#endregion
}

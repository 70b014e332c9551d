/*
 * Attaches per-control IME settings to WinForms controls as designer extender properties and
 * applies them while a registered control holds focus. The settings covered are sentence mode,
 * reading-string output, kana mode, event raising and input scope. Each setting lives in an
 * ExtendedPropertiesData entry in _data, and adding an entry also hooks the control's focus
 * events. On GotFocus, one Ime device is rebuilt and bound to the focused control through
 * _virtualWindow, and the resolved sentence mode and input scope are applied. When a composition
 * finishes, the reading string is converted and written to a target, and the ResultString event is
 * raised through a posted message. An entry that returns to all-default values is removed, which
 * also unhooks the control's events.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Drawing;

using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using GrapeCity.Win.Core;
using GrapeCity.Win.Text;
using GrapeCity.Win.Text.Filters;
using GrapeCity.Win.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Input;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Framework.Input;
using InputScopeNameValue = FarPoint.Win.InputScopeNameValue;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
/// <summary>
/// <para>Control IME.</para>
/// </summary>
[ToolboxBitmap(typeof(GcIme), "GcIme.png")]
[ProvideProperty("ImeSentenceMode", typeof(Control))]
[ProvideProperty("ReadingStringOutput", typeof(Control))]
[ProvideProperty("KanaMode", typeof(Control))]
[ProvideProperty("CausesImeEvent", typeof(Control))]
[ProvideProperty("InputScope", typeof(Control))]
[Designer("GrapeCity.Win.Spread.InputMan.CellType.Design.InputManComponentDesigner, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457")]
[SRDescription("ToolboxItemDescription.GcIme")]
internal sealed partial class GcIme : Component, IExtenderProvider
{
	/// <summary>
	/// Only builds the wrapper and its message processor; no control is hooked until one of the Set
	/// methods adds an entry.
	/// </summary>
	public GcIme()
	{
		InitializeComponent();
	}

	/// <summary>
	/// The two parameters only tell this overload apart; construction goes on only if the calling
	/// assembly passes the authorization check, otherwise AuthenticationException is thrown.
	/// </summary>
	internal GcIme(object dummy1, object dummy2)
	{
		if (!CodeAccessAuthorization.IsAuthorizationAssembly(Assembly.GetCallingAssembly()))
			throw new System.Security.Authentication.AuthenticationException();

		InitializeComponent();
	}

	/// <summary>
	/// The wrapper must exist before the processor is added, because InputScopeMessageProcessor
	/// reads _owner._virtualWindow whenever it handles a message.
	/// </summary>
	private void InitializeComponent()
	{
		_virtualWindow = new ImeWindowWrapper(this);
		var msgProc = new InputScopeMessageProcessor(this);
		((IMessageWindow)_virtualWindow).AddMessageProcessor(msgProc);
	}

	/// <summary>
	/// <para>Determines whether IME is active.</para>
	/// </summary>
	public static bool IsActive
	{
		// GetKeyboardLayout(0) gives the keyboard layout of the calling thread, and ImmIsIME
		// reports whether that layout is an IME, so the result does not depend on any control.
		get { return UnsafeNativeMethods.ImmIsIME(new IntPtr(UnsafeNativeMethods.GetKeyboardLayout(0))); }
	}

	/// <summary>
	/// <para>Determines whether IME is installed.</para>
	/// </summary>
	/// <param name="handle">A control handle</param>
	/// <returns><see langword="true"/> if the IME is installed; otherwise, <see langword="false"/>.</returns>
	public static bool HasImeSupport(IntPtr handle)
	{
		// ImmGetDefaultIMEWnd returns a zero handle when there is no default IME window for the
		// given window.
		return (UnsafeNativeMethods.ImmGetDefaultIMEWnd(handle) != IntPtr.Zero);
	}

	/// <summary>
	/// <para>Determines whether IME is converting.</para>
	/// </summary>
	public static bool IsConverting
	{
		get
		{
			// With no open forms the answer is false without querying native focus at all.
			if (Application.OpenForms.Count == 0) return false;
			return GetImeIsConverting();
		}
	}

	static bool GetImeIsConverting()
	{
		// GetFocus returns zero or a stale handle when no window of this thread has focus, and
		// IsWindow filters both cases out before an Ime is built on it.
		IntPtr handle = UnsafeNativeMethods.GetFocus();
		if (UnsafeNativeMethods.IsWindow(handle))
			return GetImeIsConverting(new WindowHost(handle));

		return false;
	}

	private delegate bool GetImeIsConvertingCallBack(Form form);

	/// <summary>
	/// Builds a short-lived Ime on the window and disposes it right after reading IsEditing, so
	/// this query leaves no device behind. A null window throws ArgumentNullException and a dead
	/// handle throws ArgumentException.
	/// </summary>
	static bool GetImeIsConverting(IWin32Window window)
	{
		if (window == null)
			throw new ArgumentNullException("window");
		if (!UnsafeNativeMethods.IsWindow(window.Handle))
			throw new ArgumentException(SR.GetString("GcIme.GetImeIsConverting"));

		bool result = false;

		using (var ime = new Ime(window))
			result = ime.IsEditing;

		return result;
	}

	/// <summary>
	/// <para>Gets the Alphabet Reading Mapping Collection.</para>
	/// </summary>
	/// <value>The Alphabet Reading Mapping Collection.</value>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[MergableProperty(false)]
	public AlphabetReadingMapEntryCollection AlphabetReadingMapping
	{
		get
		{
			// The collection is created lazily and subscribed exactly once, so every Add, Remove
			// and Refresh on it is mirrored into _customAlphabetMapping.
			if (_alphabetReadingMapping == null)
			{
				_alphabetReadingMapping = new AlphabetReadingMapEntryCollection();
				_alphabetReadingMapping.CollectionChanged +=
					new CollectionChangeEventHandler(OnAlphabetReadingMappingCollectionChanged);
			}
			return _alphabetReadingMapping;
		}
	}

	private AlphabetReadingMapEntryCollection _alphabetReadingMapping;

	/// <summary>
	/// Because of ThreadStatic, each thread starts with null here and builds its own copy of the
	/// default table on first read.
	/// </summary>
	[ThreadStatic]
	static Dictionary<char, string> DEFAULT_ALPHABETMAPPING = null;

	static Dictionary<char, string> DefaultAlphabetMapping
	{
		get
		{
			if (DEFAULT_ALPHABETMAPPING == null)
			{
				// The dictionary is stored before parsing, so if parsing throws, the pairs added
				// so far stay and the table is not rebuilt. A duplicate key, or a whitespace-only
				// or too-short entry, throws in Add, p[0] or Substring, and the empty catch
				// swallows it.
				DEFAULT_ALPHABETMAPPING = new Dictionary<char, string>();

				try
				{
					string defaultAlphabetMapping = SR.GetString("Ime.DefaultAlphabetMapping");
					if (!String.IsNullOrEmpty(defaultAlphabetMapping))
					{
						// Entries are separated by ';'. In each trimmed entry the first character
						// is the key and everything from the fourth character on is the reading.
						string[] pairs = defaultAlphabetMapping.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
						foreach (var pair in pairs)
						{
							var p = pair.Trim();
							DEFAULT_ALPHABETMAPPING.Add(p[0], p.Substring(3)/* skip symbols: ('_', '=', '>') */);
						}
					}
				}
				catch { }
			}

			return DEFAULT_ALPHABETMAPPING;
		}
	}

	/// <summary>
	/// Keys are stored in normalized form, as produced by NormalizeAlphabetMappingKey.
	/// ConvertAlphaToReading checks this table before the default table, so a custom entry
	/// overrides a default one for the same key.
	/// </summary>
	readonly Dictionary<char, string> _customAlphabetMapping = new Dictionary<char, string>();

	#region Extender Property

	public void AboutBox()
	{
		// The splash form is shown modally, so the call returns only after it closes.
		SplashForm server = new SplashForm();
		server.ShowDialog();
	}

	/// <summary>
	/// Indicates whether the GcIme can extend the specified object.
	/// </summary>
	/// <param name="extendee">An object to query for extender support</param>
	/// <returns>Returns <see langword="true"/> if the GcIme can extend the specified object; otherwise, <see langword="false"/>.</returns>
	bool IExtenderProvider.CanExtend(object extendee)
	{
		// Only the listed control types get the extender properties; any other Control and any
		// non-Control object yields false.
		bool result = false;
		if (extendee is Control)
		{
			if (extendee is GcTextBox ||
				extendee is GcMask ||
				extendee is GcComboBox ||
				extendee is GcMaskedComboBox ||
				extendee is GcCharMask ||
				extendee is GcDateTime ||
				extendee is TextBox ||
				extendee is GcRichTextBox ||
				extendee is MaskedTextBox ||
				extendee is RichTextBox ||
				extendee is ComboBox ||
				extendee is DataGridView ||
				extendee is ListView ||
				extendee is TreeView ||
				extendee is PropertyGrid ||
				extendee is ContextMenuStrip ||
				extendee is MenuStrip ||
				extendee is ToolStrip ||
				extendee is GcNumber ||
				extendee is GcTimeSpan ||
				extendee is DateTimePicker ||
				extendee is NumericUpDown)
				result = true;
		}

		return result;
	}

	/// <summary>
	/// <para>Gets the IME sentence mode of the specified control.</para>
	/// </summary>
	/// <param name="control">A <see cref="Control"/> whose IME sentence mode is to be adjusted.</param>
	/// <returns>One of the values of <see cref="ImeSentenceMode"/>.</returns>
	[SRCategory("Category.Behavior")]
	[SRDescription("Ime.ImeSentenceMode")]
	public ImeSentenceMode GetImeSentenceMode(Control control)
	{
		if (control == null)
			throw new ArgumentNullException("control");

		// The parent chain is resolved first; NoControl means neither the control nor any ancestor
		// holds an explicit mode, and then the device is not consulted.
		ImeSentenceMode result = InternalGetImeSentenceMode(control);

		if (result == ImeSentenceMode.NoControl)
			return result;

		// When this control is the one bound to the live device and the device language is ja-JP,
		// the device's current mode is returned, so changes made in the IME itself show up.
		// _imeDevice is set together with FactWindow in RecreateImeDevice.
		var focusedControl = _virtualWindow.FactWindow as Control;
		if (focusedControl == control)
		{
			var culture = _imeDevice.Language.Culture;
			if (culture.Name == "ja-JP")
				return GetImeSentenceModeFromImeDevice(_imeDevice);
		}

		return result;
	}

	/// <summary>
	/// <para>Sets the IME sentence mode of the specified control.</para>
	/// </summary>
	/// <param name="control">A <see cref="Control"/> whose IME sentence mode is to be adjusted.</param>
	/// <param name="sentenceMode">One of the values of <see cref="ImeSentenceMode"/>.</param>
	[SRCategory("Category.Behavior")]
	[SRDescription("Ime.ImeSentenceMode")]
	public void SetImeSentenceMode(Control control, ImeSentenceMode sentenceMode)
	{
		if (control == null)
			throw new ArgumentNullException("control");
		if (!Enum.IsDefined(typeof(ImeSentenceMode), sentenceMode))
			throw new InvalidEnumArgumentException("sentenceMode", (int)sentenceMode, typeof(ImeSentenceMode));

		// Setting Inherit on an unregistered control does nothing, so no entry and no event
		// handlers are created for it.
		if (!_data.ContainsKey(control) && sentenceMode == ImeSentenceMode.Inherit)
			return;

		// The old resolved mode is taken before the write, so the code below can tell whether the
		// IME was uncontrolled (NoControl) before this change.
		ImeSentenceMode oldImeSentenceMode = InternalGetImeSentenceMode(control);

		if (!_data.ContainsKey(control) || _data[control].SentenceMode != sentenceMode)
		{
			if (!_data.ContainsKey(control))
				Add(control);

			_data[control].SentenceMode = sentenceMode;

			// For the focused control, caching is requested only when the old resolved mode was
			// NoControl. Example: old NoControl, new Normal gives true, so the device's own mode
			// is saved before Normal is applied. Old Normal, new Direct gives false and keeps the
			// earlier cache.
			if (control.Focused)
			{
				var focused = true;
				if (oldImeSentenceMode == ImeSentenceMode.NoControl && oldImeSentenceMode != sentenceMode)
					focused = true;
				else
					focused = false;

				UpdateImeSentenceMode(control, focused);
			}
			else if (control.ContainsFocus)
			{
				IntPtr handle = UnsafeNativeMethods.GetFocus();
				var focus = Control.FromHandle(handle);
				if (focus == null)
					focus = Control.FromChildHandle(handle);
				if (focus != null)
				{
					var focusing = false;
					if (oldImeSentenceMode == ImeSentenceMode.NoControl && oldImeSentenceMode != sentenceMode)
					{
						Control parent = focus;
						ImeSentenceMode _sentenceMode;
						do
						{
							_sentenceMode =
								_data.ContainsKey(parent) ?
								_data[parent].SentenceMode :
								ImeSentenceMode.Inherit;
							parent = parent.Parent;
						}
						while (_sentenceMode == ImeSentenceMode.Inherit && parent != null && parent != control);

						if (_sentenceMode == ImeSentenceMode.Inherit)
							focusing = true;
					}

					// The device is updated even without caching, so it reflects the newly
					// resolved mode right away.
					UpdateImeSentenceMode(focus, focusing);
				}
			}
		}

		// An entry equal to a freshly built ExtendedPropertiesData is dropped, and Remove also
		// unhooks the control's focus handlers.
		if (_data[control].Equals(ExtendedPropertiesData.Default))
			Remove(control);
	}

	internal bool ShouldSerializeImeSentenceMode(Control control)
	{
		// Only an explicit, non-Inherit mode on the control itself is written by the designer;
		// inherited values are not serialized.
		return (control != null && _data.ContainsKey(control) && _data[control].SentenceMode != ImeSentenceMode.Inherit);
	}

	/// <summary>
	/// <para>Resets the IME sentence mode of the specified control to its default value.</para>
	/// </summary>
	/// <param name="control">A <see cref="Control"/> whose IME sentence mode is to be adjusted.</param>
	public void ResetImeSentenceMode(Control control)
	{
		// Reset goes through the setter, so the device update and the removal of default entries
		// happen as for any other set.
		SetImeSentenceMode(control, ImeSentenceMode.Inherit);
	}

	/// <summary>
	/// <para>Gets whether IM automatically displays soft keyboard when the control is focused.</para>
	/// </summary>
	/// <param name="control">A <see cref="Control"/> whose IME behavior is to be adjusted.</param>
	[SRCategory("Category.Behavior")]
	[SRDescription("Ime.AutoShowSoftKeyboard")]
	[DefaultValue(false)]
#pragma warning disable 612
	[Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
	public bool GetAutoShowSoftKeyboard(Control control)
	{
		if (control == null)
			throw new ArgumentNullException("control");

		// An unregistered control reports false.
		return _data.ContainsKey(control) ? _data[control].AutoShowSoftKeyboard : false;
	}

	/// <summary>
	/// <para>Sets whether IM automatically displays soft keyboard when the control is focused.</para>
	/// </summary>
	/// <param name="control">A <see cref="Control"/> whose IME behavior is to be adjusted.</param>
	/// <param name="autoShowSoftKeyboard">Gets whether IM automatically displays soft keyboard when the control is focused.</param>
	[SRCategory("Category.Behavior")]
	[SRDescription("Ime.AutoShowSoftKeyboard")]
	[DefaultValue(false)]
	[Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
	public void SetAutoShowSoftKeyboard(Control control, bool autoShowSoftKeyboard)
	{
		if (control == null)
			throw new ArgumentNullException("control");

		// For an unregistered control, false is a no-op. True on a focused control stores the
		// flag, rebinds the device and returns early, skipping the change check below.
		if (!_data.ContainsKey(control))
		{
			if (!autoShowSoftKeyboard)
				return;

			Add(control);
			if (control.Focused)
			{
				_data[control].AutoShowSoftKeyboard = autoShowSoftKeyboard;
				RecreateImeDevice(control);
				BeginControlSoftKeyoard();
				return;
			}
		}

		if (_data[control].AutoShowSoftKeyboard != autoShowSoftKeyboard)
		{
			_data[control].AutoShowSoftKeyboard = autoShowSoftKeyboard;

			// The soft-keyboard begin or end step runs only when this control is the one currently
			// bound to the device.
			var focusedControl = _virtualWindow.FactWindow as Control;
			if (focusedControl == control)
			{
				if (autoShowSoftKeyboard)
					BeginControlSoftKeyoard();
				else
				{
					_data[control].AutoShowSoftKeyboard = true;
					EndControlSoftKeyoard();
					_data[control].AutoShowSoftKeyboard = autoShowSoftKeyboard;
				}
			}
		}

		// As in the other setters, the entry is removed once all its fields are back to their
		// defaults.
		if (_data[control].Equals(ExtendedPropertiesData.Default))
			Remove(control);
	}
#pragma warning restore 612

	/// <summary>
	/// <para>Gets the interpretation of IME reading string input.</para>
	/// </summary>
	/// <param name="control">A <see cref="Control"/> whose IME behavior is to be adjusted.</param>
	[SRCategory("Category.Behavior")]
	[SRDescription("Ime.ReadingStringOutput")]
	public ReadingStringOutput GetReadingStringOutput(Control control)
	{
		if (control == null)
			throw new ArgumentNullException("control");

		// Unregistered controls report ReadingStringOutput.None.
		return _data.ContainsKey(control) ? _data[control].ReadingStringOutput : ReadingStringOutput.None;
	}

	/// <summary>
	/// <para>Sets the interpretation of IME reading string input.</para>
	/// </summary>
	/// <param name="control">A <see cref="Control"/> whose IME behavior is to be adjusted.</param>
	public void SetReadingStringOutput(Control control, ReadingStringOutput readingStringOutput)
	{
		if (control == null)
			throw new ArgumentNullException("control");

		// A control cannot be its own reading target; passing itself throws ArgumentException.
		if (control == readingStringOutput.TargetControl)
			throw new ArgumentException(SR.GetString("GcIme.SetReadingStringOutput"));

		// Equal values return early, so the furigana service is not torn down and rebuilt
		// needlessly.
		if (GetReadingStringOutput(control).Equals(readingStringOutput))
			return;

		if (!_data.ContainsKey(control))
			Add(control);

		_data[control].ReadingStringOutput = readingStringOutput;

		// The device is rebuilt only for a focused control when no window is currently bound.
		if (control.Focused && _virtualWindow.FactWindow == null)
			RecreateImeDevice(control);

		if (_data[control].Equals(ExtendedPropertiesData.Default))
			Remove(control);

		// Hooking the target's Disposed event lets TargetControl_Disposed clear every source that
		// still points to a disposed target.
		if (readingStringOutput.TargetControl != null && !readingStringOutput.TargetControl.IsDisposed)
			readingStringOutput.TargetControl.Disposed += new EventHandler(TargetControl_Disposed);

		// Any earlier service for this control is unhooked and disposed before a new one may be
		// created, so there is at most one service per control.
		if (_furiganaServices.ContainsKey(control))
		{
			var prevService = _furiganaServices[control];
			_furiganaServices.Remove(control);
			prevService.FuriganaChanged -= OnFuriganaServiceFuriganaChanged;
			prevService.Dispose();
		}

		// Intelligence mode hands reading generation to a FuriganaService. When CreateService
		// returns null, no service is kept, and the composition handler then appends readings
		// itself for unsupported control types.
		if (readingStringOutput.OutputMode == ReadingStringOutputMode.Intelligence)
		{
			var service = FuriganaService.CreateService(control);
			if (service != null)
			{
				service.KanaMode = _data[control].KanaMode;
				_furiganaServices.Add(control, service);

				service.FuriganaChanged += new EventHandler(OnFuriganaServiceFuriganaChanged);
				// A focused control's new service gets the current device immediately instead of
				// waiting for the next focus change.
				if (control.Focused)
				{
					service.UpdateImeDevice(_imeDevice);
				}

				// If the control already holds text, the furigana is pushed to the output once
				// right away.
				if (!String.IsNullOrEmpty(control.Text))
					OnFuriganaServiceFuriganaChanged(service, EventArgs.Empty);
			}
		}
	}

	internal bool ShouldSerializeReadingStringOutput(Control control)
	{
		// Only a non-None reading output is serialized.
		return (control != null && _data.ContainsKey(control) && _data[control].ReadingStringOutput != ReadingStringOutput.None);
	}

	/// <summary>
	/// <para>Resets the interpretation of IME reading string input to its default value.</para>
	/// </summary>
	/// <param name="control">A <see cref="Control"/> whose IME behavior is to be adjusted.</param>
	public void ResetReadingStringOutput(Control control)
	{
		SetReadingStringOutput(control, ReadingStringOutput.None);
	}

	/// <summary>
	/// <para>Gets whether IME causes the <see cref="GcIme.ResultString"/> event.</para>
	/// </summary>
	/// <param name="control">A <see cref="Control"/> whose IME behavior is to be adjusted.</param>
	[SRCategory("Category.Behavior")]
	[SRDescription("Ime.CausesImeEvent")]
	[DefaultValue(false)]
	public bool GetCausesImeEvent(Control control)
	{
		if (control == null)
			throw new ArgumentNullException("control");

		// Unregistered controls report false.
		return _data.ContainsKey(control) ? _data[control].CausesImeEvent : false;
	}

	/// <summary>
	/// <para>Sets whether IME causes the <see cref="GcIme.ResultString"/> event.</para>
	/// </summary>
	/// <param name="control">A <see cref="Control"/> whose IME behavior is to be adjusted.</param>
	/// <param name="causesImeEvent">IME causes the <see cref="GcIme.ResultString"/> or not.</param>
	public void SetCausesImeEvent(Control control, bool causesImeEvent)
	{
		if (control == null)
			throw new ArgumentNullException("control");

		// An unchanged value returns before any entry is created.
		if (GetCausesImeEvent(control) == causesImeEvent)
			return;

		if (!_data.ContainsKey(control))
			Add(control);

		_data[control].CausesImeEvent = causesImeEvent;

		// As with the reading output, the device is rebuilt only when the control is focused and
		// no window is bound.
		if (control.Focused && _virtualWindow.FactWindow == null)
			RecreateImeDevice(control);

		if (_data[control].Equals(ExtendedPropertiesData.Default))
			Remove(control);
	}

	/// <summary>
	/// Works on whichever window has native focus and does nothing unless the IME is on. Every mode
	/// first cancels the current composition and puts convertString in its place. FirstInCandidate
	/// also converts it, and ShowCandidate additionally opens the first candidate window at index
	/// 0. A null or empty string is a no-op.
	/// </summary>
	public static void Convert(string convertString, ConvertMode mode)
	{
		if (String.IsNullOrEmpty(convertString))
			return;

		IntPtr handle = UnsafeNativeMethods.GetFocus();

		using (var ime = new Ime(new ImeHost(handle)))
		{
			if (ime.StatusWindow.Status == Ime.ImeStatus.On)
			{
				switch (mode)
				{
					case ConvertMode.NoCandidate:
						ime.CompositionWindow.Cancel();
						ime.CompositionWindow.String = convertString;
						break;

					case ConvertMode.ShowCandidate:
						ime.CompositionWindow.Cancel();
						ime.CompositionWindow.String = convertString;
						ime.CompositionWindow.Convert();
						ime.CandidateWindows[0].Show();
						ime.CandidateWindows[0].SelectedCandidateIndex = 0;
						break;

					case ConvertMode.FirstInCandidate:
						ime.CompositionWindow.Cancel();
						ime.CompositionWindow.String = convertString;
						ime.CompositionWindow.Convert();
						break;
				}
			}
		}
	}

	/// <summary>
	/// The target must be focusable and must hold or gain focus, because the other overload acts on
	/// native focus; otherwise nothing happens.
	/// </summary>
	public static void Convert(Control target, string convertString, ConvertMode mode)
	{
		if (target == null || (!target.CanFocus))
			return;

		if (!target.Focused && !target.Focus())
			return;

		Convert(convertString, mode);
	}

	/// <summary>
	/// <para>Gets kana input mode of the specified control.</para>
	/// </summary>
	/// <param name="control">A <see cref="Control"/> whose kana input mode is to be adjusted.</param>
	/// <returns>One of the values of <see cref="KanaMode"/>.</returns>
	[SRCategory("Category.Behavior")]
	[SRDescription("Ime.KanaMode")]
	[DefaultValue(KanaMode.KatakanaHalf)]
	public KanaMode GetKanaMode(Control control)
	{
		if (control == null)
			throw new ArgumentNullException("control");

		// Unregistered controls report KatakanaHalf, matching the DefaultValue attribute.
		return _data.ContainsKey(control) ? _data[control].KanaMode : KanaMode.KatakanaHalf;
	}

	/// <summary>
	/// <para>Sets kana input mode of the specified control.</para>
	/// </summary>
	/// <param name="control">A <see cref="Control"/> whose kana input mode is to be adjusted.</param>
	/// <param name="value">One of the values of <see cref="KanaMode"/>.</param>
	public void SetKanaMode(Control control, KanaMode value)
	{
		if (control == null)
			throw new ArgumentNullException("control");
		if (!Enum.IsDefined(typeof(KanaMode), value))
			throw new InvalidEnumArgumentException("value", (int)value, typeof(KanaMode));

		if (GetKanaMode(control) == value)
			return;

		if (!_data.ContainsKey(control))
			Add(control);

		_data[control].KanaMode = value;

		// A live furigana service gets the new kana mode so its next output uses it.
		var service = GetFuriganaService(control);
		if (service != null)
		{
			service.KanaMode = value;
		}

		if (_data[control].Equals(ExtendedPropertiesData.Default))
			Remove(control);
	}
	#endregion

	/// <summary>
	/// The keys are copied first because Remove changes _data. Removing every control unhooks its
	/// focus handlers and disposes its furigana service before the base disposal.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (_virtualWindow != null)
			_virtualWindow.Dispose();
		if (_imeDevice != null)
			_imeDevice.Dispose();

		var ctrls = new Control[_data.Keys.Count];
		_data.Keys.CopyTo(ctrls, 0);

		for (int i = 0; i < ctrls.Length; i++)
			Remove(ctrls[i]);

		base.Dispose(disposing);
	}

	/// <summary>
	/// Nothing happens in design mode. The container's ActiveControl is the inner child that
	/// actually got focus. If that child is not registered, the focus handlers are moved from the
	/// entered control to the child, so a composite control's inner edit box drives binding. The -=
	/// before += keeps at most one subscription of each.
	/// </summary>
	private void OnAssociatedControlEnter(object sender, EventArgs e)
	{
		var control = sender as Control;
		if (control.Site != null && control.Site.DesignMode)
			return;

		var container = control.GetContainerControl();

		if (container == null || container.ActiveControl == null)
			return;

		Control innerControl = container.ActiveControl;

		if (!_data.ContainsKey(innerControl))
		{
			control.GotFocus -= OnAssociatedControlGotFocus;
			control.LostFocus -= OnAssociatedControlLostFocus;
			control.Leave -= OnAssociatedControlLeave;

			innerControl.GotFocus -= OnAssociatedControlGotFocus;
			innerControl.LostFocus -= OnAssociatedControlLostFocus;
			innerControl.Leave -= OnAssociatedControlLeave;

			innerControl.GotFocus += OnAssociatedControlGotFocus;
			innerControl.LostFocus += OnAssociatedControlLostFocus;
			innerControl.Leave += OnAssociatedControlLeave;
		}
	}

	private void OnAssociatedControlLeave(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// One-shot: it unsubscribes itself before forwarding, so the wrapped lost-focus handling runs
	/// only once per subscription.
	/// </summary>
	private void WapperOnAssociatedControlLostFocus(object sender, EventArgs e)
	{
		var control = sender as Control;
		control.LostFocus -= WapperOnAssociatedControlLostFocus;
		OnAssociatedControlLostFocus(sender, e);
	}

	/// <summary>
	/// Holding an entry in _data also means focus handlers were attached by Add. _furiganaServices
	/// holds one service per control in Intelligence mode.
	/// </summary>
	readonly Dictionary<Control, ExtendedPropertiesData> _data = new Dictionary<Control, ExtendedPropertiesData>();
	readonly Dictionary<Control, FuriganaService> _furiganaServices = new Dictionary<Control, FuriganaService>();

	/// <summary>
	/// FactWindow on this wrapper is the control currently bound to _imeDevice, or null when none
	/// is bound.
	/// </summary>
	private WindowWrapper _virtualWindow;

	private Ime _imeDevice;

	/// <summary>
	/// Holds the device's own sentence mode from before this component overrode it, and is written
	/// back to the device when control is released.
	/// </summary>
	private Ime.ImeSentenceMode? _cachedImeSentenceMode = null;

	/// <summary>
	/// Rebinds the device to focusedControl and acts only for ja-JP. If the resolved mode is
	/// NoControl, any cached device mode is restored. Otherwise the current device mode is cached
	/// when requested, and then the resolved mode is applied.
	/// </summary>
	private void UpdateImeSentenceMode(Control focusedControl, bool cacheImeSentenceMode)
	{
		RecreateImeDevice(focusedControl);
		var culture = _imeDevice.Language.Culture;
		if (culture.Name != "ja-JP")
			return;

		var imeSentenceMode = InternalGetImeSentenceMode(_virtualWindow.FactWindow as Control);
		if (imeSentenceMode == ImeSentenceMode.NoControl)
		{
			if (_cachedImeSentenceMode.HasValue)
				_imeDevice.StatusWindow.SentenceMode = _cachedImeSentenceMode.Value;
		}
		else
		{
			if (cacheImeSentenceMode)
				_cachedImeSentenceMode = _imeDevice.StatusWindow.SentenceMode;

			SetImeSentenceModeToImeDevice(_imeDevice, imeSentenceMode);
		}
	}

	/// <summary>
	/// Walks up the parent chain until a non-Inherit value is found. Example: TextBox Inherit,
	/// Panel unregistered, Form BiasForNames gives BiasForNames. A chain that ends without a value,
	/// or a null control, gives NoControl.
	/// </summary>
	private ImeSentenceMode InternalGetImeSentenceMode(Control control)
	{
		if (control == null)
			return ImeSentenceMode.NoControl;

		ImeSentenceMode sentenceMode;
		do
		{
			sentenceMode =
				_data.ContainsKey(control) ?
				_data[control].SentenceMode :
				ImeSentenceMode.Inherit;
			control = control.Parent;
		}
		while (sentenceMode == ImeSentenceMode.Inherit && control != null);

		if (sentenceMode != ImeSentenceMode.Inherit)
			return sentenceMode;

		return ImeSentenceMode.NoControl;
	}

	/// <summary>
	/// Controls without children, and GcRichTextBox even with children, get GotFocus, LostFocus and
	/// Enter handlers directly. Other controls have their whole subtree hooked through AttachEvent.
	/// </summary>
	private void Add(Control control)
	{
		_data.Add(control, new ExtendedPropertiesData());

		if (control.Controls.Count == 0 || (control is GcRichTextBox))
		{
			control.GotFocus -= OnAssociatedControlGotFocus;
			control.LostFocus -= OnAssociatedControlLostFocus;
			control.Enter -= OnAssociatedControlEnter;

			control.GotFocus += OnAssociatedControlGotFocus;
			control.LostFocus += OnAssociatedControlLostFocus;
			control.Enter += OnAssociatedControlEnter;
		}
		else
		{
			AttachEvent(control);
		}
	}

	/// <summary>
	/// ContainerControl instances such as forms are skipped themselves, but their children are
	/// still visited. Only children present at call time are hooked.
	/// </summary>
	private void AttachEvent(Control control)
	{
		if (!(control is ContainerControl))
		{
			control.GotFocus -= OnAssociatedControlGotFocus;
			control.LostFocus -= OnAssociatedControlLostFocus;
			control.Enter -= OnAssociatedControlEnter;

			control.GotFocus += OnAssociatedControlGotFocus;
			control.LostFocus += OnAssociatedControlLostFocus;
			control.Enter += OnAssociatedControlEnter;
		}

		foreach (Control child in control.Controls)
		{
			AttachEvent(child);
		}
	}

	/// <summary>
	/// If an ancestor is still registered, its AttachEvent may have hooked this control, so the
	/// handlers are kept. Otherwise they are removed from the control or its subtree. The furigana
	/// service is disposed even when the control had no entry.
	/// </summary>
	private void Remove(Control control)
	{
		if (_data.ContainsKey(control))
		{
			_data.Remove(control);

			Control parent = control.Parent;
			while (parent != null)
			{
				if (_data.ContainsKey(parent))
					return;

				parent = parent.Parent;
			}

			if (control.Controls.Count == 0)
			{
				control.GotFocus -= OnAssociatedControlGotFocus;
				control.LostFocus -= OnAssociatedControlLostFocus;
				control.Enter -= OnAssociatedControlEnter;
			}
			else
			{
				DetachEvent(control);
			}
		}

		if (_furiganaServices.ContainsKey(control))
		{
			FuriganaService service = _furiganaServices[control];
			_furiganaServices.Remove(control);

			service.Dispose();
		}
	}

	/// <summary>
	/// Mirrors AttachEvent: it skips ContainerControl instances and recurses into all current
	/// children.
	/// </summary>
	private void DetachEvent(Control control)
	{
		if (!(control is ContainerControl))
		{
			control.GotFocus -= OnAssociatedControlGotFocus;
			control.LostFocus -= OnAssociatedControlLostFocus;
			control.Enter -= OnAssociatedControlEnter;
		}

		foreach (Control child in control.Controls)
		{
			DetachEvent(child);
		}
	}

	/// <summary>
	/// Ignores a control that is already bound or no longer focused. The device is rebuilt first
	/// because the furigana, sentence-mode and soft-keyboard steps read _imeDevice and FactWindow.
	/// The input scope is then resolved through the parents and applied.
	/// </summary>
	private void OnAssociatedControlGotFocus(object sender, EventArgs e)
	{
		var currentControl = _virtualWindow.FactWindow;
		if (currentControl == sender)
			return;

		Control focusedControl = sender as Control;
		if (focusedControl == null || !focusedControl.Focused)
			return;

		RecreateImeDevice(focusedControl);
		BeginFuriganaServiceEditing(focusedControl);
		BeginControlSentenceMode();
		BeginControlSoftKeyoard();

		UnsafeSetInputScope(focusedControl, InternalGetInputScope(focusedControl));
	}

	/// <summary>
	/// Falls back to the nearest ancestor with a non-Default scope. Example: TextBox Default inside
	/// a Panel with a non-Default scope yields the Panel's scope.
	/// </summary>
	InputScopeNameValue InternalGetInputScope(Control ctrl)
	{
		var result = GetInputScope(ctrl);
		if (result == InputScopeNameValue.Default)
		{
			while (ctrl.Parent != null)
			{
				ctrl = ctrl.Parent;
				var inputScope = GetInputScope(ctrl);
				if (inputScope != InputScopeNameValue.Default)
				{
					result = inputScope;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Handles only the bound control, and only once focus has really left it. The steps run in
	/// this order: end furigana editing, end the soft keyboard, then write back the sentence mode.
	/// Only after that are the device and binding released, because the end steps still use them.
	/// </summary>
	private void OnAssociatedControlLostFocus(object sender, EventArgs e)
	{
		var currentControl = _virtualWindow.FactWindow;
		if (currentControl != sender)
			return;

		Control focusedControl = sender as Control;
		if (focusedControl == null || focusedControl.Focused)
			return;

		if (_virtualWindow.FactWindow == null)
			return;

		EndFuriganaServiceEditing(focusedControl);
		EndControlSoftKeyoard();
		EndControlSentenceMode();

		DisposeImeDevice();
		_imeDevice = null;
		_virtualWindow.FactWindow = null;
	}

	/// <summary>
	/// The device events are unhooked before disposal, so a disposed device can no longer call back
	/// into this component.
	/// </summary>
	private void DisposeImeDevice()
	{
		if (_imeDevice != null)
		{
			_imeDevice.StatusWindow.Opening -= OnImeDeviceStatusWindowOpening;
			_imeDevice.StatusWindow.Closing -= OnImeDeviceStatusWindowClosing;
			_imeDevice.CompositionWindow.CompositionChanged -= OnImeDeviceCompositionWindowCompositionChanged;
			_imeDevice.Dispose();
		}
	}

	private void CreateImeDevice(WindowWrapper wrapper)
	{
		_imeDevice = new Ime(wrapper, ImeType.Bidirection);
		_imeDevice.StatusWindow.Opening += OnImeDeviceStatusWindowOpening;
		_imeDevice.StatusWindow.Closing += OnImeDeviceStatusWindowClosing;
		_imeDevice.CompositionWindow.CompositionChanged += OnImeDeviceCompositionWindowCompositionChanged;
	}

	/// <summary>
	/// Disposes the old device, binds the wrapper to targetControl, and creates a fresh device. For
	/// a focused target, an inner rich text box is mapped to its host, and the host's
	/// Intelligence-mode service is given the new device.
	/// </summary>
	private void RecreateImeDevice(Control targetControl)
	{
		DisposeImeDevice();
		_virtualWindow.FactWindow = targetControl;
		CreateImeDevice(_virtualWindow);

		if (targetControl != null && targetControl.Focused)
		{
			targetControl = GetOutterControl(targetControl);
			if (_data.ContainsKey(targetControl))
			{
				var readingStringOutput = _data[targetControl].ReadingStringOutput;
				if (readingStringOutput.OutputMode == ReadingStringOutputMode.Intelligence)
				{
					var service = GetFuriganaService(targetControl);
					if (service != null)
					{
						service.UpdateImeDevice(_imeDevice);
					}
				}
			}
		}
	}

	private void BeginFuriganaServiceEditing(Control control)
	{
		var service = GetFuriganaService(control);
		if (service != null)
		{
			service.StartEditing(_imeDevice);
		}
	}

	private void EndFuriganaServiceEditing(Control control)
	{
		var service = GetFuriganaService(control);
		if (service != null)
		{
			service.EndEditing();
		}
	}

	/// <summary>
	/// Settings are registered on the host, so an MSInnerRichTextBox is replaced by its HostControl
	/// before any lookup.
	/// </summary>
	private Control GetOutterControl(Control control)
	{
		var innerControl = control as MSInnerRichTextBox;
		if (innerControl != null)
			return innerControl.HostControl;
		return control;
	}

	/// <summary>
	/// Lookups go through the host control; a control without a service gives null.
	/// </summary>
	private FuriganaService GetFuriganaService(Control control)
	{
		control = GetOutterControl(control);

		if (_furiganaServices.ContainsKey(control))
		{
			var service = _furiganaServices[control];
			return service;
		}
		return null;
	}

	/// <summary>
	/// Runs only when the current input language LCID is 1041, the same value as LCID_JAPANESE
	/// (0x0411). Alphabet mapping and kana conversion are applied only when mapping is enabled. The
	/// result goes to Target, and ResultString is raised directly here rather than through a posted
	/// message.
	/// </summary>
	private void OnFuriganaServiceFuriganaChanged(object sender, EventArgs e)
	{
		if (InputLanguage.CurrentInputLanguage.Culture.LCID != 1041)
			return;

		var service = sender as FuriganaService;
		if (service != null)
		{
			string reading = service.Furigana;

			var readingStringOutput = GetReadingStringOutput(service.TargetControl);
			if (readingStringOutput.EnableAlphabetReadingMapping)
			{
				reading = ConvertAlphaToReading(reading);
				reading = FuriganaHelper.ConvertString(reading, service.KanaMode);
			}
			OutputReadingString(reading, readingStringOutput.Target);

			if (GetCausesImeEvent(service.TargetControl))
			{
				this.OnResultString(new ResultStringEventArgs(service.TargetControl, reading));
			}
		}
	}

	/// <summary>
	/// Control targets give Text. Other objects are read by reflection: first a public, writable
	/// string Text property, then a writable Value of type string or object, else empty. The
	/// CanWrite checks match OutputReadingString, so reads and writes use the same property.
	/// </summary>
	private static string GetCurrentReadingString(object outputTarget)
	{
		if (outputTarget == null)
			return String.Empty;

		var control = outputTarget as Control;
		if (control != null)
			return control.Text;

		PropertyInfo p = outputTarget.GetType().GetProperty("Text", BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance);
		if (p != null && p.PropertyType == typeof(string) && p.CanWrite)
		{
			object value = p.GetValue(outputTarget, null);
			if (value != null)
				return value as string;
			return String.Empty;
		}

		p = outputTarget.GetType().GetProperty("Value", BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance);
		if (p != null && (p.PropertyType == typeof(string) || p.PropertyType == typeof(object)) && p.CanWrite)
		{
			object value = p.GetValue(outputTarget, null);
			if (value != null)
				return value.ToString();
			return String.Empty;
		}

		return String.Empty;
	}

	/// <summary>
	/// Uses the same lookup order as GetCurrentReadingString and does nothing when no suitable
	/// property exists.
	/// </summary>
	private static void OutputReadingString(string readingString, object outputTarget)
	{
		if (outputTarget == null)
			return;

		var control = outputTarget as Control;
		if (control != null)
		{
			control.Text = readingString;
			return;
		}

		PropertyInfo p = outputTarget.GetType().GetProperty("Text", BindingFlags.SetProperty | BindingFlags.Public | BindingFlags.Instance);
		if (p != null && p.PropertyType == typeof(string) && p.CanWrite)
		{
			p.SetValue(outputTarget, readingString, null);
			return;
		}

		p = outputTarget.GetType().GetProperty("Value", BindingFlags.SetProperty | BindingFlags.Public | BindingFlags.Instance);
		if (p != null && (p.PropertyType == typeof(string) || p.PropertyType == typeof(object)) && p.CanWrite)
		{
			p.SetValue(outputTarget, readingString, null);
			return;
		}
	}

	/// <summary>
	/// Holds the arguments for the posted message. A later result overwrites it, so the event
	/// reports whatever is stored when the message is handled.
	/// </summary>
	ResultStringEventArgs _resultStringEventArgs;
	/// <summary>
	/// WM_USER (0x0400) plus 3, which is 0x0403; ImeWindowWrapper recognizes this private message.
	/// </summary>
	const int WM_USER_RESULTSTR = 0x0400 + 0x0003;
	/// <summary>
	/// Only compositions that carry a result reading string are handled. For an inner rich text
	/// box, settings are read from the host, while the inner control is kept as floatingControl to
	/// receive the posted message.
	/// </summary>
	private void OnImeDeviceCompositionWindowCompositionChanged(object sender, Ime.ImeCompositionChangedEventArgs e)
	{
		if ((e.Details & Ime.ImeCompositionDetails.ResultReadingString) == 0)
			return;

		Control targetControl = _virtualWindow.FactWindow as Control;

		Control floatingControl = null;
		var innerControl = targetControl as MSInnerRichTextBox;
		if (innerControl != null)
		{
			floatingControl = targetControl;
			targetControl = innerControl.HostControl;
		}

		ReadingStringOutput readingStringOutput = GetReadingStringOutput(targetControl);

		var kanaMode = GetKanaMode(targetControl);
		// Alphabet mapping is optional here, but kana conversion always runs. Example: with
		// mapping on, 'ａ' is normalized to 'A' and replaced by its mapped reading before the kana
		// conversion.
		string reading = _imeDevice.CompositionWindow.ResultReadingString;
		if (readingStringOutput.EnableAlphabetReadingMapping)
		{
			reading = ConvertAlphaToReading(reading);
		}
		reading = FuriganaHelper.ConvertString(reading, kanaMode);

		// In Intelligence mode a supported control type gets its readings from the furigana
		// service, so the composition result is not written. Unsupported types fall back to
		// appending.
		var isSupportedType = FuriganaService.IsSupportedType(targetControl.GetType());
		// TargetControl takes precedence over Target; when both are null nothing is written.
		if (readingStringOutput.TargetControl != null)
		{
			switch (readingStringOutput.OutputMode)
			{
				case ReadingStringOutputMode.Append:
					GetReadingStringOutput(targetControl).TargetControl.Text += reading;
					break;

				case ReadingStringOutputMode.Replace:
					GetReadingStringOutput(targetControl).TargetControl.Text = reading;
					break;

				case ReadingStringOutputMode.Intelligence:
					if (isSupportedType)
						break;

					GetReadingStringOutput(targetControl).TargetControl.Text += reading;
					break;
			}
		}
		else if (readingStringOutput.Target != null)
		{
			string currentReading = String.Empty;
			switch (readingStringOutput.OutputMode)
			{
				case ReadingStringOutputMode.Append:
					currentReading = GetCurrentReadingString(readingStringOutput.Target);
					OutputReadingString(currentReading + reading, readingStringOutput.Target);
					break;

				case ReadingStringOutputMode.Replace:
					OutputReadingString(reading, readingStringOutput.Target);
					break;

				case ReadingStringOutputMode.Intelligence:
					if (isSupportedType)
						break;

					currentReading = GetCurrentReadingString(readingStringOutput.Target);
					OutputReadingString(currentReading + reading, readingStringOutput.Target);
					break;
			}
		}

		// Raising ResultString is deferred: a message is posted to the inner control, the
		// wrapper's associated window, or the target, in that order of preference. The LParam
		// carries this component's hash code so ImeWindowWrapper handles only its own messages.
		if (GetCausesImeEvent(targetControl))
		{
			if (readingStringOutput.OutputMode != ReadingStringOutputMode.Intelligence || !isSupportedType)
			{
				_resultStringEventArgs = new ResultStringEventArgs(targetControl, reading);
				if (floatingControl != null)
				{
					UnsafeNativeMethods.PostMessage(floatingControl.Handle, WM_USER_RESULTSTR, new IntPtr(0), new IntPtr(this.GetHashCode()));
				}
				else
				{
					var hwnd = _virtualWindow.GetAssociatedWindowHandle();
					if (hwnd != IntPtr.Zero)
						UnsafeNativeMethods.PostMessage(hwnd, WM_USER_RESULTSTR, new IntPtr(0), new IntPtr(this.GetHashCode()));
					else
						UnsafeNativeMethods.PostMessage(targetControl.Handle, WM_USER_RESULTSTR, new IntPtr(0), new IntPtr(this.GetHashCode()));
				}
			}
		}
	}

	/// <summary>
	/// Adapts a raw window handle to IWin32Window so an Ime can be built from a handle taken from
	/// GetFocus.
	/// </summary>
	class WindowHost : IWin32Window
	{
		IntPtr _handle;

		public WindowHost(IntPtr handle)
		{
			_handle = handle;
		}

		public IntPtr Handle { get { return _handle; } }
	}

	/// <summary>
	/// Opening the IME status window re-applies the control's resolved sentence mode.
	/// </summary>
	private void OnImeDeviceStatusWindowOpening(object sender, EventArgs e)
	{
		BeginControlSentenceMode();
	}

	/// <summary>
	/// Closing the status window stores the device's mode back and restores the cached one.
	/// </summary>
	private void OnImeDeviceStatusWindowClosing(object sender, EventArgs e)
	{
		EndControlSentenceMode();
	}

	/// <summary>
	/// Only for ja-JP and an explicit resolved mode: the device's current mode is cached, then the
	/// control's mode is applied.
	/// </summary>
	private void BeginControlSentenceMode()
	{
		var culture = _imeDevice.Language.Culture;
		if (culture.Name != "ja-JP")
			return;

		var imeSentenceMode = InternalGetImeSentenceMode(_virtualWindow.FactWindow as Control);
		if (imeSentenceMode == ImeSentenceMode.NoControl)
			return;

		_cachedImeSentenceMode = _imeDevice.StatusWindow.SentenceMode;
		SetImeSentenceModeToImeDevice(_imeDevice, imeSentenceMode);
	}

	/// <summary>
	/// The device's current mode is stored on the bound control itself through SetImeSentenceMode,
	/// even if it was inherited before, so changes the user made in the IME persist. The cached
	/// mode is then restored to the device.
	/// </summary>
	private void EndControlSentenceMode()
	{
		var culture = _imeDevice.Language.Culture;
		if (culture.Name != "ja-JP")
			return;

		var imeSentenceMode = InternalGetImeSentenceMode(_virtualWindow.FactWindow as Control);
		if (imeSentenceMode == ImeSentenceMode.NoControl)
			return;

		SetImeSentenceMode(_virtualWindow.FactWindow as Control, GetImeSentenceModeFromImeDevice(_imeDevice));

		if (_cachedImeSentenceMode.HasValue)
			_imeDevice.StatusWindow.SentenceMode = _cachedImeSentenceMode.Value;
	}

	private void BeginControlSoftKeyoard()
	{
	}

	private void EndControlSoftKeyoard()
	{
	}

	/// <summary>
	/// Keys are copied because SetReadingStringOutput can add or remove entries. The ContainsKey
	/// recheck skips sources removed earlier in the loop. Each matching source keeps its output
	/// mode but loses its target.
	/// </summary>
	private void TargetControl_Disposed(object sender, EventArgs e)
	{
		Control targetControl = sender as Control;
		targetControl.Disposed -= new EventHandler(TargetControl_Disposed);
		var sources = new Control[_data.Keys.Count];
		_data.Keys.CopyTo(sources, 0);
		foreach (var source in sources)
		{
			if (_data.ContainsKey(source) && GetReadingStringOutput(source).TargetControl == targetControl)
				SetReadingStringOutput(source,
					new ReadingStringOutput(null, GetReadingStringOutput(source).OutputMode));
		}
	}

	/// <summary>
	/// Keys are normalized before storing, so 'a' and 'Ａ' share one entry, and a later Add
	/// overwrites an earlier one. Refresh empties the mirror without re-adding. Other actions are
	/// ignored.
	/// </summary>
	private void OnAlphabetReadingMappingCollectionChanged(object sender, CollectionChangeEventArgs e)
	{
		switch (e.Action)
		{
			case CollectionChangeAction.Add:
				var items = e.Element as Array;
				if (items != null)
					foreach (AlphabetReadingMapEntry item in items)
						_customAlphabetMapping[NormalizeAlphabetMappingKey(item.Alphabet)] = item.Reading;
				else
				{
					var item = (AlphabetReadingMapEntry)(e.Element);
					_customAlphabetMapping[NormalizeAlphabetMappingKey(item.Alphabet)] = item.Reading;
				}
				break;

			case CollectionChangeAction.Refresh:
				_customAlphabetMapping.Clear();
				break;

			case CollectionChangeAction.Remove:
				items = e.Element as Array;
				if (items != null)
					foreach (AlphabetReadingMapEntry item in items)
					{
						if (_customAlphabetMapping.ContainsKey(NormalizeAlphabetMappingKey(item.Alphabet)))
							_customAlphabetMapping.Remove(NormalizeAlphabetMappingKey(item.Alphabet));
					}
				else
				{
					var item = (AlphabetReadingMapEntry)(e.Element);
					if (_customAlphabetMapping.ContainsKey(NormalizeAlphabetMappingKey(item.Alphabet)))
						_customAlphabetMapping.Remove(NormalizeAlphabetMappingKey(item.Alphabet));
				}
				break;
		}
	}

	/// <summary>
	/// [_customAlphabetMapping、DefaultAlphabetMapping]に従い、textをかなに変換する。
	/// </summary>
	private string ConvertAlphaToReading(string text)
	{
		if (string.IsNullOrEmpty(text))
			return string.Empty;

		var sb = new StringBuilder();

		//_customAlphabetMapping、defaultAlphabetMappingを検索し、対応する文字列に変換する。
		foreach (var ch in text)
		{
			var key = NormalizeAlphabetMappingKey(ch);
			if (_customAlphabetMapping.ContainsKey(key))
				sb.Append(_customAlphabetMapping[key]);

			else if (DefaultAlphabetMapping.ContainsKey(key))
				sb.Append(DefaultAlphabetMapping[key]);

			else
				sb.Append(ch);
		}

		return sb.ToString();
	}

	/// <summary>
	/// The integer constants index the three ten-entry tables. ImeNativeInput and
	/// ImeNativeFullHiragana share index 4.
	/// </summary>
	class ImeModeConversion
	{
		public const int NotAvailable = 0;
		public const int ImeDisabled = 1;
		public const int ImeDirectInput = 2;
		public const int ImeClosed = 3;
		public const int ImeNativeInput = 4;
		public const int ImeNativeFullHiragana = 4;
		public const int ImeNativeHalfHiragana = 5;
		public const int ImeNativeFullKatakana = 6;
		public const int ImeNativeHalfKatakana = 7;
		public const int ImeAlphaFull = 8;
		public const int ImeAlphaHalf = 9;

        public static readonly ImeMode[] JapaneseTable = new ImeMode[]{
            ImeMode.Inherit,          // NotAvailable
            ImeMode.Disable,          // ImeDisabled
            ImeMode.Off,              // ImeDirectInput
            ImeMode.Off,              // ImeClosed
            ImeMode.Hiragana,         // ImeNativeInput, ImeNativeFullHiragana
            ImeMode.Hiragana,         // ImeNativeHalfHiragana
            ImeMode.Katakana,         // ImeNativeFullKatakana
            ImeMode.KatakanaHalf,     // ImeNativeHalfKatakana
            ImeMode.AlphaFull,        // ImeAlphaFull
            ImeMode.Alpha             // ImeAlphaHalf
        };

        public static readonly ImeMode[] KoreanTable = new ImeMode[]{
            ImeMode.Inherit,          // NotAvailable
            ImeMode.Disable,          // ImeDisabled
            ImeMode.Alpha,            // ImeDirectInput
            ImeMode.Alpha,            // ImeClosed
            ImeMode.HangulFull,       // ImeNativeInput, ImeNativeFullHiragana
            ImeMode.Hangul,           // ImeNativeHalfHiragana
            ImeMode.HangulFull,       // ImeNativeFullKatakana
            ImeMode.Hangul,           // ImeNativeHalfKatakana
            ImeMode.AlphaFull,        // ImeAlphaFull
            ImeMode.Alpha             // ImeAlphaHalf
        };

        public static readonly ImeMode[] ChineseTable = new ImeMode[]{
            ImeMode.Inherit,          // NotAvailable
            ImeMode.Disable,          // ImeDisabled
            ImeMode.Off,              // ImeDirectInput
            ImeMode.Close,            // ImeClosed
            ImeMode.On,               // ImeNativeInput, ImeNativeFullHiragana
            ImeMode.On,               // ImeNativeHalfHiragana
            ImeMode.On,               // ImeNativeFullKatakana
            ImeMode.On,               // ImeNativeHalfKatakana
            ImeMode.Off,              // ImeAlphaFull
            ImeMode.Off               // ImeAlphaHalf
        };

        public static ImeMode[] InputLanguageTable
		{
			get
			{
				// The low 16 bits of the input-language handle are the language ID, which picks
				// the table. Callers compare the returned arrays by reference, so the shared
				// static instances must be returned.
				uint langId = (uint)InputLanguage.CurrentInputLanguage.Handle & 0xFFFF;

				switch (langId)
				{
					// Simplified Chinese
					case LCID_SIMCHN:
					// Traditional Chinese
					case LCID_TRACHN:
					case LCID_TRACHN2:
					case LCID_TRACHN3:
					case LCID_TRACHN4:
						return ChineseTable;

					// Korean
					case LCID_KOREAN:
					case LCID_KOREAN_JOHAB:
						return KoreanTable;

					// Japanese
					case LCID_JAPANESE:
						return JapaneseTable;

					default:
						return UnsupportedTable;
				}
			}
		}

		/// <summary>
		/// An empty array that stands for languages without a table; callers test for it by
		/// reference before indexing.
		/// </summary>
		public static readonly ImeMode[] UnsupportedTable = new ImeMode[0];

		// Option Language IDs
		const int LCID_JAPANESE = 0x0411;

		const int LCID_KOREAN = 0x0412;
		const int LCID_KOREAN_JOHAB = 0x0812;

		const int LCID_SIMCHN = 0x0804;

		const int LCID_TRACHN = 0x0404;
		const int LCID_TRACHN2 = 0x0C04;
		const int LCID_TRACHN3 = 0x1004;
		const int LCID_TRACHN4 = 0x1404;

		/// <summary>
		/// Built on first read and shared by every thread, unlike the ThreadStatic default alphabet
		/// table.
		/// </summary>
		static Dictionary<ImeMode, ImeModeConversion> _imeModeConversionBits;
		/// <summary>
		/// モードを設定するために、IMEDeviceのビットを操作するデータを構築する。
		/// </summary>
		public static Dictionary<ImeMode, ImeModeConversion> ImeModeConversionBits
		{
			// Each entry ORs SetBits into the conversion mode and then clears ClearBits. Example
			// for Alpha: Alphanumeric is set, and Native, Katakana and FullShape are cleared.
			get
			{
				if (_imeModeConversionBits == null)
				{
					_imeModeConversionBits = new Dictionary<ImeMode, ImeModeConversion>();
					_imeModeConversionBits.Add(ImeMode.Hiragana,
						new ImeModeConversion(
							Ime.ImeConversionMode.Native | Ime.ImeConversionMode.FullShape,
							Ime.ImeConversionMode.Katakana));
					_imeModeConversionBits.Add(ImeMode.Katakana,
						new ImeModeConversion(
							Ime.ImeConversionMode.Native | Ime.ImeConversionMode.Katakana | Ime.ImeConversionMode.FullShape,
							Ime.ImeConversionMode.Alphanumeric));
					_imeModeConversionBits.Add(ImeMode.KatakanaHalf,
						new ImeModeConversion(
							Ime.ImeConversionMode.Language,
							Ime.ImeConversionMode.FullShape));
					_imeModeConversionBits.Add(ImeMode.AlphaFull,
						new ImeModeConversion(
							Ime.ImeConversionMode.FullShape,
							Ime.ImeConversionMode.Language));
					_imeModeConversionBits.Add(ImeMode.Alpha,
						new ImeModeConversion(
							Ime.ImeConversionMode.Alphanumeric,
							Ime.ImeConversionMode.Native | Ime.ImeConversionMode.Katakana | Ime.ImeConversionMode.FullShape));
					_imeModeConversionBits.Add(ImeMode.HangulFull,
						new ImeModeConversion(
							Ime.ImeConversionMode.Native | Ime.ImeConversionMode.FullShape,
							Ime.ImeConversionMode.Alphanumeric));
					_imeModeConversionBits.Add(ImeMode.Hangul,
						new ImeModeConversion(
							Ime.ImeConversionMode.Native,
							Ime.ImeConversionMode.FullShape));
				}
				return _imeModeConversionBits;
			}
		}

		private ImeModeConversion(Ime.ImeConversionMode setBits, Ime.ImeConversionMode clearBits)
		{
			this.SetBits = setBits;
			this.ClearBits = clearBits;
		}

		public readonly Ime.ImeConversionMode SetBits;
		public readonly Ime.ImeConversionMode ClearBits;
	}

	/// <summary>
	/// Only ja-JP devices are changed, and only the four explicit modes map to device modes;
	/// Inherit and NoControl leave the device as it is.
	/// </summary>
	internal static void SetImeSentenceModeToImeDevice(Ime device, ImeSentenceMode sentenceMode)
	{
		if (device.Language.Culture.Name != "ja-JP")
			return;

		switch (sentenceMode)
		{
			case ImeSentenceMode.Normal:
				device.StatusWindow.SentenceMode = Ime.ImeSentenceMode.PhrasePredict;
				break;

			case ImeSentenceMode.BiasForNames:
				device.StatusWindow.SentenceMode = Ime.ImeSentenceMode.PluralClause;
				break;

			case ImeSentenceMode.BiasForSpeech:
				device.StatusWindow.SentenceMode = Ime.ImeSentenceMode.Conversation;
				break;

			case ImeSentenceMode.Direct:
				device.StatusWindow.SentenceMode = Ime.ImeSentenceMode.None;
				break;
		}
	}

	/// <summary>
	/// The reverse of SetImeSentenceModeToImeDevice; any other device mode, or a non-ja-JP device,
	/// gives NoControl.
	/// </summary>
	internal static ImeSentenceMode GetImeSentenceModeFromImeDevice(Ime device)
	{
		if (device.Language.Culture.Name != "ja-JP")
			return ImeSentenceMode.NoControl;

		switch (device.StatusWindow.SentenceMode)
		{
			case Ime.ImeSentenceMode.PhrasePredict:
				return ImeSentenceMode.Normal;

			case Ime.ImeSentenceMode.PluralClause:
				return ImeSentenceMode.BiasForNames;

			case Ime.ImeSentenceMode.Conversation:
				return ImeSentenceMode.BiasForSpeech;

			case Ime.ImeSentenceMode.None:
				return ImeSentenceMode.Direct;
		}

		return ImeSentenceMode.NoControl;
	}

	/// <summary>
	/// Order of checks: unsupported language, disabled, off, then the conversion bits. Example: a
	/// Japanese device with Native|Katakana but without FullShape gives index 7, which is
	/// KatakanaHalf.
	/// </summary>
	internal static ImeMode GetImeModeFromImeDevice(Ime device)
	{
		var table = ImeModeConversion.InputLanguageTable;

		if (table == ImeModeConversion.UnsupportedTable)
			return ImeMode.NoControl;

		if (!device.Enable)
			return table[ImeModeConversion.ImeDisabled];

		if (device.StatusWindow.Status == Ime.ImeStatus.Off)
			return table[ImeModeConversion.ImeClosed];

		Ime.ImeConversionMode convMode = device.StatusWindow.ConversionMode;
		if ((convMode & Ime.ImeConversionMode.Native) != 0)
		{
			if ((convMode & Ime.ImeConversionMode.Katakana) != 0)
				return table[((convMode & Ime.ImeConversionMode.FullShape) != 0) ?
					ImeModeConversion.ImeNativeFullKatakana : ImeModeConversion.ImeNativeHalfKatakana];
			return table[((convMode & Ime.ImeConversionMode.FullShape) != 0) ?
				ImeModeConversion.ImeNativeFullHiragana : ImeModeConversion.ImeNativeHalfHiragana];
		}
		return table[(convMode & Ime.ImeConversionMode.FullShape) != 0 ?
			ImeModeConversion.ImeAlphaFull : ImeModeConversion.ImeAlphaHalf];
	}

	/// <summary>
	/// NoControl, Inherit and unsupported languages are ignored. Enable is cleared only for
	/// Disable. On becomes Hiragana. Off switches a Japanese IME off, and for other languages it
	/// becomes Alpha. Close switches the IME off except for Korean, where it becomes Alpha. Example
	/// for Katakana: the new mode is (old | Native|Katakana|FullShape) &amp; ~Alphanumeric.
	/// </summary>
	internal static void SetImeModeToImeDevice(Ime device, ImeMode imeMode)
	{
		if (imeMode == ImeMode.NoControl || imeMode == ImeMode.Inherit)
			return;

		if (ImeModeConversion.InputLanguageTable == ImeModeConversion.UnsupportedTable)
			return;

		device.Enable = (imeMode != ImeMode.Disable);

		switch (imeMode)
		{
			case ImeMode.Disable:
				return;
			case ImeMode.On:
				imeMode = ImeMode.Hiragana;
				break;
			case ImeMode.Off:
				if (ImeModeConversion.InputLanguageTable == ImeModeConversion.JapaneseTable)
				{
					device.StatusWindow.Status = Ime.ImeStatus.Off;
					return;
				}
				else
					imeMode = ImeMode.Alpha;
				break;
			case ImeMode.Close:
				if (ImeModeConversion.InputLanguageTable != ImeModeConversion.KoreanTable)
				{
					device.StatusWindow.Status = Ime.ImeStatus.Off;
					return;
				}
				else
					imeMode = ImeMode.Alpha;
				break;
		}

		if (ImeModeConversion.ImeModeConversionBits.ContainsKey(imeMode))
		{
			ImeModeConversion imeModeConversion = ImeModeConversion.ImeModeConversionBits[imeMode];
			device.StatusWindow.ConversionMode =
				(Ime.ImeConversionMode)(((int)device.StatusWindow.ConversionMode | (int)imeModeConversion.SetBits) & ~(int)imeModeConversion.ClearBits);
		}
	}

	/// <summary>
	/// Accepts 'ー' as a one-character match before the base rules are consulted.
	/// </summary>
	class KanaModeTextFilter : TextFilter
	{
		public override bool IsValid(string text, int index, out int charLength)
		{
			if (text[index] == 'ー')
			{
				charLength = 1;
				return Include;
			}

			return base.IsValid(text, index, out charLength);
		}
	}

	string ConvertString(string text, KanaMode kanaMode)
	{
		if (String.IsNullOrEmpty(text))
			return text;

		if (kanaMode == KanaMode.Full)
			return text;

		KanaModeTextFilter filter = new KanaModeTextFilter();

		if (kanaMode == KanaMode.Katakana)
			filter.Format = "^KH" + 'Ｊ';
		else if (kanaMode == KanaMode.Hiragana)
			filter.Format = "^KH" + 'Ｋ';

		var result = new StringBuilder();
		for (int i = 0; i < text.Length; i++)
		{
			if (EditorView.IsSpace(text[i]))
			{
				result.Append('　');
				continue;
			}

			int charLength;
			string kanaString = filter.Check(text, ref i, out charLength);
			if (!String.IsNullOrEmpty(kanaString))
				result.Append(kanaString);

			i--;
		}

		return result.ToString();
	}

	/// <summary>
	/// Letters become half-width uppercase, for example 'ａ' becomes 'A'. A character that the
	/// letter step leaves unchanged is passed to the symbol step, which makes symbols half-width.
	/// </summary>
	private static char NormalizeAlphabetMappingKey(char ch)
	{
		char upper = ToSBCSUpper(ch);// to half byte[alphabet]
		if (upper == ch)
			upper = ToSBCSSymbol(ch);// to half byte[symbol]
		return upper;
	}

	/// <summary>
	/// 半角に変換し、アルファベットが英大文字なら、そのまま返す。
	/// 英小文字なら、英大文字に変換して返す。
	/// </summary>
	static char ToSBCSUpper(char ch)
	{
		if (CharHelper.IsAlphabet(ch) == false)
			return ch;

		if (CharHelper.IsFullWidth(ch))
			ch = CharHelper.ToHalfWidth(ch);

		if (CharHelper.IsLower(ch))
			ch = Char.ToUpperInvariant(ch);

		return ch;
	}

	/// <summary>
	/// 記号文字なら、半角に変換して返す。
	/// </summary>
	static char ToSBCSSymbol(char ch)
	{
		if (CharHelper.IsSymbol(ch) == false)
			return ch;

		if (CharHelper.IsFullWidth(ch))
			ch = CharHelper.ToHalfWidth(ch);

		return ch;
	}

	#region InputScope

	/// <summary>
	/// Hooked into the wrapper. On kill-focus it resets the bound control's input scope to Default.
	/// For IME notifications that change conversion mode or open status, it returns true when the
	/// control's own scope, not the one resolved from ancestors, is non-Default.
	/// </summary>
	class InputScopeMessageProcessor : IMessageProcessor
	{
		const int WM_IME_NOTIFY = 0x0282;
		const int IMN_SETCONVERSIONMODE = 0x0006;
		const int IMN_SETOPENSTATUS = 0x0008;

		GcIme _owner;
		public InputScopeMessageProcessor(GcIme owner)
		{
			_owner = owner;
		}

		public bool PreProcess(ref Message m)
		{
			if (NativeMethods.WM_KILLFOCUS == m.Msg)
			{
				Control control = _owner._virtualWindow.FactWindow as Control;
				if (control != null)
				{
					UnsafeSetInputScope(control, InputScopeNameValue.Default);
				}
			}
			else if (WM_IME_NOTIFY == m.Msg)
			{
				int notification = (int)m.WParam;
				if (notification == IMN_SETCONVERSIONMODE || notification == IMN_SETOPENSTATUS)
				{
					Control control = _owner._virtualWindow.FactWindow as Control;
					if (control != null)
					{
						InputScopeNameValue inputScope = _owner.GetInputScope(control);
						if (inputScope != InputScopeNameValue.Default)
							return true;
					}
				}
			}
			return false;
		}

		public void PostProcess(ref Message m)
		{
		}
	}

	/// <summary>
	/// <para>Get the default input scope from the designated control.</para>
	/// <para>Inputscope property value is set by the control that has the input focus. </para>
	/// <para>デザインされているコントロールから既定の入力スコープを取得します。</para>
	/// <para>入力スコーププロパティ値は入力対象のフォーカスを持つコントロールによって設定されます。</para>
	/// </summary>
	[SRCategory("Category.Behavior")]
	[SRDescription("Ime.InputScope")]
	[DefaultValue(InputScopeNameValue.Default)]
	public InputScopeNameValue GetInputScope(Control control)
	{
		if (control == null)
			throw new ArgumentNullException("control");

		return _data.ContainsKey(control) ? _data[control].InputScope : InputScopeNameValue.Default;
	}

	/// <summary>
	/// <para>デザインされているコントロールの既定の入力スコープを設定します。</para>
	/// <para>入力スコーププロパティ値は入力対象のフォーカスを持つコントロールによって設定されます。</para>
	/// </summary>
	[SRDescription("Ime.InputScope")]
	[SRCategory("Category.Behavior")]
	public void SetInputScope(Control control, InputScopeNameValue value)
	{
		if (control == null)
			throw new ArgumentNullException("control");
		if (!Enum.IsDefined(typeof(InputScopeNameValue), value))
			throw new InvalidEnumArgumentException("value", (int)value, typeof(InputScopeNameValue));

		// The entry is created only for a real change, but the scope is re-applied below either
		// way.
		if (GetInputScope(control) != value)
		{
			if (!_data.ContainsKey(control))
				Add(control);

			_data[control].InputScope = value;
		}

		// The scope is applied to the focused control, or to the focused descendant, each resolved
		// through the parent chain.
		if (control.Focused)
		{
			UnsafeSetInputScope(control, InternalGetInputScope(control));
		}
		else if (control.ContainsFocus)
		{
			IntPtr handle = UnsafeNativeMethods.GetFocus();
			var focus = Control.FromHandle(handle);
			if (focus == null)
				focus = Control.FromChildHandle(handle);
			if (focus != null)
			{
				UnsafeSetInputScope(focus, InternalGetInputScope(focus));
			}
		}

		// ContainsKey is needed because setting Default on an unregistered control never adds an
		// entry.
		if (_data.ContainsKey(control) && _data[control].Equals(ExtendedPropertiesData.Default))
			Remove(control);
	}

	internal bool ShouldSerializeInputScope(Control control)
	{
		return (control != null && _data.ContainsKey(control) && _data[control].InputScope != InputScopeNameValue.Default);
	}

	public void ResetInputScope(Control control)
	{
		SetInputScope(control, InputScopeNameValue.Default);
	}

	/// <summary>
	/// For an editable ComboBox, the native focus handle is used instead of the control's own
	/// handle, since input goes to the window that holds native focus. SetInputScope returning 0,
	/// which is S_OK, counts as success.
	/// </summary>
	static bool UnsafeSetInputScope(Control control, InputScopeNameValue inputScope)
	{
		if (control == null || control.Handle == IntPtr.Zero)
			return false;

		IntPtr handle = control.Handle;

		ComboBox comboBox = control as ComboBox;
		if (comboBox != null && comboBox.DropDownStyle != ComboBoxStyle.DropDownList)
			handle = UnsafeNativeMethods.GetFocus();

		return UnsafeNativeMethods.SetInputScope(handle, (int)inputScope) == 0;
	}

	#endregion

	#region TouchKeyboard

	public void ShowTouchKeyboard()
	{
		// The touch keyboard is opened only on Windows 8 or later; on older systems the call does
		// nothing.
		if (OSInfo.Current.Name >= OSName.Windows8)
		{
			MultiTouch.Common.TouchKeyboardHelper.Open();
		}
	}

	public void HideTouchKeyboard()
	{
		if (OSInfo.Current.Name >= OSName.Windows8)
		{
			MultiTouch.Common.TouchKeyboardHelper.Close();
		}
	}

	#endregion

	#region ImeWindowWrapper

	/// <summary>
	/// Hooks the bound control's window. GetHookHandle moves to the focused window when that window
	/// is a child of the base handle, for example an inner edit box. PreProcessMessage turns the
	/// posted result message into a ResultString event when the hash code matches.
	/// </summary>
	class ImeWindowWrapper : WindowWrapper
	{
		GcIme _owner;
		public ImeWindowWrapper(GcIme owner)
		{
			if (owner == null)
				throw new ArgumentNullException("owner");
			_owner = owner;
		}

		protected override IntPtr GetHookHandle()
		{
			IntPtr handle = base.GetHookHandle();

			if (handle == IntPtr.Zero)
				return handle;

			IntPtr focus = UnsafeNativeMethods.GetFocus();
			if (focus == IntPtr.Zero || handle == focus)
				return handle;

			if (UnsafeNativeMethods.IsChild(handle, focus))
				return focus;

			return handle;
		}

		protected override bool PreProcessMessage(ref Message m)
		{
			if (m.Msg == WM_USER_RESULTSTR)
			{
				if (m.LParam.ToInt32() == _owner.GetHashCode())
				{
					_owner.OnResultString(_owner._resultStringEventArgs);
					return true;
				}
			}
			return base.PreProcessMessage(ref m);
		}
	}

	#endregion

	/// <summary>
	/// Compares values across all six fields. Default is a shared instance used only to detect
	/// entries that can be dropped, and GetHashCode stays reference-based.
	/// </summary>
	class ExtendedPropertiesData
	{
		public ImeSentenceMode SentenceMode;
		public bool AutoShowSoftKeyboard;
		public ReadingStringOutput ReadingStringOutput;
		public bool CausesImeEvent;
		public KanaMode KanaMode;
		public InputScopeNameValue InputScope;

		public static readonly ExtendedPropertiesData Default = new ExtendedPropertiesData();

		public override bool Equals(object obj)
		{
			return ((obj is ExtendedPropertiesData) && (this == (obj as ExtendedPropertiesData)));
		}

		public static bool operator ==(ExtendedPropertiesData a, ExtendedPropertiesData b)
		{
			if ((object)a == (object)b)
				return true;
			else if ((object)a == null || (object)b == null)
				return false;
			else
				return (a.SentenceMode == b.SentenceMode) &&
					(a.AutoShowSoftKeyboard == b.AutoShowSoftKeyboard) &&
					(a.ReadingStringOutput == b.ReadingStringOutput) &&
					(a.CausesImeEvent == b.CausesImeEvent) &&
					(a.KanaMode == b.KanaMode) &&
					(a.InputScope == b.InputScope);
		}

		public static bool operator !=(ExtendedPropertiesData a, ExtendedPropertiesData b)
		{
			return !(a == b);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <summary>
	/// ResultString event
	/// </summary>
	[SRDescription("Ime.ResultString")]
	public event EventHandler<ResultStringEventArgs> ResultString;

	/// <summary>
	/// Raises the <see cref="ResultString"/> event.
	/// </summary>
	/// <param name="e">An <see cref="ResultStringEventArgs"/> that contains the event data.</param>
	void OnResultString(ResultStringEventArgs e)
	{
		// Handlers receive this component as sender; with no subscribers nothing happens.
		if (ResultString != null)
		{
			ResultString.Invoke(this, e);
		}
	}

	const string CLASSNAME_IMEPAD = "msime98imepad";
	const int IMEPADCOMMAND_CLOSE = 264;
}
}

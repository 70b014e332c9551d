/*
 * Runs ribbon key tip mode. Alt key and mouse notifications decide whether to activate at once or
 * after an 800 ms timer. Activation makes NavigateKeyTips collect a container's popup locators,
 * place pooled KeyTipLabel windows for them and show a focused KeyTipOverlay, which forwards typed
 * characters to ProcessKeyChar. Typed characters are matched with FindSequence: partial matches
 * filter the shown labels, and a unique match descends into that item's owner host.
 * _keyTipObjectStack holds the levels navigated into, so Escape steps back one level and an empty
 * stack means the mode is off.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using C1.Framework;
using C1.Util.Win;
using C1.Win.Ribbon;

internal class KeyTipManager2 : KeyTipManager, IDisposable
{
	private Timer _kmTimer;
	/// <summary>
	/// Set while an Alt press may still activate key tips. A repeated Alt key-down is ignored while
	/// it is set, and Alt key-up, the timer and TryHandleAltKeyChar read it to choose between
	/// activating and exiting.
	/// </summary>
	private bool _skipActivation;
	private bool _mouseDown;
	private List<Control> _currentFocus;
	private KeyTipOverlay _activeKeyTip;
	/// <summary>
	/// Number of leading pool labels placed for the current level. NavigateKeyTips builds a level
	/// only while this is zero, so RemoveKeyTips must reset it before moving to another level.
	/// </summary>
	private int _keyTipCount;
	private Form _modeForm;
	private readonly IProductRegistration _ribbon;
	/// <summary>
	/// The overlay's Alt key-up leaves the mode unless this is OnLeave, which the timer and
	/// Alt+letter set.
	/// </summary>
	private ValidationTrigger _currentMode;
	private bool _isHidingOverlay;
	/// <summary>
	/// Characters typed so far at the current level; NavigateKeyTips clears it for each new level.
	/// </summary>
	private string _charSequence = string.Empty;
	private readonly List<KeyTipLabel> _keyTipPool = new List<KeyTipLabel>();
	private readonly List<IPopupContainer> _keyTipObjectStack = new List<IPopupContainer>();
	private readonly List<IPopupLocator> _keysList = new List<IPopupLocator>();
	private readonly int _keyTipsDelay = 800;

	public KeyTipManager2(IProductRegistration ribbon)
	{
		_ribbon = ribbon;
	}

	/// <summary>
	/// Disposing the overlay runs its own Dispose, which calls back through _ribbon.KeyTips.
	/// </summary>
	public void Dispose()
	{
		if (_kmTimer != null)
		{
			_kmTimer.Enabled = false;
			_kmTimer.Dispose();
			_kmTimer = null;
		}
		if (_activeKeyTip != null)
		{
			_activeKeyTip.Dispose();
			_activeKeyTip = null;
		}
		for (int i = 0; i < _keyTipPool.Count; i++)
		{
			_keyTipPool[i].Dispose();
		}
		_keyTipPool.Clear();
		_keyTipCount = 0;
	}

	#region Properties

	public bool HasActiveScopes
	{
		get { return _keyTipObjectStack.Count > 0; }
	}

	public ValidationTrigger Mode
	{
		get { return _currentMode; }
		set { _currentMode = value; }
	}

	public bool IsHidingOverlay
	{
		get { return _isHidingOverlay; }
		private set { _isHidingOverlay = value; }
	}

	#endregion

	#region Public methods

	/// <summary>
	/// Has no effect before the first delayed activation creates the timer. Zero or a negative
	/// value stops a pending activation instead of changing the interval.
	/// </summary>
	public void SetTimerInterval(int delay)
	{
		if (_kmTimer != null)
		{
			if (delay > 0)
			{
				_kmTimer.Interval = delay;
			}
			else
			{
				_kmTimer.Enabled = false;
			}
		}
	}

	/// <summary>
	/// Unlike HideScopes, this also restores focus and disposes the pooled labels, so the next
	/// level creates new ones.
	/// </summary>
	public void ResetKeyTips()
	{
		if (HasActiveScopes)
		{
			RemoveKeyTips(true);
			_keyTipObjectStack.Clear();
		}
		for (int i = 0; i < _keyTipPool.Count; i++)
		{
			_keyTipPool[i].Dispose();
		}
		_keyTipPool.Clear();
	}

	public void MarkMouseDown()
	{
		_mouseDown = true;
	}

	/// <summary>
	/// If Alt is released within the 800 ms the timer is still enabled, so it is stopped and key
	/// tips are shown at once; after the tick they are already shown. With _skipActivation clear,
	/// for example after Alt+letter or CancelPendingActivation, the release leaves the mode.
	/// </summary>
	public void HandleAltKeyUp()
	{
		if (!_ribbon.NoSysKeyUp)
		{
			_currentMode = ValidationTrigger.Never;
			if (!_skipActivation)
			{
				ExitKeyTipMode(true, true);
			}
			else if (_keyTipsDelay == 0)
			{
				KeyTipsActivation();
			}
			else if (_kmTimer != null && _kmTimer.Enabled)
			{
				_kmTimer.Enabled = false;
				KeyTipsActivation();
			}
		}
		_mouseDown = false;
		_skipActivation = false;
	}

	/// <summary>
	/// Returns true only when NoSysKeyUp holds; in that case Alt toggles the mode on key-down
	/// instead of waiting for release.
	/// </summary>
	public bool HandleAltKeyDown()
	{
		if (_skipActivation)
		{
			return false;
		}
		_mouseDown = (Control.MouseButtons != MouseButtons.None);
		if (_ribbon.NoSysKeyUp)
		{
			if (!HasActiveScopes)
			{
				_skipActivation = true;
				_currentMode = ValidationTrigger.Never;
				KeyTipsActivation();
			}
			else if (!_skipActivation)
			{
				ExitKeyTipMode(true, true);
			}
			return true;
		}
		if (!HasActiveScopes && RibbonHelpers.IsVisibleControl(this._ribbon))
		{
			this._ribbon.CloseAllPopups();
			_skipActivation = true;
			// A mouse button held with Alt starts no timer, so the later key-up finds no running
			// timer and does not activate.
			if (_keyTipsDelay > 0 && !_mouseDown)
			{
				if (_kmTimer == null)
				{
					_kmTimer = new Timer();
					_kmTimer.Interval = _keyTipsDelay;
					_kmTimer.Tick += new EventHandler(_kmTimer_Tick);
				}
				_kmTimer.Enabled = true;
			}
		}
		return false;
	}

	public void CancelPendingActivation()
	{
		// Unsubscribe from Delayed Activation
		_skipActivation = false;
		StopTimer();
	}

	public void ClearMode()
	{
		_currentMode = ValidationTrigger.Never;
	}

	/// <summary>
	/// A release moves to OnType and toggles: with no active level it activates key tips, otherwise
	/// it leaves the mode. Outside NoSysKeyUp it does nothing while the mode is already OnType.
	/// </summary>
	public void HandleMouseRelease()
	{
		_mouseDown = false;
		if (this._ribbon.NoSysKeyUp)
		{
			if (!HasActiveScopes)
			{
				_currentMode = ValidationTrigger.OnType;
				KeyTipsActivation();
			}
			else if (_currentMode != ValidationTrigger.OnType)
			{
				ExitKeyTipMode(true, true);
			}
		}
		else
		{
			if (_currentMode != ValidationTrigger.OnType)
			{
				_currentMode = ValidationTrigger.OnType;
				if (HasActiveScopes)
				{
					ExitKeyTipMode(true, true);
				}
				else
				{
					KeyTipsActivation();
				}
			}
		}
	}

	public void HideScopes()
	{
		// Leaves the mode without restoring focus or activating windows; the MDI parent's Move and
		// Resize handler calls this because the labels sit at screen coordinates.
		if (HasActiveScopes)
		{
			RemoveKeyTips(false);
			_keyTipObjectStack.Clear();
		}
	}

	public void StopTimer()
	{
		if (_kmTimer != null)
		{
			_kmTimer.Enabled = false;
		}
	}

	/// <summary>
	/// Leaves the key tip mode.
	/// </summary>
	/// <param name="activate">true - restores focus and activates the owner window</param>
	/// <param name="closeDropDown">true - closes the current drop-down</param>
	public void ExitKeyTipMode(bool activate, bool closeDropDown)
	{
		// Does nothing while no level is active, so closeDropDown applies only when key tips were
		// shown.
		if (HasActiveScopes)
		{
			RemoveKeyTips(activate);
			_keyTipObjectStack.Clear();
			if (closeDropDown && RibbonDropDownForm.Current != null)
			{
				RibbonDropDownForm.Current.CloseOnUiThread();
			}
		}
	}

	public void ProcessKeyChar(char key)
	{
		switch ((int)key)
		{
			case 27: // Escape
				RemoveKeyTips(true);
				// find first object until successfully navigate by KeyTips
				var currentControl = PopKeyTipControl();
				while (currentControl != null)
				{
					currentControl.ClearPopups();
					currentControl = PopKeyTipControl();
					if (currentControl != null && NavigateKeyTips(currentControl))
					{
						return;
					}
				}
				break;
			default:
				if (char.IsLetterOrDigit(key))
				{
					// For example, with captions "FA", "FB" and "H", typing "F" gives DropDown2
					// and hides "H". Then "A" matches "FA" exactly, giving DropDownList and
					// descent into its owner host.
					string charSequence = _charSequence + new string(key, 1);
					KeyTipLabel keyTip = null;
					DropDownMode si = FindSequence(charSequence, ref keyTip);
					switch (si)
					{
						// sequence found
						case DropDownMode.DropDownList:
							RemoveKeyTips(true);
							// get the owner host from KeyTip
							IPopupContainer tabsKeyTips = keyTip.KeyTip.GetOwnerHost();

							// RemoveKeyTips has already hidden everything, so when there is no
							// deeper level the stack is cleared and the mode ends.
							if (tabsKeyTips == null || !NavigateKeyTips(tabsKeyTips))
							{
								_keyTipObjectStack.Clear();
								_skipActivation = false;
								return;
							}
							break;
						case DropDownMode.DropDown2:
							_charSequence = charSequence;
							FilterKeyTips();
							break;
					}
					return;
				}
				// BackSpace
				if ((int)key == 8 && _charSequence.Length > 0)
				{
					_charSequence = _charSequence.Substring(0, _charSequence.Length - 1);
					if (_charSequence.Length == 0)
					{
						UpdateKeyTips();
					}
					else
					{
						FilterKeyTips();
					}
				}

				break;
		}
	}

	public void ClearOverlay()
	{
		_activeKeyTip = null;
	}

	/// <summary>
	/// Handles Alt+letter or digit while Alt is still held. It returns true when the key was used
	/// for key tips.
	/// </summary>
	public bool TryHandleAltKeyChar(char key)
	{
		if (_ribbon.SupportsKeyTips && (Control.ModifierKeys & Keys.Alt) != 0 && RibbonHelpers.IsVisibleControl(this._ribbon))
		{
			if (char.IsLetterOrDigit(key))
			{
				if (_keyTipObjectStack.Count > 0)
				{
					_currentMode = ValidationTrigger.OnLeave;
					_skipActivation = true;
					return true;
				}
				if (_skipActivation)
				{
					_keyTipCount = 0;
					_currentMode = ValidationTrigger.OnLeave;
					_keysList.Clear();
					this._ribbon.AddPopups(_keysList);
					fillSequenceBuffer();
					if (_keyTipCount > 0)
					{
						string charSequence = new string(key, 1);
						KeyTipLabel validUntilItem = null;
						DropDownMode si = FindSequence(charSequence, ref validUntilItem);
						// Simple means no enabled caption starts with the key. The placed labels,
						// never shown, are dropped by zeroing the count, and the key is left to
						// normal processing.
						if (si == DropDownMode.Simple)
						{
							_keyTipCount = 0;
							return false;
						}
						// Pushed before RemoveKeyTips, which acts only on a non-empty stack, so
						// that call resets _keyTipCount and NavigateKeyTips can build the next
						// level.
						_keyTipObjectStack.Add(this._ribbon);
						switch (si)
						{
							case DropDownMode.DropDownList:
								RemoveKeyTips(true);
								// get the owner host from KeyTip
								IPopupContainer tabsKeyTips = validUntilItem.KeyTip.GetOwnerHost();
								if (tabsKeyTips == null || !NavigateKeyTips(tabsKeyTips))
								{
									_keyTipObjectStack.Clear();
									_skipActivation = false;
								}
								break;
							case DropDownMode.DropDown2:
								// The labels are not shown yet, so the overlay is shown first and
								// FilterKeyTips then shows only the matching labels.
								ShowKeyTips();
								_charSequence = charSequence;
								FilterKeyTips();
								break;
						}
						return true;
					}
				}
			}
		}
		return false;
	}

	#endregion

	#region Private methods

	void _kmTimer_Tick(object sender, EventArgs e)
	{
		_kmTimer.Enabled = false;

		// The timer acts once. OnLeave keeps the tips after Alt is released; a button pressed
		// during the delay is recorded instead, which blocks activation.
		if (_skipActivation && !_mouseDown)
		{
			this._currentMode = ValidationTrigger.OnLeave;
			if (Control.MouseButtons != MouseButtons.None)
			{
				MarkMouseDown();
			}
			else
			{
				KeyTipsActivation();
			}
		}
	}

	void mdiParent_Changed(object sender, EventArgs e)
	{
		HideScopes();
	}

	/// <summary>
	/// Starts at the ribbon root only when no level is active, no mouse button is down and the
	/// ribbon is visible.
	/// </summary>
	void KeyTipsActivation()
	{
		if (_keyTipObjectStack.Count == 0 && !_mouseDown && RibbonHelpers.IsVisibleControl(this._ribbon) && Control.MouseButtons == MouseButtons.None)
		{
			this._ribbon.CloseAllPopups();
			_keyTipCount = 0;
			NavigateKeyTips(this._ribbon);
		}
	}

	/// <summary>
	/// Builds the chain from the host form's ActiveControl down through nested containers, for
	/// RemoveKeyTips to restore. It returns null when nothing is focused.
	/// </summary>
	private List<Control> GetCurrentFocus()
	{
		Control focusedControl = null;
		Form form = _ribbon.GetHostForm();
		if (form != null)
		{
			focusedControl = form.ActiveControl;
		}

		if (focusedControl == null) { return null; }

		List<Control> focusChain = new List<Control>();
		focusChain.Add(focusedControl);
		while (focusedControl is IContainerControl)
		{
			focusedControl = (focusedControl as IContainerControl).ActiveControl;
			if (focusedControl != null)
			{
				focusChain.Add(focusedControl);
			}
		}

		return focusChain;
	}

	/// <summary>
	/// Returns false without change while labels are still placed, or when the container yields no
	/// placeable captions. On success it pushes the container.
	/// </summary>
	private bool NavigateKeyTips(IPopupContainer currentKeyTipObject)
	{
		if (_keyTipCount == 0)
		{
			_charSequence = string.Empty;
			_keysList.Clear();
			currentKeyTipObject.AddPopups(_keysList);
			fillSequenceBuffer();
			if (_keyTipCount > 0)
			{
				_keyTipObjectStack.Add(currentKeyTipObject);
				ShowKeyTips();
				UpdateKeyTips();
				return true;
			}
		}

		return false;
	}

	private void ShowKeyTips()
	{
		_currentFocus = GetCurrentFocus();
		// Requires at least one placed label, which callers check through _keyTipCount. The
		// overlay goes into the first label's host control and takes focus so keystrokes reach it.
		Control parent = ((Element)_keyTipPool[0].KeyTip).HostControl;
		if (_activeKeyTip == null)
		{
			_activeKeyTip = new KeyTipOverlay(_ribbon);
		}
		else
		{
			// Detaching a reused overlay lets it move to a different host control.
			_activeKeyTip.Parent = null;
		}
		parent.Controls.Add(_activeKeyTip);
		_activeKeyTip.Show();
		_activeKeyTip.IsShown = true;
		_activeKeyTip.Focus();

		if (parent is RibbonControl2)
		{ // subscribe on moving MDI window
			RibbonForm wnd = parent.FindForm() as RibbonForm;
			if (wnd != null && wnd.IsMdiChild)
			{
				_modeForm = wnd.MdiParent;
				if (_modeForm != null)
				{
					_modeForm.Move += new EventHandler(mdiParent_Changed);
					_modeForm.Resize += new EventHandler(mdiParent_Changed);
				}
			}
		}
	}

	/// <summary>
	/// Leaves clearing the stack to callers and does nothing when it is empty.
	/// </summary>
	private void RemoveKeyTips(bool activate)
	{
		if (_keyTipObjectStack.Count > 0)
		{
			// unsubscribe from ribbon MDI Parent
			if (_modeForm != null)
			{
				_modeForm.Move -= new EventHandler(mdiParent_Changed);
				_modeForm.Resize -= new EventHandler(mdiParent_Changed);
				_modeForm = null;
			}

			// Deactivate the key tip overlay
			Control activeControl = null;
			if (_activeKeyTip != null && _activeKeyTip.Visible)
			{
				bool restoreFocus = false;
				// Tells the overlay's OnLostFocus not to leave the mode again while it is being
				// hidden here.
				IsHidingOverlay = true;
				if (_currentFocus != null)
				{
					Form form = _ribbon.GetHostForm();
					if (form != null && form.Visible && !form.IsDisposed && DisplayHelpers.IsWindowInForegroundProcess(form.Handle))
					{
						restoreFocus = true;
						IContainerControl f = form;
						// Restores the saved chain container by container. If any control is no
						// longer inside the container before it, focus goes to the overlay's
						// parent instead.
						for (int i = 0; i < _currentFocus.Count; i++)
						{
							Control cont = _currentFocus[i];
							if (!(f is Control) || !((Control)f).Contains(cont))
							{
								restoreFocus = false;
								break;
							}
							f.ActiveControl = cont;
							f = cont as IContainerControl;
						}
					}
					_currentFocus = null;
				}
				if (!restoreFocus)
				{
					activeControl = _activeKeyTip.Parent;
				}

				_activeKeyTip.IsShown = false;
				_activeKeyTip.Hide();
				IsHidingOverlay = false;
			}

			if (activate)
			{
				if (activeControl != null)
				{
					activeControl.Focus();
				}
				// An open drop-down is activated first. Otherwise the Navigation form is
				// activated, after its MDI parent if it has one.
				if (RibbonDropDownForm.Current != null)
				{
					RibbonDropDownForm.Current.Activate();
				}
				else if (this._ribbon.Navigation != null)
				{
					Form rootParent = (Form)this._ribbon.Navigation;
					if (rootParent.MdiParent != null)
					{
						rootParent.MdiParent.Activate();
					}
					rootParent.Activate();
				}
			}

			// hide the shown key tips
			for (int i = _keyTipCount - 1; i >= 0; i--)
			{
				_keyTipPool[i].Hide();
			}
			_keyTipCount = 0;
		}
	}

	private IPopupContainer PopKeyTipControl()
	{
		IPopupContainer result = null;
		int top = _keyTipObjectStack.Count - 1;
		if (top >= 0)
		{
			result = _keyTipObjectStack[top];
			_keyTipObjectStack.RemoveAt(top);
		}
		return result;
	}

	private void UpdateKeyTips()
	{
		for (int i = 0; i < _keyTipCount; i++)
		{
			_keyTipPool[i].Show();
		}
	}

	/// <summary>
	/// Skips empty captions and reuses pooled labels by index. A label whose TryPlace fails is not
	/// counted, so the next caption reuses it.
	/// </summary>
	private void fillSequenceBuffer()
	{
		for (int i = 0; i < _keysList.Count; i++)
		{
			var itemsItem = _keysList[i];
			var str = itemsItem.GetCaption();
			if (str.Length > 0)
			{
				KeyTipLabel keyTip;
				if (_keyTipCount < _keyTipPool.Count)
				{
					keyTip = _keyTipPool[_keyTipCount];
				}
				else
				{
					keyTip = new KeyTipLabel(_ribbon);
					_keyTipPool.Add(keyTip);
				}

				if (keyTip.TryPlace(itemsItem, str, ((Element)itemsItem).IsEnabled))
				{
					_keyTipCount++;
				}
			}
		}
	}

	/// <summary>
	/// Checks enabled labels whose caption starts with the sequence. A single exact match gives
	/// DropDownList with that label. A second exact match, or only longer captions matching, gives
	/// DropDown2. No match gives Simple.
	/// </summary>
	private DropDownMode FindSequence(string charSequence, ref KeyTipLabel validUntilItem)
	{
		DropDownMode result = DropDownMode.Simple;
		var collator = System.Globalization.CultureInfo.CurrentCulture.CompareInfo;
		// we have to check all, because key tips may have the same key sequence
		for (int i = 0; i < _keyTipCount; i++)
		{
			var keyTipItem = _keyTipPool[i];
			if (keyTipItem.IsTargetEnabled &&
				collator.IsPrefix(keyTipItem.KeyTipText, charSequence, System.Globalization.CompareOptions.IgnoreCase))
			{
				if (collator.Compare(keyTipItem.KeyTipText, charSequence, System.Globalization.CompareOptions.IgnoreCase) == 0)
				{
					// An exact match overrides an earlier prefix-only DropDown2, so "H" typed over
					// captions "HA" and "H" still selects "H".
					if (result != DropDownMode.DropDownList)
					{
						result = DropDownMode.DropDownList;
						validUntilItem = keyTipItem;
					}
					else
					{
						// if more then one KeyTip items has the same KeySequence then go to Tips
						result = DropDownMode.DropDown2;
						break;
					}
				}
				else
				{
					if (result == DropDownMode.Simple)
					{
						result = DropDownMode.DropDown2;
					}
				}
			}
		}

		return result;
	}

	private void FilterKeyTips()
	{
		var collator = System.Globalization.CultureInfo.CurrentCulture.CompareInfo;
		for (int i = 0; i < _keyTipCount; i++)
		{
			var keyTipItem = _keyTipPool[i];
			var keySequence = keyTipItem.KeyTipText;
			// Shows a label only while its caption starts with the typed sequence, ignoring case
			// in the current culture.
			if (!collator.IsPrefix(keySequence, _charSequence, System.Globalization.CompareOptions.IgnoreCase))
			{
				keyTipItem.Hide();
			}
			else
			{
				keyTipItem.Show();
			}
		}
	}
	#endregion
}

/// <summary>
/// Focus target during key tip mode that turns keyboard input into calls on _ribbon.KeyTips.
/// </summary>
internal class KeyTipOverlay : Control
{
	private readonly IProductRegistration _ribbon;
	private bool _noFocus;

	public KeyTipOverlay(IProductRegistration ribbon)
	{
		_ribbon = ribbon;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (this.IsShown)
			{
				// Disposal while shown leaves the mode without activating. It closes the drop-down
				// only if the application has lost focus.
				_ribbon.KeyTips.ExitKeyTipMode(false, !Element.ApplicationHasFocus(false));
			}
			_ribbon.KeyTips.ClearOverlay();
		}
		base.Dispose(disposing);
	}

	#region Properties

	internal bool IsShown
	{
		get { return _noFocus; }
		set { _noFocus = value; }
	}

	#endregion

	#region Control event handlers

	protected override bool IsInputKey(Keys keyData)
	{
		switch (keyData)
		{
			case Keys.Up:
			case Keys.Down:
			case Keys.PageUp:
			case Keys.PageDown:
			case Keys.Left:
			case Keys.Right:
				// Arrow and page keys first leave the mode without closing the drop-down, then are
				// taken as input.
				_ribbon.KeyTips.ExitKeyTipMode(true, false);
				return true;
		}
		return base.IsInputKey(keyData);
	}

	protected override void OnKeyPress(KeyPressEventArgs e)
	{
		_ribbon.KeyTips.ProcessKeyChar(e.KeyChar);
		e.Handled = true;
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Menu)
		{
			// A second Alt press sets Never so the following Alt key-up leaves the mode.
			_ribbon.KeyTips.Mode = ValidationTrigger.Never;
		}
		else
		{
			if (e.Alt)
			{
				if (e.KeyCode == Keys.F4)
				{
					// Alt+F4 leaves the mode, then posts a close command to the Navigation form.
					_ribbon.KeyTips.ExitKeyTipMode(false, true);
					Form form = _ribbon.Navigation as Form;
					if (form != null && form.IsHandleCreated)
						Win32.PostMessage(form.Handle, /*WM_SYSCOMMAND*/0x0112, new IntPtr(/*SC_CLOSE*/0xF060), IntPtr.Zero);
				}
				else
				{
					// Other Alt combinations are mapped to their character and matched under
					// OnLeave, so releasing Alt afterwards keeps the mode.
					int alt = Win32.MapVirtualKey(e.KeyValue, /*MAPVK_VK_TO_CHAR*/2);
					if (alt > 0)
					{
						_ribbon.KeyTips.Mode = ValidationTrigger.OnLeave;
						_ribbon.KeyTips.ProcessKeyChar((char)alt);
					}
				}
			}
		}
		e.Handled = true;
	}

	protected override void OnKeyUp(KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Menu)
		{
			ValidationTrigger mode = _ribbon.KeyTips.Mode;
			_ribbon.KeyTips.Mode = ValidationTrigger.Never;
			if (mode != ValidationTrigger.OnLeave)
			{
				_ribbon.KeyTips.ExitKeyTipMode(true, true);
			}
		}
		e.Handled = true;
	}

	protected override void OnLostFocus(EventArgs e)
	{
		base.OnLostFocus(e);
		// RemoveKeyTips hides the overlay itself, so focus lost then is ignored. Any other loss of
		// focus while visible leaves the mode.
		if (!_ribbon.KeyTips.IsHidingOverlay)
		{
			if (Visible)
			{
				_ribbon.KeyTips.ExitKeyTipMode(false, !Element.ApplicationHasFocus(false));
			}
		}
	}

	#endregion
}

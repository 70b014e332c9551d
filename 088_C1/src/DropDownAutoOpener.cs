/*
 * Opens a dropdown automatically a short while after its owner control gains focus. GotFocus
 * starts a one-shot timer. Its tick opens the dropdown only if AutoOpen is set, the dropdown is
 * still closed and focus still rests on the owner control or on a container above it.
 * _isOpenningWaiting blocks a second request while the timer runs. _isNeedOpenDropDown, set once
 * the dropdown has opened, blocks further requests until focus leaves for somewhere other than the
 * dropdown form. Dispose unhooks every handler and releases the timer.
 */
using System;
using System.Windows.Forms;
using C1.Win.Input;

internal class DropDownAutoOpener : IDisposable
{
    #region fields

    private readonly IDropDownHost _dropDownControl;
    private readonly Control _textBox;
    private bool _isOpenningWaiting;
    private bool _isDisposed;
    private readonly Timer _requestDropDownOpeningTimer = new Timer();
    private bool _isNeedOpenDropDown;

    #endregion

    #region ctor

    public DropDownAutoOpener(IDropDownHost dropDownControl)
    {
        _requestDropDownOpeningTimer.Tick += this.RequestDropDownTimer_Tick;
        this._dropDownControl = dropDownControl;
        this._dropDownControl.DropDownOpened += OnDropDownOpened;

        this._textBox = _dropDownControl.GetOwnerControl();
        this._textBox.GotFocus += this.TextBox_GotFocus;
        this._textBox.LostFocus += this.TextBox_LostFocus;
    }
    #endregion
    #region private 

    private void RequestDropDownOpenning()
    {
        if (_isOpenningWaiting || _isNeedOpenDropDown || _isDisposed) return;

        _requestDropDownOpeningTimer.Enabled = false;
        if (_dropDownControl != null)
        {
            // The delay is the system menu delay but never below 100 ms: a MenuShowDelay of 0
            // gives 100, and 400 gives 400.
            _requestDropDownOpeningTimer.Interval
                = Math.Max(100, SystemInformation.MenuShowDelay);
            _requestDropDownOpeningTimer.Enabled = true;
        }

        _isOpenningWaiting = true;
    }

    private void RequestDropDownTimer_Tick(object sender, EventArgs e)
    {
        _requestDropDownOpeningTimer.Enabled = false;
        _isOpenningWaiting = false;

        // if combobox or dropdown doesn't have focus, or we are no longer visible, stop here
        bool indeed = !_dropDownControl.IsLoaded && _dropDownControl.Visible;
        // With an owner form, the owner control must be the form's active control. Failing that,
        // if the active control holds focus, the parents above the owner control are walked up to
        // the form, and the check passes only if the active control is among them.
        var parentForm = _dropDownControl.GetOwnerForm();
        if (parentForm != null)
        {
            var activeControl = parentForm.ActiveControl;
            var focusControl = _dropDownControl.GetOwnerControl();
            indeed &= activeControl == focusControl;
            if (!indeed && activeControl != null && activeControl.ContainsFocus)
            {
                var candidate = focusControl?.Parent;
                while (candidate != parentForm && candidate != null && candidate != activeControl)
                    candidate = candidate.Parent;
                indeed = candidate == activeControl;
            }
        }
        if (indeed && _dropDownControl.AutoOpen && !_dropDownControl.DroppedDown)
        {
            _dropDownControl.DroppedDown = true;
            _isNeedOpenDropDown = true;
        }
    }

    /// <summary>
    /// Focus moving into a focusable dropdown form, or a loss during closing or an internal focus
    /// move, keeps the opened state; any other loss resets it, so the next GotFocus can auto-open
    /// again.
    /// </summary>
    private void TextBox_LostFocus(object sender, EventArgs e)
    {
        if (_dropDownControl.DropDownForm.Focusable
            && (((Form)_dropDownControl.DropDownForm).ContainsFocus
            || _dropDownControl.IsClosing
            || _dropDownControl.DropDownForm.InternalFocusMovement)) return;
        _isNeedOpenDropDown = false;
        return;
    }
    private void TextBox_GotFocus(object sender, EventArgs e)
    {
        if (_dropDownControl.AutoOpen && !_dropDownControl.IsClosing && _textBox.Focused)
            RequestDropDownOpenning();
    }

    #endregion
    #region event handlers
    private void OnDropDownOpened(object sender, EventArgs e)
    {
        _isNeedOpenDropDown = true;
    }

    #endregion
    #region IDisposable

    /// <summary>
    /// Does its work once; later calls do nothing, and RequestDropDownOpenning also refuses to
    /// start the timer after disposal.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing && !_isDisposed)
        {
            _dropDownControl.DropDownOpened -= OnDropDownOpened;

            _textBox.GotFocus -= this.TextBox_GotFocus;
            _textBox.LostFocus -= this.TextBox_LostFocus;

            _requestDropDownOpeningTimer.Tick -= this.RequestDropDownTimer_Tick;
            _requestDropDownOpeningTimer.Dispose();

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion
}

using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

/// <summary>
/// The text box part of the ribbon's edit items (text box, combo box, date and numeric pickers): an element
/// hosting a borderless TextBox whose Tag points back here, so RibbonControl2.GetHostRibbonItem finds the item.
/// Written from its callers.
/// </summary>
internal class EditBox : ControlHostElement
{
    private const int EM_SETCUEBANNER = 0x1501;
    private int editWidth;
    private string hint = string.Empty;

    internal EditBox(XRibbonElement hostElement) : base(new TextBox())
    {
        HostElement = hostElement;
        TextBox.Tag = this;
        TextBox.BorderStyle = BorderStyle.None;
        TextBox.HandleCreated += (sender, e) => ApplyHint();
    }

    /// <summary>
    /// Gets the ribbon element this box belongs to.
    /// </summary>
    internal XRibbonElement HostElement { get; }

    internal TextBox TextBox
    {
        get { return (TextBox)Control; }
    }

    internal bool ReadOnly
    {
        get { return TextBox.ReadOnly; }
        set { TextBox.ReadOnly = value; }
    }

    /// <summary>
    /// Gets or sets the width of the box in logical pixels; the element takes it scaled to the current DPI.
    /// </summary>
    internal int EditWidth
    {
        get { return editWidth; }
        set
        {
            editWidth = value;
            Width = ((ISupportDpi)HostElement.RibbonItem).LogicalToDeviceUnits(value);
        }
    }

    /// <summary>
    /// Gets or sets the grey hint the empty box shows (the native cue banner, where the platform has one).
    /// </summary>
    internal string Hint
    {
        get { return hint; }
        set
        {
            hint = value ?? string.Empty;
            ApplyHint();
        }
    }

    /// <summary>
    /// Starts editing: focuses the box and selects its text.
    /// </summary>
    internal void Activate()
    {
        TextBox.Focus();
        TextBox.SelectAll();
    }

    internal void SelectAll()
    {
        TextBox.SelectAll();
    }

    private void ApplyHint()
    {
        if (TextBox.IsHandleCreated && Environment.OSVersion.Platform == PlatformID.Win32NT)
            SendMessage(TextBox.Handle, EM_SETCUEBANNER, (IntPtr)1, hint);
    }

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);
}

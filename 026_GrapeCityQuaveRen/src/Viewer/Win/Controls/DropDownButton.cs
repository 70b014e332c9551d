/*
 * A flat button that opens and closes a PopUpDropDown built from PopUpPanel and paints itself with
 * an optional state arrow. Clicks toggle the pop-up through OpenPopUp and HidePopUp, which keep
 * Active in step; Active picks the arrow image and triggers repaints. Mouse enter and leave track
 * hover for the background color, and the pop-up's Closed event clears Active unless the mouse is
 * over the button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
  /// <summary>
  /// Represents a button with drop-down options and an optional arrow that indicate the state of the drop-down.
  /// </summary>
  [ToolboxItem(false)]
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class DropDownButton : HoverButton
  {
    /// <summary>
    /// Arrow shown while open; the constructor swaps the two images when the pop-up opens upward
    /// rather than down.
    /// </summary>
    private Image _activeImage;
    private Image _inActiveImage;

    private bool _isHover;
    private bool _openedDown;
    private int _panelVerticalOffset;
    private int _panelHorizontalOffset;
    private bool _isActive;
    private PopUpDropDown _dropDown;

    #region Signatures

    public Action BeforeShowAction;

    private PopUpPanel _panel;

    public override bool Active
    {
      get { return _isActive; }
      set
      {
        if (_isActive != value)
        {
          _isActive = value;
          this.Invalidate();
        }
      }
    }

    /// <summary>
    /// Gets or sets a value that indicates whether to show the arrow on a drop-down button.
    /// </summary>
    public bool ShowArrow { get; set; }

    /// <summary>
    /// When false, clicks are ignored and the pop-up can only be opened or closed in code.
    /// </summary>
    public bool ClickAllow = true;
    #endregion

    public DropDownButton(bool openedDown = true, int verticalOffset = 0, int horisontalOffset = 0)
    {
      this._openedDown = openedDown;
      _panelVerticalOffset = verticalOffset;
      _panelHorizontalOffset = horisontalOffset;
      this.FlatStyle = FlatStyle.Flat;
      this.FlatAppearance.BorderSize = 0;
      this.Active = false;
      this.Click += DropDownButton_Click;
      this.MouseEnter += DropDownButton_MouseEnter;
      this.MouseLeave += DropDownButton_MouseLeave;
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(DropDownButton));
      this._activeImage = openedDown
        ? (Image)resources.GetObject("ArrowUp")
        : (Image)resources.GetObject("ArrowDown");
      this._inActiveImage = openedDown
        ? (Image)(resources.GetObject("ArrowDown"))
        : (Image)(resources.GetObject("ArrowUp"));
    }

    private void DropDownButton_MouseLeave(object sender, EventArgs e)
    {
      this._isHover = false;
    }

    private void DropDownButton_MouseEnter(object sender, EventArgs e)
    {
      this._isHover = true;
    }

    void DropDownButton_Click(object sender, EventArgs e)
    {
      if (!ClickAllow)
      {
        return;
      }
      // Active decides the direction, so a second click closes a pop-up the first opened.
      if (this.Active)
        this.HidePopUp();
      else
        this.OpenPopUp();
    }

    /// <summary>
    /// Gets or sets the pop-up panel.
    /// </summary>
    public PopUpPanel PopUpPanel
    {
      get { return this._panel; }
      // Each assignment builds a new drop-down with the offsets and direction given to the
      // constructor; null leaves the previous drop-down in place.
      set
      {
        this._panel = value;
        if (this._panel == null)
          return;
        this._dropDown = new PopUpDropDown(this._panel, _panelVerticalOffset, _panelHorizontalOffset) { IsDropDown = _openedDown };
        this._dropDown.Closed += _dropDown_Closed;
      }
    }

    void _dropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
    {
      // If the close came from a click on this button, Active stays true, so the following Click
      // runs HidePopUp instead of reopening.
      if (!this.ClientRectangle.Contains(this.PointToClient(Control.MousePosition)))
      {
        this.Active = false;
      }
    }
    /// <summary>
    /// Opens the pop-up panel.
    /// </summary>
    public void OpenPopUp()
    {
      // Does nothing until PopUpPanel has been set; BeforeShowAction runs before the drop-down is
      // shown.
      if (this._dropDown == null)
        return;
      BeforeShowAction?.Invoke();
      this._dropDown.Show(this);
      this.Active = true;
    }

    /// <summary>
    /// Closes the pop-up panel.
    /// </summary>
    public void HidePopUp()
    {
      this._dropDown.Close();
      this.Active = false;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      int imageLeftOffset = 10;
      // Hover color shows only while the button is enabled.
      Color b = (this.Enabled && this._isHover) ?
        this.HoverColor : this.BackColor;
      e.Graphics.Clear(b);
      e.Graphics.TextRenderingHint = TextRenderingHint.SystemDefault;
      using (var sb = new SolidBrush(b))
        e.Graphics.FillRectangle(sb, new Rectangle(0, 0, this.Width, this.Height));
      if (this.Image != null)
      {
        // The image sits at the centered position or 10 pixels from the left, whichever is
        // smaller; disabled buttons draw a greyed copy.
        if (this.Enabled)
          e.Graphics.DrawImage(this.Image,
            new Rectangle(Math.Min((int)Math.Ceiling((this.Width - this.Image.Width) / 2f), imageLeftOffset),
              (this.Height - this.Image.Height) / 2, this.Image.Width, this.Image.Height));
        else
          e.Graphics.DrawImage(ToolStripRenderer.CreateDisabledImage(this.Image),
            new Rectangle(Math.Min((int)Math.Ceiling((this.Width - this.Image.Width) / 2f), imageLeftOffset),
              (this.Height - this.Image.Height) / 2, this.Image.Width, this.Image.Height));
      }

      var arrow = ShowArrow
        ? (this._isActive ? _activeImage : _inActiveImage)
        : null;
      if (!string.IsNullOrEmpty(this.Text) && this.IsTextShown)
      {
        var format = new StringFormat { LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap };
        using (var b2 = new SolidBrush(this.Enabled ? this.ForeColor : Color.FromArgb(100, 100, 100)))
        {
          // Text space is the width minus the image plus its offset and minus the arrow.
          int rectWidth = this.Width;
          if (this.Image != null)
            rectWidth -= (this.Image.Width + imageLeftOffset);
          if (arrow != null)
            rectWidth -= arrow.Width;
          var textSize = e.Graphics.MeasureString(this.Text, this.Font);
          // With an image, text starts 20 pixels past it. Without one, center alignments center
          // text in the remaining width; other alignments use that position capped at 10. Example:
          // width 100, 12-pixel arrow and 40-pixel text give (88-40)/2 = 24, or 10 when not
          // centered.
          if (this.TextAlign == ContentAlignment.MiddleCenter ||
              this.TextAlign == ContentAlignment.BottomCenter ||
              this.TextAlign == ContentAlignment.TopCenter)
            e.Graphics.DrawString(this.Text, this.Font, b2,
              new Rectangle(this.Image != null ? this.Image.Width + imageLeftOffset * 2 :
                                                (int)Math.Ceiling((rectWidth - textSize.Width) / 2f),
                               0, (int)Math.Ceiling(textSize.Width), this.Height),
              format);
          else
            e.Graphics.DrawString(this.Text, this.Font, b2,
                new Rectangle(this.Image != null ?
                              this.Image.Width + imageLeftOffset * 2 :
                              Math.Min((int)Math.Ceiling((rectWidth - textSize.Width) / 2f), imageLeftOffset),
                                0, (int)Math.Ceiling(textSize.Width), this.Height),
                   format);
        }
      }

      // The arrow is drawn flush right and vertically centered.
      if (arrow != null)
        e.Graphics.DrawImage(arrow,
          new Rectangle(this.Width - arrow.Width, (this.Height - arrow.Height) / 2, arrow.Width, arrow.Height));
    }
  }
}

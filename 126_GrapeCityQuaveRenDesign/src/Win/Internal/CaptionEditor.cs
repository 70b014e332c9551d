/*
 * Provides an in-place text box for renaming either a Group or a Tool on its parent control. The
 * owner binds one target through Tool or Group. ShowEdit then places the box over the target's
 * text area, copies its text and font, and captures the mouse. Editing ends on loss of focus, on
 * Enter, or on a mouse press outside the box. Each of these hides the box, returns focus to the
 * parent, and writes the text back only if it changed.
 */
namespace GrapeCity.QuaveRen.Design.Win.Internal
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using GrapeCity.QuaveRen.Design.Toolbox;

  internal class CaptionEditor : TextBox
  {
    private Group m_group;
    private Tool m_tool;
    private IContainer components;

    /// <summary>
    /// The editor starts hidden and is parented to the control it edits over.
    /// </summary>
    public CaptionEditor(Control controlParent)
    {
      this.InitializeComponent();
      this.Visible = false;
      this.Parent = controlParent;
    }

    /// <summary>
    /// Binding a tool clears any bound group, so only one target is active at a time; Group does
    /// the reverse.
    /// </summary>
    internal void Tool(Tool tool)
    {
      this.m_tool = tool;
      this.m_group = (Group) null;
    }

    internal void Group(Group group)
    {
      this.m_group = group;
      this.m_tool = (Tool) null;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.AutoSize = false;
      this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.Multiline = true;
    }

    protected override void OnLostFocus(EventArgs e)
    {
      this.Capture = false;
      this.Hide();
      this.Parent.Focus();
      // A bound group takes precedence over a tool. With neither bound, nothing is written back.
      if (this.m_group != null)
      {
        if (this.Text == this.m_group.Text)
          return;
        this.m_group.Text = this.Text;
      }
      else
      {
        if (this.m_tool == null || this.Text == this.m_tool.Text)
          return;
        this.m_tool.Text = this.Text;
      }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      // Only Enter ends the edit; every other key returns at once.
      if (e.KeyCode != Keys.Return)
        return;
      this.Capture = false;
      this.Hide();
      this.Parent.Focus();
      if (this.m_group != null)
      {
        if (this.Text == this.m_group.Text)
          return;
        this.m_group.Text = this.Text;
      }
      else
      {
        if (this.m_tool == null || this.Text == this.m_tool.Text)
          return;
        this.m_tool.Text = this.Text;
      }
    }

    /// <summary>
    /// Recaptures the mouse when the pointer leaves the visible box, so a later click outside it
    /// still reaches OnMouseDown.
    /// </summary>
    protected override void OnMouseLeave(EventArgs e)
    {
      if (!this.Visible || this.Capture)
        return;
      this.Capture = true;
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      Rectangle clientRectangle = this.ClientRectangle;
      // Clicks inside the box are ordinary editing; only captured clicks outside it end the edit.
      if (clientRectangle.Contains(e.X, e.Y))
        return;
      this.Capture = false;
      this.Hide();
      this.Parent.Focus();
      if (this.m_group != null)
      {
        if (this.Text == this.m_group.Text)
          return;
        this.m_group.Text = this.Text;
      }
      else
      {
        if (this.m_tool == null || this.Text == this.m_tool.Text)
          return;
        this.m_tool.Text = this.Text;
      }
    }

    /// <summary>
    /// With no target bound, the box is shown at its current bounds and text.
    /// </summary>
    internal void ShowEdit()
    {
      if (this.m_group != null)
      {
        this.Bounds = Rectangle.Round(this.m_group.Bounds);
        this.Text = this.m_group.Text;
        this.Font = this.m_group.Font;
      }
      else if (this.m_tool != null)
      {
        this.Bounds = Rectangle.Round(this.m_tool.TextBounds);
        this.Text = this.m_tool.Text;
        this.Font = this.m_tool.Font;
      }
      this.Show();
      this.Focus();
      // Mouse capture routes clicks outside the box to OnMouseDown, where they end the edit.
      this.Capture = true;
    }
  }
}

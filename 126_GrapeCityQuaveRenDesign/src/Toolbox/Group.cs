/*
 * Models one header group in a GroupListbar toolbox. It holds the group's caption, appearance
 * flags and tools, measures and paints the header, and writes itself to and reads itself from a
 * binary stream. Appearance setters store the new value and then call InvalidateParent, which lays
 * out and repaints the owner. Colors and font that are left unset fall back to the owning
 * GroupListbar. SetListControl must attach an owner before FindVisibleTools, CalcToolsSize or Edit
 * run. CalcSize must run before Bounds has a size to draw into.
 */
namespace GrapeCity.QuaveRen.Design.Toolbox
{
  using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
  using GrapeCity.QuaveRen.Design.Win.Internal;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.IO;
  using System.Linq;
  using System.Runtime.Serialization;
  using System.Security;
  using System.Security.Permissions;
  using System.Windows.Forms;

  /// <summary>
  /// Serialization through ISerializable carries only the caption and the tools. Colors, font,
  /// flags and padding come back at their field defaults.
  /// </summary>
  [Serializable]
  [ToolboxItem(false)]
  [DesignTimeVisible(false)]
  public sealed class Group : Component, ISerializable
  {
    /// <summary>
    /// Owning list bar, and null until SetListControl runs. The getters, TextAlignment and
    /// InvalidateParent test it for null, but FindVisibleTools, CalcToolsSize and Edit use it
    /// directly, so those need an attached group.
    /// </summary>
    private GroupListbar _parent;
    private PointF _location;
    private ToolCollection _tools;
    /// <summary>
    /// Holds the tools whose Visible flag was true at the last FindVisibleTools call. DrawTools
    /// reads from this list rather than from Tools.
    /// </summary>
    private ToolCollection _visibleTools;
    private Font _font;
    private bool _isPressed;
    private bool _isHover;
    private string _text = "Group";
    /// <summary>
    /// Color.Empty means unset, so the ForeColor and BackColor getters fall through to the parent's
    /// color.
    /// </summary>
    private Color _foreColor = Color.Empty;
    private Color _backColor = Color.Empty;
    /// <summary>
    /// Only CalcSize sets this, so until it runs Bounds has zero width and height.
    /// </summary>
    private SizeF _size = SizeF.Empty;
    private bool _isEnabled = true;
    private bool _isVisible = true;
    private bool _reorder = true;
    private bool _isSmallImages = true;
    /// <summary>
    /// CalcSize adds this amount both above and below the measured caption height.
    /// </summary>
    private short _verticalPadding = 4;
    private short _horizontalPadding = 3;
    private StringAlignment _textAlignment = StringAlignment.Center;

    internal Group()
    {
    }

    /// <summary>
    /// The formatter calls this constructor. Only the caption and tools are read back, and _parent
    /// stays null until the group is attached again.
    /// </summary>
    private Group(SerializationInfo info, StreamingContext context)
    {
      this._text = info.GetString("text");
      this._tools = (ToolCollection) info.GetValue("Tools", typeof (ToolCollection));
    }

    [SecurityCritical]
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    void ISerializable.GetObjectData(
      SerializationInfo info,
      StreamingContext context)
    {
      info.AddValue("text", (object) this._text);
      info.AddValue("Tools", (object) this._tools);
    }

    [Category("Appearance")]
    [DefaultValue("Group")]
    public string Text
    {
      get => this._text;
      set
      {
        if (this._text == value)
          return;
        this._text = value;
        this.InvalidateParent();
      }
    }

    [Category("Behavior")]
    [DefaultValue(typeof (Color), "Empty")]
    internal Color ForeColor
    {
      // Returns the group's own color when one is set. Otherwise it returns the parent's color, or
      // Color.Empty when no parent is attached.
      get
      {
        if (Color.Empty != this._foreColor)
          return this._foreColor;
        return this._parent == null ? Color.Empty : this._parent.ForeColor;
      }
      set
      {
        if (this._foreColor == value)
          return;
        this._foreColor = value;
        this.InvalidateParent();
      }
    }

    [Category("Behavior")]
    [DefaultValue(typeof (Color), "Empty")]
    internal Color BackColor
    {
      get
      {
        if (Color.Empty != this._backColor)
          return this._backColor;
        return this._parent == null ? Color.Empty : this._parent.BackColor;
      }
      set
      {
        if (this._backColor == value)
          return;
        this._backColor = value;
        this.InvalidateParent();
      }
    }

    [Category("Appearance")]
    [DefaultValue(typeof (Font), "Default")]
    internal Font Font
    {
      // A null font also falls back to the parent. With neither an own font nor a parent, the
      // result is null.
      get
      {
        if (this._font != null)
          return this._font;
        return this._parent == null ? (Font) null : this._parent.Font;
      }
      set
      {
        if (this._font == value)
          return;
        this._font = value;
        this.InvalidateParent();
      }
    }

    [Category("Image")]
    [DefaultValue(true)]
    internal bool SmallImages
    {
      get => this._isSmallImages;
      set
      {
        if (this._isSmallImages == value)
          return;
        this._isSmallImages = value;
        this.InvalidateParent();
      }
    }

    /// <summary>
    /// The collection is built lazily, with whatever parent is attached at the moment of first
    /// access.
    /// </summary>
    [ReadOnly(true)]
    [Category("Data")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    internal ToolCollection Tools => this._tools ?? (this._tools = new ToolCollection(this._parent));

    internal Tool SelectedTool { get; set; }

    [Category("Behavior")]
    [DefaultValue(true)]
    internal bool Enabled
    {
      get => this._isEnabled;
      set
      {
        if (this._isEnabled == value)
          return;
        this._isEnabled = value;
        this.InvalidateParent();
      }
    }

    [Category("Behavior")]
    [DefaultValue(true)]
    internal bool Visible
    {
      get => this._isVisible;
      set
      {
        if (this._isVisible == value)
          return;
        this._isVisible = value;
        this.InvalidateParent();
      }
    }

    [Category("Behavior")]
    [DefaultValue(true)]
    internal RectangleF Bounds => new RectangleF(this._location, this._size);

    internal void SetListControl(GroupListbar parent)
    {
      this._parent = parent;
    }

    internal bool Pressed
    {
      get => this._isPressed;
      set
      {
        if (this._isPressed == value)
          return;
        this._isPressed = value;
        this.InvalidateParent();
      }
    }

    internal bool Hover
    {
      get => this._isHover;
      set
      {
        if (this._isHover == value)
          return;
        this._isHover = value;
        this.InvalidateParent();
      }
    }

    internal void SetSelectedTool(Tool tool)
    {
      this.SelectedTool = tool;
    }

    internal void FindVisibleTools()
    {
      // Layout is suspended while the cache is cleared and refilled, and ResumeLayout then lays
      // the owner out once.
      this._parent.SuspendLayout();
      this.VisibleTools.Clear();
      this.VisibleTools.AddRange(this.Tools.Cast<Tool>().Where<Tool>((Func<Tool, bool>) (tool => tool.Visible)).ToArray<Tool>());
      this._parent.ResumeLayout();
    }

    internal ToolCollection VisibleTools => this._visibleTools ?? (this._visibleTools = new ToolCollection(this._parent));

    [ReadOnly(true)]
    [LocalizedCategory("Layout")]
    internal PointF Location
    {
      get => this._location;
      set => this._location = value;
    }

    [LocalizedCategory("Layout")]
    internal SizeF Size => this._size;

    /// <summary>
    /// Clears the selection and resets the checked, pressed and hover state of every check-style
    /// Button. Other tools are left as they are.
    /// </summary>
    internal void ClearChecked()
    {
      this.SelectedTool = (Tool) null;
      foreach (Button button in this.Tools.OfType<Button>().Where<Button>((Func<Button, bool>) (b => b.ButtonStyle == ButtonStyle.Check)))
      {
        button.Checked = false;
        button.Pressed = false;
        button.Hover = false;
      }
    }

    /// <summary>
    /// Stacks the tools vertically: the result's width is the widest tool's width and its height is
    /// the sum of the heights. For tools of 50x20 and 80x24 this gives 80x44. Each tool is pointed
    /// at the owner control before it is measured.
    /// </summary>
    internal SizeF CalcToolsSize(Graphics graphics, Rectangle rcClient)
    {
      SizeF empty = SizeF.Empty;
      foreach (Tool tool in this.Tools)
      {
        tool.ParentControl = (Control) this._parent;
        SizeF sizeF = tool.CalcSize(graphics, (RectangleF) rcClient);
        if ((double) sizeF.Width > (double) empty.Width)
          empty.Width = sizeF.Width;
        empty.Height += sizeF.Height;
      }
      return empty;
    }

    [DefaultValue(true)]
    [Category("Behavior")]
    internal bool Reorder
    {
      get => this._reorder;
      set => this._reorder = value;
    }

    /// <summary>
    /// A change here only repaints the header rectangle and triggers no layout pass.
    /// </summary>
    [DefaultValue(typeof (StringAlignment), "Near")]
    [Category("Behavior")]
    internal StringAlignment TextAlignment
    {
      get => this._textAlignment;
      set
      {
        if (this._textAlignment == value)
          return;
        this._textAlignment = value;
        if (this._parent != null)
          this._parent.Invalidate(Rectangle.Round(this.Bounds));
      }
    }

    /// <summary>
    /// Binds the owner's shared caption editor to this group and opens it over the header.
    /// </summary>
    internal void Edit()
    {
      this._parent.EditCaption.Group(this);
      this._parent.EditCaption.ShowEdit();
    }

    /// <summary>
    /// The header height is the caption's measured height plus vertical padding on both sides, and
    /// the width is the client width minus two. With a 200-pixel client and a 13-pixel text height,
    /// this gives 198 by 13 + 2*4 = 21. The result is also stored in _size, which Bounds uses.
    /// </summary>
    internal SizeF CalcSize(
      Graphics graphics,
      Rectangle rcClient)
    {
      this._size = SizeF.Empty;
      SizeF sizeF;
      using (StringFormat stringFormat = (StringFormat) StringFormat.GenericDefault.Clone())
      {
        stringFormat.LineAlignment = StringAlignment.Center;
        stringFormat.Alignment = this._textAlignment;
        stringFormat.FormatFlags = StringFormatFlags.NoWrap;
        // NoWrap measures the caption as a single line, the same way Draw renders it.
        sizeF = graphics.MeasureString(this._text, this.Font, (SizeF) rcClient.Size, stringFormat);
      }
      this._size = new SizeF((float) (rcClient.Width - 2), sizeF.Height + 2f * (float) this._verticalPadding);
      return this._size;
    }

    /// <summary>
    /// Paints the button face, then the hover edge, then the caption. Location and size must
    /// already be set for Bounds to be meaningful.
    /// </summary>
    internal void Draw(Graphics graphics)
    {
      RectangleF bounds = this.Bounds;
      // Skips all drawing when the header lies outside the current clip region.
      if (!graphics.IsVisible(bounds))
        return;
      ButtonPainter.DrawButton(graphics, bounds, this._isPressed ? ButtonState.Pushed : ButtonState.Normal);
      // The hover edge is drawn only when the header is not pressed, so a pressed header shows
      // just the pushed face.
      if (this._isHover && !this._isPressed)
        this.DrawHover(graphics, bounds);
      using (StringFormat stringFormat = (StringFormat) StringFormat.GenericDefault.Clone())
      {
        stringFormat.LineAlignment = StringAlignment.Center;
        stringFormat.Alignment = this._textAlignment;
        stringFormat.FormatFlags = StringFormatFlags.NoWrap;
        stringFormat.Trimming = StringTrimming.EllipsisCharacter;
        // A disabled group draws its caption in the system gray text color instead of ForeColor.
        using (SolidBrush brush = new SolidBrush(this._isEnabled ? this.ForeColor : SystemColors.GrayText))
          graphics.DrawString(this._text, this.Font, (Brush) brush, bounds, stringFormat);
      }
    }

    internal void DrawHover(Graphics graphics) => this.DrawHover(graphics, this.Bounds);

    /// <summary>
    /// Draws a two-pixel shadow along the right and bottom edges. The outer lines use
    /// ControlDarkDark, and the inner lines, one pixel further in, use ControlDark.
    /// </summary>
    internal void DrawHover(Graphics graphics, RectangleF bounds)
    {
      using (Pen pen = new Pen(SystemColors.ControlDarkDark, 1f))
        graphics.DrawLine(pen, bounds.Right - 1f, bounds.Top, bounds.Right - 1f, bounds.Bottom - 1f);
      using (Pen pen = new Pen(SystemColors.ControlDarkDark, 1f))
        graphics.DrawLine(pen, bounds.Left, bounds.Bottom - 1f, bounds.Right - 1f, bounds.Bottom - 1f);
      using (Pen pen = new Pen(SystemColors.ControlDark, 1f))
      {
        graphics.DrawLine(pen, bounds.Right - 2f, bounds.Top + 1f, bounds.Right - 2f, bounds.Bottom - 1f);
        graphics.DrawLine(pen, bounds.Left + 2f, bounds.Bottom - 2f, bounds.Right - 2f, bounds.Bottom - 2f);
      }
    }

    /// <summary>
    /// Draws the tools at positions nFirstTool through nLastTool inclusive, counted among the
    /// non-null visible entries of VisibleTools. For nFirstTool 2 and nLastTool 4, count is 3, so
    /// the third to fifth such tools are drawn. Any exception raised while drawing is caught and
    /// discarded.
    /// </summary>
    internal void DrawTools(Graphics graphics, int nFirstTool, int nLastTool)
    {
      try
      {
        int count = nLastTool - nFirstTool + 1;
        foreach (Tool tool in this.VisibleTools.Cast<Tool>().Where<Tool>((Func<Tool, bool>) (tool => tool != null && tool.Visible)).Skip<Tool>(nFirstTool).Take<Tool>(count))
          tool.Draw(graphics, PointF.Empty);
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// This property is write-only and pushes the flag to every tool in the group.
    /// </summary>
    internal bool FlatLook
    {
      set
      {
        foreach (object tool in this.Tools)
          ((Tool) tool).FlatLook = value;
      }
    }

    /// <summary>
    /// The order of fields here defines the binary format and must match Load exactly. It writes
    /// the caption, the colors as ARGB, the flags, the paddings and the alignment. Next comes an
    /// optional font behind a presence flag, then the tool count, then each tool behind a kind
    /// code.
    /// </summary>
    internal void Save(BinaryWriter writer)
    {
      writer.Write(this._text);
      writer.Write(this._foreColor.ToArgb());
      writer.Write(this._backColor.ToArgb());
      writer.Write(this._isEnabled);
      writer.Write(this._isVisible);
      writer.Write(this._verticalPadding);
      writer.Write(this._horizontalPadding);
      writer.Write(this._isSmallImages);
      writer.Write(this._reorder);
      writer.Write((int) this._textAlignment);
      // Only the group's own font is written; a font inherited from the parent is not stored.
      bool flag = this._font != null;
      writer.Write(flag);
      if (flag)
        FontSerializer.Save(writer, this._font);
      writer.Write(this.Tools.Count);
      foreach (Tool tool in this.Tools)
      {
        int num;
        // LinkButton is tested first, so a tool that matches both tests is written as kind 1.
        if (tool is LinkButton)
        {
          num = 1;
          writer.Write(num);
          tool.Save(writer);
        }
        else if (tool is Button)
        {
          num = 0;
          writer.Write(num);
          tool.Save(writer);
        }
      }
    }

    /// <summary>
    /// Reads the fields in the same order Save writes them, and appends the tools to the existing
    /// Tools collection.
    /// </summary>
    internal void Load(BinaryReader reader)
    {
      this._text = reader.ReadString();
      this._foreColor = Color.FromArgb(reader.ReadInt32());
      // Color.Empty is saved as ARGB 0, so a zero is read back as Empty, which keeps the fallback
      // to the parent. A fully transparent black color is also read back as Empty.
      if (this._foreColor.ToArgb() == 0)
        this._foreColor = Color.Empty;
      this._backColor = Color.FromArgb(reader.ReadInt32());
      if (this._backColor.ToArgb() == 0)
        this._backColor = Color.Empty;
      this._isEnabled = reader.ReadBoolean();
      this._isVisible = reader.ReadBoolean();
      this._verticalPadding = reader.ReadInt16();
      this._horizontalPadding = reader.ReadInt16();
      this._isSmallImages = reader.ReadBoolean();
      this._reorder = reader.ReadBoolean();
      this._textAlignment = (StringAlignment) reader.ReadInt32();
      if (reader.ReadBoolean())
        this._font = FontSerializer.Load(reader);
      int num1 = reader.ReadInt32();
      for (int index = 0; index < num1; ++index)
      {
        // Kind 0 builds a Button and kind 1 builds a LinkButton, matching the codes that Save
        // writes.
        switch (reader.ReadInt32())
        {
          case 0:
            Button button = new Button();
            button.Load(reader);
            this.Tools.Add((Tool) button);
            break;
          case 1:
            LinkButton linkButton = new LinkButton();
            linkButton.Load(reader);
            this.Tools.Add((Tool) linkButton);
            break;
        }
      }
    }

    /// <summary>
    /// Lays out the owner, which can move or resize this group, then repaints the header rectangle.
    /// A detached group does nothing here.
    /// </summary>
    private void InvalidateParent()
    {
      if (this._parent == null)
        return;
      this._parent.PerformLayout();
      this._parent.Invalidate(Rectangle.Round(this.Bounds));
    }
  }
}

/*
 * Models a toolbox group: a captioned header inside a list-bar control that owns a collection of
 * tools, measures and paints its header, and reads and writes itself in a binary stream. A group
 * takes its colors and font from the list bar while its own are unset, and most appearance setters
 * ask the list bar to relayout and repaint the group's bounds. GroupCollection attaches each added
 * group to the owning list bar, detaches it on removal and resets the list bar's selection when
 * needed. Save and Load must keep the same field order: the collection writes a count and then
 * each group, and each group writes its settings, an optional font and then its tools, each tool
 * prefixed by a type marker.
 */
namespace GrapeCity.QuaveRen.Design.Toolbox
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Collections;
	using System.IO;
	using Microsoft.Win32;
	using System.Collections.ObjectModel;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
	using System.Linq;
	using System.Windows.Forms;
	using System.Security.Permissions;
	using System.Runtime.Serialization;
	using System.Security;

	/// <summary>
	/// Summary description for ToolboxGroup.
	/// </summary>
	[Serializable]
	[DesignTimeVisible(false)]
	[ToolboxItem(false)]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.MaintainabilityRules", "CA1501:AvoidExcessiveInheritance")]
	public sealed class Group : Component, ISerializable
	{
		/// <summary>
		/// Owning control, set through SetListControl by GroupCollection. While it is null,
		/// invalidation is skipped, colors and font resolve to Empty or null, and a Tools
		/// collection created then gets a null parent.
		/// </summary>
		private GroupListbar listBar;
		private string m_text = "Group";
		private Color m_foreColor = Color.Empty;
		private Color m_backColor = Color.Empty;
		/// <summary>
		/// Set by the list bar's layout through Location; CalcSize fills size, and Bounds combines
		/// the two.
		/// </summary>
		private PointF location; 
		private SizeF size = SizeF.Empty;
		private ToolCollection m_tools;
		private bool isEnabled = true;
		private bool isVisible = true;
		/// <summary>
		/// Cache of tools with Visible set, rebuilt by FindVisibleTools; DrawTools takes index
		/// ranges over it.
		/// </summary>
		private ToolCollection visibleTools;
		private Font font;		
		private short verticalPadding = 4;
		private short horizontalPadding = 3;
		private bool isPressed;
		private bool isHover;
		private bool reorder = true;
		private bool isSmallImages = true;
		private StringAlignment textAlignment = StringAlignment.Center;
		
		///<summary>Default constructor</summary>		
		internal Group()
		{
		}

		/// <summary>
		/// Restores only the caption and tools; every other field keeps its initializer value, and
		/// listBar stays null until the group is attached.
		/// </summary>
		private Group(SerializationInfo info, StreamingContext context)
		{
			m_text = info.GetString("text");
			m_tools = (ToolCollection)info.GetValue("Tools", typeof(ToolCollection));
		}

		/// <summary>
		/// Writes only the two entries the deserialization constructor reads back, under the same
		/// keys.
		/// </summary>
		[SecurityCritical]
		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("text", m_text);
			info.AddValue("Tools", m_tools);
		}

		
		///<summary>Group caption</summary>
		[DefaultValue("Group")]
		[Category("Appearance")]		
		public string Text
		{
			get { return m_text; }
			set 
			{
				// Returning early on an unchanged value avoids a needless relayout and repaint.
				if (m_text == value)
					return;
				m_text = value;
				InvalidateParent();
			}
		}

		/// <summary>Group foreground color</summary>
		[Category("Behavior")]		
		[DefaultValue(typeof(Color), "Empty")]
		internal Color ForeColor
		{
			// Empty means "inherit". For example, with m_foreColor Empty and the list bar's
			// ForeColor Black, this returns Black; with no list bar it returns Empty.
			get { return Color.Empty == m_foreColor ? listBar != null ? listBar.ForeColor : Color.Empty : m_foreColor; }
			set 
			{
				if (m_foreColor == value)
					return;
				m_foreColor = value;
				InvalidateParent();
			}
		}

		/// <summary>Group background color</summary>
		[Category("Behavior")]		
		[DefaultValue(typeof(Color), "Empty")]
		internal Color BackColor
		{
			get { return Color.Empty == m_backColor ? listBar != null ? listBar.BackColor : Color.Empty : m_backColor; }
			set 
			{
				if (m_backColor == value)
					return;
				m_backColor = value;
				InvalidateParent();
			}
		}

		/// <summary>Group font</summary>
		[Category("Appearance")]
		[DefaultValue(typeof(Font), "Default")]
		internal Font Font
		{
			// Same inheritance as the colors: the group's own font if set, else the list bar's
			// font, else null when detached.
			get { return this.font ?? listBar?.Font; }
			set 
			{
				if (this.font == value)
					return;
				this.font = value;
				InvalidateParent();
			}
		}

		/// <summary>Images size is small</summary>
		[Category("Image")]
		[DefaultValue(true)]
		internal bool SmallImages
		{
			get { return isSmallImages; }
			set 
			{
				if (isSmallImages == value)
					return;
				isSmallImages = value;
				InvalidateParent();
			}
		}

		/// <summary>Tools collection</summary>
		[Category("Data")]		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[ReadOnly(true)]		
		internal ToolCollection Tools => this.m_tools ?? (this.m_tools = new ToolCollection(this.listBar));

		internal Tool SelectedTool { get; set; }

		/// <summary>Group is selected</summary>
		[Category("Behavior")]
		[DefaultValue(true)]		
		internal bool Enabled
		{
			get { return isEnabled; }
			set 
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				InvalidateParent();
			}
		}

		/// <summary>
		/// Group visible
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(true)]		
		internal bool Visible
		{
			get { return this.isVisible; }
			set 
			{
				if (this.isVisible == value)
					return;
				this.isVisible = value;
				InvalidateParent();
			}
		}

		
		/// <summary>
		/// Bounds
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(true)]		
		internal System.Drawing.RectangleF Bounds
		{
			// Has zero size until CalcSize has run at least once.
			get	{ return new RectangleF(location, size); }
		}

		internal void SetListControl(GroupListbar listBar)
		{
			this.listBar = listBar;
		}

		internal bool Pressed
		{
			get { return isPressed; }
			set 
			{
				if (isPressed == value)
					return;
				isPressed = value;
				InvalidateParent();
			}
		}

		internal bool Hover
		{
			get { return isHover; }
			set 
			{
				if (isHover == value)
					return;
				isHover = value;
				InvalidateParent();
			}
		}

		internal void SetSelectedTool(Tool tool)
		{
			this.SelectedTool = tool;
		}

		/// <summary>
		/// Finds and stores visible tools
		/// </summary>
		internal void FindVisibleTools()
		{
			// Needs an attached list bar. The cache is cleared and refilled, in Tools order, with
			// the tools whose Visible is true.
			listBar.SuspendLayout();
			VisibleTools.Clear();
			VisibleTools.AddRange(this.Tools.Cast<Tool>().Where(tool => tool.Visible).ToArray());
			listBar.ResumeLayout();
		}

		/// <summary>
		/// VisibleTools
		/// </summary>
		internal ToolCollection VisibleTools => this.visibleTools ?? (this.visibleTools = new ToolCollection(this.listBar));

		/// <summary>
		/// Location
		/// </summary>
		[ReadOnly(true)]		
		[LocalizedCategory("Layout")]
		internal PointF Location { get { return this.location; } set { this.location = value; } }

		/// <summary>
		/// Size
		/// </summary>
		[LocalizedCategory("Layout")]
		internal SizeF Size => this.size;

		/// <summary>
		/// Clears checked tools
		/// </summary>
		internal void ClearChecked()
		{
			// Clears the selection but resets only Check-style buttons; other tools keep their
			// state.
			this.SelectedTool = null;
			foreach (var b in this.Tools.OfType<Button>().Where(b => b.ButtonStyle == ButtonStyle.Check))
			{
				b.Checked = false;
				b.Pressed = false;
				b.Hover = false;
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.MaintainabilityRules", "CA1502:AvoidExcessiveComplexity")]
		internal System.Drawing.SizeF CalcToolsSize(Graphics graphics, Rectangle rcClient)
		{
			// Width is the widest tool and height is the sum of all tool heights. For example,
			// tools of 80x20 and 100x24 give 100x44.
			SizeF sizeMax = SizeF.Empty;
			foreach (Tool tool in this.Tools)
			{
				// Each tool is pointed at the list bar before it measures itself.
				tool.ParentControl = this.listBar;
				SizeF sizeTool = tool.CalcSize(graphics, rcClient);
				if (sizeTool.Width > sizeMax.Width)
					sizeMax.Width = sizeTool.Width;
				sizeMax.Height += sizeTool.Height;
			}
			return sizeMax;
		}

		[Category("Behavior")]
		[DefaultValue(true)]
		internal bool Reorder
		{
			get { return this.reorder; }
			set { this.reorder = value; }
		}
		[Category("Behavior")]
		[DefaultValue(typeof(StringAlignment), "Near")]
		internal StringAlignment TextAlignment
		{
			get	{ return this.textAlignment; }
			set
			{
				if (this.textAlignment == value)
					return;
				this.textAlignment = value;
				// Repaints only the group's rectangle, without the PerformLayout call that
				// InvalidateParent makes.
				if (listBar != null)
					listBar.Invalidate(Rectangle.Round(Bounds));
			}
		}

		/// <summary>
		/// Начинает редактировать подпись закладки
		/// </summary>
		internal void Edit()
		{
			// Needs an attached list bar; the caption editor is given this group before it is
			// shown.
			this.listBar.EditCaption.Group(this);
			this.listBar.EditCaption.ShowEdit();
		}
		internal System.Drawing.SizeF CalcSize(System.Drawing.Graphics graphics, System.Drawing.Rectangle rcClient)
		{
			// Width is the client width minus 2, and height is the single-line text height plus
			// verticalPadding above and below. For example, a client width of 200 and a text
			// height of 15 give 198 x 23. The result is stored so Bounds reflects it.
			size = SizeF.Empty;
			SizeF sizef;
			using (var sf = (StringFormat)StringFormat.GenericDefault.Clone())
			{
				sf.LineAlignment = StringAlignment.Center;
				sf.Alignment = this.textAlignment;
				// NoWrap keeps the measured height to one line, matching how Draw renders the
				// caption.
				sf.FormatFlags = StringFormatFlags.NoWrap;
				sizef = graphics.MeasureString(m_text, this.Font, rcClient.Size, sf);
			}
			this.size = new SizeF(rcClient.Width - 2, sizef.Height + 2 * verticalPadding);
			return this.size;
		}

		internal void Draw(System.Drawing.Graphics graphics)
		{
			var bounds = Bounds;
			// Nothing is drawn when the header lies wholly outside the visible clip region.
			if (!graphics.IsVisible(bounds))
				return;
			ControlDraw.DrawButton(graphics, bounds, this.isPressed ? ButtonState.Pushed : ButtonState.Normal);
			// The hover edge is drawn only over an unpressed button face.
			if (this.isHover && !this.isPressed)
				DrawHover(graphics, bounds);

			using (var sf = (StringFormat)StringFormat.GenericDefault.Clone())
			{
				sf.LineAlignment = StringAlignment.Center;
				sf.Alignment = this.textAlignment;
				sf.FormatFlags = StringFormatFlags.NoWrap;
				// Captions wider than the header are cut with an ellipsis instead of wrapping.
				sf.Trimming = StringTrimming.EllipsisCharacter;
				// Disabled groups draw their caption in GrayText whatever ForeColor resolves to.
				using (var brush = new SolidBrush(this.isEnabled ? ForeColor : SystemColors.GrayText))
					graphics.DrawString(m_text, this.Font, brush, bounds, sf);
			}
		}
		
		internal void DrawHover(Graphics graphics)
		{
			this.DrawHover(graphics, Bounds);
		}
		
		/// <summary>
		/// A dark line along the right and bottom edges, then a lighter line one pixel inside them,
		/// gives the header a raised edge.
		/// </summary>
		internal void DrawHover(Graphics graphics, RectangleF bounds)
		{
			using (var pen = new Pen(SystemColors.ControlDarkDark, 1f))
				graphics.DrawLine(pen, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
			using (var pen = new Pen(SystemColors.ControlDarkDark, 1f))
				graphics.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
			using (var pen = new Pen(SystemColors.ControlDark, 1f))
			{
				graphics.DrawLine(pen, bounds.Right - 2, bounds.Top + 1, bounds.Right - 2, bounds.Bottom - 1);
				graphics.DrawLine(pen, bounds.Left + 2, bounds.Bottom - 2, bounds.Right - 2, bounds.Bottom - 2);
			}
		}

		internal void DrawTools(Graphics graphics, int nFirstTool, int nLastTool)
		{
			try
			{
				// The range is inclusive. For example, nFirstTool 2 and nLastTool 4 give nCount 3
				// and draw the third through fifth visible tools.
				int nCount = nLastTool - nFirstTool + 1;
				// Null and hidden entries are filtered again because Visible can change after the
				// cache was built. Each tool draws at a zero offset.
				foreach (Tool tool in this.VisibleTools.Cast<Tool>().Where(tool => tool != null && tool.Visible).Skip(nFirstTool).Take(nCount))
					tool.Draw(graphics, PointF.Empty);
			}
			catch (Exception)
			{ }
		}

		internal bool FlatLook
		{
			set
			{
				foreach (Tool tool in this.Tools)
					tool.FlatLook = value;
			}
		}

		/// <summary>
		/// The field order here must match Load exactly. Paddings are written as Int16 and
		/// alignment as Int32.
		/// </summary>
		internal void Save(BinaryWriter writer)
		{
			writer.Write(m_text);
			// An Empty color writes ARGB 0, which Load turns back into Empty.
			writer.Write(m_foreColor.ToArgb());
			writer.Write(m_backColor.ToArgb());
			writer.Write(isEnabled);
			writer.Write(isVisible);
			writer.Write(verticalPadding);
			writer.Write(horizontalPadding);
			writer.Write(isSmallImages);
			writer.Write(reorder);
			writer.Write((int)textAlignment);

			// A flag tells Load whether font data follows, so an inherited font stays unset after
			// a round trip.
			var saveFont = font != null;
			writer.Write(saveFont);
			if (saveFont)
				SerializeFont.Save(writer, font);

			writer.Write(Tools.Count);
			foreach (Tool tool in Tools)
			{
				// Marker 1 is written for LinkButton and marker 0 for Button, tested in that
				// order.
				if (tool is LinkButton)
				{
					const int linkButtonMarker = 1;
					writer.Write(linkButtonMarker);
					tool.Save(writer);
				}
				else if (tool is Button)
				{
					const int buttonMarker = 0;
					writer.Write(buttonMarker);
					tool.Save(writer);
				}
			}
		}

		internal void Load(BinaryReader reader)
		{
			m_text = reader.ReadString();
			m_foreColor = Color.FromArgb(reader.ReadInt32());
			// Any color with ARGB 0 is read back as Empty, which means "inherit from the list
			// bar".
			if (m_foreColor.ToArgb() == 0)
				m_foreColor = Color.Empty;
			m_backColor = Color.FromArgb(reader.ReadInt32());
			if (m_backColor.ToArgb() == 0)
				m_backColor = Color.Empty;
			isEnabled = reader.ReadBoolean();
			isVisible = reader.ReadBoolean();
			verticalPadding = reader.ReadInt16();
			horizontalPadding = reader.ReadInt16();
			isSmallImages = reader.ReadBoolean();
			reorder = reader.ReadBoolean();
			textAlignment = (StringAlignment)reader.ReadInt32();

			bool loadFont = reader.ReadBoolean();
			if (loadFont)
				this.font = SerializeFont.Load(reader);

			// Loaded tools are appended to the existing Tools; GroupCollection.Load always calls
			// this on a new group.
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				const int buttonMarker = 0;
				const int linkButtonMarker = 1;
				switch (reader.ReadInt32())
				{
					case linkButtonMarker:
						var linkButton = new LinkButton();
						linkButton.Load(reader);
						this.Tools.Add(linkButton);
						break;

					case buttonMarker:
						var button = new Button();
						button.Load(reader);
						this.Tools.Add(button);
						break;
				}
			}
		}

		/// <summary>
		/// Does nothing while detached; otherwise relayouts the list bar, then repaints the group's
		/// rounded bounds.
		/// </summary>
		private void InvalidateParent()
		{
			if (null == listBar)
				return;
			listBar.PerformLayout();
			listBar.Invalidate(Rectangle.Round(Bounds));
		}
	}

	#region GroupCollection
	/// <summary>
	/// GroupCollection
	/// </summary>
	[Serializable]
	internal sealed class GroupCollection : Collection<Group>
	{
		/// <summary>
		/// Owning list bar; every change to the collection relayouts and repaints it.
		/// </summary>
		private readonly GroupListbar _parent;

		internal GroupCollection(GroupListbar parent)
		{
			_parent = parent;
		}

		/// <summary>
		/// Propagates to every group, and each group passes the value on to all of its tools.
		/// </summary>
		internal bool FlatLook
		{
			set
			{
				foreach (Group group in this)
					group.FlatLook = value;
			}
		}

		/// <summary>
		/// Rejects a null list; each element then goes through InsertItem, so it is checked for
		/// null and attached.
		/// </summary>
		internal void AddRange(System.Collections.Generic.IList<Group> values)
		{
			if (values == null)
				throw new ArgumentNullException();

			foreach (Group group in values)
				this.Add(group);
		}

		/// <summary>
		/// Null groups are rejected before insertion, and the new group is attached to the list bar
		/// only after the base insert succeeds.
		/// </summary>
		protected override void InsertItem(int index, Group item)
		{
			if (item == null)
				throw new NullReferenceException("Cannot add null group to collection");

			base.InsertItem(index, item);
			item.SetListControl(_parent);
			InvalidateParent();
		}

		protected override void RemoveItem(int index)
		{
			// The group is detached before removal so it no longer invalidates the list bar.
			Group removed = this.Items[index];
			removed.SetListControl(null);
			base.RemoveItem(index);
			// When groups remain, the selection is cleared only if the removed group was selected;
			// when none remain, InvalidateParent clears it.
			if (this.Count > 0 && removed == _parent.Selected)
				_parent.Selected = null;
			InvalidateParent();
		}

		protected override void ClearItems()
		{
			// Every group is detached before the base list is emptied.
			foreach (Group group in this.Items)
				group.SetListControl(null);
			base.ClearItems();
			InvalidateParent();
		}

		internal void Save(BinaryWriter writer)
		{
			writer.Write(Count);
			foreach (Group group in this)
				group.Save(writer);
		}

		/// <summary>
		/// Clear detaches the old groups first. Each new group is added before it loads, so it is
		/// already attached when Load creates its Tools collection, and that collection gets the
		/// list bar as parent.
		/// </summary>
		internal void Load(BinaryReader reader)
		{
			this.Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				var group = new Group();
				Add(group);
				group.Load(reader);
			}
		}

		/// <summary>
		/// Unlike Group.InvalidateParent, this repaints the whole list bar.
		/// </summary>
		private void InvalidateParent()
		{
			// when there are no groups any more, reset selection groupindex
			if (Count == 0)
				_parent.Selected = null;

			_parent.PerformLayout();
			_parent.Invalidate();
		}
	}
	#endregion
}

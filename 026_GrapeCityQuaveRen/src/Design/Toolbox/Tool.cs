/*
 * Tool is the abstract base for items shown in a GroupListbar. It holds the shared state: text,
 * enabled and visible flags, colours, font, padding, image indices, press and hover flags, plus
 * position and hit-test geometry. Font and ForeColor fall back to the parent's values while unset.
 * Setters that change size make the parent lay out and repaint. Setters that only change looks
 * repaint the tool's own rectangle. State persists in two ways: ISerializable, and the Save/Load
 * binary stream, which also stores FlatLook and an optional font. Subclasses supply measuring,
 * drawing, text bounds and cloning.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.IO;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
	[global::System.Serializable]
	[ DesignTimeVisible( false ) ]
	[ ToolboxItem( false ) ]
	internal abstract class Tool : Control, ISerializable
	{
		#region private variables
		/// <summary>
		/// Null means inherit: the Font getter then returns the parent's font.
		/// </summary>
		Font _font;		// resulting font of this tool
		string _text = "Tool";
		private bool _enabled = true;
		private bool _visible = true;
		PointF _location; 
		bool _isPressed;
		bool _isHover;
		/// <summary>
		/// Empty means inherit the parent's ForeColor.
		/// </summary>
		Color _foreColor = Color.Empty;
		/// <summary>
		/// Set relative by CalcSize; the Location setter then adds the tool's position to it.
		/// </summary>
		PointF _hitTestPoint;
		int _horizontalPadding = 2;
		int _verticalPadding = 2;
		private bool _scrollButtonVisible;
		/// <summary>
		/// -1 means no image: Button's GetImage returns null for negative ids.
		/// </summary>
		int _smallImageId = -1;
		int _largeImageId = -1;
		readonly Colors _colors = new Colors();
		#endregion
		#region construction
		protected Tool()
		{
		}
		#endregion
		/// <summary>
		/// The keys must match those written in GetObjectData. FlatLook and the font are not part
		/// of this path and keep their defaults.
		/// </summary>
		protected Tool(SerializationInfo info, StreamingContext context)
		{
			_text = info.GetString("text");
			_enabled = info.GetBoolean("enabled");
			_visible = info.GetBoolean("visible");
			// Color.Empty is written as ARGB 0, so 0 is read back as Empty and the ForeColor
			// fallback to the parent still applies after deserialization.
			_foreColor = Color.FromArgb(info.GetInt32("forecolor"));
			if (_foreColor.ToArgb() == 0)
				_foreColor = Color.Empty;
			_horizontalPadding = info.GetInt32("horizontalPadding");
			_verticalPadding = info.GetInt32("verticalPadding");
			_smallImageId = info.GetInt32("toolSmallImageId");
			_largeImageId = info.GetInt32("toolLargeImageId");
		}
		[SecurityCritical]
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("text", _text);
			info.AddValue("enabled", _enabled);
			info.AddValue("visible", _visible);
			info.AddValue("forecolor", _foreColor.ToArgb());
			info.AddValue("horizontalPadding", _horizontalPadding);
			info.AddValue("verticalPadding", _verticalPadding);
			info.AddValue("toolSmallImageId", _smallImageId);
			info.AddValue("toolLargeImageId", _largeImageId);
		}
		#region accessors
		public System.Drawing.Design.ToolboxItem ToolboxItem { get; internal set; }
		internal GroupListbar ParentControl { get; set; }
		internal System.Drawing.PointF PointHitTest
		{
			get => _hitTestPoint;
			set => _hitTestPoint = value;
		}
		internal System.Drawing.SizeF SizeHitTest { get; set; }
		/// <summary>
		/// The setter adds the new location to the hit point rather than replacing it. For example,
		/// a hit point of (2,2) with Location (0,40) becomes (2,42); setting (0,40) again without a
		/// new CalcSize gives (2,82).
		/// </summary>
		internal System.Drawing.PointF Location
		{
			get => _location;
			set {
				_location = value;
				_hitTestPoint.X += _location.X;
				_hitTestPoint.Y += _location.Y;
			}
		}
		internal System.Drawing.SizeF Size { get; set; }
		internal RectangleF Bounds => new RectangleF(_location, Size);
		internal RectangleF HitTestBounds => new RectangleF(_hitTestPoint, SizeHitTest);
		internal Group Group { get; set; }
		[Category("Behavior")]
		[DefaultValue(true)]
		public bool Enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value)
				{
					return;
				}
				_enabled = value;
				Invalidate();
			}
		}

		[Category("Appearance")]
		[DefaultValue(false)]
		public bool FlatLook
		{
			get => _colors.FlatLook;
			set => _colors.FlatLook = value;
		}

		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Empty")]
		public Color ForeColor
		{
			// Returns Empty when neither this tool nor a parent supplies a colour.
			get => Color.Empty != _foreColor ? _foreColor : (ParentControl == null ? Color.Empty : ParentControl.ForeColor);
			set
			{
				if (_foreColor == value)
				{
					return;
				}
				_foreColor = value;
				Invalidate();
			}
		}

		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Empty")]
		public Color HighLightColor
		{
			get => _colors.Hover;
			set
			{
				if (_colors.Hover == value)
				{
					return;
				}
				_colors.Hover = value;
				Invalidate();
			}
		}

		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Empty")]
		public Color PressedColor
		{
			get => _colors.Pressed;
			set
			{
				if (_colors.Pressed == value)
				{
					return;
				}
				_colors.Pressed = value;
				Invalidate();
			}
		}

		[Category("Appearance")]
		[DefaultValue(null)]
		public Font Font
		{
			// Can return null when no font is set and there is no parent.
			get => _font != null ? _font : (ParentControl == null ? null : ParentControl.Font);
			set
			{
				if (_font == value)
				{
					return;
				}
				_font = value;
				if (ParentControl == null)
					return;
				ParentControl.PerformLayout();
				ParentControl.Invalidate();
			}
		}

		[Category("Appearance")]
		[DefaultValue(2)]
		public int HorizontalPadding
		{
			get => _horizontalPadding;
			set
			{
				if (_horizontalPadding == value) return;

				_horizontalPadding = value;
				if(ParentControl == null) return;
				ParentControl.PerformLayout();
				ParentControl.Invalidate();
			}
		}

		[Category("Appearance")]
		[DefaultValue(2)]
		public int VerticalPadding
		{
			get => _verticalPadding;
			set
			{
				if (_verticalPadding == value) return;

				_verticalPadding = value;
				if(ParentControl == null) return;
				ParentControl.PerformLayout();
				ParentControl.Invalidate();
			}
		}

		[Category("Behavior")]
		[DefaultValue(true)]
		public virtual bool Visible
		{
			get => _visible;
			set
			{
				if (_visible == value) return;

				_visible = value;
				if(ParentControl == null) return;
				ParentControl.PerformLayout();
				ParentControl.Invalidate();
			}
		}

		[Category("Behavior")]
		[DefaultValue("Text")]
		public string Text
		{
			get => _text;
			set
			{
				if (_text == value) return;

				_text = value;
				if(ParentControl == null) return;
				ParentControl.PerformLayout();
				ParentControl.Invalidate();
			}
		}

		[Category("Images")]
		[DefaultValue(-1)]
		public int SmallImageId
		{
			get => _smallImageId;
			set
			{
				if (_smallImageId == value) return;

				_smallImageId = value;
				Invalidate();
			}
		}

		[Category("Images")]
		[DefaultValue(-1)]
		public int LargeImageId
		{
			get => _largeImageId;
			set
			{
				if (_largeImageId == value) return;

				_largeImageId = value;
				Invalidate();
			}
		}

		internal bool Pressed {
			get => _isPressed;
			set
			{
				if (_isPressed == value) return;

				_isPressed = value;
				Invalidate();
			}
		}

		internal bool Hover {
			get => _isHover;
			set
			{
				if (_isHover == value) return;

				_isHover = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Changing this does not repaint; it only affects the widths computed in the next
		/// CalcSize.
		/// </summary>
		internal bool ScrollButtonVisible
		{
			get => _scrollButtonVisible;
			set => _scrollButtonVisible = value;
		}

		/// <summary>
		/// Shifts the bounds by the parent's Offset and grows them by 1 px on each side, so edges
		/// are repainted too. Rounding then gives the integer rectangle the parent invalidates.
		/// </summary>
		internal void Invalidate()
		{
			if(ParentControl == null) return;
			var b = Bounds;
			b.Offset(ParentControl.Offset);
			b.Inflate(1.0f, 1.0f);
			ParentControl.Invalidate(Rectangle.Round(b));
		}
		#endregion
		#region methods
		internal virtual void Save(BinaryWriter writer)
		{
			// The write order must match Load exactly. The font is preceded by a flag, so an
			// inherited (null) font is stored as false only.
			writer.Write(_text);
			writer.Write(_enabled);
			writer.Write(_visible);
			writer.Write(_foreColor.ToArgb());
			writer.Write(_horizontalPadding);
			writer.Write(_verticalPadding);
			writer.Write(_smallImageId);
			writer.Write(_largeImageId);
			writer.Write(_colors.FlatLook);
			var writeFont = _font != null;
			writer.Write(writeFont);
			if (writeFont)
			{
				SerializeFont.Save(writer, _font);
			}
		}

		internal virtual void Load(BinaryReader reader)
		{
			_text = reader.ReadString();
			_enabled = reader.ReadBoolean();
			_visible = reader.ReadBoolean();
			// ARGB 0 is read back as Empty, so a stored transparent black also turns into "inherit
			// from parent".
			_foreColor = Color.FromArgb(reader.ReadInt32());
			if (_foreColor.ToArgb() == 0)
				_foreColor = Color.Empty;
			_horizontalPadding = reader.ReadInt32();
			_verticalPadding = reader.ReadInt32();
			_smallImageId = reader.ReadInt32();
			_largeImageId = reader.ReadInt32();
			_colors.FlatLook = reader.ReadBoolean();

			var readFont = reader.ReadBoolean();
			if (readFont)
			{
				_font = SerializeFont.Load(reader);
			}
		}

		internal abstract RectangleF TextBounds { get; }

		/// <summary>
		/// Needs a parent. The caption editor is pointed at this tool before it is shown.
		/// </summary>
		public void Edit()
		{
			ParentControl.EditCaption.Tool(this);
			ParentControl.EditCaption.ShowEdit();
		}

		public abstract Tool Clone();

		/// <summary>
		/// Implementations store the layout that Draw later uses, so this must be called before
		/// Draw and before Location is set.
		/// </summary>
		internal abstract SizeF CalcSize(Graphics graphics, RectangleF bounds);
		internal abstract void Draw(Graphics graphics, PointF location);
		#endregion
	} //end of Tool class
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using DataDynamics.Utility;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// A check box with a caption: the box sits where <see cref="CheckAlignment"/> puts it and the
	/// caption fills the rest of the control. A bound field sets <see cref="Checked"/> (true, a
	/// non-zero number or a text that reads as either). Layout element "AR.CheckBox".
	/// </summary>
	[DefaultProperty("Text")]
	[ToolboxItem(false)]
	public sealed class CheckBox : ARControl, IControlInternal
	{
		private const string TypeName = "AR.CheckBox";
		/// <summary>The side of the box in inches (10 points).</summary>
		private const float BoxSize = 10f / 72f;
		/// <summary>The space between the box and the caption in inches (3 points).</summary>
		private const float BoxGap = 3f / 72f;

		private string _text;
		private bool _checked;
		private ContentAlignment _checkAlignment = ContentAlignment.MiddleLeft;
		private readonly MivoVia.StyleSheetRuleProxy _style;
		private string _className = "Normal";
		private PaddingEx _padding = PaddingEx.Empty;

		public CheckBox()
		{
			_style = new MivoVia.StyleSheetRuleProxy();
			_style.SetStyleSheet(SectionReport.GlobalStyleSheet);
			m_size = new SizeF(1.0f, 0.2f);
		}

		/// <summary>The caption.</summary>
		[Category("Data"), Localizable(true)]
		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}

		[Category("Data"), DefaultValue(false)]
		public bool Checked
		{
			get { return _checked; }
			set { _checked = value; }
		}

		/// <summary>Where the box stands in the control.</summary>
		[Category("Appearance"), DefaultValue(ContentAlignment.MiddleLeft)]
		public ContentAlignment CheckAlignment
		{
			get { return _checkAlignment; }
			set { _checkAlignment = value; }
		}

		[Category("Appearance"), DefaultValue("Normal")]
		public string ClassName
		{
			get { return _style.ClassName; }
			set
			{
				_className = value ?? "Normal";
				_style.ClassName = _className;
			}
		}

		/// <summary>The control's own style (CSS text).</summary>
		[Category("Appearance")]
		public string Style
		{
			get { return _style.CSSText; }
			set { _style.CSSText = value; }
		}

		[Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color ForeColor
		{
			get { return _style.ForeColor; }
			set { _style.ForeColor = value; }
		}

		[Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color BackColor
		{
			get { return _style.BackColor; }
			set { _style.BackColor = value; }
		}

		[Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Font Font
		{
			get { return _style.Font; }
			set { _style.Font = value; }
		}

		[Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WrapMode WrapMode
		{
			get
			{
				switch (_style.WrapMode)
				{
					case MivoVia.ddWrapModeTypes.CharWrap:
						return WrapMode.CharWrap;
					case MivoVia.ddWrapModeTypes.NoWrap:
						return WrapMode.NoWrap;
					default:
						return _style.WhiteSpace == MivoVia.ddWhiteSpaceTypes.NoWrap ? WrapMode.NoWrap : WrapMode.WordWrap;
				}
			}
			set
			{
				_style.WhiteSpace = value == WrapMode.NoWrap ? MivoVia.ddWhiteSpaceTypes.NoWrap : MivoVia.ddWhiteSpaceTypes.Inherit;
				_style.WrapMode = value == WrapMode.CharWrap ? MivoVia.ddWrapModeTypes.CharWrap
					: value == WrapMode.NoWrap ? MivoVia.ddWrapModeTypes.NoWrap : MivoVia.ddWrapModeTypes.Inherit;
			}
		}

		[Category("Layout"), TypeConverter(typeof(PaddingEx.PaddingExConverter)), DefaultValue(typeof(PaddingEx), "0, 0, 0, 0")]
		public PaddingEx Padding
		{
			get { return _padding; }
			set { _padding = LayoutUtils.ClampNegativePaddingToZero(value); }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void RefreshStyles()
		{
			string current = ClassName;
			ClassName = "";
			ClassName = current;
		}

		#region Layout

		/// <summary>The box and the caption's rectangles in a control rectangle (inches).</summary>
		private void Arrange(RectangleF bounds, out RectangleF box, out RectangleF caption)
		{
			bounds = new RectangleF(bounds.X + _padding.Left / 72f, bounds.Y + _padding.Top / 72f,
				Math.Max(0, bounds.Width - _padding.Horizontal / 72f), Math.Max(0, bounds.Height - _padding.Vertical / 72f));
			float side = Math.Min(BoxSize, Math.Min(bounds.Width, bounds.Height));
			string name = _checkAlignment.ToString();
			float y = name.StartsWith("Top", StringComparison.Ordinal) ? bounds.Top
				: name.StartsWith("Bottom", StringComparison.Ordinal) ? bounds.Bottom - side
				: bounds.Top + (bounds.Height - side) / 2;
			float x;
			if (name.EndsWith("Right", StringComparison.Ordinal))
			{
				x = bounds.Right - side;
				caption = new RectangleF(bounds.Left, bounds.Top, Math.Max(0, bounds.Width - side - BoxGap), bounds.Height);
			}
			else if (name.EndsWith("Center", StringComparison.Ordinal))
			{
				x = bounds.Left + (bounds.Width - side) / 2;
				caption = RectangleF.Empty;
			}
			else
			{
				x = bounds.Left;
				caption = new RectangleF(x + side + BoxGap, bounds.Top, Math.Max(0, bounds.Width - side - BoxGap), bounds.Height);
			}
			box = new RectangleF(x, y, side, side);
		}

		/// <summary>The two strokes of the check mark in a box.</summary>
		private static PointF[] CheckMark(RectangleF box)
		{
			return new[]
			{
				new PointF(box.Left + box.Width * 0.2f, box.Top + box.Height * 0.5f),
				new PointF(box.Left + box.Width * 0.4f, box.Top + box.Height * 0.75f),
				new PointF(box.Left + box.Width * 0.8f, box.Top + box.Height * 0.25f),
			};
		}

		void IControlInternal.Render(GraphicsCache cache, Page page, PointF pageOffset, float startPos, float endPos)
		{
			var bounds = new RectangleF(m_location.X + pageOffset.X, m_location.Y + pageOffset.Y, m_size.Width, m_size.Height);
			page.ControlInfoBegin(ControlType.Checkbox, Name,
				new RectangleF(bounds.X, bounds.Y + startPos, bounds.Width, endPos - startPos));
			if (BackColor != Color.Transparent && BackColor != Color.Empty)
			{
				page.BackColor = BackColor;
				page.FillRect(bounds.X, bounds.Y + startPos, bounds.Width, endPos - startPos);
			}
			RectangleF box, caption;
			Arrange(bounds, out box, out caption);

			page.ForeColor = ForeColor.IsEmpty ? Color.Black : ForeColor;
			page.PenStyle = PenStyles.Solid;
			page.PenWidth = 1;
			page.DrawRect(box);
			if (_checked)
			{
				var mark = CheckMark(box);
				page.DrawLine(mark[0].X, mark[0].Y, mark[1].X, mark[1].Y);
				page.DrawLine(mark[1].X, mark[1].Y, mark[2].X, mark[2].Y);
			}
			if (!string.IsNullOrEmpty(_text) && caption.Width > 0)
			{
				page.TextAngle = 0;
				page.VerticalText = false;
				page.TextAlignment = TextAlignment.Left;
				page.VerticalTextAlignment = VerticalTextAlignment.Middle;
				page.WrapMode = WrapMode;
				page.RightToLeft = false;
				page.Font = Font;
				page.DrawText(_text, caption);
			}
		}

		void IControlInternal.Draw(IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
		{
			Graphics g = cache.Graphics;
			var bounds = new RectangleF(m_location, m_size);
			bounds.Offset(offsetP);
			if (BackColor != Color.Transparent && BackColor != Color.Empty)
			{
				using (var brush = new SolidBrush(BackColor))
					g.FillRectangle(brush, controlSite.ToDevice(bounds));
			}
			RectangleF box, caption;
			Arrange(bounds, out box, out caption);
			var color = ForeColor.IsEmpty ? Color.Black : ForeColor;
			using (var pen = new Pen(color))
			{
				g.DrawRectangle(pen, controlSite.ToDevice(box));
				if (_checked)
				{
					var mark = CheckMark(box);
					var device = Array.ConvertAll(mark, p => controlSite.ToDevice(new RectangleF(p, SizeF.Empty)).Location);
					g.DrawLines(pen, device);
				}
			}
			if (!string.IsNullOrEmpty(_text) && caption.Width > 0)
			{
				var text = new RText(RText.NormalizeLineFeeds(_text), Font, color)
				{
					Alignment = TextAlignment.Left,
					VertAlignment = VerticalTextAlignment.Middle,
					WrapMode = WrapMode,
				};
				text.FormatText(cache, caption.Width);
				text.Render(cache, caption);
			}
		}

		/// <summary>A bound value checks the box when it reads as true or as a number other than 0.</summary>
		void IControlInternal.SetDefaultBoundValue(object val)
		{
			_checked = ToBoolean(val);
		}

		internal static bool ToBoolean(object value)
		{
			if (value == null || value is DBNull)
				return false;
			if (value is bool)
				return (bool)value;
			var text = value as string;
			if (text != null)
			{
				bool flag;
				double number;
				if (bool.TryParse(text.Trim(), out flag))
					return flag;
				return double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out number) && number != 0;
			}
			try
			{
				return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
			}
			catch (Exception)
			{
				return false;
			}
		}

		void IControlInternal.SetStyleSheet(MivoVia.StyleSheet sheet)
		{
			_style.SetStyleSheet(sheet);
			ClassName = _className;
		}

		#endregion

		#region Persistence

		protected override bool WriteXml(XmlElement controlNode)
		{
			ARUtils.WriteStringAttr(controlNode, "Type", TypeName);
			if (!base.WriteXml(controlNode))
				return false;
			if (_text != null)
				ARUtils.WriteStringAttr(controlNode, "Caption", _text);
			if (_checked)
				ARUtils.WriteBoolAttr(controlNode, "Checked", true);
			if (_checkAlignment != ContentAlignment.MiddleLeft)
				ARUtils.WriteStringAttr(controlNode, "CheckAlignment", _checkAlignment.ToString());
			if (ClassName != "Normal")
				ARUtils.WriteStringAttr(controlNode, "ClassName", ClassName);
			string style = _style.CSSText;
			if (!string.IsNullOrEmpty(style))
				ARUtils.WriteStringAttr(controlNode, "Style", style);
			TextControlHelper.WritePaddingXml(controlNode, Padding);
			return true;
		}

		protected override bool ReadXml(XmlNode controlNode)
		{
			if (!base.ReadXml(controlNode))
				return false;
			_text = null;
			XmlNames.ReadString(controlNode, "Caption", ref _text);
			_checked = false;
			XmlNames.ReadBool(controlNode, "Checked", ref _checked);
			string alignment = null;
			XmlNames.ReadString(controlNode, "CheckAlignment", ref alignment);
			_checkAlignment = string.IsNullOrEmpty(alignment)
				? ContentAlignment.MiddleLeft
				: (ContentAlignment)Enum.Parse(typeof(ContentAlignment), alignment, true);
			string className = null;
			XmlNames.ReadString(controlNode, "ClassName", ref className);
			ClassName = className;
			string style = null;
			XmlNames.ReadString(controlNode, "Style", ref style);
			if (style != null)
				_style.CSSText = style;
			Padding = TextControlHelper.ReadPadding(controlNode);
			RaiseOnComponentChanged();
			return true;
		}

		protected override void QuickSave(BinaryWriter binWriter)
		{
			base.QuickSave(binWriter);
			binWriter.Write(_text ?? string.Empty);
			binWriter.Write(_checked);
			binWriter.Write((int)_checkAlignment);
			binWriter.Write(ClassName ?? "Normal");
			binWriter.Write(_style.CSSText ?? string.Empty);
			TextControlHelper.WritePaddingBinary(binWriter, Padding);
		}

		protected override void QuickLoad(BinaryReader binReader)
		{
			base.QuickLoad(binReader);
			_text = binReader.ReadString();
			_checked = binReader.ReadBoolean();
			_checkAlignment = (ContentAlignment)binReader.ReadInt32();
			ClassName = binReader.ReadString();
			string style = binReader.ReadString();
			if (_style.CSSText != style)
				_style.CSSText = style;
			Padding = TextControlHelper.ReadPadding(binReader);
		}

		#endregion
	}
}

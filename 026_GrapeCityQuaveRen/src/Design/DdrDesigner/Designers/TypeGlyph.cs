/*
 * Draws a grid of selectable types inside a report component's body and reports which type is
 * under the mouse. Each type is an image with a caption, and the grid sits under a shared title.
 * TypeSelectorGlyph owns a TypeSelectorInfo built from a list of TypeInfo. Whenever a paint finds
 * the glyph's bounds changed since the last layout, TypeSelectorInfo.Layout fits a rows-by-columns
 * grid and gives each TypeInfo its cell. Hit testing reads the areas stored by that layout, so it
 * finds nothing until a full paint has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.Resources;

// ReSharper disable once CheckNamespace
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class TypeSelectorInfo
	{
		private readonly string _text;
		internal static readonly float SpaceBetweenImageAndText = 5;
		internal static readonly float RightAndLeftImageMargin = 10;
		internal static readonly float TopAndBottomMargin = 5;
		private RectangleF _textArea;
		private readonly ReportComponentDesigner _designer;

		private readonly List<TypeInfo> _typeInfos = new List<TypeInfo>();
		public TypeSelectorInfo(ReportComponentDesigner designer, List<TypeInfo> typeInfos)
		{
			_designer = designer;
			_text = CommonResources.ChartSelectorTitle;
			_typeInfos = typeInfos;
		}

		/// <summary>
		/// Cell size comes from the first type only: its image size plus its measured caption
		/// height, widened by twice the side margin and made taller by twice the top/bottom margin
		/// plus the image-caption gap. The list must hold at least one entry.
		/// </summary>
		public void Layout(RectangleF area)
		{
			using (Graphics graphics = _designer.CreateGraphics())
			{
				_textArea = area;
				// title
				SizeF size = graphics.MeasureString(_text, TitleFont, area.Size);
				_textArea.Height = size.Height;
				// The title's height is taken out of the area before the grid is fitted, so the
				// cells are placed below the title strip.
				area.Height -= size.Height;
				area.Y += size.Height;

				// areas
				SizeF elementSize = new SizeF(_typeInfos[0].Image.Width, _typeInfos[0].Image.Height);

				elementSize.Height += graphics.MeasureString(_typeInfos[0].Text, ChartTypeFont, area.Size).Height;
				elementSize.Width += RightAndLeftImageMargin * 2;
				elementSize.Height += TopAndBottomMargin * 2 + SpaceBetweenImageAndText;

				RectangleF[] rectFs = GetLayoutAreas(area, elementSize, _typeInfos.Count);
				// When no grid fits, this stays false, and Paint and HitTest then skip the types.
				HasTypesToRender = rectFs.Length != 0;
				for (int i = 0; i < rectFs.Length; i++)
				{
					_typeInfos[i].Layout(rectFs[i], graphics);
				}
				if (rectFs.Length != 0)
				{
					// The grid is centred vertically, so the title is moved to sit one gap above
					// the first cell instead of staying at the top of the area.
					_textArea.Y = rectFs[0].Top - (_textArea.Height + SpaceBetweenImageAndText);
				}
			}
		}

		/// <summary>
		/// Starts near a square grid: rows = floor(sqrt(count)) and columns = count / rows, with
		/// one more row when there is a remainder. For 7 types that gives 2 rows of 3 with
		/// remainder 1, so 3 rows of 3. If that grid doesn't fit, fewer rows are tried down to one,
		/// then more rows up to one per type. An empty array means no grid fits.
		/// </summary>
		private static RectangleF[] GetLayoutAreas(RectangleF area, SizeF size, int count)
		{
			int rows = (int)Math.Sqrt(count);
			int columns;
			int rest;
			columns = Math.DivRem(count, rows, out rest);
			if (rest > 0)
			{
				rows++;
			}
			if (area.Width >= size.Width * columns && area.Height >= size.Height * rows)
			{
				return CalculateLayoutAreas(count, rows, columns, area, size);
			}
			// fewer rows
			int rowsFirst = rows;
			// Fewer rows means wider rows, and columns are rounded up so that rows * columns still
			// covers count.
			while (--rows > 0)
			{
				columns = Math.DivRem(count, rows, out rest);
				if (rest > 0)
				{
					columns++;
				}
				if (area.Width >= size.Width * columns && area.Height >= size.Height * rows)
				{
					return CalculateLayoutAreas(count, rows, columns, area, size);
				}
			}
			// more rows
			rows = rowsFirst;
			while (++rows <= count)
			{
				columns = Math.DivRem(count, rows, out rest);
				if (rest > 0)
				{
					columns++;
				}
				if (area.Width >= size.Width * columns && area.Height >= size.Height * rows)
				{
					return CalculateLayoutAreas(count, rows, columns, area, size);
				}
			}
			return new RectangleF[0];
		}

		/// <summary>
		/// Centres the whole rows-by-columns block in area. The partial row holds count % columns
		/// entries and goes on the top row, shifted right by half its empty cells; the full rows
		/// follow from the next row down. For 7 types in 3 columns: one entry at column offset 1 on
		/// row 0, then two full rows of 3.
		/// </summary>
		private static RectangleF[] CalculateLayoutAreas(int count, int rows, int columns, RectangleF area, SizeF size)
		{
			int lastRow;
			Math.DivRem(count, columns, out lastRow);

			float xLeftmostCorner = area.Left + (area.Width - (size.Width * columns)) / 2;
			float yTopmostCorner = area.Top + (area.Height - (size.Height * rows)) / 2;
			// layout
			int rowCounter = 0;
			RectangleF[] rectFs = new RectangleF[count];
			float centralizedLastRowMargin = (columns - lastRow) / 2f;
			if (lastRow != 0)
			{
				for (int i = 0; i < lastRow; i++)
				{
					rectFs[rowCounter++] = new RectangleF(new PointF(xLeftmostCorner + ((i + centralizedLastRowMargin) * size.Width), yTopmostCorner), size);
				}
			}
			int startRow = lastRow == 0 ? 0 : 1;
			// rowCounter doubles as the output index, and the loops stop once count cells are
			// filled, so any spare rows in the grid stay empty.
			for (int i = startRow; i < rows && rowCounter < count; i++)
			{
				for (int j = 0; j < columns; j++)
				{
					rectFs[rowCounter++] = new RectangleF(new PointF(xLeftmostCorner + j * size.Width, yTopmostCorner + i * size.Height), size);
					if (rowCounter >= count)
					{
						break;
					}
				}
			}
			return rectFs;
		}

		/// <summary>
		/// Returns the first type whose image or caption area contains the point, or null when
		/// nothing was laid out.
		/// </summary>
		public TypeInfo HitTest(PointF location)
		{
			if (!HasTypesToRender)
			{
				return null;
			}
			foreach (TypeInfo info in _typeInfos)
			{
				if (info.ImageArea.Contains(location) || info.TextArea.Contains(location))
				{
					return info;
				}
			}
			return null;
		}

		public bool HasTypesToRender { get; private set; }

		private static Font _titleFont;

		/// <summary>
		/// Each font is created on first use and then shared by every instance.
		/// </summary>
		public static Font TitleFont
		{
			get
			{
				return _titleFont ?? (_titleFont = new Font(CommonResources.TypeSelectorLabelsFont, 12.0f, FontStyle.Bold));
			}
		}

		private static Font _chartTypeFont;

		public static Font ChartTypeFont
		{
			get
			{
				return _chartTypeFont ?? (_chartTypeFont = new Font(CommonResources.TypeSelectorLabelsFont, 8.0f));
			}
		}

		public static Brush BackgroundColorBrush
		{
			get { return Brushes.AliceBlue; }
		}

		public static Brush ForeColorBrush { get { return Brushes.Black; } }

		public IEnumerable TypeInfos { get { return _typeInfos; } }

		public string Text { get { return _text; } }

		public RectangleF TextArea { get { return _textArea; } }

	}


	internal sealed class TypeInfo
	{
		public TypeInfo(string text, Image image, Enum type, Enum subtype)
		{
			// An image the designer's tables don't hold (not in the sources) is no picture, of no size.
			_imageArea.Height = image?.Height ?? 0;
			_imageArea.Width = image?.Width ?? 0;
			// The caption width equals the cell width, image width plus both side margins, so a
			// centred caption spans the whole cell.
			_textArea.Width = _imageArea.Width + TypeSelectorInfo.RightAndLeftImageMargin * 2;
			Image = image;
			Text = text;
			Type = type;
			Subtype = subtype;
		}

		private RectangleF _textArea;
		public string Text { get; }

		public RectangleF TextArea { get { return _textArea; } }

		private RectangleF _imageArea;

		public Image Image { get; }

		public RectangleF ImageArea { get { return _imageArea; } }

		public Enum Type { get; }

		public Enum Subtype { get; }

		/// <summary>
		/// Centres the image horizontally in the cell, below the top margin. The caption goes one
		/// gap under the image, at the cell's left edge, and its height is measured with the type
		/// font against the cell size.
		/// </summary>
		public void Layout(RectangleF area, Graphics graphics)
		{
			_imageArea = new RectangleF(
				new PointF(
					area.X + ((area.Width - Image.Width) / 2),
					area.Y + TypeSelectorInfo.TopAndBottomMargin),
				_imageArea.Size);
			_textArea = new RectangleF(new PointF(area.X, area.Y + Image.Height + TypeSelectorInfo.SpaceBetweenImageAndText), _textArea.Size);
			_textArea = new RectangleF(_textArea.Left, _textArea.Top, _textArea.Width, graphics.MeasureString(Text, TypeSelectorInfo.ChartTypeFont, area.Size).Height);
		}
	}

	internal sealed class TypeSelectorGlyph : ControlBodyGlyph
	{
		private readonly ReportComponentDesigner _designer;
		private readonly TypeSelectorInfo _typeSelectorInfo;

		/// <summary>
		/// Holds the bounds used by the last layout; Paint compares against it so the grid is
		/// rebuilt only after the glyph moves or resizes.
		/// </summary>
		private RectangleF _lastBoundsLayout;

		public override Behavior.Behavior Behavior
		{
			get { return _behavior; }
		}

		internal override bool CanBeTransparent
		{
			get { return false; }
		}

		private readonly Behavior.Behavior _behavior;
		public TypeSelectorGlyph(ReportComponentDesigner designer, Behavior.Behavior behavior, List<TypeInfo> typeInfos)
			: base(designer.BehaviorService, designer, null)
		{
			_designer = designer;
			_typeSelectorInfo = new TypeSelectorInfo(designer, typeInfos);
			_behavior = behavior;
		}

		private void Update()
		{
			_typeSelectorInfo.Layout(Bounds);
			_lastBoundsLayout = Bounds;
		}

		public override void Paint(PaintEventArgs eventArgs)
		{
			base.Paint(eventArgs);
			// A selection-only paint returns before the layout check, so hit testing keeps the
			// areas from the previous layout.
			if (PaintSelectionOnly(eventArgs))
			{
				return;
			}
			if (_lastBoundsLayout != Bounds)
			{
				Update();
			}
			eventArgs.Graphics.FillRectangle(TypeSelectorInfo.BackgroundColorBrush, Bounds);
			Utils.RenderBorders(eventArgs.Graphics, _designer);
			if (!_typeSelectorInfo.HasTypesToRender)
			{
				return;
			}
			using (StringFormat sf = new StringFormat(StringFormat.GenericDefault))
			{
				// One centred format serves the title and every caption.
				sf.Alignment = StringAlignment.Center;
				eventArgs.Graphics.DrawString(_typeSelectorInfo.Text, TypeSelectorInfo.TitleFont, TypeSelectorInfo.ForeColorBrush, _typeSelectorInfo.TextArea, sf);

				foreach (TypeInfo info in _typeSelectorInfo.TypeInfos)
				{
					eventArgs.Graphics.DrawImage(info.Image, info.ImageArea);
					eventArgs.Graphics.DrawString(info.Text, TypeSelectorInfo.ChartTypeFont, TypeSelectorInfo.ForeColorBrush, info.TextArea, sf);
				}
			}
		}

		/// <summary>
		/// Checks the glyph bounds first, then asks the selector for the type under the point.
		/// </summary>
		internal TypeInfo GetTypeAtPoint(Point point)
		{
			if (Bounds.Contains(point))
			{
				TypeInfo typeInfo = _typeSelectorInfo.HitTest(point);
				if (typeInfo != null)
				{
					return typeInfo;
				}
			}
			return null;
		}

		public override Cursor GetHitTest(Point point)
		{
			// A hand cursor marks a type that can be picked; elsewhere the base glyph decides the
			// cursor.
			return GetTypeAtPoint(point) != null ? Cursors.Hand : base.GetHitTest(point);
		}
	}
}

/*
 * Draws one owner-painted tile of a chart template selector: an image in the upper two thirds and
 * a localized caption below it. A click, or Enter while focused, sets Selected, which writes the
 * tile's template type into the parent's PlotTemplate. Mouse, focus and selection changes only
 * update flags and repaint. OnPaint then layers a selection fill, a focus rectangle, a hover fill
 * with border, the image and the caption. The parent's ControlRendering supplies the size, colors,
 * font and spacing, and the tile disposes the image it was given.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GResources = GrapeCity.QuaveRen.Design.Resources;
using ChartGalleryInfo = GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.ChartGalleryInfo;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
	internal class TemplateButton : Control
	{
		/// <summary>
		/// The parent supplies ControlRendering for sizing and painting, and it receives the chosen
		/// template type.
		/// </summary>
		protected readonly TemplateTypeSelector _parent;

		readonly Image _image;
		protected readonly ChartGalleryInfo.ChartTypeSectionInfo _chartTypeSectionInfo;
		readonly DvChartTemplateType _templateType;
		bool _selected;
		bool _isMouseOver;

		/// <summary>
		/// Tile size is given in inches and converted to pixels in InitializeComponent.
		/// </summary>
		float minWidth = 0.93f;
		float minHeight = 0.875f;

		internal TemplateButton(TemplateTypeSelector parent, Image image, DvChartTemplateType chartType)
		{
			_parent = parent;
			_image = image;
			// This is read once in the constructor, so the parent's ControlRendering must already
			// be available when tiles are created.
			_chartTypeSectionInfo = _parent.ControlRendering.ChartGalleryInfo.ListBoxInfo.ChartTypeSectionInfo;

			_templateType = chartType;
			// The enum name doubles as the accessible name, because the caption is only painted,
			// not set as Text.
			AccessibleName = _templateType.ToString();
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The tile takes ownership of the image passed in, so callers must not use that
				// image after the tile is disposed.
				if (_image != null)
				{
					_image.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			Size = new Size(
				_parent.ControlRendering.InchesToPixelsX(minWidth),
				_parent.ControlRendering.InchesToPixelsY(minHeight));
		}

		#region MyProperties

		private void SetSelectedChartType()
		{
			_parent.PlotTemplate = _templateType;
		}

		public DvChartTemplateType TemplateType
		{
			get
			{
				return _templateType;
			}
		}

		public bool Selected
		{
			get 
			{ 
				return _selected; 
			}
			set
			{
				// The assignment stores the value, and only a true value pushes the template type
				// to the parent. Setting false just repaints and leaves the parent's PlotTemplate
				// unchanged; clearing other tiles is not done here.
				if ( _selected = value)
				{
					SetSelectedChartType();
				}
				Invalidate();
			}
		}
		#endregion
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			Selected = true;
			Focus();
			Invalidate();
		}

		protected override void OnMouseHover(EventArgs e)
		{
			base.OnMouseHover(e);
			_isMouseOver = true;
			Invalidate();
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			_isMouseOver = true;
			Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			_isMouseOver = false;
			Invalidate();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		/// <summary>
		/// Enter is routed through OnClick and reported as handled by returning true. All other
		/// keys go to the base handling.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Enter:
					OnClick(EventArgs.Empty);
					break;

				default:
					return base.ProcessCmdKey(ref msg, keyData);
			}
			return true;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int bracketX1 = 0;
			int bracketY1 = 0;
			int bracketX2 = Width - 1;
			int bracketY2 = Height - 1;

			// The Rectangle constructor takes width and height, so bracketX2 and bracketY2 act as
			// a size of Width-1 by Height-1 from the origin.
			Rectangle bracketRect = new Rectangle(bracketX1, bracketY1, bracketX2, bracketY2);

			if (Selected)
			{
				using (Brush brush = new SolidBrush(_parent.ControlRendering.Colors.Selected))
				{
					e.Graphics.FillRectangle(brush, bracketRect);
				}
			}

			if (Focused && ShowFocusCues)
			{
				Rectangle rc = new Rectangle(1, 1, Width - 1, Height - 1);
				ControlPaint.DrawFocusRectangle(e.Graphics, rc);
			}

			// Hover paints after the selection fill and covers it. A selected tile uses
			// SelectedHighlight, and an unselected one uses a variant of the selected color.
			if (_isMouseOver)
			{
				var col = _parent.ControlRendering.Colors.Selected.Light(30);
				if (Selected)
				{
					col = _parent.ControlRendering.Colors.SelectedHighlight;
				}

				using (Brush brush = new SolidBrush(col))
				{
					e.Graphics.FillRectangle(brush, bracketRect);
				}

				using (Pen p = new Pen(_parent.ControlRendering.Colors.ActiveCaptionStart, 1))
				{
					// The border rectangle is one pixel smaller than the fill, because
					// DrawRectangle covers width+1 by height+1 pixels.
					Rectangle rect = new Rectangle(0, 0, bracketRect.Width - 1, bracketRect.Height - 1);
					e.Graphics.DrawRectangle(p, rect);
				}
			}
			// The image is scaled to two thirds of the tile in each direction and offset by
			// Width/6 to center it horizontally. For example, with Width 90 the image is 60 wide
			// at x 15, leaving 15 pixels on each side.
			var _imageWidth = Width * 2 / 3f;
			var _imageHeight = Height * 2 / 3f;
			e.Graphics.DrawImage(_image, Width / 6f, 0, _imageWidth, _imageHeight);
			// The caption band starts below the image plus the configured text spacing and takes
			// the rest of the tile's height.
			var y = (int)(_imageHeight + _chartTypeSectionInfo.ChartTypeButtonInfo.TextSpacing);

			Rectangle fontRect = new Rectangle(0, y, Width, (Height - y));
			using (StringFormat sf = new StringFormat())
			{
				sf.LineAlignment = StringAlignment.Center;
				sf.Alignment = StringAlignment.Center;
				// Right-to-left is taken from the parent control, not from this tile.
				if (((Control)_parent).RightToLeft == RightToLeft.Yes)
					sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				sf.Trimming = StringTrimming.EllipsisWord;
				// Trimming cuts long captions at a word with an ellipsis, and HotkeyPrefix Show
				// renders '&' as an underline of the following character.
				sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
				_parent.ControlRendering.DrawString(e.Graphics, GetCaption(), _chartTypeSectionInfo.ChartTypeFont
					, _parent.ControlRendering.Brushes.WindowText, fontRect, sf);
			}
		}

		private string GetCaption()
		{
			// Stacked, percent and smooth variants share their base type's caption, and any type
			// not listed gets an empty caption.
			switch (_templateType)
			{
				case DvChartTemplateType.Bar:
				case DvChartTemplateType.BarStacked:
				case DvChartTemplateType.BarPercent:
					return GResources.CommonResources.ChartSmartPanelTemplateBar;
				case DvChartTemplateType.Area:
				case DvChartTemplateType.AreaStacked:
				case DvChartTemplateType.AreaPercent:
					return GResources.CommonResources.ChartSmartPanelTemplateArea;
				case DvChartTemplateType.Line:
				case DvChartTemplateType.LineSmooth:
					return GResources.CommonResources.ChartSmartPanelTemplateLine;
				case DvChartTemplateType.Column:
				case DvChartTemplateType.ColumnStacked:
				case DvChartTemplateType.ColumnPercent:
					return GResources.CommonResources.ChartSmartPanelTemplateColumn;
				case DvChartTemplateType.Pie:
					return GResources.CommonResources.ChartSmartPanelTemplatePie;
				case DvChartTemplateType.Doughnut:
					return GResources.CommonResources.ChartSmartPanelTemplateDoughnut;
				case DvChartTemplateType.Spiral:
				case DvChartTemplateType.SpiralStacked:
				case DvChartTemplateType.SpiralPercent:
					return GResources.CommonResources.ChartSmartPanelTemplateSpiral;
				case DvChartTemplateType.Polar:
				case DvChartTemplateType.PolarStacked:
				case DvChartTemplateType.PolarPercent:
					return GResources.CommonResources.ChartSmartPanelTemplatePolar;
				case DvChartTemplateType.RadarArea:
					return GResources.CommonResources.ChartSmartPanelTemplateRadarArea;
				case DvChartTemplateType.RadarBubble:
					return GResources.CommonResources.ChartSmartPanelTemplateRadarBubble;
				case DvChartTemplateType.RadarLine:
					return GResources.CommonResources.ChartSmartPanelTemplateRadarLine;
				case DvChartTemplateType.RadarScatter:
					return GResources.CommonResources.ChartSmartPanelTemplateRadarScatter;
				case DvChartTemplateType.Gantt:
					return GResources.CommonResources.ChartSmartPanelTemplateGantt;
				case DvChartTemplateType.Candlestick:
					return GResources.CommonResources.ChartSmartPanelTemplateCandlestick;
				case DvChartTemplateType.HighLowClose:
					return GResources.CommonResources.ChartSmartPanelTemplateHighLowClose;
				case DvChartTemplateType.HighLowOpenClose:
					return GResources.CommonResources.ChartSmartPanelTemplateHighLowOpenClose;
				case DvChartTemplateType.Funnel:
					return GResources.CommonResources.ChartSmartPanelTemplateFunnel;
				case DvChartTemplateType.Pyramid:
					return GResources.CommonResources.ChartSmartPanelTemplatePyramid;
				case DvChartTemplateType.Scatter:
					return GResources.CommonResources.ChartSmartPanelTemplateScatter;
				case DvChartTemplateType.Bubble:
					return GResources.CommonResources.ChartSmartPanelTemplateBubble;
				case DvChartTemplateType.RangeArea:
					return GResources.CommonResources.ChartSmartPanelTemplateRangeArea;
				case DvChartTemplateType.RangeBar:
					return GResources.CommonResources.ChartSmartPanelTemplateRangeBar;
				case DvChartTemplateType.RangeColumn:
					return GResources.CommonResources.ChartSmartPanelTemplateRangeColumn;
				case DvChartTemplateType.Gauge:
					return GResources.CommonResources.ChartSmartPanelTemplateGauge;
				default:
					return "";
			}
		}
	}
}

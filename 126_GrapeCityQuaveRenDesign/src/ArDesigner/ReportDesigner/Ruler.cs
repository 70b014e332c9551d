/*
 * A Windows Forms ruler control that stores its measuring state (units, tick spacing, zoom, scroll
 * offset, range, selection rectangle and highlight ranges) and exposes its colors to a theming
 * system. Colors change either through ColorTheme, which swaps in a preset palette, or through the
 * delegates returned by GetElements, which write single fields. The Units, Selection and
 * ColorTheme setters and the highlight methods invalidate, so the change shows on the next paint.
 * Corner, Range, ScrollPos, Zoom and DynaSize only store their values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Toolbar;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
	internal class Ruler : Control, IColorableControl
	{
		#region Data Members

		protected ColorTheme colorTheme;
		protected Color backColor = SystemColors.Control;
		protected Color marginColor = SystemColors.AppWorkspace;
		protected Color rulerBackColor = SystemColors.ControlLightLight;
		protected Color selectionColor = SystemColors.ControlDark;
		protected Color guideColor = SystemColors.ControlDark;
		protected Color textColor = SystemColors.ControlText;

		protected float m_fCorner;
		protected float m_fRange;
		protected float m_fScrollAmount;
		protected float m_fZoomFactor = 1.0f;

		protected bool m_bDynaSize;

		protected int m_nLargeTickPerTick = 4;
		protected int m_nTicksPerUnit = 8;
		protected int m_nUnitsIncrement = 1;

		protected Units m_puUnits = Units.Inches;
		protected RulerGuides m_theVerticalGuides = new RulerGuides();

		private RectangleF rcSelection; // where the selection should be

		#region Highlight

		/// <summary>
		/// Entries are keyed by the caller's index, and duplicates are allowed. ShowHighlight
		/// appends one entry, and HideHighlight removes every entry at once.
		/// </summary>
		protected readonly List<KeyValuePair<int, HighlightRange>> _hightlightAreas = new List<KeyValuePair<int, HighlightRange>>();

		internal class HighlightRange
		{
			public readonly float Start;
			public readonly float Length;

			public HighlightRange(float start, float length)
			{
				Start = start;
				Length = length;
			}
		}

		#endregion Highlight

		#endregion Data Members

		#region Interface

		public Ruler()
		{
			// With UserPaint and AllPaintingInWmPaint, all drawing goes through OnPaint.
			// DoubleBuffer draws off screen to avoid flicker, and ResizeRedraw repaints the whole
			// control on any resize.
			SetStyle(ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
			Font = new Font("Tahoma", 7.0f);
		}

		public IEnumerable<ColorableElement> GetElements()
		{
			// Each ApplyColor delegate only assigns a field and does not call Invalidate, so the
			// caller must trigger a repaint before the new color appears.
			return new[] {
				new ColorableElement { ControlType = ControlType.Ruler, ElementType = ElementType.Background, ApplyColor = color => backColor = color },
				new ColorableElement { ControlType = ControlType.Ruler, ElementType = ElementType.Guide, ApplyColor = color => guideColor = color },
				new ColorableElement { ControlType = ControlType.Ruler, ElementType = ElementType.Text, ApplyColor = color => textColor = color },
				new ColorableElement { ControlType = ControlType.Ruler, ElementType = ElementType.Selection, ApplyColor = color => selectionColor = color },
				new ColorableElement { ControlType = ControlType.RulerBars, ElementType = ElementType.Background, ApplyColor = color => rulerBackColor = color },
				new ColorableElement { ControlType = ControlType.RulerMargin, ElementType = ElementType.Background, ApplyColor = color => marginColor = color }
			};
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			return Array.Empty<IColorableControl>();
		}

		public Action<IColorableControl> ReApplyColors { get; set; }

		[DefaultValue(typeof(ColorTheme), "Normal")]
		public ColorTheme ColorTheme
		{
			get => colorTheme;
			set
			{
				// Returning early when the theme is unchanged keeps colors applied through
				// GetElements and avoids a needless repaint. A real change overwrites only
				// backColor, marginColor and rulerBackColor; the selection, guide and text colors
				// are left as they were.
				if (colorTheme == value)
				{
					return;
				}

				colorTheme = value;
				switch (colorTheme)
				{
					case ColorTheme.Normal:
						backColor = SystemColors.Control;
						marginColor = SystemColors.AppWorkspace;
						rulerBackColor = SystemColors.ControlLightLight;
						break;
					case ColorTheme.SystemTheme:
						// Three LightLight passes in a row lighten the caption color further each
						// time, giving a much paler background than the margin, which gets one
						// LightLight and one Light pass.
						backColor = ControlPaint.LightLight(SystemColors.ActiveCaption);
						backColor = ControlPaint.LightLight(backColor);
						backColor = ControlPaint.LightLight(backColor);

						marginColor = ControlPaint.LightLight(SystemColors.ActiveCaption);
						marginColor = ControlPaint.Light(marginColor);

						rulerBackColor = SystemColors.ControlLightLight;
						break;
				}
				Invalidate();
			}
		}

		public RectangleF Selection
		{
			get { return rcSelection; }
			set
			{
				rcSelection = value;
				Invalidate();
				// Update paints at once instead of waiting in the message queue, so the selection
				// is redrawn immediately after each assignment.
				Update();
			}
		}

		public bool DynaSize
		{
			get { return m_bDynaSize; }
			set { m_bDynaSize = value; }
		}

		public Units Units
		{
			get { return m_puUnits; }
			set
			{
				m_puUnits = value;
				// Centimeters uses 4 ticks per unit with a large tick value of 2, and Inches uses
				// 8 and 4. A Units value not listed here keeps the previous tick settings.
				switch (m_puUnits)
				{
					case Units.Centimeters:
						m_nTicksPerUnit = 4;
						m_nLargeTickPerTick = 2;
						m_nUnitsIncrement = 1;
						break;
					case Units.Inches:
						m_nTicksPerUnit = 8;
						m_nLargeTickPerTick = 4;
						m_nUnitsIncrement = 1;
						break;
					case Units.Document:
						m_nTicksPerUnit = 8;
						m_nLargeTickPerTick = 4;
						m_nUnitsIncrement = 300;
						break;
					case Units.Pixels:
						m_nTicksPerUnit = 8;
						m_nLargeTickPerTick = 4;
						// The cast truncates the horizontal DPI, so for example 96.0 becomes 96
						// and 120.5 becomes 120.
						m_nUnitsIncrement = (int)ViewSettings.dpiX;
						break;
				}

				Invalidate();
			}
		}

		/// <summary>
		/// This setter does not invalidate, and neither do Range, ScrollPos and Zoom, so a caller
		/// that changes them must repaint the control itself.
		/// </summary>
		public float Corner
		{
			get { return m_fCorner; }
			set { m_fCorner = value; }
		}

		public float Range
		{
			get { return m_fRange; }
			set { m_fRange = value; }
		}

		public float ScrollPos
		{
			get { return m_fScrollAmount; }
			set { m_fScrollAmount = value; }
		}

		public float Zoom
		{
			get { return m_fZoomFactor; }
			set { m_fZoomFactor = value; }
		}

		public void ShowHighlight(int highlightIndex, float start, float length)
		{
			// There is no check for an existing index, so calling this twice with the same index
			// adds two entries.
			_hightlightAreas.Add(new KeyValuePair<int, HighlightRange>(highlightIndex, new HighlightRange(start, length)));

			Invalidate();
		}

		public void HideHighlight()
		{
			_hightlightAreas.Clear();
			Invalidate();
		}

		#region RulerSelection

		/// <summary>
		/// These are plain delegate fields rather than events, so internal code can replace the
		/// whole handler list. They are invoked only when they are not null.
		/// </summary>
		internal EventHandler<RulerSelectionEventArgs> RulerSelection;
		internal EventHandler<RulerSelectionEventArgs> RulerSelectionHide;

		internal void OnRulerSelection(Rectangle rcCurrent, Rectangle rcNew, int bandIndex)
		{
			RulerSelection?.Invoke(this, new RulerSelectionEventArgs(rcCurrent, rcNew, bandIndex));
		}

		internal void OnRulerSelectionHide(int bandIndex)
		{
			// The hide notification carries empty rectangles and only the band index.
			RulerSelectionHide?.Invoke(this, new RulerSelectionEventArgs(Rectangle.Empty, Rectangle.Empty, bandIndex));
		}

		#endregion RulerSelection

		#endregion Interface

		#region Internal Processing
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
			// The brush is disposed after the fill, so a new one is created on each paint.
			using (var brush = new SolidBrush(backColor))
			{
				pe.Graphics.FillRectangle(brush, ClientRectangle);
			}
		}
		#endregion
	}
}

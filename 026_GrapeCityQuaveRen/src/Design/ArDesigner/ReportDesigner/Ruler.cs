/*
 * Provides the report designer's ruler base control together with the helpers that drive ruler
 * selection and section editing. The ruler keeps theme colors, unit tick settings, highlight
 * ranges and a selection rectangle, and repaints when these change. Two short-lived, zero-size
 * controls take mouse capture while a drag runs along a vertical or horizontal ruler. They clamp
 * the cursor, push the growing rectangle into the ruler's Selection and raise its selection
 * events, then tear themselves down on mouse-up or Escape. A list adapter over a report's sections
 * wraps every change in component-change notifications. A type description provider hides the
 * DataSource and DataMember properties when the designer settings turn the data source icon off.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Toolbar;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.Drawing.Gdi;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
	#region internal class Ruler : Control
	/// <summary>
	/// Base ruler control: it paints only its background and keeps the colors, units, zoom, scroll,
	/// highlight and guide state in protected fields.
	/// </summary>
	internal class Ruler : Control, IColorableControl
	{
		protected ColorTheme colorTheme;
		[DefaultValue(typeof(GrapeCity.QuaveRen.Toolbar.ColorTheme), "Normal")]
		public GrapeCity.QuaveRen.Toolbar.ColorTheme ColorTheme
		{
			get { return colorTheme; }
			set
			{
				// Assigning the current theme again returns early, so no colors are recomputed and
				// no repaint happens.
				if (colorTheme == value)
					return;
				colorTheme = value;
				// Only Normal and SystemTheme set colors; any other theme value leaves the current
				// colors as they are but still invalidates.
				switch (colorTheme)
				{
					case ColorTheme.Normal:
						backColor = SystemColors.Control;
						marginColor = SystemColors.AppWorkspace;
						rulerBackColor = SystemColors.ControlLightLight;
						break;
					case ColorTheme.SystemTheme:
						// Each ControlPaint.LightLight pass lightens the color further, so three
						// passes give a background much paler than the active caption color.
						backColor = ControlPaint.LightLight(SystemColors.ActiveCaption);
						backColor = ControlPaint.LightLight(backColor);
						backColor = ControlPaint.LightLight(backColor);
						// The margin is lightened once with LightLight and once with Light, so it
						// stays darker than the background.
						marginColor = ControlPaint.LightLight(SystemColors.ActiveCaption);
						marginColor = ControlPaint.Light(marginColor);
						rulerBackColor = SystemColors.ControlLightLight;
						break;
				}
				this.Invalidate();
			}
		}

		/// <summary>
		/// Plain delegate fields rather than events; OnRulerSelection and OnRulerSelectionHide
		/// invoke them.
		/// </summary>
		internal EventHandler<RulerSelectionEventArgs> RulerSelection;
		internal EventHandler<RulerSelectionEventArgs> RulerSelectionHide;

		protected bool m_bDynaSize = false;
		protected float m_fCorner = 0;
		protected float m_fRange = 0;
		protected float m_fScrollAmount = 0;
		private RectangleF rcSelection = new RectangleF();
		protected Color backColor = System.Drawing.SystemColors.Control;
		protected Color marginColor = System.Drawing.SystemColors.AppWorkspace;
		protected Color rulerBackColor = System.Drawing.SystemColors.ControlLightLight;
		protected Color selectionColor = System.Drawing.SystemColors.ControlDark;
		protected Color guideColor = System.Drawing.SystemColors.ControlDark;
		protected Color textColor = System.Drawing.SystemColors.ControlText;
		protected float m_fZoomFactor = 1.0f;
		/// <summary>
		/// These three values are overwritten by the Units setter; the defaults match the Inches
		/// case.
		/// </summary>
		protected int m_nLargeTickPerTick = 4;
		protected int m_nTicksPerUnit = 8;
		protected int m_nUnitsIncrement = 1;
		protected Units m_puUnits = Units.Inches;
		/// <summary>
		/// Entries pair the caller's highlight index with its range. ShowHighlight only appends, so
		/// the same index can appear more than once until HideHighlight clears the list.
		/// </summary>
		protected readonly List<KeyValuePair<int, HighlightRange>> _hightlightAreas = new List<KeyValuePair<int, HighlightRange>>();
		protected RulerGuides m_theVerticalGuides = new RulerGuides();

		public Ruler()
		{
			// ResizeRedraw repaints the control after every resize. DoubleBuffer with
			// AllPaintingInWmPaint draws off-screen to avoid flicker.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			this.Font = new Font("Tahoma", 7f);
		}

		/// <summary>
		/// Lazily yields six color slots. Each ApplyColor lambda only writes its field and does not
		/// invalidate, so the caller has to repaint afterwards. Border maps to guideColor and
		/// Shadow maps to selectionColor.
		/// </summary>
		public IEnumerable<ColorableElement> GetElements()
		{
			yield return new ColorableElement()
			{
				ControlType = ControlType.Ruler,
				ElementType = ElementType.Background,
				ApplyColor = (color) => this.backColor = color,
			};
			yield return new ColorableElement()
			{
				ControlType = ControlType.Ruler,
				ElementType = ElementType.Border,
				ApplyColor = (color) => this.guideColor = color,
			};
			yield return new ColorableElement()
			{
				ControlType = ControlType.Ruler,
				ElementType = ElementType.Text,
				ApplyColor = (color) => this.textColor = color,
			};
			yield return new ColorableElement()
			{
				ControlType = ControlType.Ruler,
				ElementType = ElementType.Shadow,
				ApplyColor = (color) => this.selectionColor = color,
			};
			yield return new ColorableElement()
			{
				ControlType = ControlType.RulerInner,
				ElementType = ElementType.Background,
				ApplyColor = (color) => this.rulerBackColor = color,
			};
			yield return new ColorableElement()
			{
				ControlType = ControlType.RulerOuter,
				ElementType = ElementType.Background,
				ApplyColor = (color) => this.marginColor = color,
			};
		}

		/// <summary>
		/// The ruler has no colorable children, so theming stops at this control.
		/// </summary>
		public IEnumerable<IColorableControl> GetChildControls()
		{
			return Enumerable.Empty<IColorableControl>();
		}

		public Action<IColorableControl> ReApplyColors { get; set; }

		/// <summary>
		/// Update after Invalidate repaints at once, so each step of a drag is shown while the
		/// mouse still moves.
		/// </summary>
		public RectangleF Selection
		{
			get { return rcSelection; }
			set
			{
				rcSelection = value;
				Invalidate();
				Update();
			}
		}

		public bool DynaSize
		{
			get { return m_bDynaSize; }
			set { m_bDynaSize = value; }
		}

		/// <summary>
		/// Picks tick settings per unit. Centimeters use 4 ticks per unit and 2 for the large-tick
		/// value; Inches, Document and Pixels use 8 and 4. Document steps by 300. Pixels step by
		/// the screen's horizontal resolution cut to an int, for example 96 at 96 DPI.
		/// </summary>
		public Units Units
		{
			get { return m_puUnits; }
			set
			{
				m_puUnits = value;
				switch (m_puUnits)
				{
					case Design.ArDesigner.ReportDesigner.Units.Centimeters:
						m_nTicksPerUnit = 4;
						m_nLargeTickPerTick = 2;
						m_nUnitsIncrement = 1;
						break;

					case Design.ArDesigner.ReportDesigner.Units.Inches:
						m_nTicksPerUnit = 8;
						m_nLargeTickPerTick = 4;
						m_nUnitsIncrement = 1;
						break;

					case Design.ArDesigner.ReportDesigner.Units.Document:
						m_nTicksPerUnit = 8;
						m_nLargeTickPerTick = 4;
						m_nUnitsIncrement = 300;
						break;

					case Design.ArDesigner.ReportDesigner.Units.Pixels:
						m_nTicksPerUnit = 8;
						m_nLargeTickPerTick = 4;
						m_nUnitsIncrement = (int)SafeGraphics.HorizontalResolution;
						break;
				}
				// Invalidates even when the unit did not change, because the setter has no
				// equality check.
				Invalidate();
			}
		}
		/// <summary>
		/// Corner, Range, ScrollPos and Zoom only store the value and do not invalidate, so callers
		/// must trigger a repaint themselves.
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

		/// <summary>
		/// Appends a highlight and requests a repaint; earlier highlights stay in the list.
		/// </summary>
		public void ShowHighlight(int highlightIndex, float start, float length)
		{
			_hightlightAreas.Add(new KeyValuePair<int, HighlightRange>(highlightIndex, new HighlightRange(start, length)));
			Invalidate();
		}

		/// <summary>
		/// Removes every highlight at once; there is no way to remove a single index.
		/// </summary>
		public void HideHighlight()
		{
			_hightlightAreas.Clear();
			Invalidate();
		}

		#region Helper Methods

		/// <summary>
		/// Multiplies by the device DPI, for example 1.5 inches at 96 DPI gives 144 pixels.
		/// </summary>
		protected float InchesToPixelsX(float inches)
		{
			return SafeGraphics.HorizontalResolution * inches;
		}

		protected float InchesToPixelsY(float inches)
		{
			return SafeGraphics.VerticalResolution * inches;
		}

		#endregion

		#region Events

		internal void OnRulerSelection(Rectangle rcCurrent, Rectangle rcNew, int bandIndex)
		{
			// Copying the delegate to a local before the null check keeps a concurrent unsubscribe
			// from causing a null call.
			var ev = this.RulerSelection;
			if (ev != null)
				ev(this, new RulerSelectionEventArgs(rcCurrent, rcNew, bandIndex));
		}

		internal void OnRulerSelectionHide(int bandIndex)
		{
			// Hiding carries empty rectangles; only the band index is meaningful to handlers.
			RulerSelectionHide?.Invoke(this, new RulerSelectionEventArgs(Rectangle.Empty, Rectangle.Empty, bandIndex));
		}

		#endregion

		/// <summary>
		/// Immutable start and length for one highlighted stretch of the ruler.
		/// </summary>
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

		/// <summary>
		/// Fills the whole client area with backColor after the base paint.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);

			// Draw the background of the control...
			using (var b = new SolidBrush(this.backColor))
				pe.Graphics.FillRectangle(b, ClientRectangle);
		}
	}
	#endregion internal class Ruler : Control

	#region internal class MarginChangedEventArgs : EventArgs
	internal sealed class MarginChangedEventArgs : EventArgs
	{
		public MarginChangedEventArgs(MarginType marginType, float value)
		{
			this.MarginType = marginType;
			this.Value = value;
		}

		private readonly MarginType MarginType;
		private readonly float Value;
	}
	#endregion internal class MarginChangedEventArgs : EventArgs

	#region internal class SizeBandEventArgs : EventArgs
	internal sealed class SizeBandEventArgs : EventArgs
	{
		public SizeBandEventArgs(int bandIndex, Point ptScreen, int hitOffset, bool sizeToFit)
		{
			this.BandIndex = bandIndex;
			this.PointScreen = ptScreen;
			this.SizeToFit = sizeToFit;
			this.HitOffset = hitOffset;
		}

		public readonly int BandIndex;
		public readonly Point PointScreen;
		public readonly bool SizeToFit;
		public readonly int HitOffset;
	}
	#endregion internal class SizeBandEventArgs : EventArgs

	#region internal class BandSizeEndEventArgs : EventArgs
	internal sealed class BandSizeEndEventArgs : EventArgs
	{
		/// <summary>
		/// This overload leaves DoubleClick at its default of false.
		/// </summary>
		public BandSizeEndEventArgs(int bandIndex, float yDiff)
		{
			this.BandIndex = bandIndex;
			this.YDiff = yDiff;
		}
		public BandSizeEndEventArgs(int bandIndex, float yDiff, bool doubleClick)
		{
			this.BandIndex = bandIndex;
			this.YDiff = yDiff;
			this.DoubleClick = doubleClick;
		}
		public readonly int BandIndex;
		public readonly float YDiff;
		public readonly bool DoubleClick;
	}
	#endregion internal class BandSizeEndEventArgs : EventArgs

	#region internal class Guide
	/// <summary>
	/// MinZoomLevel stays 0 unless it is set.
	/// </summary>
	internal class Guide
	{
		public Guide() { }
		public Guide(float position)
		{
			this.Position = position;
		}

		public float Position { get; set; }
		public int MinZoomLevel { get; set; }
	}
	#endregion internal class Guide

	#region internal class RulerGuides : CollectionBase
	/// <summary>
	/// Typed wrapper over CollectionBase; both Add overloads return the index of the new guide.
	/// </summary>
	internal class RulerGuides : System.Collections.CollectionBase
	{
		public Guide this[int index] { get { return (Guide)List[index]; } }

		public int Add(Guide guide)
		{
			return base.List.Add(guide);
		}
		public int Add(float position)
		{
			Guide guide = new Guide(position);
			return base.List.Add(guide);
		}
	}
	#endregion internal class RulerGuides : CollectionBase

	#region internal class BandInfo
	/// <summary>
	/// SizerGravity is a constant shared by all bands. The other values are stored exactly as
	/// given.
	/// </summary>
	internal sealed class BandInfo
	{
		public BandInfo() { }
		public BandInfo(float thickness, float dynaLen, float len)
		{
			Thickness = thickness;
			DynaLen = dynaLen;
			Len = len;
		}
		public const int SizerGravity = 3;
		public float DynaLen { get; set; }
		public float Len { get; set; }
		public float Thickness { get; set; }
	}
	#endregion internal class BandInfo

	#region internal class HandleVSelectionTracking : Control
	/// <summary>
	/// Invisible helper control that holds mouse capture from construction until mouse-up or
	/// Escape, turning a vertical drag on the ruler into a selection rectangle.
	/// </summary>
	internal sealed class HandleVSelectionTracking : Control
	{
		private readonly float _end;
		private readonly Ruler _ruler;
		private readonly float _start;
		private readonly int _band = -1;
		private RectangleF _clientRect;
		private bool _hasMoved = false;
		private readonly Point _init;
		private RectangleF _selection = new RectangleF();

		/// <summary>
		/// The start point is the cursor in ruler client coordinates. The selection begins as the
		/// ruler's client rectangle with zero height at that Y, inset 5 on the left and narrowed by
		/// 9. A 20-pixel-wide ruler therefore gives X 5 and width 11.
		/// </summary>
		public HandleVSelectionTracking(Ruler ruler, float start, float end, int band)
		{
			_ruler = ruler;
			_band = band;
			_init = Cursor.Position;
			_init = _ruler.PointToClient(_init);
			_start = start;
			_end = end;
			_selection = RectangleF.Empty;
			_clientRect = _ruler.ClientRectangle;
			_selection = _clientRect;
			_selection.Y = _init.Y;
			_selection.Height = 0;
			_selection.X += 5;
			_selection.Width -= 9;
			// Moving the tracking area's top down by Corner keeps drags out of the corner area;
			// the bottom limit in OnMouseMove also subtracts Corner.
			_clientRect.Y += _ruler.Corner;
			// Initialize runs last because it takes capture, so every field must already be set
			// before mouse messages can arrive.
			Initialize();
		}

		private void Initialize()
		{
			SetStyle(ControlStyles.UserPaint |
					 ControlStyles.SupportsTransparentBackColor |
					 ControlStyles.AllPaintingInWmPaint, true);

			this.BackColor = Color.Transparent;
			Size = new Size(0, 0);
			// Creating the handle first is needed for Capture to take effect on this zero-size
			// control.
			CreateControl();
			Capture = true;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Point pt = Cursor.Position;
			pt = _ruler.PointToClient(pt);

			// If capture was lost to another window, the tracker disposes itself without clearing
			// the selection or raising the hide event.
			if (Capture == false)
			{
				Cursor.Current = Cursors.Default;
				DestroyHandle();
				Dispose();
				return;
			}
			RectangleF rect = _selection;
			// Clamps Y to the range from max(start, top) to min(end, bottom - Corner). With start
			// 10 and top 20, a cursor at Y 5 becomes 20.
			if (pt.Y < Math.Max(_start, _clientRect.Top))
				pt.Y = (int)Math.Max(_start, _clientRect.Top);
			if (pt.Y > Math.Min(_end, (_clientRect.Bottom - _ruler.Corner)))
				pt.Y = (int)Math.Min(_end, (_clientRect.Bottom - _ruler.Corner));
			// Builds a rectangle with non-negative height whichever way the mouse moved. With the
			// start at 50 and the cursor at 30, Y is 30 and the height is 20.
			if (pt.Y < _init.Y)
			{
				rect.Y = pt.Y;
				rect.Height = _init.Y - pt.Y;
			}
			else
			{
				rect.Y = _init.Y;
				rect.Height = pt.Y - _init.Y;
			}
			// Nothing is repainted or raised unless the clamped rectangle actually changed.
			if (rect != _selection)
			{
				// The old rectangle's Y is floored at 0 in client coordinates before conversion to
				// screen coordinates; the new rectangle's Y is floored after conversion.
				Rectangle oldRect = System.Drawing.Rectangle.Round(_selection);
				if (oldRect.Y < 0)
					oldRect.Y = 0;
				oldRect = _ruler.RectangleToScreen(oldRect);

				// The old selection is set first and then the new one, each repainting at once.
				// When the new height is zero, the ruler keeps showing the previous rectangle.
				if (_selection.Height != 0)
					_ruler.Selection = _selection;

				Rectangle newRect = System.Drawing.Rectangle.Round(rect);
				newRect = _ruler.RectangleToScreen(newRect);
				if (newRect.Y < 0)
					newRect.Y = 0;
				if (rect.Height != 0)
					_ruler.Selection = rect;

				_hasMoved = true;
				// Handlers get both rectangles in screen coordinates plus the band given to the
				// constructor.
				_ruler.OnRulerSelection(oldRect, newRect, _band);
				// The new rectangle is stored after the event, so the next move compares against
				// what handlers have just seen.
				_selection = rect;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			HideSelection();
		}
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (Keys.Escape == e.KeyData)
				HideSelection();
		}

		/// <summary>
		/// Releases capture and disposes first. Only a drag that moved clears the ruler selection
		/// and raises the hide event, so a plain click raises nothing.
		/// </summary>
		private void HideSelection()
		{
			Capture = false;
			Cursor.Current = Cursors.Default;
			DestroyHandle();
			Dispose();
			if (_hasMoved)
			{
				_ruler.Selection = RectangleF.Empty;
				_ruler.OnRulerSelectionHide(_band);
			}
		}
	}
	#endregion internal class HandleVSelectionTracking : Control

	#region internal class HandleHSelectionTracking : Control
	/// <summary>
	/// Horizontal twin of the vertical tracker: it works on X and width, and always reports band
	/// -1.
	/// </summary>
	internal sealed class HandleHSelectionTracking : Control
	{
		private const int Band = -1;
		private readonly float _end;
		private readonly Ruler _ruler;
		private readonly float _start;
		private RectangleF _clientRect;

		private bool _hasMoved = false;
		private readonly Point _init;
		private RectangleF _selection = new RectangleF();

		/// <summary>
		/// The selection is inset 5 from the top and shortened by 9. The tracking area's left edge
		/// moves right by Corner.
		/// </summary>
		public HandleHSelectionTracking(Ruler ruler, float start, float end)
		{
			_ruler = ruler;
			_init = Cursor.Position;
			_init = _ruler.PointToClient(_init);
			_start = start;
			_end = end;
			_clientRect = _ruler.ClientRectangle;
			_selection = _clientRect;
			_selection.X = _init.X;
			_selection.Width = 0;
			_selection.Y += 5;
			_selection.Height -= 9;
			_clientRect.X += _ruler.Corner;
			Initialize();
		}

		private void Initialize()
		{
			SetStyle(ControlStyles.UserPaint |
					 ControlStyles.SupportsTransparentBackColor |
					 ControlStyles.AllPaintingInWmPaint, true);

			this.BackColor = Color.Transparent;
			Size = new Size(0, 0);
			CreateControl();
			Capture = true;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Point pt = Cursor.Position;
			pt = _ruler.PointToClient(pt);

			if (Capture == false)
			{
				Cursor.Current = Cursors.Default;
				DestroyHandle();
				Dispose();
				return;
			}
			RectangleF rect = _selection;
			// Clamps X to the range from max(start, left) to min(end, right - Corner), the same
			// way the vertical tracker clamps Y.
			if (pt.X < Math.Max(_start, _clientRect.Left))
				pt.X = (int)Math.Max(_start, _clientRect.Left);
			if (pt.X > Math.Min(_end, (_clientRect.Right - _ruler.Corner)))
				pt.X = (int)Math.Min(_end, (_clientRect.Right - _ruler.Corner));

			// A leftward drag anchors the rectangle at the cursor. With the start at 80 and the
			// cursor at 60, X is 60 and the width is 20.
			if (pt.X < _init.X)
			{
				rect.X = pt.X;
				rect.Width = _init.X - pt.X;
			}
			else
			{
				rect.X = _init.X;
				rect.Width = pt.X - _init.X;
			}
			if (rect != _selection)
			{
				System.Drawing.Rectangle oldRect = Rectangle.Round(_selection);
				if (oldRect.X < 0)
					oldRect.X = 0;

				oldRect = _ruler.RectangleToScreen(oldRect);
				if (0 != _selection.Width)
					_ruler.Selection = _selection;

				Rectangle newRect = Rectangle.Round(rect);
				newRect = _ruler.RectangleToScreen(newRect);

				if (newRect.X < 0)
					newRect.X = 0;

				if (0 != rect.Width)
					_ruler.Selection = rect;

				_hasMoved = true;
				_ruler.OnRulerSelection(oldRect, newRect, Band);
				_selection = rect;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			HideSelection();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (Keys.Escape == e.KeyData)
				HideSelection();
		}

		/// <summary>
		/// Same teardown as the vertical tracker: raise the hide event only after a real drag.
		/// </summary>
		private void HideSelection()
		{
			Capture = false;
			Cursor.Current = Cursors.Default;
			DestroyHandle();
			Dispose();
			if (_hasMoved)
			{
				_ruler.Selection = RectangleF.Empty;
				_ruler.OnRulerSelectionHide(Band);
			}
		}
	}
	#endregion internal class HandleHSelectionTracking : Control

	#region internal class SectionCollection : IList
	/// <summary>
	/// IList adapter over the report's Sections. Reads pass straight through, and every change is
	/// wrapped in OnComponentChanging/OnComponentChanged for the Sections property so
	/// change-service listeners see it.
	/// </summary>
	internal sealed class SectionCollection : System.Collections.IList
	{
		private readonly SectionReport _rpt;
		private System.ComponentModel.PropertyDescriptor _pdSections = null;
		private System.ComponentModel.Design.IComponentChangeService _componentChangeService = null;

		internal SectionCollection(SectionReport rpt)
		{
			_rpt = rpt;
		}
		internal System.ComponentModel.Design.IComponentChangeService ComponentChangeService
		{
			get
			{
				// The lookup, including the Sections descriptor, repeats on every access until a
				// sited report yields a service; after that the cached service is returned.
				if (_componentChangeService == null)
				{
					_pdSections = System.ComponentModel.TypeDescriptor.GetProperties(_rpt)["Sections"];
					System.ComponentModel.IComponent component = _rpt as System.ComponentModel.IComponent;
					// A report component that is not sited yet gives no service, so the lookup is
					// retried on a later call.
					if (component != null && component.Site != null)
						_componentChangeService = component.Site.GetService(typeof(System.ComponentModel.Design.IComponentChangeService)) as System.ComponentModel.Design.IComponentChangeService;
				}
				return _componentChangeService;
			}
		}
		public void InsertReportHF()
		{
			// Changing is raised before the change and Changed after, with null old and new
			// values. When no service is available, the change still happens without
			// notifications.
			System.ComponentModel.Design.IComponentChangeService ccs = this.ComponentChangeService;
			if (ccs != null)
				ccs.OnComponentChanging(_rpt, _pdSections);

			_rpt.Sections.InsertReportHF();

			if (ccs != null)
				ccs.OnComponentChanged(_rpt, _pdSections, null, null);
		}
		public void Remove(int index)
		{
			System.ComponentModel.Design.IComponentChangeService ccs = this.ComponentChangeService;
			if (ccs != null)
				ccs.OnComponentChanging(_rpt, _pdSections);

			_rpt.Sections.Remove(index);

			if (ccs != null)
				ccs.OnComponentChanged(_rpt, _pdSections, null, null);
		}
		/// <summary>
		/// IsSynchronized is false and SyncRoot is null, so this adapter offers no shared lock.
		/// </summary>
		public bool IsSynchronized
		{
			get { return false; }
		}

		public int Count
		{
			get { return _rpt.Sections.Count; }
		}

		/// <summary>
		/// A null Sections collection makes CopyTo return without copying anything.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			System.Collections.ICollection sections = _rpt.Sections;
			if (sections == null)
				return;
			sections.CopyTo(array, index);
		}

		public object SyncRoot
		{
			get { return null; }
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return _rpt.Sections.GetEnumerator();
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public object this[int index]
		{
			get { return _rpt.Sections[index]; }
			// The indexer's setter ignores the value; sections can only be replaced through
			// Insert, Remove or Add.
			set { return; }
		}

		public void RemoveAt(int index)
		{
			System.ComponentModel.Design.IComponentChangeService ccs = this.ComponentChangeService;
			if (ccs != null)
				ccs.OnComponentChanging(_rpt, _pdSections);

			_rpt.Sections.RemoveAt(index);

			if (ccs != null)
				ccs.OnComponentChanged(_rpt, _pdSections, null, null);
		}
		void System.Collections.IList.Insert(int index, object value)
		{
			System.ComponentModel.Design.IComponentChangeService ccs = this.ComponentChangeService;
			if (ccs != null)
				ccs.OnComponentChanging(_rpt, _pdSections);

			// Values that are not a Section reach the underlying Insert as null through the as
			// cast; Remove, Contains, IndexOf and Add cast the same way.
			_rpt.Sections.Insert(index, value as SectionReportModel.Section);

			if (ccs != null)
				ccs.OnComponentChanged(_rpt, _pdSections, null, null);
		}

		void System.Collections.IList.Remove(object value)
		{
			System.ComponentModel.Design.IComponentChangeService ccs = this.ComponentChangeService;
			if (ccs != null)
				ccs.OnComponentChanging(_rpt, _pdSections);

			_rpt.Sections.Remove(value as SectionReportModel.Section);

			if (ccs != null)
				ccs.OnComponentChanged(_rpt, _pdSections, null, null);
		}

		public bool Contains(object value)
		{
			return _rpt.Sections.Contains(value as SectionReportModel.Section);
		}

		public void Clear()
		{
			System.ComponentModel.Design.IComponentChangeService ccs = this.ComponentChangeService;
			if (ccs != null)
				ccs.OnComponentChanging(_rpt, _pdSections);

			_rpt.Sections.Clear();

			if (ccs != null)
				ccs.OnComponentChanged(_rpt, _pdSections, null, null);
		}

		public int IndexOf(object value)
		{
			return _rpt.Sections.IndexOf(value as SectionReportModel.Section);
		}

		/// <summary>
		/// Returns the index reported by the underlying Sections.Add, taken before Changed is
		/// raised.
		/// </summary>
		int System.Collections.IList.Add(object value)
		{
			System.ComponentModel.Design.IComponentChangeService ccs = this.ComponentChangeService;
			if (ccs != null)
				ccs.OnComponentChanging(_rpt, _pdSections);

			int i = _rpt.Sections.Add(value as SectionReportModel.Section);

			if (ccs != null)
				ccs.OnComponentChanged(_rpt, _pdSections, null, null);
			return i;
		}

		public bool IsFixedSize
		{
			get { return false; }
		}
	}
	#endregion internal class SectionCollection

	#region internal class SectionReportDescriptionProvider : TypeDescriptionProvider
	/// <summary>
	/// Builds on the default provider for SectionReport and adds designer-setting-based property
	/// filtering.
	/// </summary>
	internal class SectionReportDescriptionProvider : TypeDescriptionProvider
	{
		public SectionReportDescriptionProvider(IDesignerSettings designerSettings) : base(TypeDescriptor.GetProvider(typeof(SectionReport)))
		{
			_designerSettings = designerSettings;
		}

		public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
		{
			// The first descriptor created is cached and returned for every later call, whatever
			// type or instance is passed.
			if (_sectionReportDescriptor == null)
			{
				var parent = base.GetTypeDescriptor(objectType, instance);
				_sectionReportDescriptor = new SectionReportDescriptor(parent, _designerSettings);
			}
			return _sectionReportDescriptor;
		}

		private readonly IDesignerSettings _designerSettings;
		private ICustomTypeDescriptor _sectionReportDescriptor;
	}
	#endregion internal class SectionReportDescriptionProvider : TypeDescriptionProvider

	#region internal class SectionReportDescriptor : CustomTypeDescriptor
	internal class SectionReportDescriptor : CustomTypeDescriptor
	{
		public SectionReportDescriptor(ICustomTypeDescriptor parent, IDesignerSettings designerSettings) : base(parent)
		{
			_designerSettings = designerSettings;
		}

		public override PropertyDescriptorCollection GetProperties()
		{
			return FilterIfNeeded(base.GetProperties());
		}

		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			return FilterIfNeeded(base.GetProperties(attributes));
		}

		/// <summary>
		/// With no settings, or with ShowDataSourceIcon on, the properties pass through unchanged.
		/// Otherwise a new collection is built without DataSource and DataMember.
		/// </summary>
		private PropertyDescriptorCollection FilterIfNeeded(PropertyDescriptorCollection properties)
		{
			if (_designerSettings == null || _designerSettings.ShowDataSourceIcon)
				return properties;
			return new PropertyDescriptorCollection(properties.Cast<PropertyDescriptor>().Where(desc => desc.Name != "DataSource" && desc.Name != "DataMember").ToArray());
		}
		private readonly IDesignerSettings _designerSettings;
	}
	#endregion internal class SectionReportDescriptor : CustomTypeDescriptor
}

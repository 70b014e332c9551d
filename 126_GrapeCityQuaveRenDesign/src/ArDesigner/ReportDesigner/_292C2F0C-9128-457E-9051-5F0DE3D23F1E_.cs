/*
 * Defines event data for ruler selections, margin changes and band resizing, small holders for
 * guide and band measurements, and two invisible controls that track a mouse drag along a Ruler.
 * Each tracker grabs the mouse when it is built, clamps the cursor to a start/end range and to the
 * ruler's client area, and grows a selection rectangle from the point where the drag began. On
 * every change it sets Ruler.Selection and passes the old and new screen rectangles to
 * OnRulerSelection. On mouse up or Escape it releases the mouse and disposes itself; if the drag
 * moved, it also clears the ruler selection and calls OnRulerSelectionHide. The vertical tracker
 * reports its band index, and the horizontal one always reports -1.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner {
	#region Ruler Events

	/// <summary>
	/// Holds the selection rectangles from before and after one drag step, which the trackers
	/// convert to screen coordinates, plus the band index (-1 for horizontal drags).
	/// </summary>
	internal sealed class RulerSelectionEventArgs : EventArgs
	{
		public RulerSelectionEventArgs(Rectangle current, Rectangle rcNew, int band)
		{
			CurrentSelection	=	current;
			NewSelection		=	rcNew;
			BandIndex			=	band;
		}

		public Rectangle	CurrentSelection { get; }

		public Rectangle	NewSelection { get; }

		public int BandIndex { get; }
	}

	#endregion

	#region Margin Events

	/// <summary>
	/// Pairs a margin kind with its new value.
	/// </summary>
	internal sealed class MarginChangedEventArgs : EventArgs
	{
		private readonly MarginType MarginType;
		private readonly float Value;

		public MarginChangedEventArgs(MarginType marginType, float value)
		{
			this.MarginType = marginType;
			this.Value = value;
		}
	}

	#endregion

	#region Band Events

	internal sealed class SizeBandEventArgs : EventArgs
	{
		public readonly int BandIndex;		
		public readonly int	HitOffset;	
		public readonly Point PointScreen;
		public readonly bool SizeToFit;

		public SizeBandEventArgs(int bandIndex, Point ptScreen, int hitOffset, bool sizeToFit)
		{
			BandIndex	=	bandIndex;
			PointScreen	=	ptScreen;
			SizeToFit   =   sizeToFit;
			HitOffset	=	hitOffset;
		}
	}

	/// <summary>
	/// Reports the end of a band resize as a Y difference; the two-argument constructor leaves
	/// DoubleClick false.
	/// </summary>
	internal sealed class BandSizeEndEventArgs : EventArgs
	{
		public readonly int BandIndex;		
		public readonly bool DoubleClick;
	
		public readonly float YDiff;

		public BandSizeEndEventArgs(int bandIndex, float yDiff)
		{
			BandIndex	=	bandIndex;
			YDiff		=	yDiff;
		}

		public BandSizeEndEventArgs(int bandIndex, float yDiff, bool doubleClick)
		{
			BandIndex	=	bandIndex;
			YDiff		=	yDiff;
			DoubleClick	=	doubleClick;
		}
	}

	internal class Guide
	{
		public Guide() {}

		public Guide(float position)
		{
			this.Position = position;
		}

		public float Position { get; set; }

		public int MinZoomLevel { get; set; }
	}

	/// <summary>
	/// Typed list of guides over CollectionBase; both Add overloads return the index of the new
	/// item, and the indexer casts the stored object back to Guide.
	/// </summary>
	internal class RulerGuides : CollectionBase
	{
		public Guide this[int index] => (Guide)List[index];

		public int Add(Guide guide)
		{
			return List.Add(guide);
		}

		public int Add( float position )
		{
			Guide guide = new Guide( position );
			return List.Add( guide );
		}
	}

	#endregion

	#region Band Info

	internal sealed class BandInfo
	{
		public const int SizerGravity = 3;

		public BandInfo() { }

		public BandInfo( float thickness, float dynaLen, float len )
		{
			Thickness = thickness;
			DynaLen = dynaLen;
			Len = len;
		}

		public float DynaLen { get; set; }

		public float Len { get; set; }

		public float Thickness { get; set; }
	}

	#endregion

	#region HandleSelectionTracking

	/// <summary>
	/// Tracks a vertical drag on the ruler; it is never shown (zero size) and exists only to
	/// receive captured mouse and key input.
	/// </summary>
	internal sealed class HandleVSelectionTracking : Control
	{
		private readonly int		_band = -1;

		private readonly float		_end;

		private readonly Ruler		_ruler;

		private readonly float		_start;

		private RectangleF			_clientRect;

		private bool				_hasMoved;
		private readonly Point		_init;

		private RectangleF			_selection;

		/// <summary>
		/// start and end bound the drag in ruler client coordinates, and the drag is anchored at
		/// the cursor's position on creation. The first selection is a zero-height strip at that Y,
		/// inset 5 on the left and 4 on the right (client width 30 gives X 5, Width 21).
		/// </summary>
		public HandleVSelectionTracking(Ruler ruler, float start, float end, int band)
		{
			_ruler = ruler;
			_band  = band;

			_init = Cursor.Position;
			_init = _ruler.PointToClient(_init);
			_start = start;
			_end = end;

			_selection = RectangleF.Empty;
			_clientRect = _ruler.ClientRectangle;

			_selection	 = _clientRect;
			_selection.Y = _init.Y;
			_selection.Height = 0;

			_selection.X += 5;
			_selection.Width -= 9;

			// Moving Y also moves Bottom, because Height stays the same, so Top and Bottom both
			// shift down by Corner; the lower clamp in OnMouseMove subtracts Corner again, which
			// gives the original bottom edge.
			_clientRect.Y += _ruler.Corner;

			Initialize();
		}

		private void Initialize()
		{
			SetStyle(ControlStyles.UserPaint |
					 ControlStyles.SupportsTransparentBackColor |
					 ControlStyles.AllPaintingInWmPaint, // Ignore WM_ERASEBKGND
				true);

			BackColor = Color.Transparent;
			Size = new Size(0, 0);

			CreateControl();

			// capture all mouse events
			Capture = true;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			Point pos = Cursor.Position;
			pos = _ruler.PointToClient(pos);
			// If capture was lost without a mouse up, the tracker removes itself without telling
			// the ruler.
			if (Capture == false) 
			{
				Cursor.Current = Cursors.Default;
				DestroyHandle();
				Dispose();
				return;
			}

			var newSelection = _selection;

			// Example: start 10 and a clamped top of 20 turn a cursor Y of 5 into 20.
			if (pos.Y < Math.Max(_start, _clientRect.Top))
			{
				pos.Y = (int)Math.Max(_start, _clientRect.Top);
			}
			if (pos.Y > Math.Min(_end, _clientRect.Bottom - _ruler.Corner))
			{
				pos.Y = (int)Math.Min(_end, _clientRect.Bottom - _ruler.Corner);
			}


			// The press point stays fixed, so dragging above it grows the rectangle upward: init Y
			// 50 and cursor Y 30 give Y 30, Height 20.
			if (pos.Y < _init.Y)
			{
				newSelection.Y = pos.Y;
				newSelection.Height = (_init.Y - pos.Y);
			}
			else
			{
				newSelection.Y = _init.Y;
				newSelection.Height = (pos.Y - _init.Y);
			}

			// Only real changes are reported. The old rectangle's Y is floored at 0 before it is
			// converted to screen coordinates, and the new one's after. Zero-height rectangles are
			// never stored in Ruler.Selection.
			if (newSelection != _selection)
			{
				var rcLast = Rectangle.Round(_selection);
				if (rcLast.Y < 0) rcLast.Y = 0;
				rcLast = _ruler.RectangleToScreen(rcLast);

				if (_selection.Height != 0) _ruler.Selection = _selection;
				
				var rcNew = Rectangle.Round(newSelection);
				rcNew = _ruler.RectangleToScreen(rcNew);
				if (rcNew.Y < 0) rcNew.Y = 0;
				if (newSelection.Height != 0) _ruler.Selection = newSelection;

				_hasMoved = true;
				
				_ruler.OnRulerSelection(rcLast, rcNew, _band);

				_selection = newSelection;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			HideSelection();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (Keys.Escape == e.KeyData)
			{
				HideSelection();
			}
		}

		/// <summary>
		/// Called on mouse up and on Escape. A click without movement does not touch the ruler
		/// selection or send a hide notice.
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

	/// <summary>
	/// Horizontal counterpart of the vertical tracker, working on X and Width, with the band index
	/// fixed at -1.
	/// </summary>
	internal sealed class HandleHSelectionTracking : Control
	{
		private const int Band = -1;
		private readonly float _end;

		private readonly Ruler	_ruler;

		private readonly float _start;

		private RectangleF _clientRect;

		private bool _hasMoved;

		private readonly Point	_init;
		private RectangleF _selection;

		public HandleHSelectionTracking(Ruler ruler, float start, float end)
		{
			_ruler = ruler;

			_init = Cursor.Position;
			_init = _ruler.PointToClient(_init);
			_start = start;
			_end = end;

			_clientRect = _ruler.ClientRectangle;

			_selection  = _clientRect;
			_selection.X = _init.X;
			_selection.Width = 0;

			// The strip is inset 5 from the top and 4 from the bottom of the ruler.
			_selection.Y += 5;
			_selection.Height -= 9;

			// As in the vertical tracker, Right moves with X, so the upper clamp subtracts Corner
			// to get back the original right edge.
			_clientRect.X += _ruler.Corner;

			Initialize();
		}

		private void Initialize()
		{
			SetStyle(ControlStyles.UserPaint |
					 ControlStyles.SupportsTransparentBackColor |
					 ControlStyles.AllPaintingInWmPaint, // Ignore WM_ERASEBKGND
				true);

			BackColor = Color.Transparent;
			Size = new Size(0, 0);

			CreateControl();

			// capture all mouse events
			Capture = true;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			Point pos = Cursor.Position;
			pos = _ruler.PointToClient(pos);
			if (Capture == false) 
			{
				Cursor.Current = Cursors.Default;
				DestroyHandle();
				Dispose();
				return;
			}

			var newSelection = _selection;

			if (pos.X < Math.Max(_start, _clientRect.Left))
			{
				pos.X = (int)Math.Max(_start, _clientRect.Left);
			}
			if (pos.X > Math.Min(_end, _clientRect.Right - _ruler.Corner))
			{
				pos.X = (int)Math.Min(_end, _clientRect.Right - _ruler.Corner);
			}


			// Example: init X 40 and cursor X 70 give X 40, Width 30; a cursor X of 25 gives X 25,
			// Width 15.
			if (pos.X < _init.X)
			{
				newSelection.X = pos.X;
				newSelection.Width = (_init.X - pos.X);
			}
			else
			{
				newSelection.X = _init.X;
				newSelection.Width = (pos.X - _init.X);
			}

			if (newSelection != _selection)
			{
				var rcLast = Rectangle.Round(_selection);
				if (rcLast.X < 0) rcLast.X = 0;
				rcLast = _ruler.RectangleToScreen(rcLast);

				if (0 != _selection.Width) _ruler.Selection = _selection;
				
				var rcNew = Rectangle.Round(newSelection);
				
				rcNew = _ruler.RectangleToScreen(rcNew);
				if (rcNew.X < 0) rcNew.X = 0;
				if (0 != newSelection.Width) _ruler.Selection = newSelection;

				_hasMoved = true;
				
				_ruler.OnRulerSelection(rcLast, rcNew, Band);

				_selection = newSelection;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			HideSelection();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (Keys.Escape == e.KeyData)
			{
				HideSelection();
			}
		}

		/// <summary>
		/// Releases capture and disposes the tracker first, then notifies the ruler only if the
		/// selection changed at least once.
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

	#endregion
}

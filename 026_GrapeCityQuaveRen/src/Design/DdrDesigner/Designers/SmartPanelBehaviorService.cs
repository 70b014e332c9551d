/*
 * Gives the smart panel an adorner control that paints glyphs and forwards mouse input to their
 * behaviors. The service creates the window and one default adorner; other adorners can be added
 * through Adorners. Painting walks each adorner's glyphs from last to first, so index 0 ends on
 * top, and hit testing checks index 0 first, so a click reaches the glyph drawn on top. A mouse
 * down records the glyph it hit, a move with the left button held starts capture, and later moves
 * go to that glyph's behavior and repaint. A mouse up notifies the behavior and forgets the glyph.
 */
using System;
using System.Collections.Generic;
using Drawing = System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using Drawing = System.Drawing;
	internal sealed class SmartPanelBehaviorService : IDisposable
	{
		private AdornerWindow _adornerWindow;
		private bool _isDisposed;
		private readonly SmartPanelAdornersCollection _adorners;
		/// <summary>
		/// Target of AddToDefaultAdorner and RemoveFromDefaultAdorner; it is also the first entry
		/// in _adorners.
		/// </summary>
		private readonly SmartPanelAdorner _defaultAdorner;

		public SmartPanelBehaviorService()
		{
			_adornerWindow = new AdornerWindow(this);			
			_adorners = new SmartPanelAdornersCollection();
			_defaultAdorner = new SmartPanelAdorner(this);
			_adorners.Add(_defaultAdorner);
		}

		/// <summary>
		/// Safe to call twice; afterwards AdornerWindowControl returns null.
		/// </summary>
		public void Dispose()
		{
			if (_isDisposed)
			{
				return;
			}

			if (_adornerWindow != null)
			{
				_adornerWindow.Dispose();
				_adornerWindow = null;
			}

			_isDisposed = true;
		}

		public Control AdornerWindowControl
		{
			get
			{
				return _adornerWindow;
			}
		}

		public SmartPanelAdornersCollection Adorners
		{
			get { return _adorners; }
		}

		/// <summary>
		/// Null glyphs and glyphs already present are ignored, so a glyph is never painted twice.
		/// </summary>
		public void AddToDefaultAdorner(Glyph glyph)
		{
			if (_defaultAdorner == null || _defaultAdorner.Glyphs == null)
			{
				return;
			}
			if (glyph == null)
			{
				return;
			}
			if (!_defaultAdorner.Glyphs.Contains(glyph))
			{
				_defaultAdorner.Glyphs.Add(glyph);
			}
		}

		public void RemoveFromDefaultAdorner(Glyph glyph)
		{
			if (_defaultAdorner == null || _defaultAdorner.Glyphs == null)
			{
				return;
			}
			if (glyph == null)
			{
				return;
			}
			if (_defaultAdorner.Glyphs.Contains(glyph))
			{
				_defaultAdorner.Glyphs.Remove(glyph);
			}
		}

		/// <summary>
		/// true also invalidates child controls.
		/// </summary>
		public void Invalidate()
		{
			_adornerWindow.Invalidate(true);
		}

		public void Invalidate(System.Drawing.Rectangle rect)
		{
			_adornerWindow.Invalidate(rect, true);
		}

		public void Invalidate(System.Drawing.Region region)
		{
			_adornerWindow.Invalidate(region, true);
		}

		/// <summary>
		/// Raises SizeChanged with no real size change, so anything listening for SizeChanged runs
		/// as if the window had been resized.
		/// </summary>
		public void UpdateAdorner()
		{
			_adornerWindow.UpdateAdornerInternal();
		}

		#region AdornerWindow class
		private sealed class AdornerWindow : Control
		{
			private readonly SmartPanelBehaviorService _behaviorService;
			private Glyph _lastClickedGlyph;

			public AdornerWindow(SmartPanelBehaviorService behaviorService)
			{
				_behaviorService = behaviorService;

				// AllPaintingInWmPaint plus DoubleBuffer paint off-screen to avoid flicker;
				// StandardClick and StandardDoubleClick let the control raise click events.
				SetStyle(
							ControlStyles.UserPaint |
							ControlStyles.StandardClick |
							ControlStyles.StandardDoubleClick |
							ControlStyles.AllPaintingInWmPaint |
							ControlStyles.DoubleBuffer,
							true
						);
			}

			protected override void OnPaint(PaintEventArgs paintEventArgs)
			{
				if (BehaviorService.Adorners.Count == 0)
				{
					return;
				}

				// Restricts drawing to the invalidated area before each adorner is drawn.
				paintEventArgs.Graphics.SetClip(paintEventArgs.ClipRectangle);
				foreach (SmartPanelAdorner adorner in BehaviorService.Adorners)
				{
					DrawGlyphs(paintEventArgs.Graphics, adorner);
				}
			}

			private static void DrawGlyphs(System.Drawing.Graphics graphics, SmartPanelAdorner adorner)
			{
				if (graphics == null || adorner == null)
				{
					return;
				}

				if(adorner.Glyphs.Count == 0)
				{
					return;
				}

				// Walking backwards lets RemoveAt drop a null entry without skipping entries not
				// yet visited, and leaves index 0 painted last, on top.
				for (int i = adorner.Glyphs.Count - 1; i >= 0 && adorner.Glyphs.Count > 0; i--)
				{
					Glyph glyph = adorner.Glyphs[i];
					if (glyph == null)
					{
						if (adorner.Glyphs.Count > 0)
						{
							adorner.Glyphs.RemoveAt(i);
						}
						continue;
					}

					try
					{
						// Clips to the glyph so it cannot draw over its neighbours.
						graphics.SetClip(glyph.ClipBounds);
						glyph.Paint(new PaintEventArgs(graphics, glyph.ClipBounds));
					}
					catch (Exception ex)
					{
						// A failing glyph shows its exception in its own bounds instead of
						// aborting the paint of the others.
						DumpStack(graphics, glyph.Bounds, ex);
					}
					finally
					{
						// Resets the clip in finally so the next glyph starts unclipped even after
						// an exception.
						graphics.ResetClip();
					}
				}
			}

			protected override void OnMouseDown(MouseEventArgs mouseEventArgs)
			{
				_lastClickedGlyph = null;
				// Drops any glyph and capture left from an earlier press before hit testing.
				StopCapture();

				var point = new System.Drawing.Point(mouseEventArgs.X, mouseEventArgs.Y);
				Glyph activeGlyph;
				// Uses the selection hit test and skips no glyphs.
				Cursor hitCursor = HitTestAdorners(point, null, out activeGlyph, true);

				if (hitCursor == null)
				{
					return;
				}

				if (activeGlyph == null)
				{
					return;
				}

				_lastClickedGlyph = activeGlyph;
				activeGlyph.Behavior?.OnMouseDown(activeGlyph, mouseEventArgs.Button, new System.Drawing.Point(mouseEventArgs.X, mouseEventArgs.Y));

				// On a double click the behavior gets OnMouseDown first and then
				// OnMouseDoubleClick.
				if (mouseEventArgs.Clicks == 2)
				{
					activeGlyph.Behavior?.OnMouseDoubleClick(activeGlyph, mouseEventArgs.Button, new System.Drawing.Point(mouseEventArgs.X, mouseEventArgs.Y));
				}

				Cursor = hitCursor;
			}

			public SmartPanelBehaviorService BehaviorService
			{
				get { return _behaviorService; }
			}

			private void StopCapture()
			{
				_lastClickedGlyph = null;
				Capture = false;
			}

			/// <summary>
			/// The first move with the left button held only starts capture; it is not forwarded.
			/// Moves without the button and without capture do nothing.
			/// </summary>
			protected override void OnMouseMove(MouseEventArgs mouseEventArgs)
			{
				if (Capture)
				{
					MoveGlyphs(mouseEventArgs);
					return;
				}

				if ((mouseEventArgs.Button & MouseButtons.Left) == MouseButtons.Left)
				{
					StartCapture();
				}
			}

			private void StartCapture()
			{
				Capture = true;
			}

			/// <summary>
			/// Each forwarded move invalidates the whole window so the dragged glyph is redrawn.
			/// </summary>
			private void MoveGlyphs(MouseEventArgs mouseEventArgs)
			{
				if (_lastClickedGlyph != null && _lastClickedGlyph.Behavior != null)
				{
					_lastClickedGlyph.Behavior.OnMouseMove(_lastClickedGlyph, mouseEventArgs.Button, new System.Drawing.Point(mouseEventArgs.X, mouseEventArgs.Y));
					BehaviorService.Invalidate();
				}
			}

			protected override void OnMouseUp(MouseEventArgs e)
			{
				try
				{
					if (_lastClickedGlyph != null)
					{
						// Clearing the glyph in finally ends the drag even if this behavior call
						// throws.
						_lastClickedGlyph.Behavior?.OnMouseUp(_lastClickedGlyph, e.Button);
					}

					BehaviorService.Invalidate();
				}
				finally
				{
					_lastClickedGlyph = null;
					base.OnMouseUp(e);
				}
			}

			protected override void WndProc(ref Message m)
			{
				// A new left press while still captured drops the stale capture before normal
				// processing.
				if (m.Msg == WindowMessages.WM_LBUTTONDOWN && Capture)
				{
					StopCapture();
				}
				base.WndProc(ref m);
			}

			/// <summary>
			/// Returns the first hit, checking adorners in list order and then glyphs from index 0,
			/// with that glyph as activeGlyph. With no hit, both the cursor and activeGlyph are
			/// null.
			/// </summary>
			private Cursor HitTestAdorners(System.Drawing.Point point, GlyphCollection skipGlyphs, out Glyph activeGlyph, bool useSelection)
			{
				activeGlyph = null;
				if (BehaviorService.Adorners == null || BehaviorService.Adorners.Count == 0)
				{
					return null;
				}

				foreach (SmartPanelAdorner adorner in BehaviorService.Adorners)
				{
					if (adorner.Glyphs != null && adorner.Glyphs.Count > 0)
					{
						for (int i = 0; i < adorner.Glyphs.Count; i++)
						{
							Glyph glyph = adorner.Glyphs[i];
							if (skipGlyphs != null && (skipGlyphs.Contains(glyph) || IsGlyphCovered(glyph, skipGlyphs, point)))
							{
								continue;
							}
							Cursor hitCursor = HitTestGlyph(glyph, point, useSelection);
							if (hitCursor != null)
							{
								activeGlyph = glyph;
								return hitCursor;
							}
						}
					}
				}

				return null;
			}

			private static Cursor HitTestGlyph(Glyph glyph, System.Drawing.Point point, bool useSelection)
			{
				if (glyph == null)
				{
					return null;
				}

				Cursor hitCursor = useSelection ? glyph.GetHitSelectionTest(point) : glyph.GetHitTest(point);
				return hitCursor;
			}

			private static bool IsGlyphCovered(Glyph glyph, GlyphCollection glyphs, System.Drawing.Point point)
			{
				return false;
			}

			/// <summary>
			/// Draws a white box with a black border and writes the message and stack trace inset
			/// by 2 pixels; the font is disposed afterwards.
			/// </summary>
			private static void DumpStack(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, Exception ex)
			{
				using (var font = new Drawing.Font(Drawing.FontFamily.GenericSansSerif.Name, 8.0F))
				{
					graphics.FillRectangle(Drawing.Brushes.White, bounds);
					ControlPaint.DrawBorder(graphics, bounds, Drawing.Color.Black, ButtonBorderStyle.Solid);

					Drawing.RectangleF layout = bounds;
					layout.Inflate(-2, -2);
					string text = ex.Message + "\r\n" + ex.StackTrace;
					graphics.DrawString(text, font, Drawing.Brushes.Black, layout);
				}
			}

			/// <summary>
			/// Public entry point to the protected OnSizeChanged for UpdateAdorner.
			/// </summary>
			public void UpdateAdornerInternal()
			{
				OnSizeChanged(new EventArgs());
			}
		}
		#endregion
		#region SmartPanelAdornersCollection class
		internal sealed class SmartPanelAdornersCollection : List<SmartPanelAdorner>
		{
		}
		#endregion
	}
}

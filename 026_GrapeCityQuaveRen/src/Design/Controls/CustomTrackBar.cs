using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
	/// <summary>
	/// Horizontal slider with a float range (the zoom slider's track): a line, optional ticks, a mark
	/// at DefaultValue and a gradient tracker that turns to its hot colours under the mouse. Dragging
	/// or clicking the track moves the tracker, the arrow keys move it by SmallChange and Page Up/Down
	/// by LargeChange; every change raises ValueChanged.
	/// </summary>
	internal class CustomTrackBar : Control
	{
		private const int TrackerWidth = 8;
		private float _minimum;
		private float _maximum = 100f;
		private float _value;
		private float _defaultValue;
		private bool _hot;
		private bool _dragging;
		private string _toolTipText;
		private ToolTip _toolTip;

		public CustomTrackBar()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
				| ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.Selectable, true);
		}

		public event ValueChangedHandler ValueChanged;

		public float Minimum
		{
			get => _minimum;
			set
			{
				_minimum = value;
				if (_maximum < value)
					_maximum = value;
				Value = _value;
				Invalidate();
			}
		}

		public float Maximum
		{
			get => _maximum;
			set
			{
				_maximum = value;
				if (_minimum > value)
					_minimum = value;
				Value = _value;
				Invalidate();
			}
		}

		/// <summary>Set values are kept within Minimum..Maximum.</summary>
		public float Value
		{
			get => _value;
			set
			{
				var newValue = Math.Max(_minimum, Math.Min(_maximum, value));
				if (newValue == _value)
					return;
				_value = newValue;
				Invalidate();
				ValueChanged?.Invoke(this, _value);
			}
		}

		/// <summary>The value marked on the track.</summary>
		public float DefaultValue
		{
			get => _defaultValue;
			set
			{
				_defaultValue = value;
				Invalidate();
			}
		}

		[DefaultValue(1f)]
		public float SmallChange { get; set; } = 1f;

		[DefaultValue(5f)]
		public float LargeChange { get; set; } = 5f;

		public Color BorderColor { get; set; } = SystemColors.ActiveBorder;
		public Color TickColor { get; set; } = SystemColors.ControlDark;
		public int TickHeight { get; set; } = 4;
		public TickStyle TickStyle { get; set; } = TickStyle.None;
		public Color TrackLineColor { get; set; } = SystemColors.ControlDarkDark;
		public int TrackLineHeight { get; set; } = 3;
		public Color TrackerColor { get; set; } = SystemColors.Control;
		public Color TrackerGradientColor { get; set; } = SystemColors.ControlDark;
		public Color TrackerBorderColor { get; set; } = SystemColors.ControlDark;
		public Color TrackerHotColor { get; set; } = SystemColors.Control;
		public Color TrackerHotGradientColor { get; set; } = SystemColors.GradientActiveCaption;
		public Color TrackerBorderHotColor { get; set; } = SystemColors.Highlight;
		public int IndentWidth { get; set; }
		public int IndentHeight { get; set; }
		public bool FocusRectVisible { get; set; } = true;

		public string ToolTipText
		{
			get => _toolTipText;
			set
			{
				_toolTipText = value;
				if (_toolTip == null)
					_toolTip = new ToolTip();
				_toolTip.SetToolTip(this, value);
			}
		}

		private Rectangle TrackBounds
		{
			get
			{
				var r = ClientRectangle;
				r.Inflate(-(IndentWidth + TrackerWidth / 2), -IndentHeight);
				return r;
			}
		}

		private int ValueToX(float value)
		{
			var track = TrackBounds;
			var range = _maximum - _minimum;
			return range <= 0 ? track.X : track.X + (int)Math.Round((value - _minimum) / range * track.Width);
		}

		private float XToValue(int x)
		{
			var track = TrackBounds;
			if (track.Width <= 0)
				return _minimum;
			var ratio = Math.Max(0f, Math.Min(1f, (x - track.X) / (float)track.Width));
			return _minimum + ratio * (_maximum - _minimum);
		}

		private Rectangle TrackerBounds
		{
			get
			{
				var track = TrackBounds;
				return new Rectangle(ValueToX(_value) - TrackerWidth / 2, track.Y, TrackerWidth, Math.Max(1, track.Height));
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			var g = e.Graphics;
			var track = TrackBounds;
			var middle = track.Y + track.Height / 2;
			using (var pen = new Pen(TrackLineColor, Math.Max(1, TrackLineHeight)))
				g.DrawLine(pen, track.Left, middle, track.Right, middle);

			using (var tickPen = new Pen(TickColor))
			{
				if (TickStyle != TickStyle.None)
				{
					var step = SmallChange > 0 ? SmallChange : (_maximum - _minimum) / 10f;
					for (var v = _minimum; step > 0 && v <= _maximum; v += step)
					{
						var x = ValueToX(v);
						if (TickStyle == TickStyle.TopLeft || TickStyle == TickStyle.Both)
							g.DrawLine(tickPen, x, track.Top, x, track.Top + TickHeight);
						if (TickStyle == TickStyle.BottomRight || TickStyle == TickStyle.Both)
							g.DrawLine(tickPen, x, track.Bottom - TickHeight, x, track.Bottom);
					}
				}
				if (_defaultValue >= _minimum && _defaultValue <= _maximum)
				{
					var x = ValueToX(_defaultValue);
					g.DrawLine(tickPen, x, middle - TickHeight, x, middle + TickHeight);
				}
			}

			var tracker = TrackerBounds;
			if (tracker.Width > 0 && tracker.Height > 0)
			{
				using (var brush = new LinearGradientBrush(tracker, _hot ? TrackerHotColor : TrackerColor,
					_hot ? TrackerHotGradientColor : TrackerGradientColor, LinearGradientMode.Vertical))
					g.FillRectangle(brush, tracker);
				using (var pen = new Pen(_hot ? TrackerBorderHotColor : TrackerBorderColor))
					g.DrawRectangle(pen, tracker.X, tracker.Y, tracker.Width - 1, tracker.Height - 1);
			}

			if (FocusRectVisible && Focused)
				ControlPaint.DrawFocusRectangle(g, ClientRectangle);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button != MouseButtons.Left)
				return;
			Focus();
			_dragging = true;
			Capture = true;
			Value = XToValue(e.X);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_dragging)
			{
				Value = XToValue(e.X);
				return;
			}
			var hot = TrackerBounds.Contains(e.Location);
			if (hot != _hot)
			{
				_hot = hot;
				Invalidate();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			_dragging = false;
			Capture = false;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (_hot)
			{
				_hot = false;
				Invalidate();
			}
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			switch (e.KeyCode)
			{
				case Keys.Left:
				case Keys.Down:
					Value -= SmallChange;
					break;
				case Keys.Right:
				case Keys.Up:
					Value += SmallChange;
					break;
				case Keys.PageDown:
					Value -= LargeChange;
					break;
				case Keys.PageUp:
					Value += LargeChange;
					break;
				case Keys.Home:
					Value = _minimum;
					break;
				case Keys.End:
					Value = _maximum;
					break;
			}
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

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_toolTip?.Dispose();
			base.Dispose(disposing);
		}
	}
}

using System;
using System.Drawing;
using GrapeCity.Win.Common;
using GrapeCity.Win.Drawing;
using GrapeCity.Win.Views.YearView;

namespace GrapeCity.Win.Calendar
{
	/// <summary>
	/// Represents an event that occurs when a Month item in the YearView is drawn by method call.
	/// </summary>
	/// <remarks>
	/// You can draw the Month background or foreground, and the focus rectangle.
	/// </remarks>
	public class DrawMonthEventArgs : EventArgs
	{
		private Graphics32 _g32;
		private Color _backColor;
		private Color _foreColor;
		private Color _borderColor;
		private System.Windows.Forms.BorderStyle _borderStyle;
		private Bevel _bevel;
		private Font32 _font32;
		private TextFormat _textFormat;
		private Rectangle _rectangle;
		private string _text;
		private bool _isBackGrid;
		private bool _drawFocus;
		private bool _isRaised;
		private bool _isAeroEffect;
		private Color _gradientEndColor;

		private GraphicsReference _gRef = null;
		private YearData _yearData = null;
		private Rectangle _clientBounds = Rectangle.Empty;

		private int _year = -1;
		private int _month = -1;
		private bool _isSelected = false;

		internal DrawMonthEventArgs(
			Graphics32 g32,
			Color backColor,
			Color foreColor,
			Color borderColor,
			Color gradientEndColor,
			System.Windows.Forms.BorderStyle borderStyle,
			Bevel bevel,
			Font32 font32, TextFormat textFormat,
			Rectangle rectangle,
			string text,
			bool isBackGrid,
			bool drawFocus,
			bool isRaised,
			YearData yearData,
			Rectangle clientBounds,
			int year,
			int month,
			bool isSelected,
			bool isAreaEffect)
		{
			this._g32 = g32;

			this._backColor = backColor;
			this._foreColor = foreColor;
			this._borderColor = borderColor;
			this._borderStyle = borderStyle;
			this._bevel = bevel;
			this._font32 = font32;
			this._textFormat = textFormat;
			this._rectangle = rectangle;
			this._text = text;
			this._isBackGrid = isBackGrid;
			this._drawFocus = drawFocus;
			this._isRaised = isRaised;

			this._yearData = yearData;
			this._clientBounds = clientBounds;
			this._year = year;
			this._month = month;
			this._isSelected = isSelected;
			this._gradientEndColor = gradientEndColor;
			_isAeroEffect = isAreaEffect;
		}

		/// <summary>
		/// Gets the item&apos;s year.
		/// </summary>
		public int Year
		{
			get { return _year; }
		}
		/// <summary>
		/// Gets the item&apos;s month.
		/// </summary>
		public int Month
		{
			get { return _month; }
		}
		/// <summary>
		/// Gets the BackColor of the item.
		/// </summary>
		public Color BackColor
		{
			get { return _backColor; }
		}
		/// <summary>
		/// Gets the ForeColor of the item.
		/// </summary>
		public Color ForeColor
		{
			get { return _foreColor; }
		}
		/// <summary>
		/// Gets the item&apos;s Bounds.
		/// </summary>
		public Rectangle Bounds
		{
			get { return _rectangle; }
		}

		/// <summary>
		/// Gets the item&apos;s ClientBounds.
		/// </summary>
		public Rectangle ClientBounds
		{
			get { return _clientBounds; }
		}

		/// <summary>
		/// Gets the item&apos;s text.
		/// </summary>
		public string Text
		{
			get { return _text; }
		}
		/// <summary>
		/// Gets a value indicating whether the month is selected.
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
		}
		/// <summary>
		/// Gets the Graphics object used to draw the month.
		/// </summary>
		public Graphics Graphics
		{
			get
			{
				// The wrapper is created lazily and disposed by each Draw method. Read Graphics
				// again after any Draw call.
				if (_gRef == null)
					_gRef = new GraphicsReference(_g32);
				return _gRef.Graphics;
			}
		}
		/// <summary>
		/// Draw the item&apos;s background.
		/// </summary>
		public void DrawBackground()
		{
			// Releases the handed-out Graphics before drawing through _g32, so the two never draw
			// at the same time. The other Draw methods start the same way.
			ReleaseGraphics();
			_yearData.InnerDrawMonthBackground(_g32, _backColor, _foreColor, _borderColor, _gradientEndColor, _borderStyle, _bevel, _font32, _textFormat, _rectangle, _isBackGrid, _isAeroEffect, _isSelected, _drawFocus);
		}

		/// <summary>
		/// Draw the item&apos;s foreground.
		/// </summary>
		public void DrawForeground()
		{
			ReleaseGraphics();
			_yearData.InnerDrawMonthForeground(_g32, _font32, _textFormat, _foreColor, _text, _clientBounds);
		}

		/// <summary>
		/// Draw the focus rectangle.
		/// </summary>
		public void DrawFocusRectangle()
		{
			ReleaseGraphics();
			_yearData.InnerDrawMonthFocusRectangle(_g32, _clientBounds, _backColor, _bevel, _drawFocus, _isRaised);
		}

		internal void ReleaseGraphics()
		{
			if (_gRef != null)
			{
				_gRef.Dispose();
				_gRef = null;
			}
		}
	}
}

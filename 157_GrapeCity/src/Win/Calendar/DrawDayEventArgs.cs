using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using GrapeCity.Win.Calendar;
using GrapeCity.Win.Common;
using GrapeCity.Win.Drawing;

namespace GrapeCity.Win.Calendar
{
	/// <summary>
	/// Represents an event that occurs when a day item in the MonthView is drawn by method call.
	/// </summary>
	/// <remarks>
	/// The DrawDayEventArgs object provides information about the state of the day item, and the ability to draw it.
	/// The object also provides access to the Graphics object used to draw the day.
	/// </remarks>
	public class DrawDayEventArgs : EventArgs
	{
		private Views.MonthView.MonthData _monthData;
		private Graphics32 _g32;
		private Font32 _currentFont32;
		private Font32 _currentRokuyouFont32;
		private TextFormat _textFormat;
		private Style _dayStyle;

		private GraphicsReference _gRef = null;

		private string _displayStr;
		private int _unitYear;
		private int _unitMonth;
		private int _unitDay;
		private Color _backColor;
		private Color _foreColor;
		private Bevel _bevel;
		private Rectangle _unitRectangle;
		private Rectangle _clientBounds = Rectangle.Empty;
		private bool _isTrailingDay = false;
		private bool _drawToday;
		private bool _isSelected = false;
		private bool _drawFocus = false;
		private bool _isHover = false;

		private Rectangle _textBounds;
		private DayType _dayType = DayType.Normal;
		private string _rokuyouText;
		private Rectangle _rokuyouBounds;
		private IList<NoteData> _notesData;
		private Rectangle _notesBounds;
		private List<CalendarNote> _notes;

		internal Graphics32 Graphics32
		{
			get { return _g32; }
			set { _g32 = value; }
		}

		internal Style DayStyle
		{
			get { return _dayStyle; }
			set { _dayStyle = value; }
		}

		internal TextFormat TextFormat
		{
			get { return _textFormat; }
			set { _textFormat = value; }
		}

		/// <summary>
		/// Gets the day&apos;s year.
		/// </summary>
		public int Year
		{
			get { return _unitYear; }
			internal set { _unitYear = value; }
		}
		/// <summary>
		/// Gets the day&apos;s month.
		/// </summary>
		public int Month
		{
			get { return _unitMonth; }
			internal set { _unitMonth = value; }
		}
		/// <summary>
		/// Gets the day&apos;s day.
		/// </summary>
		public int Day
		{
			get { return _unitDay; }
			internal set { _unitDay = value; }
		}

		/// <summary>
		/// Gets the background color of the item&apos;s background area.
		/// </summary>
		public Color BackColor
		{
			get { return _backColor; }
			internal set { _backColor = value; }
		}

		/// <summary>
		/// Gets the foreground color of the item.
		/// </summary>
		public Color ForeColor
		{
			get { return _foreColor; }
			internal set { _foreColor = value; }
		}

		/// <summary>
		/// Gets the bounds of the item.
		/// </summary>
		public Rectangle Bounds
		{
			get { return _unitRectangle; }
			internal set { _unitRectangle = value; }
		}

		/// <summary>
		/// Gets the client bounds of the item.
		/// </summary>
		public Rectangle ClientBounds
		{
			get { return _clientBounds; }
			internal set { _clientBounds = value; }
		}

		/// <summary>
		/// Gets the Graphics object used to draw the day.
		/// </summary>
		public Graphics Graphics
		{
			get
			{
				// The Graphics wrapper over _g32 is created lazily and cached. Any Draw method
				// disposes it, so a Graphics read before a Draw call must not be used after it.
				// Read this property again instead.
				if (_gRef == null)
					_gRef = new GraphicsReference(_g32);
				return _gRef.Graphics;
			}
		}

		/// <summary>
		/// Gets the day&apos;s text.
		/// </summary>
		public string Text
		{
			get { return _displayStr; }
			internal set { _displayStr = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the day is a "trailing" day.
		/// </summary>
		public bool IsTrailingDay
		{
			get { return _isTrailingDay; }
			internal set { _isTrailingDay = value; }
		}

		/// <summary>
		/// Gets the day&apos;s calendar type.
		/// </summary>
		public DayType DayType
		{
			get { return _dayType; }
			internal set { _dayType = value; }
		}

		/// <summary>
		/// Gets the day&apos;s Rokuyou text.
		/// </summary>
		public string RokuyouText
		{
			get { return _rokuyouText; }
			internal set { _rokuyouText = value; }
		}

		/// <summary>
		/// Gets the bounds of the rokuyou text.
		/// </summary>
		public Rectangle RokuyouBounds
		{
			get { return _rokuyouBounds; }
			internal set { _rokuyouBounds = value; }
		}

		internal IList<NoteData> NotesData
		{
			get { return _notesData; }
			set { _notesData = value; }
		}
		/// <summary>
		/// Gets the day&apos;s note items.
		/// </summary>
		public IList<CalendarNote> Notes
		{
			get
			{
				// The list is built on first access and cached. Later changes to NotesData are not
				// reflected in it. A null NotesData gives an empty list rather than null.
				if (_notes == null)
				{
					_notes = new List<CalendarNote>();
					if (_notesData != null)
					{
						foreach (NoteData noteData in _notesData)
							_notes.Add(noteData.Note);
					}
				}
				return _notes;
			}
		}

		/// <summary>
		/// Gets the day&apos;s Notes bounds.
		/// </summary>
		public Rectangle NotesBounds
		{
			get { return _notesBounds; }
			internal set { _notesBounds = value; }
		}

		/// <summary>
		/// Gets or sets the text drawing area.
		/// </summary>
		public Rectangle TextBounds
		{
			get { return _textBounds; }
			set { _textBounds = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the day is selected.
		/// </summary>
		public bool IsSelected
		{
			get { return _isSelected; }
			internal set { _isSelected = value; }
		}

		internal bool IsHover
		{
			get { return _isHover; }
			set { _isHover = value; }
		}

		internal Font32 CurrentFont32
		{
			get { return _currentFont32; }
			set { _currentFont32 = value; }
		}

		internal Font32 CurrentRokuyouFont32
		{
			get { return _currentRokuyouFont32; }
			set { _currentRokuyouFont32 = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether draw Today marks in the focused day.
		/// </summary>
		internal bool DrawToday
		{
			get { return _drawToday; }
			set { _drawToday = value; }
		}

		internal Bevel Bevel
		{
			get { return _bevel; }
			set { _bevel = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether draw focus rectangle.
		/// </summary>
		internal bool DrawFocus
		{
			get { return _drawFocus; }
			set { _drawFocus = value; }
		}

		/// <summary>
		/// Every drawing call is forwarded to this MonthData, so it must be non-null before any
		/// Draw method runs.
		/// </summary>
		internal DrawDayEventArgs(Views.MonthView.MonthData monthData)
		{
			_monthData = monthData;
		}

		/// <summary>
		/// Draw the background.
		/// </summary>
		public void DrawBackground()
		{
			// Releases any Graphics handed out through the Graphics property before drawing
			// through _g32, so the two never draw at the same time. Every Draw method starts the
			// same way.
			ReleaseGraphics();
			_monthData.InnerDrawDayBackground(_g32, _dayStyle, _backColor, _bevel, _unitRectangle, _isSelected, _drawFocus, _isTrailingDay);
		}

		/// <summary>
		/// [Not Supported] 
		/// </summary>
		/// <remarks>
		/// To draw a foreground, use <see cref="DrawRokuyou"/>, <see cref="DrawNotes"/>, and <see cref="DrawText"/>.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void DrawForeground()
		{
			// Text is drawn first, then rokuyou, then notes, so later items paint over earlier
			// ones where they overlap.
			DrawText();
			DrawRokuyou();
			DrawNotes();
		}

		/// <summary>
		/// [Not Supported] 
		/// </summary>
		/// <remarks>
		/// To produce the effect, use <see cref="DrawTodayImage"/> and <see cref="DrawFocusRectangle"/>.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void DrawTodayImageAndFocusRectangle()
		{
			// The today mark is drawn before the focus rectangle, so the rectangle ends up on top.
			DrawTodayImage();
			DrawFocusRectangle();
		}

		/// <summary>
		/// Draw the day&apos;s date text.
		/// </summary>
		public void DrawText()
		{
			ReleaseGraphics();
			this._monthData.InnerDrawDayText(_g32, _textBounds, _displayStr, _currentFont32, _foreColor, _textFormat);
		}

		/// <summary>
		/// Draw the day&apos;s rokuyou.
		/// </summary>
		public void DrawRokuyou()
		{
			ReleaseGraphics();
			this._monthData.InnerDrawRokuyou(_g32, _rokuyouText, _rokuyouBounds, _foreColor, _textFormat, _currentRokuyouFont32);
		}

		/// <summary>
		/// Draw the day&apos;s notes.
		/// </summary>
		public void DrawNotes()
		{
			ReleaseGraphics();
			_monthData.InnerDrawDayNotes(_g32, _notesData, _notesBounds, _foreColor, _backColor, _currentFont32);
		}

		/// <summary>
		/// Draw the today mark in the day.
		/// </summary>
		public void DrawTodayImage()
		{
			ReleaseGraphics();
			this._monthData.InnerDrawDayTodayMark(_g32, _clientBounds, _drawToday);
		}

		/// <summary>
		/// Draw the focus rectangle.
		/// </summary>
		public void DrawFocusRectangle()
		{
			ReleaseGraphics();
			this._monthData.InnerDrawFocusRectangle(_g32, _clientBounds, _backColor, _bevel, _drawFocus, _drawToday, _isHover, _isSelected);
		}

		/// <summary>
		/// This is safe to call repeatedly. The next read of Graphics creates a fresh wrapper.
		/// </summary>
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

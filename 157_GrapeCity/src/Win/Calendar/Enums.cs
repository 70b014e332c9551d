using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using EmptyValueAllowedEnumConverter = GrapeCity.Win.Spread.InputMan.CellType.EmptyValueAllowedEnumConverter;
using HolidayBase = GrapeCity.Win.Spread.InputMan.CellType.HolidayBase;

namespace GrapeCity.Win.Calendar
{
#pragma warning disable CS1591
	/// <summary>
	/// LineStyle
	/// </summary>
	[Serializable]
	[Editor("GrapeCity.Win.Calendar.Design.Client.LineStyleEditor", typeof(UITypeEditor))]
	public enum LineStyle
	{
		/// <summary>
		/// Values are explicit and should stay stable, because stored settings and the associated
		/// editor refer to them by number.
		/// </summary>
		None = 0, Dotted = 1, Dashed = 2, DashDotDot = 3, DashDot = 4,
		Hair = 5, Single = 6, Double = 7, Thick = 8, Inset = 9, Raised = 10,
	}

	/// <summary>
	/// HolidayOverride
	/// </summary>
	[Serializable]
	public enum HolidayOverride
	{ None, NextDay, NextWorkDay };

	/// <summary>
	/// SelectionMode
	/// </summary>
	[Serializable]
	public enum SelectionMode { One, MultiSimple, MultiRich };
	/// <summary>
	/// return focused day and cursor type
	/// </summary>
    [Serializable]
    public enum PickDays { NormalDay, TrailingDay, MinMaxDay };

	/// <summary>
	/// visual appearance of calendar control
	/// </summary>
	[Serializable]
	[Obsolete]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum Templates { Outlook,MonthCalendar,System,Windows7 };

	/// <summary>
	/// type of calendar
	/// </summary>
	[Serializable]
	public enum CalendarType { MonthDay, YearMonth };
	/// <summary>
	/// NiengouYear
	/// </summary>
	[Serializable]
	public enum CalendarYear { Normal, Fiscal };

	/// <summary>
	/// CalendarNavigators
	/// </summary>
	[Serializable]
	public enum CalendarNavigators { None, Buttons, ScrollBar, Outlook};

	/// <summary>
	/// NavigatorOrientation
	/// </summary>
	[Serializable]
	public enum NavigatorOrientation { Left, Top, Right, Bottom };

	/// <summary>
	/// EmptyRows
	/// </summary>
	[Serializable]
	public enum EmptyRows { StartEmpty, AllAtEnd };

	/// <summary>
	/// ScrollTipAlignment
	/// </summary>
	[Serializable]
	public enum ScrollTipAlignment { Default, TopLeft, BottomRight, Center };

	/// <summary>
	/// TimeDesignators
	/// </summary>
	[Serializable]
	public enum TimeDesignators
	{
		AM,      // Ante Meridian
		PM,      // Post Meridian
	}

	/// <summary>
	/// NavigateOnWheelMode
	/// </summary>
	[Serializable]
	public enum NavigateOnWheelMode
	{
		Always,		// always navigate
		Disable,	// no navigate
		Hover,		// navigate only if the mouse is over the  control
	}

	/// <summary>
	/// ReflectTitle
	/// </summary>
	[Serializable]
	public enum ReflectTitle
	{
		None,
		BackColor,
		ForeColor,
		Both,
	}

	/// <summary>
	/// AlignHorizontal
	/// </summary>
	[Serializable]
	public enum AlignHorizontal { NotSet = -1,Left = 0, Right = 1, Center = 2 }
	/// <summary>
	/// AlignVertical
	/// </summary>
	[Serializable]
	public enum AlignVertical { NotSet = -1, Top = 0, Bottom=1, Middle = 2 }






	/// <summary>
	/// Six bit flags, one per day kind; All is their union, 63, and None means no kind is chosen.
	/// </summary>
	[Flags]
	[System.ComponentModel.Editor("GrapeCity.Win.Calendar.Design.Client.RokuyosEditor", typeof(UITypeEditor))]
	[TypeConverter(typeof(GrapeCity.Win.Calendar.Design.RokuyosConvertor))]
	public enum Rokuyous
	{
		None = 0,
		Senshou = 1,//先勝,
		Tomobiki = 1 << 1,//友引,
		Senbu = 1 << 2,//先負,
		Butsumetsu = 1 << 3,//仏滅,
		Taian = 1 << 4,//大安,
		Shakkou = 1 << 5,//赤口
		All = Senshou | Tomobiki | Senbu | Butsumetsu | Taian | Shakkou,
	}
	
	public enum RokuyouAlignment
	{
		LeftTop,
		LeftMiddle,
		LeftBottom,
		TopLeft,
		TopCenter,
		TopRight,
		RightTop,
		RightMiddle,
		RightBottom,
		BottomLeft,
		BottomCenter,
		BottomRight,
	}


	/// <summary>
	/// SelectableDay
	/// </summary>
	[Serializable]
	public enum AllowSelection { Anyday, Workday, Holiday }
	/// <summary>
	/// Empty Day Type
	/// </summary>
	[Serializable]
	public enum DayType
	{
		Normal, 
		Holiday, 
		ForcedWorkday, 
		ForcedHoliday, 
		OverriddenHoliday,
		DayOfWeekHoliday,
	};



	#region Conditional Flags for Weekday and Month

	/// <summary>
	/// WeekFlags
	/// </summary>
	[Serializable]
	[Flags]
	[System.ComponentModel.Editor(typeof(GrapeCity.Win.Calendar.Design.WeekdayFlagsEditor),typeof(UITypeEditor))]
	public enum WeekFlags
	{
		None = 0,
		FirstWeek = 1,
		SecondWeek = (1 << 1),
		ThirdWeek = (1 << 2),
		FourthWeek = (1 << 3),
		FifthWeek = (1 << 4),
		LastWeek = (1 << 5),
		/// <summary>
		/// All covers all six weeks, including LastWeek, so it equals 63.
		/// </summary>
		All = FirstWeek | SecondWeek | ThirdWeek | FourthWeek | FifthWeek | LastWeek,
	}

	/// <summary>
	/// DayOfWeekInMonthFlags
	/// </summary>
	[Serializable]
	[Flags]
	[System.ComponentModel.Editor(typeof(GrapeCity.Win.Calendar.Design.DayOfWeekInMonthFlagsEditor),typeof(UITypeEditor))]
	[TypeConverter(typeof(EmptyValueAllowedEnumConverter))]
	public enum DayOfWeekInMonthFlags
	{
		NotSet=0,
		First = 1,
		Second = (1 << 1),
		Third = (1 << 2),
		Fourth = (1 << 3),
		Fifth = (1 << 4),
		Last = (1 << 5),
		/// <summary>
		/// All leaves out Last, so it equals 31 rather than 63; a value with Last set is not
		/// contained in All.
		/// </summary>
		All = First | Second | Third | Fourth | Fifth,
	}


	#endregion





	/// <summary>
	/// CalendarContextMenuContent
	/// </summary>
	[Serializable]
	public enum CalendarContextMenuContent { HolidayStyles, GoToToday, Both }

	/// <summary>
	/// for IHoliday
	/// </summary>
	public interface IHoliday
	{
		/// <summary>
		/// name
		/// </summary>
		string Name { get; set; }
		/// <summary>
		/// IsHoliday
		/// </summary>
		bool IsHoliday(DateTime date);
		
		/// <summary>
		/// type of day
		/// </summary>
		DayType TypeofDay(DateTime date);

		/// <summary>
		/// yearly
		/// </summary>
		bool IsYearly
		{
			get;
		} 
	}

	/// <summary>
	/// ClickDateEventArgs
	/// </summary>
    [Serializable]
	public delegate void ClickDateEventHandler(object sender, ClickDateEventArgs e);

	/// <summary>
	/// DoubleClickNoteEventArgs
	/// </summary>
    [Serializable]
    public delegate void DoubleClickNoteEventHandler(object sender, DoubleClickNoteEventArgs e);
	/// <summary>
	/// ClickNoteEventArgs
	/// </summary>
    [Serializable]
    public delegate void ClickNoteEventHandler(object sender, ClickNoteEventArgs e);


	
	/// <summary>
	/// FocusRectangle
	/// </summary>
	[Serializable]
	public enum FocusRectangle 
	{
		Normal,  Box, ThreeD, FlatButton,Aero
	}

	/// <summary>
	/// ImageSizeMode
	/// </summary>
	[Serializable]
	enum ImageSizeMode 
	{
		Normal, StretchImage
	}

	/// <summary>
	/// HeaderStyle
	/// </summary>
	[Serializable]
	enum HeaderStyle 
	{
		Normal, Flat,ThreeD
	}

	/// <summary>
	/// ExControlStyles
	/// </summary>
	[Flags]
	enum ExControlStyles : long
	{
		/// <summary>
		/// The base type is long, so flags can be added beyond 32 bits.
		/// </summary>
		RaiseClickEventByLeftButtonOnly = 1L,
		RaiseDoubleClickEventByLeftButtonOnly = 2L,
	}

	/// <summary>
	/// SelectionAddingEventArgs
	/// </summary>
	delegate void SelectionAddingEventHandler(object sender, SelectionAddingEventArgs e);

	delegate void NameChangeEventHandler(object sender, NameChangeEventArgs e);

	/// <summary>
	/// ScrolledEventArgs
	/// </summary>
    [Serializable]
	public delegate void ScrolledEventHandler(object sender, ScrolledEventArgs e);


	/// <summary>
	/// AttachAlignment
	/// </summary>
	[Serializable]
	enum AttachAlignment
	{
		/// <summary>
		/// The edge-only values 32 to 35 sit apart from the corner values 8 to 19, so the two
		/// groups never share a number.
		/// </summary>
		LEFT = 32,  // Left Edge
		TOP = 33,  // Top Edge
		RIGHT = 34,  // Right Edge
		BOTTOM = 35,  // Bottom Edge

		TOP_Left=9,
		TOP_Right = 17,
		LEFT_Top=8,
		LEFT_Bottom = 16,
		RIGHT_Top =10,
		RIGHT_Bottom =18,
		BOTTOM_Left=11,
		BOTTOM_Right =19,
	}


	/// <summary>
	/// KeyActions
	/// </summary>
	[Flags]
	[Serializable]
	public enum KeyActions
	{
		NextControl=0x1,
		PreviousControl=0x2,
		Clear=0x10,
		Now=0x100,
	}

	/// <summary>
	/// NoteDisplayMode
	/// </summary>
	public enum NoteDisplayMode
	{ 
		Text,
		Image, 
		ImageWithText 
	}



	/// <summary>
	/// BarDisplayMode
	/// </summary>
	public enum BarDisplayMode
	{
		Always,
		Hover,
		Never,
	}


	/// <summary>
	/// for IGetCalenderService.GetCalender
	/// </summary>
	interface IGetCalendarService
	{
		GrapeCity.Win.Spread.InputMan.CellType.GcCalendar GetCalendar(); // the calendar control is 094's (157 holds none)
	}

	/// <summary>
	/// NoteFlowDirection
	/// </summary>
	public enum NoteFlowDirection
	{ TopToBottom, BottomToTop }

	/// <summary>
	/// ImageLayoutMode 
	/// </summary>
	public enum ImageLayoutMode { None, Stretch, FitToWidth, FitToHeight }

	/// <summary>
	/// VerticalFlags
	/// </summary>
	[Serializable]
	public enum VerticalFlags { HeaderOnly, DayOnly, Both }


	/// <summary>
	/// selected day callback
	/// </summary>
	delegate HolidayBase iCalendarEventLoadingCallback
		(string[] calendar, string calendarName, DateTime startDate, DateTime endDate);

	/// <summary>
	/// CalendarDrawMode
	/// </summary>
	[Serializable]
	public enum CalendarDrawMode
	{
		Normal,
		OwnerDrawDay,
		OwnerDrawMonth,
		OwnerDrawDayAndMonth
	}

	
	[Serializable]
	enum TextAlignHorizontal
	{
		Normal,
		Justify,
		Distribute
	}

	[Serializable]
	enum TextAlignVertical
	{
		Normal,
		Justify,
		Distribute
	}




	/// <summary>
	/// NoteAreaAlignment
	/// </summary>
	[Serializable]
	public enum NoteAreaAlignment
	{
		Top,
		Bottom,
		Left,
		Right
	} 
	internal enum UnderPoint
	{
		Nothing, Note, MoreButton
	}
#pragma warning restore
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Windows.Forms;
using System.Globalization;
using System.Xml.Serialization;
using GrapeCity.Win.Drawing;
using GrapeCity.Win.Views.Layout;
using GrapeCity.Win.Core;

namespace GrapeCity.Win.Views
{
#pragma warning disable CS1591
	[Serializable]
	enum RectangleFlags
	{
		/// <summary>
		/// Lines, 3, equals LeftArrow | Rightarrow; the zoom buttons continue at 5 and 6 after All,
		/// 4.
		/// </summary>
		Title = 0,
		LeftArrow = 0x1,
		Rightarrow = 0x2,
		Lines = 0x3,
		All = 0x4,
		ZoomInButton,
		ZoomOutButton,
	}
	[Serializable]
	enum ScrollBarStyle
	{
		Button,
		ScrollBar,
	}
	enum ScrollBarType
	{
		Horizontal,
		Vertical,
	}

	[Flags]
	[Serializable]
	enum ViewStyles
	{
		DoubleBuffer = 0x0001,
		EraseBackground = 0x0002,
		Transparent = 0x0004,
		Container = 0x0008,
		ResizeRedraw = 0x0010,
		Selectable = 0x0020,
		StandardClick = 0x0040,
		StandardDoubleClick = 0x0080,
		ProcessNavigatorTypeIme = 0x1000,
		ProcessEditorTypeIme = 0x2000,
		/// <summary>
		/// This flag sits in a high bit, well apart from the low style bits.
		/// </summary>
		SupportClickEventOutOfClient = 0x10000000,
	}

	interface IBaseData : IDisposable, IView
	{
		Color BackColor { get; set; }
		Bitmap BackgroundImage { get; set; }
		/// <summary>
		/// pattern style
		/// </summary>
		GrapeCity.Win.Calendar.PatternStyle PatternStyle { get; set; }
		/// <summary>
		/// pattern color
		/// </summary>
		Color PatternColor { get; set; }
	}

	/// <summary>
	/// Defines base data interface.
	/// </summary>
	interface ITextBaseData : IBaseData
	{
		string Text { get; set; }
		Color ForeColor { get; set; }
		Font Font { get; set; }
	}

	enum BinaryState : int
	{
		First = 0,
		Second = 1,
	}

	/// <summary>
    /// Defines delegates that is needed for the event handler of the selected day changed.
    /// </summary>
	delegate void SelectedDateChangedEventHandler(object sender, SelectedDateChangedEventArgs e);

    delegate void FocusedDateChangedEventHandler(object sender, FocusedDateChangedEventArgs e);

	/// <summary>
	/// Defines the item type.
	/// </summary>
	enum DateItemType
	{
		OutSide,
		/// <summary>
		/// The year-zero and year-ten-thousand items mark dates outside the DateTime range of years
		/// 1 to 9999.
		/// </summary>
		YearZero,
		YearTenThousand,
		PreBlank,
		PostBlank,
		PreTrail,
		PostTrail,
		ValidDateItem,
	}
	/// <summary>
	/// initiation TimeUnit
	/// </summary>
	enum TimeUnit
	{
		Year, Month, Day, Hour, Minute, Second
	}
	/// <summary>
	/// There is no point in dealing with the status in event data.
	/// </summary>
	enum MonthDayType
	{
		OutSide,
		YearZero,
		YearTenThousand,
		PreBlank,
		PostBlank,
		PreTrail,
		PostTrail,
		ValidDay,
	}

	/// <summary>
	/// Defines methods that determine whether a date can be selected or focused.
	/// </summary>
	interface IDateSelectable
	{
		DateTime[] GetSelectableDatesInTimeUnit(DateTime item, TimeUnit minTimeUnit);
		bool CanSelect(DateTime item, TimeUnit minTimeUnit);

		bool CanFocus(System.DateTime item, TimeUnit minTimeUnit);
	}

	/// <summary>
	/// IContainer
	/// </summary>
	interface IContainer
	{
		bool ProcessNotification(BaseView view, ref System.Windows.Forms.Message m);
	}
	interface IView
	{
		BaseView View { get; }

		void SetView(BaseView view);

		bool IsAttached { get; }
	}
#pragma warning restore
}

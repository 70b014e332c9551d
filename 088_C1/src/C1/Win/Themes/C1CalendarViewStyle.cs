/*
 * Style settings for a calendar view, and for a drop-down calendar built on it, form a tree of
 * property bags. Each bag fills Children in InitChildren and reports ThemeItemAttrs.InitChildren.
 * Most bags derive from C1CalendarViewBaseStylesPropBag and call base.InitChildren first, so its
 * eight shared properties come before the ones each subclass appends. The root splits into Common,
 * Day, NavigationButtons and Titles. The day and title branches hold one bag per day state or
 * title kind.
 */
using System.Drawing;
using System.ComponentModel;
using C1.Win.Themes.Serialization;

namespace C1.Win.Themes
{
	#region DropDownCalendar styles
	/// <summary>
	/// Extends the calendar view tree with a ClearButton entry, a plain ThemeItem with no children
	/// added here.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class DropDownCalendarStylesPropBag : C1CalendarViewStylesPropBag
	{
		protected override void InitChildren()
		{
			// Calling the base first keeps the four calendar branches; without it the drop-down
			// would hold only ClearButton.
			base.InitChildren();
			Children.AddInt(new ThemeItem() { Name = "ClearButton" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
	#endregion

	#region C1CalendarView styles
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1CalendarViewStylesPropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new C1CalendarViewCommonStylesPropBag() { Name = "Common" });
			Children.AddInt(new C1CalendarViewDaysStylesPropBag() { Name = "Day" });
			Children.AddInt(new C1CalendarViewNavigationButtonsStylesPropBag() { Name = "NavigationButtons" });
			Children.AddInt(new C1CalendarViewTitlesStylesPropBag() { Name = "Titles" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
	#endregion

	#region C1CalendarView's styles
	/// <summary>
	/// The eight base properties plus a background image, its alignment and scaling, and a font,
	/// for twelve children in all.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1CalendarViewCommonStylesPropBag : C1CalendarViewBaseStylesPropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new ImageProp() { Name = "BackImage" });
			Children.AddInt(new EnumProp<ImageAlignment>() { Name = "BackImageAlignment" });
			Children.AddInt(new EnumProp<ImageScaling>() { Name = "BackImageScaling" });
			Children.AddInt(new FontProp() { Name = "Font" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
	#endregion

	#region C1CalendarView's day styles
	/// <summary>
	/// Seven day states, Selected, Bolded, Disabled, Weekend, Ordinary, Today and Trail, each with
	/// the same bag type.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1CalendarViewDaysStylesPropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new C1CalendarViewDayStylesPropBag() { Name = "Selected" });
			Children.AddInt(new C1CalendarViewDayStylesPropBag() { Name = "Bolded" });
			Children.AddInt(new C1CalendarViewDayStylesPropBag() { Name = "Disabled" });
			Children.AddInt(new C1CalendarViewDayStylesPropBag() { Name = "Weekend" });
			Children.AddInt(new C1CalendarViewDayStylesPropBag() { Name = "Ordinary" });
			Children.AddInt(new C1CalendarViewDayStylesPropBag() { Name = "Today" });
			Children.AddInt(new C1CalendarViewDayStylesPropBag() { Name = "Trail" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}

	/// <summary>
	/// The base properties plus a font, for nine children.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1CalendarViewDayStylesPropBag : C1CalendarViewBaseStylesPropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new FontProp() { Name = "Font" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
	#endregion

	#region C1CalendarView's navigation button styles
	/// <summary>
	/// Two separate arrow images sit beside two arrow bags, each of which has its own image
	/// settings plus a Hot sub-bag.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1CalendarViewNavigationButtonsStylesPropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new ImageProp() { Name = "ImageArrowNext" });
			Children.AddInt(new ImageProp() { Name = "ImageArrowPrevious" });
			Children.AddInt(new C1CalendarViewArrowStylesPropBag() { Name = "ArrowNext" });
			Children.AddInt(new C1CalendarViewArrowStylesPropBag() { Name = "ArrowPrevious" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}

	/// <summary>
	/// The normal arrow style plus a nested Hot bag of the base arrow type. That type has no Hot of
	/// its own, so the nesting stops after one level. The top level has twelve children.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1CalendarViewArrowStylesPropBag : C1CalendarViewBaseArrowStylesPropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new C1CalendarViewBaseArrowStylesPropBag() { Name = "Hot" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1CalendarViewBaseArrowStylesPropBag : C1CalendarViewBaseStylesPropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new ImageProp() { Name = "BackImage" });
			Children.AddInt(new EnumProp<ImageAlignment>() { Name = "BackImageAlignment" });
			Children.AddInt(new EnumProp<ImageScaling>() { Name = "BackImageScaling" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
	#endregion

	#region C1CalendarView's title styles
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1CalendarViewTitlesStylesPropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new C1CalendarViewBaseTitleStylesPropBag() { Name = "Day" });
			Children.AddInt(new C1CalendarViewBaseTitleStylesPropBag() { Name = "Weekend" });
			Children.AddInt(new C1CalendarViewMonthTitleStylesPropBag() { Name = "Month" });
			Children.AddInt(new C1CalendarViewBaseTitleStylesPropBag() { Name = "Week" });
			Children.AddInt(new C1CalendarViewBaseTitleStylesPropBag() { Name = "Today" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}

	/// <summary>
	/// The base properties plus a font. This bag is used directly for the Day, Weekend, Week and
	/// Today titles.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1CalendarViewBaseTitleStylesPropBag : C1CalendarViewBaseStylesPropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new FontProp() { Name = "Font" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}

	/// <summary>
	/// Inherits the title font and adds background image settings and text trimming, giving 8 + 1 +
	/// 4 = 13 children.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1CalendarViewMonthTitleStylesPropBag : C1CalendarViewBaseTitleStylesPropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new ImageProp() { Name = "BackImage" });
			Children.AddInt(new EnumProp<ImageAlignment>() { Name = "BackImageAlignment" });
			Children.AddInt(new EnumProp<ImageScaling>() { Name = "BackImageScaling" });
			Children.AddInt(new EnumProp<StringTrimming>() { Name = "Trimming" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
	#endregion

	#region C1CalendarView's base styles
	/// <summary>
	/// Shared base: background, border thickness and color, fore color, horizontal and vertical
	/// alignment, padding and margins. Border, Padding and Margins are all ThicknessProp, so each
	/// is a four-sided integer Padding.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1CalendarViewBaseStylesPropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new BackgroundProp() { Name = "Background" });
			Children.AddInt(new ThicknessProp() { Name = "Border" });
			Children.AddInt(new ColorProp() { Name = "BorderColor" });
			Children.AddInt(new ColorProp() { Name = "ForeColor" });
			Children.AddInt(new EnumProp<Alignment>() { Name = "HorizontalAlignment" });
			Children.AddInt(new EnumProp<Alignment>() { Name = "VerticalAlignment" });
			Children.AddInt(new ThicknessProp() { Name = "Padding" });
			Children.AddInt(new ThicknessProp() { Name = "Margins" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
	#endregion
}

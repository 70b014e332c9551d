namespace GrapeCity.QuaveRen.Export.Html.Section
{
	/// <summary>
	/// The CSS properties <see cref="HtmlTextWriter"/> writes; each name is written in CSS form, a hyphen before each
	/// inner capital (BackgroundColor is background-color). Written from the writer's callers.
	/// </summary>
	internal enum HtmlTextWriterStyle
	{
		BackgroundColor,
		BorderBottom,
		BorderBottomWidth,
		BorderCollapse,
		BorderColor,
		BorderLeft,
		BorderLeftWidth,
		BorderRadius,
		BorderRight,
		BorderRightWidth,
		BorderSpacing,
		BorderStyle,
		BorderTop,
		BorderTopWidth,
		BorderWidth,
		BoxSizing,
		Color,
		Direction,
		Display,
		FontFamily,
		FontSize,
		FontStyle,
		FontWeight,
		Height,
		Left,
		LetterSpacing,
		LineHeight,
		Margin,
		MarginLeft,
		MarginTop,
		Overflow,
		PaddingBottom,
		PaddingLeft,
		PaddingRight,
		PaddingTop,
		PointerEvents,
		Position,
		TextAlign,
		TextDecoration,
		Top,
		Transform,
		TransformOrigin,
		VerticalAlign,
		Width,
		WritingMode,
	}

	/// <summary>
	/// The elements <see cref="HtmlTextWriter"/> writes, by their names in lower case.
	/// </summary>
	internal enum HtmlTextWriterTag
	{
		A,
		Body,
		Br,
		Div,
		Head,
		Html,
		Img,
		Li,
		Meta,
		Nobr,
		Span,
		Table,
		Td,
		Title,
		Tr,
		Ul,
	}

	/// <summary>
	/// The attributes <see cref="HtmlTextWriter"/> writes, by their names in lower case.
	/// </summary>
	internal enum HtmlTextWriterAttribute
	{
		Align,
		Bgcolor,
		Border,
		Cellpadding,
		Cellspacing,
		Class,
		Colspan,
		Height,
		Href,
		Id,
		Name,
		Rowspan,
		Src,
		Valign,
		Width,
	}
}

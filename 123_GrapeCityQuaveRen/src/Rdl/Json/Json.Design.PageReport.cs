/*
 * Declares the abstract base shared by every item class in the Json design model. It holds layout,
 * style, visibility, label, bookmark, tooltip, layer and data-export settings, plus an optional
 * Action, while each subclass supplies its own Type tag.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;

// ReSharper disable MemberHidesStaticFromOuterClass
// ReSharper disable InconsistentNaming

namespace GrapeCity.QuaveRen.Rdl.Json
{
	internal static partial class Design
	{
		public abstract class ReportItem
		{
			public abstract string Type { get; }

			/// <summary>
			/// Style and Visibility start as new empty instances, so a fresh item never exposes
			/// them as null. Name, Action, CustomProperties and the other references stay null
			/// until assigned.
			/// </summary>
			protected ReportItem()
			{
				Style = new Style();
				Visibility = new GrapeCity.QuaveRen.PageReportModel.Visibility();
			}

			public string Name { get; set; }

			public Length? Left { get; set; }

			public Length? Top { get; set; }

			public Length Width { get; set; }

			public Length Height { get; set; }

			public int? ZIndex { get; set; }

			public Style Style { get; set; }

			public GrapeCity.QuaveRen.PageReportModel.Visibility Visibility { get; set; }

			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Label { get; set; }

			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Bookmark { get; set; }

			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo ToolTip { get; set; }

			public string LayerName { get; set; }

			public bool? KeepTogether { get; set; }

			public string DataElementName { get; set; }
			public DataElementOutput? DataElementOutput { get; set; }

			public Design.Action Action { get; set; }

			public CustomPropertyDefinitionCollection CustomProperties { get; set; }
		}
	}
}

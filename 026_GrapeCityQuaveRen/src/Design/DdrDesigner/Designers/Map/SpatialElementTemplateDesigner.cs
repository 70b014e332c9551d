/*
 * Base designer for map spatial element templates: it publishes the template's common properties
 * to the grid and keeps the descriptors of Label, the offsets, ToolTip and Hidden for derived
 * designers. Style editing goes through a StyleDesigner over the template's Style, and Color reads
 * and writes that same style object.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal abstract class SpatialElementTemplateDesigner : ItemDesignerBase
	{
		protected SpatialElementTemplateDesigner(MapSpatialElementTemplate template)
		{
			Action = new ActionDesigner(template, "ActionInfo");
			// Mutates the template: a missing Style is created and attached before wrapping, so
			// the style designer and Color work on the template's own object.
			RomStyle = template.Style ?? (template.Style = new Style());
			Style = new StyleDesigner(RomStyle);
			// Gives the style's color entry the display name TextColor in the grid.
			Style.SetColorDisplayName("TextColor");

			AddProperty(template, t => t.Hidden, new ParenthesizePropertyNameAttribute(true));
			AddProperty(this, t => t.Action, new TypeConverterAttribute(typeof(TypeConverter)));
			AddProperty(template, t => t.DataElementLabel, new TypeConverterAttribute(typeof(AnalyticalFieldListTypeConverter)));
			AddProperty(template, t => t.DataElementName);
			AddProperty(template, t => t.DataElementOutput);
			LabelProperty = AddProperty(template, t => t.Label, new TypeConverterAttribute(typeof(CombinedFieldListTypeConverter)));
			OffsetXProperty = AddProperty(template, t => t.OffsetX);
			OffsetYProperty = AddProperty(template, t => t.OffsetY);
			TooltipProperty = AddProperty(template, t => t.ToolTip);
			HiddenProperty = AddProperty(template, t => t.Hidden);
		}

		public PropertyDescriptor LabelProperty { get; private set; }
		public PropertyDescriptor OffsetXProperty { get; private set; }
		public PropertyDescriptor OffsetYProperty { get; private set; }
		public PropertyDescriptor TooltipProperty { get; private set; }
		public readonly PropertyDescriptor HiddenProperty;
		public ActionDesigner Action { get; private set; }

		/// <summary>
		/// Gets or sets the color for the text.
		/// </summary>
		/// <value>The color used to display text.</value>
		[ExpressionBaseType(typeof(System.Drawing.Color))]
		public ExpressionInfo Color
		{
			get { return RomStyle.Color; }
			set { RomStyle.Color = value; }
		}

		public StyleDesigner Style { get; private set; }

		protected Style RomStyle { get; private set; }

		/// <summary>
		/// Ten style entries available to derived template designers.
		/// </summary>
		protected static readonly Styles[] CommonStyles = {
			Styles.BackgroundColor,
			Styles.BackgroundGradientEndColor,
			Styles.BackgroundGradientType,
			Styles.BorderColor,
			Styles.BorderStyle,
			Styles.BorderWidth,
			Styles.Font,
			Styles.ShadowOffset,
			Styles.TextDecoration,
			Styles.Color
		};
	}
}

/*
 * Designer for an input text field whose settings live as named custom properties on the report
 * item: booleans and integers are written as their ToString text and read back with an explicit
 * fallback default. Initialize attaches a text glyph to the designer surface, while GetValue and
 * SetValue expose the Value expression as plain text or set it by name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Sections;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.InputField
{
	[ToolboxItem(false)]
	[DisplayName("InputField")]
	[Guid("21E487A7-0F8E-4E84-B4B5-CB7E590A40CF")]
	internal class TextInputDesigner: BaseTextInputFieldDesigner
	{
		#region Properties
		[ShadowProperty(ResourceKey.PropertyInputMultiline, ResourceKey.PropertyInputMultilineDescription)]
		[DefaultValue(false)]
		[LocalizedCategory("ExportedPdf")]
		public bool Multiline
		{
			// The false argument is the fallback passed to the read; the setter stores "True" or
			// "False".
			get { return ReportItem.GetCustomPropertyAsBoolean("Multiline", false); }
			set { ReportItem.SetCustomProperty("Multiline", value.ToString()); }
		}

		[ShadowProperty(ResourceKey.PropertyInputPassword, ResourceKey.PropertyInputPasswordDescription)]
		[DefaultValue(false)]
		[LocalizedCategory("ExportedPdf")]
		public bool Password
		{
			get { return ReportItem.GetCustomPropertyAsBoolean("Password", false); }
			set { ReportItem.SetCustomProperty("Password", value.ToString()); }
		}

		[ShadowProperty(ResourceKey.PropertyInputValue, ResourceKey.PropertyInputValueDescription)]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(VariantExpressionInfoConverter))]
		[Category("Data")]
		public ExpressionInfo Value
		{
			// The stored string is turned into an expression through an explicit cast, so Value is
			// rebuilt on every read.
			get { return (ExpressionInfo)ReportItem.GetCustomPropertyAsString("Value"); }
			set { ReportItem.SetCustomProperty("Value", value); }
		}

		[ShadowProperty(ResourceKey.PropertyInputMaxLength, ResourceKey.PropertyInputMaxLengthDescription)]
		[TypeConverter(typeof(MaxLengthConverter))]
		[DefaultValue(0)]
		[LocalizedCategory("ExportedPdf")]
		public int MaxLength
		{
			// Zero is the fallback here; MaxLengthConverter controls how the number is shown and
			// edited.
			get { return ReportItem.GetCustomPropertyAsInteger("MaxLength", 0); }
			set { ReportItem.SetCustomProperty("MaxLength", value.ToString()); }
		}

		[ShadowProperty(ResourceKey.PropertyInputSpellCheck, ResourceKey.PropertyInputSpellCheckDescription)]
		[DefaultValue(false)]
		[LocalizedCategory("ExportedPdf")]
		public bool SpellCheck
		{
			get { return ReportItem.GetCustomPropertyAsBoolean("SpellCheck", false); }
			set { ReportItem.SetCustomProperty("SpellCheck", value.ToString()); }
		}

		/// <summary>
		/// One static array serves every instance, so StyleProperties returns the same object each
		/// time.
		/// </summary>
		private static readonly Styles[] StylesArray = new[]
		{
			Styles.BackgroundColor,
			Styles.BorderColor,
			Styles.BorderStyle,
			Styles.BorderWidth,
			Styles.Font,
			Styles.Format,
			Styles.TextAlign,
			Styles.Color
		};
		public override Styles[] StyleProperties
		{
			get { return StylesArray; }
		}
		#endregion

		#region Initialize
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			// The glyph is built only after base initialization, then added to the default
			// adorner; Invalidate repaints so it shows at once.
			_controlGlyph = new TextGlyph(BehaviorService, this);
			BehaviorService.AddToDefaultAdorner(_controlGlyph);
			BehaviorService.Invalidate();
		}
		#endregion

		public override string GetValue()
		{
			// An empty expression yields string.Empty instead of its text form.
			if(!Utils.IsEmptyExpression(Value))
			{
				return Value.ToString();
			}
			return string.Empty;
		}

		public override void SetValue(ExpressionInfo value)
		{
			// The value goes through the shadow property by name, not straight to the Value
			// setter.
			SetShadowProperty("Value",value);
		}
	}
}

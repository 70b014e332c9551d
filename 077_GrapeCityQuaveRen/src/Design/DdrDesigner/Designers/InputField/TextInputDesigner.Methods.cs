/*
 * Designer for a text input field: the settings shown in the property grid are kept as custom
 * properties on ReportItem under each property's own name and read back with defaults when absent.
 * Initialize attaches a TextGlyph to the behavior service's default adorner so the control is
 * drawn on the design surface. GetValue and SetValue expose the Value expression as text and as an
 * ExpressionInfo.
 */
using EnvDTE;
using GrapeCity.QuaveRen.Design.CoreDesigners;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using Microsoft.VisualStudio.Shell.Interop;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.InputField
{
	[DisplayName("InputField")]
	[Guid("21E487A7-0F8E-4E84-B4B5-CB7E590A40CF")]
	[ToolboxItem(false)]
	internal class TextInputDesigner : BaseTextInputFieldDesigner
	{
		/// <inheritdoc />
		public override void Initialize(IComponent component)
		{
			// Base setup runs before the glyph is built against BehaviorService; Invalidate then
			// repaints so the new glyph appears at once.
			base.Initialize(component);
			_controlGlyph = new TextGlyph(BehaviorService, this);
			BehaviorService.AddToDefaultAdorner(_controlGlyph);
			BehaviorService.Invalidate();
		}

		#region Properties

		[ShadowProperty(ResourceKey.PropertyInputMultiline, ResourceKey.PropertyInputMultilineDescription), DefaultValue(false)]
		[LocalizedCategory("ExportedPdf")]
		public bool Multiline
		{
			// Booleans are stored as their ToString text, "True" or "False", and read back as
			// false when the property is not set.
			get => ReportItem.GetCustomPropertyAsBoolean(nameof(Multiline), false);
			set => ReportItem.SetCustomProperty(nameof(Multiline), value.ToString());
		}

		[ShadowProperty(ResourceKey.PropertyInputPassword, ResourceKey.PropertyInputPasswordDescription), DefaultValue(false)]
		[LocalizedCategory("ExportedPdf")]
		public bool Password
		{
			get => ReportItem.GetCustomPropertyAsBoolean(nameof(Password), false);
			set => ReportItem.SetCustomProperty(nameof(Password), value.ToString());
		}

		[ShadowProperty(ResourceKey.PropertyInputValue, ResourceKey.PropertyInputValueDescription)]
		[TypeConverter(typeof(Tools.VariantExpressionInfoConverter)), Editor(typeof(Tools.ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[System.ComponentModel.Category("Data")]
		public ExpressionInfo Value
		{
			// Value is stored as a string and cast back to ExpressionInfo on read, so the
			// expression round-trips through its text.
			get => (ExpressionInfo)ReportItem.GetCustomPropertyAsString(nameof(Value));
			set => ReportItem.SetCustomProperty(nameof(Value), value);
		}

		[ShadowProperty(ResourceKey.PropertyInputMaxLength, ResourceKey.PropertyInputMaxLengthDescription), DefaultValue(0)]
		[TypeConverter(typeof(MaxLengthConverter))]
		[LocalizedCategory("ExportedPdf")]
		public int MaxLength
		{
			// Stored as decimal text, so 50 becomes "50"; an unset property reads as 0.
			get => ReportItem.GetCustomPropertyAsInteger(nameof(MaxLength), 0);
			set => ReportItem.SetCustomProperty(nameof(MaxLength), value.ToString());
		}

		[ShadowProperty(ResourceKey.PropertyInputSpellCheck, ResourceKey.PropertyInputSpellCheckDescription), DefaultValue(false)]
		[LocalizedCategory("ExportedPdf")]
		public bool SpellCheck
		{
			get => ReportItem.GetCustomPropertyAsBoolean(nameof(SpellCheck), false);
			set => ReportItem.SetCustomProperty(nameof(SpellCheck), value.ToString());
		}

		/// <summary>
		/// Returns the one static array, so every call yields the same instance.
		/// </summary>
		public override Styles[] StyleProperties => StylesArray;
		private static readonly Styles[] StylesArray = new[]
		{
			Styles.BackgroundColor, Styles.BorderColor, Styles.BorderStyle, Styles.BorderWidth,
			Styles.Font, Styles.Format, Styles.TextAlign, Styles.Color
		};
		#endregion
		#region Methods
		public override string GetValue()
		{
			// An empty expression gives string.Empty rather than the expression's text.
			if (!Utils.IsEmptyExpression(Value))
			{
				return Value.ToString();
			}
			return string.Empty;
		}

		public override void SetValue(ExpressionInfo value)
		{
			// Writes through SetShadowProperty by the name "Value" rather than calling the
			// property setter directly.
			SetShadowProperty("Value", value);
		}

		#endregion
	}
}

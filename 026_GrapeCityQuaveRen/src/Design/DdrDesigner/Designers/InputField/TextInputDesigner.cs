/*
 * Provides design-time behaviour for a text input field report item. Initialize attaches a text
 * glyph to the designer's default adorner. The input-specific properties read and write named
 * custom properties on the report item as strings. GetValue and SetValue expose the Value
 * expression to the base text-input designer, and SetValue is routed through the shadow property
 * mechanism. StyleProperties limits styling to a fixed list of eight style kinds.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.Rendering;
using ResourceKey = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceKey;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.InputField
{
    [DisplayName("InputField")]
    [ToolboxItem(false)]
    [Guid("21E487A7-0F8E-4E84-B4B5-CB7E590A40CF")]
    internal class TextInputDesigner : BaseTextInputFieldDesigner
    {
        /// <summary>
        /// Shared by every instance; StyleProperties hands back this same array object on each call
        /// rather than a copy.
        /// </summary>
        private static readonly Styles[] StylesArray = new Styles[] { Styles.BackgroundColor, Styles.BorderColor, Styles.BorderStyle, Styles.BorderWidth, Styles.Font, Styles.Format, Styles.TextAlign, Styles.Color };
        public override void Initialize(IComponent component)
        {
            // Runs before the glyph is created and added, so base setup is complete when the glyph
            // is constructed with the behavior service and this designer.
            base.Initialize(component);
            _controlGlyph = new TextGlyph(BehaviorService, this);
            BehaviorService.AddToDefaultAdorner(_controlGlyph);
            // Requests a repaint of the adorner layer so the newly added glyph is drawn.
            BehaviorService.Invalidate();
        }

        #region properties
        /// <summary>
        /// representing the Multiline property.
        /// </summary>
        [ShadowProperty(ResourceKey.PropertyInputMultiline, ResourceKey.PropertyInputMultilineDescription)]
        [DefaultValue(false)]
        [LocalizedCategory("ExportedPdf")]
        public bool Multiline
        {
            get { return ReportItem.GetCustomPropertyAsBoolean("Multiline", false); }
            // Stored as the string form of the bool, e.g. true is saved as "True"; the getter
            // passes false as its default.
            set { ReportItem.SetCustomProperty("Multiline", value.ToString()); }
        }

        /// <summary>
        /// representing the Password property.
        /// </summary>
        [ShadowProperty(ResourceKey.PropertyInputPassword, ResourceKey.PropertyInputPasswordDescription)]
        [DefaultValue(false)]
        [LocalizedCategory("ExportedPdf")]
        public bool Password
        {
            get { return ReportItem.GetCustomPropertyAsBoolean("Password", false); }
            set { ReportItem.SetCustomProperty("Password", value.ToString()); }
        }

        /// <summary>
        /// representing the Value property.
        /// </summary>
        [ShadowProperty(ResourceKey.PropertyInputValue, ResourceKey.PropertyInputValueDescription)]
        [TypeConverter(typeof(VariantExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        [Category("Data")]
        public ExpressionInfo Value
        {
            // The stored string is turned into an ExpressionInfo by an explicit conversion, so the
            // setter and this getter share the same "Value" custom property.
            get { return (ExpressionInfo)ReportItem.GetCustomPropertyAsString("Value"); }
            set { ReportItem.SetCustomProperty("Value", value); }
        }

        /// <summary>
        /// representing the MaxLength property.
        /// </summary>
        [ShadowProperty(ResourceKey.PropertyInputMaxLength, ResourceKey.PropertyInputMaxLengthDescription)]
        [TypeConverter(typeof(MaxLengthConverter))]
        [DefaultValue(0)]
        [LocalizedCategory("ExportedPdf")]
        public int MaxLength
        {
            get { return ReportItem.GetCustomPropertyAsInteger("MaxLength", 0); }
            // Saved as decimal text, e.g. 255 is stored as "255"; the getter reads it back as an
            // integer with 0 as its default.
            set { ReportItem.SetCustomProperty("MaxLength", value.ToString()); }
        }

        /// <summary>
        /// representing the SpellCheck property.
        /// </summary>
        [ShadowProperty(ResourceKey.PropertyInputSpellCheck, ResourceKey.PropertyInputSpellCheckDescription)]
        [DefaultValue(false)]
        [LocalizedCategory("ExportedPdf")]
        public bool SpellCheck
        {
            get { return ReportItem.GetCustomPropertyAsBoolean("SpellCheck", false); }
            set { ReportItem.SetCustomProperty("SpellCheck", value.ToString()); }
        }

        public override Styles[] StyleProperties
        {
            get
            {
                return StylesArray;
            }
        }
        #endregion

        #region TextFieldDesigner specific

        public override string GetValue()
        {
            // When the utility reports the expression as empty, the method returns string.Empty
            // instead of the expression's text.
            if (!GrapeCity.QuaveRen.Design.Utils.IsEmptyExpression(Value))
            {
                return Value.ToString();
            }
            return string.Empty;
        }

        public override void SetValue(ExpressionInfo value)
        {
            // Goes through the shadow property named "Value" instead of assigning the Value
            // property directly.
            SetShadowProperty("Value", value);
        }
        #endregion
    }
}

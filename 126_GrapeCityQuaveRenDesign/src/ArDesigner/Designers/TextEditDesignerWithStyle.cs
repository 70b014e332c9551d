/*
 * Extends the text edit designer for TextBox, Label and CheckBox controls with Style and ClassName
 * properties, each read from and written to whichever of the three types the designed control is.
 * Writing either property rebuilds the designer's Font from the control's font afterward.
 * PreFilterProperties exposes both properties only outside CodeDOM mode, and the wizard that is
 * created also depends on the control type.
 */
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.SectionReportModel;
using System.CodeDom;
using System.Collections;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
    /// <summary>
    /// TextEditDesigner designer with "Style" property.
    /// </summary>
    public sealed class TextEditDesignerWithStyle : TextEditDesigner
    {
        ///<summary>
        /// Gets whether the Font property is in internal style.
        /// true if the Font property is in internal style; otherwise, false.
        ///</summary>
        protected override bool RequiredFontInternalStyle
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the style applied to the control.
        /// </summary>
        [lp("PropertyStyleDescription")]
        [Category("Appearance")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        [Localizable(true)]
        public string Style
        {
            get
            {
                // Only TextBox, Label and CheckBox carry a Style here; any other control type
                // throws InvalidOperationException rather than returning a default.
                switch (Control)
                {
                    case TextBox textbox:
                        return textbox.Style;
                    case Label label:
                        return label.Style;
                    case CheckBox checkbox:
                        return checkbox.Style;
                    default:
                        throw new System.InvalidOperationException();
                }
            }
            set
            {
                // font stays null when the control is none of the three types, and FontWrapper is
                // then built from that null.
                Document.Drawing.Font font = null;
                switch (Control)
                {
                    case TextBox textbox:
                        textbox.Style = value;
                        font = textbox.Font;
                        break;
                    case Label label:
                        label.Style = value;
                        font = label.Font;
                        break;
                    case CheckBox checkbox:
                        checkbox.Style = value;
                        font = checkbox.Font;
                        break;
                }
                // The font is read after the style is assigned, so Font reflects the font the
                // control holds after the change.
                Font = new FontWrapper(font);
            }
        }

        /// <summary>
        /// Gets or sets the class applied to the control.
        /// </summary>
        [DefaultValue("Normal")]
        [TypeConverter(typeof(ReportClassNameConverter))]
        [lp("PropertyDescriptionClassName")]
        [Category("Appearance")]
        [Localizable(true)]
        [NotifyParentProperty(true)]
        public string ClassName
        {
            get
            {
                // Mirrors the Style getter: unsupported control types throw
                // InvalidOperationException.
                switch (Control)
                {
                    case TextBox textbox:
                        return textbox.ClassName;
                    case Label label:
                        return label.ClassName;
                    case CheckBox checkbox:
                        return checkbox.ClassName;
                    default:
                        throw new System.InvalidOperationException();
                }
            }
            set
            {
                // As in the Style setter, font stays null for a control of any other type.
                Document.Drawing.Font font = null;
                switch (Control)
                {
                    case TextBox textbox:
                        textbox.ClassName = value;
                        font = textbox.Font;
                        break;
                    case Label label:
                        label.ClassName = value;
                        font = label.Font;
                        break;
                    case CheckBox checkbox:
                        checkbox.ClassName = value;
                        font = checkbox.Font;
                        break;
                }
                // As with Style, Font is rebuilt after the class is assigned, so it shows the
                // control's font after the change.
                Font = new FontWrapper(font);
            }
        }

        ///<summary>
        /// Adjusts the set of properties the component exposes through a TypeDescriptor.
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            // Outside CodeDOM mode, the Style and ClassName descriptors are taken from this
            // designer's own properties and written into the set, replacing any entries under
            // those names; in CodeDOM mode the set from the base class is left unchanged.
            if (!IsCodeDOM)
            {
                PropertyDescriptorCollection propertyDescriptorCollection = TypeDescriptor.GetProperties(this);
                properties["Style"] = propertyDescriptorCollection["Style"];
                properties["ClassName"] = propertyDescriptorCollection["ClassName"];
            }
        }

        /// <summary>
        /// Label and TextBox share the text edit wizard and CheckBox gets its own wizard; any other
        /// control falls back to the base designer's wizard.
        /// </summary>
        internal override IWizardNavigator CreateWizardCore()
        {
            switch (Control)
            {
                case Label _:
                case TextBox _:
                    return TextEditWizard.CreateWizard(this);
                case CheckBox _:
                    return CheckBoxWizard.CreateWizard(this);
                default:
                    return base.CreateWizardCore();
            }
        }
    }
}

/*
 * Supplies design-time behaviour for section report controls in a component designer that caches
 * its component as an ARControl. New components get their Modifiers property set to Private. The
 * property grid shows Location and Size with custom converters, and the corner radius property
 * gets a converter chosen by control type. Shapes, subreports and pictures open their own wizards,
 * and input fields offer no designer verbs.
 */
using System;
using System.Collections;
using System.Drawing;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.SectionReportModel.Utility;
using GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Common.Types.Localization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ReportControlDesigner : SectionReportComponentDesigner
    {
        private ARControl _control;
        /// <summary>
        /// Casts Component lazily on first access. If the component is not an ARControl the field
        /// stays null, so the cast is tried again on each later access.
        /// </summary>
        internal ARControl Control => _control ?? (_control = Component as ARControl);

        protected static readonly Size AdornmentDimensions = new Size(6, 6);

        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);
            // The lookup ignores case. The null-conditional call means nothing is set when no
            // Modifiers property is registered for the component.
            var modifiersProp = TypeDescriptor.GetProperties(Component).Find("Modifiers", true);
            modifiersProp?.SetValue(Component, MemberAttributes.Private);
        }

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            // Sets the cache directly, replacing any value the lazy getter may have stored
            // earlier.
            _control = component as ARControl;
        }

        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);

            // A Line keeps the properties exactly as the base designer filtered them, so none of
            // the replacements below apply to it.
            if (Component is Line)
                return;

            // Location and Size stay visible in the grid with custom converters, but their values
            // are hidden from designer serialization.
            ControlDesignersImpl.ReplacePropertyAttributes(properties, "Location",
                new Attribute[]
                {
                    BrowsableAttribute.Yes,
                    new TypeConverterAttribute(typeof(LocationTypeConverter)),
                    new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)
                });
            ControlDesignersImpl.ReplacePropertyAttributes(properties, "Size",
                new Attribute[]
                {
                    BrowsableAttribute.Yes, new TypeConverterAttribute(typeof(SizeTypeConverter)),
                    new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)
                });

            // Shape and CrossSectionBox each return after replacing their own radius property.
            // Only other controls reach RoundingRadius. Shape uses the percent converter and
            // CrossSectionBox uses the point converter.
            if (Component is Shape)
            {
                ControlDesignersImpl.ReplacePropertyAttributes(properties, nameof(Shape.CornersRadius),
                    new Attribute[]
                    {
                        BrowsableAttribute.Yes,
                        new TypeConverterAttribute(typeof(CornersRadiusConverterPercent)),
                        new DesignerSerializationVisibilityAttribute(
                            DesignerSerializationVisibility.Visible)
                    });
                return;
            }

            if (Component is CrossSectionBox)
            {
                ControlDesignersImpl.ReplacePropertyAttributes(properties, nameof(CrossSectionBox.CornersRadius),
                    new Attribute[]
                    {
                        BrowsableAttribute.Yes,
                        new TypeConverterAttribute(typeof(CornersRadiusConverterPoint)),
                        new DesignerSerializationVisibilityAttribute(
                            DesignerSerializationVisibility.Visible)
                    });
                return;
            }

            ControlDesignersImpl.ReplacePropertyAttributes(properties, "RoundingRadius",
                new Attribute[]
                {
                    BrowsableAttribute.Yes, new TypeConverterAttribute(typeof(RoundingRadiusConverter)),
                    new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)
                });
        }

        internal override IWizardNavigator CreateWizardCore()
        {
            // The first matching type wins. Controls of any other type fall back to the base
            // wizard.
            if (Control as Shape != null)
                return SmartDialog.ShapeWizard.CreateWizard(this);

            if (Control is SubReport)
                return SmartDialog.SubReportWizard.CreateWizard(this);

            if (Control is Picture)
                return SmartDialog.PictureWizard.CreateWizard(this);

            return base.CreateWizardCore();
        }

        public override DesignerVerbCollection Verbs
        {
            get
            {
                // Returning null leaves input fields with no designer verbs. All other controls
                // get the base verbs.
                if (Control is InputField)
                    return null;
                else
                    return base.Verbs;
            }
        }
    }
}

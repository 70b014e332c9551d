/*
 * Common designer behavior for section report controls. A newly placed control gets its Modifiers
 * set to private. PreFilterProperties makes Location, Size and a corner-radius property browsable
 * with report-specific type converters, but it stops after the base step for Line.
 * CreateWizardCore picks a wizard by the control's runtime type. The Control property caches the
 * component cast to ARControl; Initialize also sets that cache.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
    /// <summary>
    /// Used for all report controls (except for a few)
    /// </summary>
    public class ReportControlDesigner : SectionReportComponentDesigner
    {
        private ARControl _control;
        /// <summary>
        /// Retrieve the control being designed in the form of an ARControl
        /// </summary>
        public ARControl Control
        {
            get
            {
                // When Component is not an ARControl, the cached value stays null, and the cast is
                // attempted again on each read.
                return _control ?? (_control = Component as ARControl);
            }
        }
        protected static readonly Size AdornmentDimensions = new Size(6, 6);

        /// <summary>
        /// Initialize the new control and set the control's Modifiers to Private
        /// </summary>
        /// <param name="defaultValues">IDictionary of defaultValues</param>
        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);
            // The property is found case-insensitively. If no Modifiers property exists, the step
            // is skipped.
            PropertyDescriptor prop = TypeDescriptor.GetProperties(Component).Find("Modifiers", true);
            if (prop != null)
            {
                prop.SetValue(Component, MemberAttributes.Private);
            }
        }

        /// <summary>
        /// Initializes the designer with the specified component.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            _control = component as ARControl;
        }

        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);

            // Line skips all of the replacements below; its own designer sets up X1, X2, Y1 and Y2
            // instead.
            if (Component is Line) { return; }

            // Location and Size are shown with report converters but marked Hidden for
            // serialization, so the code serializer does not write them.
            ControlDesignersImpl.ReplacePropertyAttributes(properties, "Location",
                new Attribute[]
                {
                    BrowsableAttribute.Yes,
                    new TypeConverterAttribute(typeof(TypeEditors.LocationTypeConverter)),
                    new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)
                });

            ControlDesignersImpl.ReplacePropertyAttributes(properties, "Size",
                new Attribute[]
                {
                    BrowsableAttribute.Yes,
                    new TypeConverterAttribute(typeof(TypeEditors.SizeTypeConverter)),
                    new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)
                });

            // Shape is tested first and gets a percent-based CornersRadius. CrossSectionBox gets a
            // point-based CornersRadius. Every other control instead exposes RoundingRadius with
            // the percent converter.
            if (Component is Shape)
            {
                ControlDesignersImpl.ReplacePropertyAttributes(properties, "CornersRadius",
                    new Attribute[]
                    {
                        BrowsableAttribute.Yes,
                        new TypeConverterAttribute(typeof(TypeEditors.CornersRadiusConverterPercent)),
                        new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)
                    });
            }
            else if (Component is CrossSectionBox)
            {
                ControlDesignersImpl.ReplacePropertyAttributes(properties, "CornersRadius",
                    new Attribute[]
                    {
                        BrowsableAttribute.Yes,
                        new TypeConverterAttribute(typeof(TypeEditors.CornersRadiusConverterPoint)),
                        new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)
                    });
            }
            else
            {
                ControlDesignersImpl.ReplacePropertyAttributes(properties, "RoundingRadius",
                    new Attribute[]
                    {
                        BrowsableAttribute.Yes,
                        new TypeConverterAttribute(typeof(TypeEditors.CornersRadiusConverterPercent)),
                        new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)
                    });
            }
        }

        /// <summary>
        /// Overrides the core method of wizard creation by creating a type-specific wizard, if exists.
        /// </summary>
        internal override IWizardNavigator CreateWizardCore()
        {
            // The first matching type wins. Controls that match none of these four types fall back
            // to the base wizard.
            if (Control is Shape)
                return ShapeWizard.CreateWizard(this);
            if (Control is ReportInfo)
                return ReportInfoWizard.CreateWizard(this);
            if (Control is SubReport)
                return SubReportWizard.CreateWizard(this);
            if (Control is Picture)
                return PictureWizard.CreateWizard(this);
            
            return base.CreateWizardCore();
        }
    }
}

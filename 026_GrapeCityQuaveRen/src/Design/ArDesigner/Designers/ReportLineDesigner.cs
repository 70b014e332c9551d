using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
    // ReSharper disable once InconsistentNaming
    internal class ReportLineDesigner : ReportControlDesigner
    {
        /// <summary>
        /// Not referenced by the shown code.
        /// </summary>
        private const int SmallestSize = 20;

        #region Properties
        /// <summary>
        /// Retrieve the control being designed in the form of a Line
        /// </summary>
        public Line Line
        {
            get
            {
                return Component as Line;
            }
        }
        #endregion

        #region Overridden Methods
        /// <summary>
        /// Override the given properties of the Underlying Line component
        /// </summary>
        /// <param name="properties"></param>
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);

            // Endpoint coordinates are exposed as floats and serialized visibly, unlike Location
            // and Size on other controls.
            string[] lineProperties = { "X1", "X2", "Y1", "Y2" };
            foreach (string property in lineProperties)
            {
                ControlDesignersImpl.ReplacePropertyAttributes(properties, property,
                    new Attribute[]
                    {
                        BrowsableAttribute.Yes,
                        new TypeConverterAttribute(typeof(TypeEditors.FloatTypeConverter)),
                        new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)
                    });
            }
        }

        /// <summary>
        /// Overrides the  core method of wizard creation by creating a type-specific wizard for line settings.
        /// </summary>
        internal override IWizardNavigator CreateWizardCore()
        {
            return LineWizard.CreateWizard(this);
        }

        #endregion

    }
}

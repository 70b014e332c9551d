/*
 * Builds the property-grid designers for an apply-parameters action. The action designer wraps its
 * Parameters collection in a designer collection, and that collection makes one item designer per
 * ApplyParameter. Each item designer shows the parameter's Name, Type and Value through type
 * converters. Name gets a fixed drop-down of the report parameter names, found through the
 * designer host. Editing follows IEditableObject, and only EndEdit does any work: it rejects a
 * parameter whose name is null or empty.
 */
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common
{
    /// <summary>
    /// Represents the designer for the <see cref="ApplyParametersAction"/> instance.
    /// </summary>
    internal class DesignApplyParametersAction : ItemDesignerBase<ApplyParametersAction>
    {
        /// <summary>
        /// Initialize a new instance of the <see cref="DesignApplyParametersAction"/>.
        /// </summary>
        public DesignApplyParametersAction(ApplyParametersAction component) : base(component)
        {
            if (component == null)
                throw new ArgumentNullException(nameof(component));
            // The Parameters property is get-only, so this designer collection is built once and
            // stays for the designer's lifetime.
            Parameters = new DesignApplyParametersCollection(component.Parameters);

            AddProperty(this, x => x.Parameters);
        }

        /// <summary>
        /// Gets the collection parameter designers.
        /// </summary>
        public DesignApplyParametersCollection Parameters { get; }
    }

    internal class DesignApplyParametersCollection : DesignCollection<ApplyParameter, DesignApplyParameter>
    {
        public DesignApplyParametersCollection(ApplyParametersCollection applyParameters)
        {
            Initialize(applyParameters);
        }

        public override DesignApplyParameter CreateDesigner(ApplyParameter item)
        {
            return new DesignApplyParameter(item);
        }
    }

    internal class DesignApplyParameter : ItemDesignerBase<ApplyParameter>, IEditableObject
    {
        public DesignApplyParameter(ApplyParameter component) : base(component)
        {
            ComponentProperty(x => x.Name, new TypeConverterAttribute(typeof(ApplyParameterNameTypeConverter)));
            ComponentProperty(x => x.Type, new TypeConverterAttribute(typeof(EnumConverter)));
            ComponentProperty(x => x.Value, new TypeConverterAttribute(typeof(Tools.StringExpressionInfoConverter)));
        }

        public void BeginEdit()
        {
        }

        /// <summary>
        /// BeginEdit and CancelEdit are empty, so there is no snapshot to roll back. This check is
        /// the only rule applied on commit, and an empty name raises an Exception with a message
        /// taken from the resources.
        /// </summary>
        public void EndEdit()
        {
            if (string.IsNullOrEmpty(Component.Name))
                throw new Exception(Resources.Ddr.Resources.DesignApplyParameter_EndEdit_Parameter_name_cannot_be_empty_);
        }

        public void CancelEdit()
        {
        }

        private class ApplyParameterNameTypeConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                var report = GetReportFromContext(context);
                // Names come out in the report's parameter order and are copied to an array, so
                // the list shows the report as it is at the time of the call.
                var applyParameters = report.ReportParameters.Select(x => x.Name);
                return new StandardValuesCollection(applyParameters.ToArray());
            }

            /// <summary>
            /// Because the standard values are exclusive, the name can only be one of the listed
            /// report parameters, not free text.
            /// </summary>
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => true;

            private static Report GetReportFromContext(ITypeDescriptorContext context)
            {
                var host = typeof(IDesignerHost).GetServiceFromTypeDescriptorContext(context) as IDesignerHost;

                return host.GetReportFromServiceProvider();
            }
        }
    }
}

/*
 * Builds the design-time metadata table for the Silverlight viewer controls. RegisterMetadata
 * exposes the table, and each read of its AttributeTable property constructs a new builder. That
 * builder's constructor registers every callback, and only then does CreateTable turn them into
 * the table. The Viewer control is kept in the toolbox, and two of its properties get a category
 * and a description. A fixed list of internal viewer parts is hidden from the toolbox.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Metadata;

namespace GrapeCity.QuaveRen.Design
{
    using System.Linq;
    using System.Linq.Expressions;

    using GrapeCity.QuaveRen.Controls;
    using GrapeCity.QuaveRen.Framework.Implementation;
    using GrapeCity.QuaveRen.View;
    using GrapeCity.QuaveRen.Viewer.Silverlight;

    using Microsoft.Windows.Design.Interaction;

    class RegisterMetadata : IProvideAttributeTable
    {
        public AttributeTable AttributeTable
        {
            get
            {
                // A new builder is created on every read, so the constructor's registrations run
                // again and a separate table is returned each time.
                SilverlightControlsAttributeTableBuilder builder = new SilverlightControlsAttributeTableBuilder();
                return builder.CreateTable();
            }
        }
    }

    /// <summary>
    /// Defines design-time attributes for rendering silverlight viewer components properly.
    /// </summary>
    class SilverlightControlsAttributeTableBuilder : AttributeTableBuilder
    {
        public SilverlightControlsAttributeTableBuilder()
        {
            // Each callback passed to AddCallback runs later, when the designer asks for metadata
            // of that type.
            AddViewerAttributes();
            
            // Disable builtin viewer components to be droppable from design-time toolboc.
            Type[] nonDroppableBaseTypes = new[]
            {
                typeof(AdvancedTextBlock),
                typeof(AnnotationView),
                typeof(BooleanParameterEditor),
                typeof(DateParameterEditor),
                typeof(DockPanel),
                typeof(DockPanel),
                typeof(DockSplitter),
                typeof(ErrorPanel),
                typeof(FlowPanel),
                typeof(LayoutTransformer),
                typeof(ListParameterEditor),
                typeof(MainToolbar),
                typeof(MultilineParameterEditor),
                typeof(MultipageSelectorButton),
                typeof(MultipageSelectorItem),
                typeof(MultipageSelectorPane),
                typeof(MultiPageView),
                typeof(MultivalueParameterEditor),
                typeof(ParagraphEnd),
                typeof(ParametersPane),
                typeof(ReportViewer),
                typeof(SearchPanel),
                typeof(Tab),
                typeof(TextBoxParameterEditor),
                typeof(TocPanel),
                typeof(VirtualizingWrapPanel),
                typeof(WrapPanel),
                typeof(ZoomView),
                typeof(LoadingReportBanner),
                typeof(SnapToPixel),
            };

            // Each listed type gets its own callback, which marks it ToolboxBrowsableAttribute.No
            // so it cannot be picked from the toolbox.
            foreach (var type in nonDroppableBaseTypes)
            {
                AddCallback(type, b => b.AddCustomAttributes(ToolboxBrowsableAttribute.No));
            }
        }

        private void AddViewerAttributes()
        {
            AddCallback(typeof(Viewer), b =>
            {
                // Viewer is present in toolbox and droppable
                b.AddCustomAttributes(ToolboxBrowsableAttribute.Yes);

                // Property names come from lambdas rather than string literals, so renaming a
                // Viewer property breaks compilation here instead of silently dropping the
                // attribute.
                b.AddCustomAttributes(
                    GetMemberName<Viewer>(x => x.ReportServiceUri), 
                    new CategoryAttribute("Connection"), new DescriptionAttribute("Endpoint address to web service."));

                b.AddCustomAttributes(
                    GetMemberName<Viewer>(x => x.PdfPrint), 
                    new CategoryAttribute("Behavior"), new DescriptionAttribute("Specify default viewer printing behavior."));
            });
        }

        /// <summary>
        /// Returns the name of the member read by the lambda, for example "ReportServiceUri" for x
        /// =&gt; x.ReportServiceUri.
        /// </summary>
        private static string GetMemberName<T>(Expression<Func<T, object>> expression)
        {
            Expression body = expression.Body;
            // A value-typed member is boxed to object, so its body is a Convert UnaryExpression
            // wrapping the member access. Any other shape throws InvalidCastException.
            MemberExpression memberExpression = (body as MemberExpression) ?? (MemberExpression)((UnaryExpression)body).Operand;
            return memberExpression.Member.Name;
        }
    }
}

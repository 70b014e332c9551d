/*
 * Shows an aggregate encoding of a chart report item in the property grid. The constructor
 * registers the Aggregate and Action properties and wraps the encoding's field items in a
 * DesignExpressionCollection shown as Values. The prefix string both labels those value items and
 * is parsed into a LegendType. The nested Action editor finds the current designer through
 * PropertyItemProvider and passes that legend type to the parent's Edit command.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal class AggregateEncodingDesigner : ItemDesignerBase<AggregateEncoding>, IReportItemChild
    {
        /// <summary>
        /// Parsed from the constructor prefix; if no LegendType member matches, it keeps the enum's
        /// default value because the TryParse result is not checked.
        /// </summary>
        private LegendType _type;

        public ReportItem Parent { get; }

        public DesignExpressionCollection Values { get; }
        public AggregateEncodingDesigner(AggregateEncoding component, ReportItem parent, string prefix) : base(component)
        {
            Parent = parent;
            // Case-insensitive, so a prefix of "color" or "Color" matches a member named Color if
            // LegendType has one.
            Enum.TryParse(prefix, true, out _type);
            ComponentProperty(x => x.Aggregate, new DefaultValueAttribute(AggregateType.None));
            ComponentProperty(x => x.Action, Categories.Common, new EditorAttribute(typeof(AggregateEncodingActionUITypeEditor), typeof(UITypeEditor)), new TypeConverterAttribute(typeof(ActionRootConverter)));
            // Built over component.Field.Items with the same prefix, so the Values editor and
            // ToString read the same item list.
            Values = new DesignExpressionCollection(component.Field.Items, Parent, prefix);
            AddProperty(this, x => x.Values, new EditorAttribute(typeof(ExpressionCollectionListUITypeEditor), typeof(UITypeEditor)));
        }

        public override string ToString()
        {
            // Returns an empty label when there are no items, instead of calling DisplayName on an
            // empty list.
            return Component.Field.Items.Count <= 0 ? string.Empty : Component.Field.Items.DisplayName();
        }

        [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "The lifetime of this type will be managed by the .NET framework")]
        [SuppressMessage("Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "framework uses this name")]
        private class AggregateEncodingActionUITypeEditor : UITypeEditor
        {
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                return UITypeEditorEditStyle.Modal;
            }

            /// <summary>
            /// Opens a modal edit only when the grid instance is a component; any other context
            /// falls back to the base editor.
            /// </summary>
            public override object? EditValue(ITypeDescriptorContext? context, IServiceProvider provider, object? value)
            {
                if (context?.Instance is System.ComponentModel.IComponent)
                {
                    var propertyItemProvider = PropertyItemProvider.Create((System.ComponentModel.IComponent)context.Instance);
                    // The command needs this designer's Parent and legend type, so any other
                    // current component is an error.
                    if (!(propertyItemProvider.CurrentComponent is AggregateEncodingDesigner designer))
                        throw new Exception("Invalid current component.");

                    // Runs Edit on the parent chart, limited to this encoding's legend type; the
                    // command's out result is discarded.
                    propertyItemProvider.ExecuteCommand(DvBoxMenuItemCommand.Edit, designer.Parent, new[] { designer._type }, out _);
                    // Returns the edited ReportItem's Action; for any other component the incoming
                    // value is returned unchanged.
                    if (context.Instance is ReportItem reportItem)
                        return reportItem.Action;
                    return value;
                }
                return base.EditValue(context, provider, value);
            }
        }
    }
}

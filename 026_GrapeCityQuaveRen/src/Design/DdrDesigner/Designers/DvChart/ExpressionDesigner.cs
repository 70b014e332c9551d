/*
 * Exposes one expression of a list for grid editing. A changed value is written back into the list
 * at the position taken from the designer's site name. Until the designer is sited, or when the
 * name has no dot, only the local value changes.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    using static GrapeCity.QuaveRen.Rendering.Components.DV.ExpressionInfoExtensions;
    internal sealed class ExpressionDesigner : ItemDesignerBase, IItemDesigner<ExpressionInfo>, IReportItemChild
    {
        private readonly ExpressionInfoCollection _expressions;

        public ExpressionDesigner(ExpressionInfoCollection expressions, ExpressionInfo expression, ReportItem parent)
        {
            Parent = parent;
            _expressions = expressions;
            Component = expression;
            ExpressionProperty = this.AddProperty(
                this,
                x => x.Expression,
                new TypeConverterAttribute(typeof(FieldsListStringExpressionInfoConverter)));
        }

        public PropertyDescriptor ExpressionProperty { get; }

        public ReportItem Parent { get; }

        /// <summary>
        /// Replaced rather than mutated on each edit.
        /// </summary>
        [Browsable(false)]
        public ExpressionInfo Component { get; private set; }

        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo Expression
        {
            get => Component;
            set
            {
                if (Equals(Component, value))
                {
                    return;
                }

                Component = value;
                // Component is updated before Index is read, so the local value changes even when
                // the list write is skipped.
                int indexVal = Index;
                if (indexVal >= 0)
                {
                    _expressions[indexVal] = value;
                }
            }
        }

        private int Index
        {
            get
            {
                if (Site == null)
                {
                    return -1;
                }

                // The text after the last dot is the list position: a site named Values.3 writes
                // slot 3.
                int pos = Site.Name.LastIndexOf('.');
                if (pos < 0)
                {
                    return -1;
                }

                return int.Parse(Site.Name.Substring(pos + 1));
            }
        }

        public override string ToString()
        {
            return Component.GetDisplayName();
        }
    }
}

/*
 * Edits one expression of an expression list in the property grid. Changes are written back to
 * that list at the position taken from the designer's site name.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rendering.Components.DV;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal sealed class ExpressionDesigner : ItemDesignerBase, IItemDesigner<ExpressionInfo>, IReportItemChild
    {
        private readonly ExpressionInfoCollection _expressions;

        public PropertyDescriptor ExpressionProperty { get; }

        public ReportItem Parent { get; }

        public ExpressionDesigner(ExpressionInfoCollection expressions, ExpressionInfo expression, ReportItem parent)
        {
            Parent = parent;
            _expressions = expressions;
            Component = expression;
            ExpressionProperty = this.AddProperty(x => x.Expression, new TypeConverterAttribute(typeof(FieldsListStringExpressionInfoConverter)));
        }

        /// <summary>
        /// The position is the number after the last dot of the site name, so a.b.3 gives 3. An
        /// unsited designer or a name without a dot gives -1, and a non-numeric tail throws.
        /// </summary>
        private int Index
        {
            get
            {
                if (Site == null)
                    return -1;

                var pointIndexPos = Site.Name.LastIndexOf('.');
                return pointIndexPos < 0 ? -1 : Int32.Parse(Site.Name.Substring(pointIndexPos + 1));
            }
        }

        [Browsable(false)]
        public ExpressionInfo Component { get; private set; }

        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo Expression
        {
            get
            {
                return Component;
            }
            set
            {
                // An equal value is ignored, leaving the list untouched.
                if (Equals(Component, value))
                    return;
                Component = value;
                // Without a usable position, only this designer's copy changes and the list keeps
                // the old expression.
                var ix = Index;
                if (ix >= 0)
                    _expressions[ix] = value;
            }
        }

        public override string ToString()
        {
            return Component.GetDisplayName();
        }
    }
}

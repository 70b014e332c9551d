/*
 * Wraps a list of chart expressions as an editable designer collection, with one
 * ExpressionDesigner per expression that writes back into that same list. New items are named from
 * the collection's prefix and from every expression already used by the plot's encodings. AddItem
 * lets code outside the editor add an item and register its designer with the host container.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rendering.Components.DV;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.ComponentModel.Design;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal sealed class DesignExpressionCollection : DesignCollection<ExpressionInfo, ExpressionDesigner>
    {
        private readonly ExpressionInfoCollection _expressions;
        private readonly ReportItem _parent;

        internal DesignExpressionCollection(ExpressionInfoCollection expressions, ReportItem parent, string prefix = null) : base(prefix)
        {
            _expressions = expressions ?? throw new ArgumentNullException(nameof(expressions));
            _parent = parent;
            Initialize(expressions);
        }

        protected override ExpressionInfo CreateItem(Type type)
        {
            var expressions = GetExpressions();
            return ExpressionInfo.FromString(PlotEncodingsDesigner.GetNextItemName(((IDesignCollectionInternal)this).Prefix, expressions));
        }

        public override ExpressionDesigner CreateDesigner(ExpressionInfo item)
        {
            return new ExpressionDesigner(_expressions, item, _parent);
        }

        public void AddItem(ExpressionInfo item, IDesignerHost designerHost)
        {
            var designer = CreateDesigner(item);
            AddWithNotify(designer);
            designerHost.Container.Add(designer);
        }

        public override string ToString()
        {
            return _expressions.DisplayName();
        }

        private IEnumerable<ExpressionInfo> GetExpressions()
        {
            // The plot index is the third dot-separated part of this collection's site name, so a
            // name like a.b.2 reads Plots[2]. The parent must be a Chart, and the collection must
            // be sited.
            var index = Int32.Parse((Site.Name.Split('.')[2]));
            return (_parent as GrapeCity.QuaveRen.PageReportModel.DV.Chart).Plots[index].Encodings.GetExpressions();
        }
    }
}

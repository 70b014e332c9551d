/*
 * Wraps an expression list as an editable designer collection, with one ExpressionDesigner per
 * expression that writes its edits back into the same list. A new item's name is built from the
 * prefix and every expression of the plot that the collection's site name points to. AddItem also
 * puts the new designer into the host container.
 */
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    using Chart = GrapeCity.QuaveRen.PageReportModel.DV.Chart;
    internal sealed class DesignExpressionCollection : DesignCollection<ExpressionInfo, ExpressionDesigner>
    {
        private readonly ExpressionInfoCollection _expressions;
        private readonly ReportItem _parent;

        internal DesignExpressionCollection(ExpressionInfoCollection expressions, ReportItem parent, string prefix = null)
            : base(prefix)
        {
            _expressions = expressions ?? throw new ArgumentNullException(nameof(expressions));
            _parent = parent;
            Initialize(expressions);
        }

        protected override ExpressionInfo CreateItem(Type type)
        {
            // The plot's full set of encoding expressions is passed in, not only this list's.
            return ExpressionInfo.FromString(PlotEncodingsDesigner.GetNextItemName(((IDesignCollectionInternal)this).Prefix, GetExpressions()));
        }

        public override ExpressionDesigner CreateDesigner(ExpressionInfo item)
        {
            return new ExpressionDesigner(_expressions, item, _parent);
        }

        public void AddItem(ExpressionInfo item, IDesignerHost designerHost)
        {
            var designer = CreateDesigner(item);
            // Adding the designer to the container gives it a site, and ExpressionDesigner reads
            // its list position from that site's name.
            AddWithNotify(designer);
            designerHost.Container.Add(designer);
        }

        public override string ToString()
        {
            return _expressions.DisplayName();
        }

        private IEnumerable<ExpressionInfo> GetExpressions()
        {
            // The third dot-separated part of the site name is the plot index: a site named a.b.2
            // reads plot 2 of the parent chart.
            int index = int.Parse(Site.Name.Split('.')[2]);
            var chart = _parent as Chart;
            return chart.Plots[index].Encodings.GetExpressions();
        }
    }
}

/*
 * Parameter manager for a document snapshot: it wraps the report definition's parameters directly,
 * with no dependency linking, cycle check or validation, and builds an evaluation context over
 * them. Query-change tracking, query validation and data refresh are all no-ops here.
 */
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters
{
    internal sealed class SnapshotReportParametersManager : IReportParametersManager
    {
        public IReportParametersProvider ParametersProvider { get; private set; }

        public IEvaluationContext EvaluationContext { get; private set; }

        /// <summary>
        /// Always reads false, and the setter discards the value.
        /// </summary>
        public bool IsQueryParametersChanged
        {
            get { return false; }
            set { }
        }

        public SnapshotReportParametersManager(PageDocument pageDocument)
        {
            var parameterInfo = new SnapshotReportParameterInfo();
            ParametersProvider = new SnapshotReportParametersProvider(pageDocument.PageReport, parameterInfo);
            // Needs ParametersProvider already assigned, because the context is built over its
            // Parameters collection.
            EvaluationContext = ReportEval.MakeContext(pageDocument.PageReport,
                new Parameters(ParametersProvider.Parameters));
        }

        public void ValidateQueryParameters()
        {
        }

        public void RefreshParameterData()
        {
        }

        internal sealed class SnapshotReportParametersProvider : IReportParametersProvider
        {
            public ParameterCollection Parameters { get; private set; }

            public SnapshotReportParametersProvider(PageReport pageReport, IParameterInfo parameterInfo)
            {
                // Unlike ReportParametersProvider, the collection is filled eagerly in the
                // constructor.
                Parameters = new ParameterCollection();
                foreach (var rdlReportParameter in pageReport.Report.ReportParameters)
                    Parameters.Add(new Parameter(rdlReportParameter, parameterInfo));
            }
        }

        /// <summary>
        /// Its callbacks do nothing, so parameter notifications about query changes or value
        /// resolution are ignored.
        /// </summary>
        private sealed class SnapshotReportParameterInfo : IParameterInfo
        {
            public void QueryParameterChanged()
            {
            }

            public void ResolveParameterValues(Parameter parameter)
            {
            }
        }
    }
}

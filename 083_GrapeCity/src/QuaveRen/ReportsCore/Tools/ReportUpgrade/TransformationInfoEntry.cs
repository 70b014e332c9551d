/*
 * One transformation record: a name with its source and result type, returned in arrays by
 * TransformReportItems.
 */
namespace GrapeCity.QuaveRen.ReportsCore.Tools.ReportUpgrade
{
    public struct TransformationInfoEntry
    {
        public string Name { get; set; }

        public string SourceType { get; set; }

        public string ResultType { get; set; }
    }
}

/*
 * Answers page queries with one fixed value, the report's start page number, which is read once
 * when the service is built. Every number and count query returns that value as valid, and the
 * per-item query always returns Invalid.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using System;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class PageInformationService : IPageInformationService
    {
        private readonly int startPageNumber;

        /// <summary>
        /// A null IReport falls back to 1, so a service built without a report numbers from 1.
        /// </summary>
        public PageInformationService(IReport report)
        {
            startPageNumber = report?.StartPageNumber ?? 1;
        }

        /// <summary>
        /// Unlike the IReport overload, a null Report throws ArgumentNullException instead of
        /// falling back to a default.
        /// </summary>
        public PageInformationService(Report report)
        {
            if (report != null)
            {
                startPageNumber = report.StartPageNumber;
                return;
            }
            throw new ArgumentNullException("report");
        }

        public PageInfoResult GetPageNumber()
        {
            return new PageInfoResult(startPageNumber, PageInfoStatus.Valid, hasValue: true);
        }

        /// <summary>
        /// Returns the same start page number as GetPageNumber, so with StartPageNumber 5 both give
        /// 5.
        /// </summary>
        public PageInfoResult GetPageCount()
        {
            return new PageInfoResult(startPageNumber, PageInfoStatus.Valid, hasValue: true);
        }

        public PageInfoResult GetReportItemsOnCurrentPage(string reportItemName)
        {
            return PageInfoResult.Invalid;
        }

        /// <summary>
        /// The section and cumulative queries call the two methods above, so all four share the one
        /// stored value.
        /// </summary>
        public PageInfoResult GetPageNumberInSection()
        {
            return GetPageNumber();
        }

        public PageInfoResult GetPageCountInSection()
        {
            return GetPageCount();
        }

        public PageInfoResult GetCumulativePageNumber()
        {
            return GetPageNumber();
        }

        public PageInfoResult GetCumulativePageCount()
        {
            return GetPageCount();
        }
    }
}

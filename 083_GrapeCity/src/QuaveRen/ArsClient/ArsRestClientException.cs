using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.ArsClient.Client;

namespace GrapeCity.QuaveRen.ArsClient
{
	/// <summary>
	/// Base exception for errors reported by a server
	/// </summary>
	public class ArsRestClientException : Exception
	{

		/// <summary>
		/// Return an error type reported by a server 
		/// </summary>
		public string ErrorType
		{
			get;
			private set;
		}

		/// <summary>
		/// Return an error code reported by a server
		/// </summary>
		public string ErrorCode
		{
			get;
			private set;
		}

		internal ArsRestClientException(string message, string errorType, Exception innerException, string errorCode = null)
			: base(message, innerException)
		{
			this.ErrorType = errorType;
			this.ErrorCode = errorCode;
		}

		internal ArsRestClientException(string message, string errorType, string errorCode = null)
			: base(message)
		{
			this.ErrorType = errorType;
			this.ErrorCode = errorCode;
		}

	}

	/// <summary>
	/// Exception that indicates that the requested document (collection element with the specified id) was not found in the collection
	/// </summary>
	public sealed class DocumentNotFoundException : ArsRestClientException
	{
		/// <summary>
		/// Gets the name of collection where the document was requested
		/// </summary>
		public string Collection { get; private set; }

		/// <summary>
		/// Gets the id of requested document
		/// </summary>
		public string DocumentId { get; private set; }

		internal DocumentNotFoundException(string message, string collection, string id)
			: base(message, "DocumentNotFound", (string)null)
		{
			this.Collection = collection;
			this.DocumentId = id;
		}
	}

	/// <summary>
	/// Exception that indicates that the request received by a server was incorrect
	/// </summary>
	public sealed class ValidationErrorException : ArsRestClientException
	{
		/// <summary>
		/// List of incorrect request parameters, that caused this exception
		/// </summary>
		public List<string> Parameters { get; private set; }

		internal ValidationErrorException(string message, string errorType, List<string> parameters) 
			: base(message, errorType, (string)null)
		{
			this.Parameters = parameters;
		}
	}

	/// <summary>
	/// Thrown when authorization failed
	/// </summary>
	public sealed class AccessDeniedException : ArsRestClientException
	{
		internal AccessDeniedException(string message) 
			: base(message, "AccessDenied", (string)null)
		{
		}
	}

	public static class ArsRestClientExtensions
	{
		/// <summary>
		/// Copies the downloaded content onto the given document; a null document raises
		/// ArgumentException rather than ArgumentNullException.
		/// </summary>
		public static void GetDocumentContent<T>(this ArsRestClient arsRestClient, T document) where T : ArsDocument
		{
            if (document == null)
            {
                throw new ArgumentException("Document can't be null");
            }
			document.Content = arsRestClient.GetDocumentContent<T>(document.Id);
		}

        /// <summary>
        /// Download a report content
        /// </summary>
        public static void DownloadReportContent(this ArsRestClient arsRestClient, ArsReport report)
        {
            if (report == null)
                throw new ArgumentException("Report can't be null");

            // Passes the report's own version so the content matches the revision the caller
            // holds, not necessarily the latest one.
            report.Content = arsRestClient.GetDocumentContent<ArsReport>(report.Id, report.Version);
        }

        public static ArsReport[] GetRootReportList(this ArsRestClient arsRestClient, ArsJsonSelector.FilterFlags filterFlags, ArsReportType[] filter)
		{
            var arsReportsFilter = ConvertFilter(filter);
            return arsRestClient.GetDocuments<ArsReport>(ArsQuery.ReportQuery(null, arsReportsFilter, filterFlags));
        }

        /// <summary>
        /// Turns report types into the numeric strings the query expects; a null or empty filter
        /// means both section and page reports, so callers never send an empty type list.
        /// </summary>
        private static string[] ConvertFilter(ArsReportType[] filter)
        {
            if (filter == null || filter.Length == 0)
            {
                filter = new[] { ArsReportType.SectionReport, ArsReportType.PageReport };
            }

            // Each enum value goes through its byte value in invariant culture, so a type stored
            // as 2 becomes "2" whatever the user's locale.
            return filter.Select(s =>
                ((byte)s).ToString(CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>
        /// Throws NullReferenceException when tag is null, because tag.Id is read without a check.
        /// </summary>
        public static ArsReport[] GetTagReportList(this ArsRestClient arsRestClient, ArsTag tag, ArsJsonSelector.FilterFlags filterFlags, ArsReportType[] filter)
		{
            var arsReportsFilter = ConvertFilter(filter);
			return arsRestClient.GetDocuments<ArsReport>(ArsQuery.ReportQuery(tag.Id, arsReportsFilter, filterFlags));
		}

        /// <summary>
        /// With a tag, the whole tag list is fetched and matched by exact, case-sensitive name on
        /// the client; without one, the server filters by name and the first hit is returned. Null
        /// comes back when nothing matches.
        /// </summary>
        public static ArsReport GetReportByName(this ArsRestClient arsRestClient, ArsTag tag, string name, ArsReportType[] filter)
		{
            if (tag != null)
            {
                return GetTagReportList(arsRestClient, tag, null, filter).FirstOrDefault(x => x.Name == name);
            }
            var arsReportsFilter = ConvertFilter(filter);
            string requestQuery = ArsQuery.ReportByNameQuery(name, arsReportsFilter);
            return arsRestClient.GetDocuments<ArsReport>(requestQuery).FirstOrDefault();
		}
	}
}

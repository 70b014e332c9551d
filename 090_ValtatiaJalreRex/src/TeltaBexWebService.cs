/*
 * Wraps a REST service's query endpoints for products, lots, cartons and orders. Each call builds
 * a parameter list that starts with the stored API key, adds dates formatted with the shared
 * format constants plus any optional filters, and sends a GET to a fixed relative path through the
 * one shared requestor, which deserializes the reply into a list of the matching JD type. Each
 * endpoint has a synchronous and an async form. Several of them replace a single placeholder row
 * with an empty list. The base URI lives in the requestor, and the key is read from ApiKey when
 * each call runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Valtatia.RestLib;

namespace Valtatia.JalreRex {
    public partial class TeltaBexWebService {
        #region Constructors and restlib property
        /// <summary>
        /// Creates the requestor without setting its base URI, so any server address must come from
        /// the BaseUri property.
        /// </summary>
        public TeltaBexWebService() {
            m_rrRequestor = new RestfulRequestor();
        }

        public TeltaBexWebService(Uri uBaseUri) {
            m_rrRequestor = new RestfulRequestor();
            m_rrRequestor.BaseUri = uBaseUri;
        }

        public TeltaBexWebService(Uri uBaseUri, string strApiKey) {
            m_rrRequestor = new RestfulRequestor();
            m_rrRequestor.BaseUri = uBaseUri;
            this.ApiKey = strApiKey;
        }

        /// <summary>
        /// Builds the base URI with the http scheme from host and port. No key is set here, so
        /// queries send whatever ApiKey holds, which stays null until it is assigned.
        /// </summary>
        public TeltaBexWebService(string strServer, int intPort) {
            m_rrRequestor = new RestfulRequestor();
            UriBuilder ubBuilder = new UriBuilder("http", strServer, intPort);
            m_rrRequestor.BaseUri = ubBuilder.Uri;
        }

        /// <summary>
        /// Builds the same http base URI as the two-argument form, plus the key that every query
        /// sends as its APIKey parameter.
        /// </summary>
        public TeltaBexWebService(string strServer, int intPort, string strApiKey) {
            m_rrRequestor = new RestfulRequestor();
            UriBuilder ubBuilder = new UriBuilder("http", strServer, intPort);
            m_rrRequestor.BaseUri = ubBuilder.Uri;
            this.ApiKey = strApiKey;
        }

        /// <summary>
        /// Reads and writes the requestor's own BaseUri, so a change affects every later call made
        /// by this instance.
        /// </summary>
        public Uri BaseUri {
            get {
                return m_rrRequestor.BaseUri;
            }
            set {
                m_rrRequestor.BaseUri = value;
            }
        }

        public string ApiKey { 
            get {
                return _ApiKey;
            }
            set {
                _ApiKey = value;
            }
        }
        #endregion

        #region API calls
        /// <summary>
        /// Only the date part of dLastModified is sent, as yyyy-MM-dd under dateFrom. A null date
        /// leaves the filter out. The list is returned as deserialized, with no placeholder-row
        /// check.
        /// </summary>
        public List<JDProduct> QueryProdSpecs(DateTime? dLastModified = null) {
            var lstParams = new List<Param>() { new Param("APIKey", this.ApiKey) };
            if (dLastModified != null) lstParams.Add(new Param("dateFrom", dLastModified.Value.Date.ToString(DATE_FORMAT)));
            return m_rrRequestor.ExecuteGet<List<JDProduct>>(@"api/queryprodspecs/", lstParams.ToArray());
        }

        /// <summary>
        /// Sends the date part under last_modified and, when given, the packaging flag as a bool
        /// value handed straight to Param. Null arguments add no parameter.
        /// </summary>
        public async Task<List<JDProduct>> QueryProdSpecsAsync(DateTime? dLastModified = null, bool? blnPackaging = null) {
            var lstParams = new List<Param>() { new Param("APIKey", this.ApiKey) };
            if (dLastModified != null) lstParams.Add(new Param("last_modified", dLastModified.Value.Date.ToString(DATE_FORMAT)));
            if (blnPackaging != null) lstParams.Add(new Param("packaging", blnPackaging.Value));
            return await m_rrRequestor.ExecuteGetAsync<List<JDProduct>>(@"api/queryprodspecs/", lstParams.ToArray());
        }

        /// <summary>
        /// Both bounds are cut to whole days, so any time of day passed in is ignored.
        /// </summary>
        public List<JDLot> QueryLotBodies(DateTime dDateFrom, DateTime dDateTo) {
            var lstParams = new List<Param>() { new Param("APIKey", this.ApiKey), new Param("dateFrom", dDateFrom.Date.ToString(DATE_FORMAT)), new Param("dateTo", dDateTo.Date.ToString(DATE_FORMAT)) };
            return m_rrRequestor.ExecuteGet<List<JDLot>>(@"api/querylotbodies/", lstParams.ToArray());
        }

        public async Task<List<JDLot>> QueryLotBodiesAsync(DateTime dDateFrom, DateTime dDateTo) {
            var lstParams = new List<Param>() { new Param("APIKey", this.ApiKey), new Param("dateFrom", dDateFrom.Date.ToString(DATE_FORMAT)), new Param("dateTo", dDateTo.Date.ToString(DATE_FORMAT)) };
            var results = await m_rrRequestor.ExecuteGetAsync<List<JDLot>>(@"api/querylotbodies/", lstParams.ToArray());
            // A single row whose LotNo is "0Rows" is treated as no data and cleared, so callers
            // get an empty list.
            if (results.Count == 1 && results[0].LotNo == "0Rows") results.Clear();
            return results;
        }

        /// <summary>
        /// Produced is the default and adds no parameter. Other members are sent by name.
        /// </summary>
        public enum Owned { Produced = 0, Purchased = 1, Owned = 2 };
        public List<JDCarton> QueryCartons(DateTime dDateTimeFrom, DateTime dDateTimeTo, bool? blnActions = null, bool? blnPackaging = null, Owned oOwned = Owned.Produced) {
            List<JDCarton> lstResults;
            // Times are kept to the second with no time-zone part, so the DateTime's Kind is not
            // conveyed.
            var lstParams = new List<Param>() { new Param("APIKey", this.ApiKey), new Param("dateFrom", dDateTimeFrom.ToString(DATE_TIME_FORMAT)), new Param("dateTo", dDateTimeTo.ToString(DATE_TIME_FORMAT)) };
            if (blnActions != null) {
                // Written as lowercase literals rather than bool.ToString, which would give True
                // or False.
                lstParams.Add(new Param("actions", blnActions.Value ? "true" : "false"));
            }
            if (blnPackaging != null) lstParams.Add(new Param("packaging", blnPackaging.Value? "true" : "false"));
            // Non-default ownership sends the enum member name; for example, Owned.Purchased sends
            // Purchased.
            if(oOwned != Owned.Produced) lstParams.Add(new Param("actions", oOwned.ToString()));
            lstResults = m_rrRequestor.ExecuteGet<List<JDCarton>>(@"api/querycartons/", lstParams.ToArray());
            // One row with ProductID "No Rows Found" is treated as no data. Any other single row,
            // or several rows, are returned unchanged.
            if(lstResults.Count == 1 && lstResults[0].ProductID == "No Rows Found") lstResults.Clear();
            return lstResults;
        }

        /// <summary>
        /// Builds the same parameters as QueryCartons and applies the same single-row empty check
        /// after awaiting the GET.
        /// </summary>
        public async Task<List<JDCarton>> QueryCartonsAsync(DateTime dDateTimeFrom, DateTime dDateTimeTo, bool? blnActions = null, bool? blnPackaging = null, Owned oOwned = Owned.Produced) {
            var lstParams = new List<Param>() { new Param("APIKey", this.ApiKey), new Param("dateFrom", dDateTimeFrom.ToString(DATE_TIME_FORMAT)), new Param("dateTo", dDateTimeTo.ToString(DATE_TIME_FORMAT)) };
            if (blnActions != null) lstParams.Add(new Param("actions", blnActions.Value? "true" : "false"));
            if (blnPackaging != null) lstParams.Add(new Param("packaging", blnPackaging.Value ? "true" : "false"));
            if (oOwned != Owned.Produced) lstParams.Add(new Param("actions", oOwned.ToString()));
            var results = await m_rrRequestor.ExecuteGetAsync<List<JDCarton>>(@"api/querycartons/", lstParams.ToArray());
            if (results.Count == 1 && results[0].ProductID == "No Rows Found") results.Clear();
            return results;
        }

        public List<JDOrder> QueryOrders(DateTime dDateTimeFrom, DateTime dDateTimeTo) {
            var lstParams = new List<Param>() { new Param("APIKey", this.ApiKey), new Param("dateFrom", dDateTimeFrom.ToString(DATE_TIME_FORMAT)), new Param("dateTo", dDateTimeTo.ToString(DATE_TIME_FORMAT)) };
            var lstResults = m_rrRequestor.ExecuteGet<List<JDOrder>>(@"api/queryorders/", lstParams.ToArray());
            // Clears the list only for exactly one row whose nullable OrderNo holds zero. The
            // nested checks avoid reading Value when OrderNo is null.
            if (lstResults.Count == 1) { if (lstResults[0].OrderNo != null) if (lstResults[0].OrderNo.Value == 0) lstResults.Clear(); }
            return lstResults;
        }

        /// <summary>
        /// Uses the same range formatting and zero-OrderNo check as QueryOrders, applied after the
        /// awaited GET.
        /// </summary>
        public async Task<List<JDOrder>> QueryOrdersAsync(DateTime dDateTimeFrom, DateTime dDateTimeTo) {
            var lstParams = new List<Param>() { new Param("APIKey", this.ApiKey), new Param("dateFrom", dDateTimeFrom.ToString(DATE_TIME_FORMAT)), new Param("dateTo", dDateTimeTo.ToString(DATE_TIME_FORMAT)) };
            var lstResults = await m_rrRequestor.ExecuteGetAsync<List<JDOrder>>(@"api/queryorders/", lstParams.ToArray());
            if (lstResults.Count == 1) { if (lstResults[0].OrderNo != null) if (lstResults[0].OrderNo.Value == 0) lstResults.Clear(); }
            return lstResults;
        }
        #endregion
    }
}

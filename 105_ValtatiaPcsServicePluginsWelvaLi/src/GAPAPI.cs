/*
 * Wraps a JSON-over-HTTP API that uses one HttpClient, which the constructor sets up with a base
 * address and Basic credentials. Each public method builds a relative query URL, fetches the body
 * through GetData, and deserializes it with Newtonsoft into the Model types. GetData throws on any
 * non-success status. When parsing fails, the product and order methods rethrow; the customer,
 * order-detail and sales methods swallow the error and return an empty list or null. GetOrders
 * calls GetOrderDetails once for each order it returns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft;
using PlantControlSystem.Service.DataContracts;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class GAPAPI
    {
        /// <summary>
        /// Created only in the constructor and shared by every request, so its base address and
        /// Authorization header apply to all calls.
        /// </summary>
        private HttpClient m_hcClient;
        
        /// <summary>
        /// Returns the response body; a status outside the success range throws
        /// HttpRequestException, so an error page or message never reaches the callers' parsing.
        /// </summary>
        async private Task<string> GetData(string strRequestURL)
        {
            // The relative URL is resolved against BaseAddress, which the constructor has already
            // set.
            HttpResponseMessage hrmDataResponse = await m_hcClient.GetAsync(strRequestURL);
            hrmDataResponse.EnsureSuccessStatusCode();
            string strResult = await hrmDataResponse.Content.ReadAsStringAsync();

            return strResult;
        }

        /// <summary>
        /// Returns 0 when nothing changed; a response that cannot be parsed throws, so callers
        /// can tell the two apart.
        /// </summary>
        async public Task<int> GetProductCounts(DateTime dtmLastSyncGAPProduct, string strStoreID = "", string strDepartmentCode = "", string strSubDepartmentCode = "")
        {
            List<Valtatia.PcsServicePlugins.WelvaLix.Model.Product> lstProducts = new List<Model.Product>();
            int intCount = 0;

            // Take=1 keeps the payload to a single item, because only totalCount is read. The
            // format drops the time of day, so any moment on a given day queries from that day's
            // midnight.
            string strRequestURL = "products?ActiveOnly=1&Take=1&LastManualUpdateStart=" + dtmLastSyncGAPProduct.ToString("yyyy-MM-ddT00:00:00");
            // Blank or whitespace-only filters are left out of the query, and values are appended
            // without URL escaping. Passing null instead of the empty default throws
            // NullReferenceException from Trim.
            if (strStoreID.Trim().Length > 0) strRequestURL = strRequestURL + "&StoreID=" + strStoreID;
            if (strDepartmentCode.Trim().Length > 0) strRequestURL = strRequestURL + "&DepartmentCode=" + strDepartmentCode;
            if (strSubDepartmentCode.Trim().Length > 0) strRequestURL = strRequestURL + "&SubDepartmentCode=" + strSubDepartmentCode;

            string strResult = await GetData(strRequestURL);

            try
            {
                // The count comes from the server's totalCount, not from the length of the list,
                // because the list is capped at one item.
                Valtatia.PcsServicePlugins.WelvaLix.Model.Products Result = Newtonsoft.Json.JsonConvert.DeserializeObject<Valtatia.PcsServicePlugins.WelvaLix.Model.Products>(strResult);

                if (Result != null)
                    intCount = Result.totalCount;
            }
            catch (Exception e)
            {
                throw;
            }
            return intCount;

        }

        async public Task<Guid> GetProductGUIDBYPLU(string strStoreID, int intPLU)
        {
            Guid guidProductID = Guid.Empty;

            string strRequestURL = string.Format("Store/{0}/Product/PLU/{1}/id", strStoreID, intPLU);
            string strResult = await GetData(strRequestURL);

            // The body is a JSON string literal, so its surrounding quotes are stripped before
            // GeneralMethods.ParseGuid sees it.
            guidProductID = GeneralMethods.ParseGuid(strResult.Replace("\"", ""));

            return guidProductID;
        }

        /// <summary>
        /// Returns an empty list, never null, when the response has no list; a parse failure throws.
        /// </summary>
        async public Task<List<Valtatia.PcsServicePlugins.WelvaLix.Model.Product>> GetProducts(DateTime dtmLastSyncGAPProduct, string strStoreID = "", string strDepartmentCode = "", string strSubDepartmentCode = "", int intSkip = -1, int intTake = -1)
        {
            List<Valtatia.PcsServicePlugins.WelvaLix.Model.Product> lstProducts = new List<Model.Product>();

            // Same filters as GetProductCounts but without Take=1, so a caller can size pages from
            // that count.
            string strRequestURL = "products?ActiveOnly=1&LastManualUpdateStart=" + dtmLastSyncGAPProduct.ToString("yyyy-MM-ddT00:00:00");
            if (strStoreID.Trim().Length > 0) strRequestURL = strRequestURL + "&StoreID=" + strStoreID;
            if (strDepartmentCode.Trim().Length > 0) strRequestURL = strRequestURL + "&DepartmentCode=" + strDepartmentCode;
            if (strSubDepartmentCode.Trim().Length > 0) strRequestURL = strRequestURL + "&SubDepartmentCode=" + strSubDepartmentCode;
            // A value of -1 (the default) leaves the parameter out, so the server's own paging
            // applies. For example, intSkip=100 and intTake=50 append &Skip=100&Take=50, and 0 is
            // still sent.
            if (intSkip >= 0) strRequestURL = strRequestURL + "&Skip=" + Conversions.ToString(intSkip);
            if (intTake >= 0) strRequestURL = strRequestURL + "&Take=" + Conversions.ToString(intTake);

            string strResult = await GetData(strRequestURL);

            try
            {
                Valtatia.PcsServicePlugins.WelvaLix.Model.Products Result = Newtonsoft.Json.JsonConvert.DeserializeObject<Valtatia.PcsServicePlugins.WelvaLix.Model.Products>(strResult);

                if (Result != null && Result.list != null)
                    lstProducts = Result.list;
            }
            catch (Exception e)
            {
                throw;
            }
            return lstProducts;

        }


        async public Task<List<Valtatia.PcsServicePlugins.WelvaLix.Model.Customer>> GetCustomers()
        {
            List<Valtatia.PcsServicePlugins.WelvaLix.Model.Customer> lstCustomers = new List<Model.Customer>();

            // A fixed query against the Suppliers endpoint, deserialized into the Customer model;
            // it takes no filters.
            string strRequestURL = "Suppliers?Relations=true&IncludeDeleted=False";
            string strResult = await GetData(strRequestURL);

            try
            {
                Valtatia.PcsServicePlugins.WelvaLix.Model.Customers Result = Newtonsoft.Json.JsonConvert.DeserializeObject<Valtatia.PcsServicePlugins.WelvaLix.Model.Customers>(strResult);

                // Unlike the product methods, a parse failure here is caught and ignored, and the
                // caller gets the empty list created above.
                if (Result != null && Result.list != null) lstCustomers = Result.list;
            }
            catch (Exception e)
            {

            }
            return lstCustomers;

        }

        async public Task<List<Valtatia.PcsServicePlugins.WelvaLix.Model.GAPOrder>> GetOrders(string strStoreID = "", string strGAPOrderID = "")
        {
            List<Valtatia.PcsServicePlugins.WelvaLix.Model.GAPOrder> lstOrders = new List<Model.GAPOrder>();

            // Every order query carries Status=1. The store and order-number filters narrow it
            // further and are appended unescaped.
            string strRequestURL = "Orders?Status=1";
            if (strStoreID.Trim().Length > 0) strRequestURL += "&StoreID=" + strStoreID;
            if (strGAPOrderID.Trim().Length > 0) strRequestURL += "&OrderNo=" + strGAPOrderID;

            string strResult = await GetData(strRequestURL);

            try
            {
                Valtatia.PcsServicePlugins.WelvaLix.Model.GAPOrders Result = Newtonsoft.Json.JsonConvert.DeserializeObject<Valtatia.PcsServicePlugins.WelvaLix.Model.GAPOrders>(strResult);

                if (Result != null && Result.list != null) 
                { 
                    // The deserialized list itself is returned, so the details filled in below are
                    // visible to the caller.
                    lstOrders = Result.list;

                    foreach(Valtatia.PcsServicePlugins.WelvaLix.Model.GAPOrder guOrder in lstOrders) 
                    {
                        // Details are fetched one order at a time, in sequence, so N open orders
                        // cost N+1 requests. A failure while parsing the list or fetching any
                        // order's details is passed on to the caller.
                        guOrder.details = await GetOrderDetails(guOrder.orderID);
                    }
                }
            }
            catch (Exception e)
            {
                throw;
            }
            return lstOrders;

        }

        async public Task<List<Valtatia.PcsServicePlugins.WelvaLix.Model.GAPOrderDetail>> GetOrderDetails(int intOrderID)
        {
            List<Valtatia.PcsServicePlugins.WelvaLix.Model.GAPOrderDetail> lstOrderDetails = new List<Model.GAPOrderDetail>();

            // Requests a single order with details=true. GetOrders depends on this for each
            // order's lines.
            string strRequestURL = "Order/id/" + intOrderID.ToString() + "?details=true";
            string strResult = await GetData(strRequestURL);

            try
            {
                Valtatia.PcsServicePlugins.WelvaLix.Model.GAPOrderDetails Result = Newtonsoft.Json.JsonConvert.DeserializeObject<Valtatia.PcsServicePlugins.WelvaLix.Model.GAPOrderDetails>(strResult);

                // A null parse result (for example from an empty body) is replaced with a fresh
                // object, so the next line reads that object's default details instead of
                // dereferencing null.
                if (Result == null) Result = new Valtatia.PcsServicePlugins.WelvaLix.Model.GAPOrderDetails();
                
                lstOrderDetails = Result.details;                    
            }
            catch (Exception e)
            {

            }
            // If deserialization throws, this is still the empty list created at the start, so
            // GetOrders never sees an exception from parsing here.
            return lstOrderDetails;

        }

        async public Task<Valtatia.PcsServicePlugins.WelvaLix.Model.SalesHistory> GetStoreSalesTotalByProduct(Guid guidProductID, string strStoreID, DateTime dtmStartDate, DateTime dtmEndDate)
        {
            Valtatia.PcsServicePlugins.WelvaLix.Model.SalesHistory guResult = null;

            // The start is pinned to 00:00:00 and the end to 23:59:59, so the range covers both
            // whole days whatever times the caller passes.
            string strRequestURL = string.Format("product/{0}/history/sales/total?storeID={1}&StartDate={2}&EndDate={3}", new object[] { guidProductID.ToString(), strStoreID, dtmStartDate.ToString("yyyy-MM-ddT00:00:00"), dtmEndDate.ToString("yyyy-MM-ddT23:59:59") });
            string strResult = await GetData(strRequestURL);
            try
            {
                guResult = Newtonsoft.Json.JsonConvert.DeserializeObject<Valtatia.PcsServicePlugins.WelvaLix.Model.SalesHistory>(strResult);
            }
            catch (Exception e)
            {

            }
            // Null when the body parses to nothing or fails to parse; the caller has to check.
            return guResult;

        }

        async public Task<Valtatia.PcsServicePlugins.WelvaLix.Model.SalesHistories> GetStoreSalesHourlyByProduct(Guid guidProductID, string strStoreID, DateTime dtmStartDate, DateTime dtmEndDate, int intHourPeriodStart = -1)
        {
            Valtatia.PcsServicePlugins.WelvaLix.Model.SalesHistories guResult = null;

            // Unlike the total query, the end keeps its own time of day (HH:mm:ss), so the caller
            // controls where the range stops.
            string strRequestURL = string.Format("store/{0}/product/{1}/history/sales?StartDate={2}&EndDate={3}", new object[] { strStoreID, guidProductID.ToString(), dtmStartDate.ToString("yyyy-MM-ddT00:00:00"), dtmEndDate.ToString("yyyy-MM-ddTHH:mm:ss") });
            // intHourPeriodStart is sent as Skip, so the server skips that many entries. The
            // default of -1 leaves Skip out.
            if (intHourPeriodStart >= 0) strRequestURL += string.Format("&Skip={0}", intHourPeriodStart);

            string strResult = await GetData(strRequestURL);
            try
            {
                guResult = Newtonsoft.Json.JsonConvert.DeserializeObject<Valtatia.PcsServicePlugins.WelvaLix.Model.SalesHistories>(strResult);
            }
            catch (Exception e)
            {

            }
            // Null when the body parses to nothing or fails to parse, as in the total query.
            return guResult;
        }

        

        public GAPAPI(string strAPIBaseURL, string strAPIUsername, string strAPIPassword)
        {
            m_hcClient = new HttpClient();
            // Without the trailing slash, Uri resolution would replace the base's last path
            // segment with each relative request path instead of appending to it.
            if (! strAPIBaseURL.EndsWith("/")) strAPIBaseURL += "/";
            m_hcClient.BaseAddress = new Uri(strAPIBaseURL);          
            // Builds the "username:password" pair for Basic authentication. ASCII encoding turns
            // any non-ASCII character into '?' before Base64 encoding.
            var byteArray = Encoding.ASCII.GetBytes(string.Format("{0}:{1}", strAPIUsername, strAPIPassword));

            // Set once as a default header, so every request from this instance sends the same
            // credentials.
            m_hcClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));

        }

    }
}

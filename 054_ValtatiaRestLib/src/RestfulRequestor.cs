/*
 * Wraps HTTP GET, POST, PUT and DELETE calls to a JSON REST service. Each verb has a blocking form
 * built on HttpWebRequest and an awaitable form built on HttpClient. Every call builds its address
 * through GetUri from the shared BaseUri, an endpoint and optional query parameters, and adds an
 * Authorization header when AuthScheme and AuthValue are both set. POST and PUT also serialize the
 * request object to JSON with Newtonsoft. One of four private handlers then reads the body as
 * text, deserializes it into the caller's type where one is asked for, and turns error status
 * codes into Api exceptions carrying the body.
 */
using System;
using System.Linq;
using System.Web;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Valtatia.RestLib
{
    /// <summary>
    /// Holds connection settings only; each request creates its own HttpWebRequest or HttpClient,
    /// so a setting changed between calls takes effect on the next call.
    /// </summary>
    public class RestfulRequestor
    {
        public RestfulRequestor()
        {
        }


        private Uri _BaseUri;
        public Uri BaseUri
        {
            get { return _BaseUri; }
            set { _BaseUri = value; }
        }
        /// <summary>
        /// Scheme word of the Authorization header, for example Bearer; with value abc the header
        /// reads Bearer abc. It is sent only when both this and AuthValue are non-empty.
        /// </summary>
        private string _AuthScheme;
        public string AuthScheme
        {
            get { return _AuthScheme; }
            set { _AuthScheme = value; }
        }
        /// <summary>
        /// Credential part of the Authorization header, sent verbatim after the scheme and one
        /// space; neither part is validated or encoded here.
        /// </summary>
        private string _AuthValue;
        public string AuthValue
        {
            get { return _AuthValue; }
            set { _AuthValue = value; }
        }


        /// <summary>
        /// Calls GET
        /// </summary>
        /// <typeparam name="Tresponse"></typeparam>
        /// <param name="strEndpoint"></param>
        /// <param name="apParams"></param>
        /// <returns></returns>
        public Tresponse ExecuteGet<Tresponse>(String strEndpoint, params Param[] apParams)
        {
            // The address is built outside the try, so a bad BaseUri or endpoint throws its own
            // exception instead of reaching the WebException handler.
            Uri uri = GetUri(strEndpoint, apParams);

            try
            {
                var hwrRequest = (HttpWebRequest)WebRequest.Create(uri);

                hwrRequest.Method = "GET";
                // One header value lists both JSON media types; the awaitable methods add the same
                // two types as separate Accept entries.
                hwrRequest.Accept = "application/json,text/json";

                if (!string.IsNullOrEmpty(this.AuthScheme) && !string.IsNullOrEmpty(this.AuthValue))
                {
                    hwrRequest.Headers.Add("Authorization", string.Format("{0} {1}", this.AuthScheme, this.AuthValue));
                }


                // GetResponse throws WebException for error statuses such as 404 or 500, so
                // success responses reach the handler here and error responses reach it through
                // the catch below.
                var hwrResponse = (HttpWebResponse)hwrRequest.GetResponse();

                return HandleResponse<Tresponse>(hwrResponse);
            }
            catch (WebException ex)
            {
                // A WebException carries an HttpWebResponse only when the server answered;
                // connection, DNS or timeout failures have none and are rethrown unchanged, so
                // callers can see WebException as well as the Api exceptions.
                if (ex.Response is HttpWebResponse)
                {
                    return HandleResponse<Tresponse>((HttpWebResponse)ex.Response);
                }
                else
                {
                    throw;
                }
            }
        }
        /// <summary>
        /// Calls GET asynchronously
        /// </summary>
        /// <typeparam name="Tresponse"></typeparam>
        /// <param name="strEndpoint"></param>
        /// <param name="apParams"></param>
        /// <returns></returns>
        public async Task<Tresponse> ExecuteGetAsync<Tresponse>(String strEndpoint, params Param[] apParams)
        {
            Uri uri = GetUri(strEndpoint, apParams);
            HttpResponseMessage hrmResponse;
            // A new HttpClient is made per call, so the auth and Accept headers set on its
            // defaults apply to this one request only.
            using (var hcClient = new System.Net.Http.HttpClient())
            {

                if (!string.IsNullOrEmpty(this.AuthScheme) && !string.IsNullOrEmpty(this.AuthValue))
                {
                    hcClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(this.AuthScheme, this.AuthValue);
                }
                hcClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                hcClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("text/json"));
                hrmResponse = await hcClient.GetAsync(uri);

            }


            // This runs after the client is disposed; GetAsync has already buffered the body by
            // default, so it can still be read. HttpClient returns error statuses as normal
            // responses, so no WebException path is needed and the handler maps them.
            return await HandleResponseAsync<Tresponse>(hrmResponse);
        }


        /// <summary>
        /// Call POST
        /// </summary>
        /// <param name="strEndpoint"></param>
        /// <param name="objRequest"></param>
        /// <param name="apParams"></param>
        /// <returns></returns>
        public void ExecutePost(String strEndpoint, Object objRequest, params Param[] apParams)
        {
            // The object is serialized before any request is opened, so a serialization failure
            // throws before any network traffic; a null object serializes to the JSON literal
            // null.
            var strRequest = JsonConvert.SerializeObject(objRequest);
            Uri uri = GetUri(strEndpoint, apParams);

            try
            {
                var hwrRequest = (HttpWebRequest)WebRequest.Create(uri);

                hwrRequest.Method = "POST";
                hwrRequest.Accept = "application/json,text/json";
                hwrRequest.ContentType = "application/json";

                if (!string.IsNullOrEmpty(this.AuthScheme) && !string.IsNullOrEmpty(this.AuthValue))
                {
                    hwrRequest.Headers.Add("Authorization", string.Format("{0} {1}", this.AuthScheme, this.AuthValue));
                }

                // Disposing the writer and the stream completes the request body; this must finish
                // before GetResponse, which sends the request and waits for the reply.
                using (var streamRequest = hwrRequest.GetRequestStream())
                {
                    using (var sw = new StreamWriter(streamRequest, Encoding.UTF8))
                    {
                        sw.Write(strRequest);
                    }
                }

                // The result-less handler reads the body, lets only 200, 201 and 204 pass, and
                // throws for any other status.
                HandleResponse((HttpWebResponse)hwrRequest.GetResponse());

            }
            catch (WebException ex)
            {
                if (ex.Response is HttpWebResponse)
                {
                    HandleResponse((HttpWebResponse)ex.Response);
                }
                else
                {
                    throw;
                }
            }
        }


        /// <summary>
        /// Call POST asynchronously
        /// </summary>
        /// <param name="strEndpoint"></param>
        /// <param name="objRequest"></param>
        /// <param name="apParams"></param>
        /// <returns></returns>
        public async Task ExecutePostAsync(String strEndpoint, Object objRequest, params Param[] apParams)
        {
            var strRequest = JsonConvert.SerializeObject(objRequest);
            Uri uri = GetUri(strEndpoint, apParams);
            HttpResponseMessage hrmResponse;
            // Client and content are both disposed once the response arrives; the content object
            // is not reused after PostAsync.
            using (var hcClient = new System.Net.Http.HttpClient())
            using (var scContent = new StringContent(strRequest, Encoding.UTF8, "application/json"))
            {
                if (!string.IsNullOrEmpty(this.AuthScheme) && !string.IsNullOrEmpty(this.AuthValue))
                {
                    hcClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(this.AuthScheme, this.AuthValue);
                }
                hcClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                hcClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("text/json"));
                // Replaces the Content-Type set by the StringContent constructor, which carries
                // charset=utf-8, with bare application/json; the body bytes stay UTF-8.
                scContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

                hrmResponse = await hcClient.PostAsync(uri, scContent);
            }


            // The result-less awaitable handler accepts any 2xx status, so a 202 Accepted passes
            // here but makes the blocking ExecutePost throw ApiOtherException.
            await HandleResponseAsync(hrmResponse);

        }

        /// <summary>
        /// Calls POST
        /// </summary>
        /// <typeparam name="Tresponse"></typeparam>
        /// <param name="strEndpoint"></param>
        /// <param name="objRequest"></param>
        /// <param name="apParams"></param>
        /// <returns></returns>
        public Tresponse ExecutePost<Tresponse>(String strEndpoint, Object objRequest, params Param[] apParams)
        {
            // Same request path as the result-less ExecutePost; only the handler differs,
            // returning the deserialized body.
            var strRequest = JsonConvert.SerializeObject(objRequest);
            Uri uri = GetUri(strEndpoint, apParams);

            try
            {

                var hwrRequest = (HttpWebRequest)WebRequest.Create(uri);

                hwrRequest.Method = "POST";
                hwrRequest.ContentType = "application/json";
                hwrRequest.Accept = "application/json,text/json";

                if (!string.IsNullOrEmpty(this.AuthScheme) && !string.IsNullOrEmpty(this.AuthValue))
                {
                    hwrRequest.Headers.Add("Authorization", string.Format("{0} {1}", this.AuthScheme, this.AuthValue));
                }

                using (var streamRequest = hwrRequest.GetRequestStream())
                {
                    using (var sw = new StreamWriter(streamRequest, Encoding.UTF8))
                    {
                        sw.Write(strRequest);
                    }
                }
                var hwrResponse = (HttpWebResponse)hwrRequest.GetResponse();

                // A 200 or 201 body is deserialized into Tresponse; 204 returns
                // default(Tresponse), which is null for reference types and zero for numbers.
                return HandleResponse<Tresponse>(hwrResponse);

            }
            catch (WebException ex)
            {
                if (ex.Response is HttpWebResponse)
                {
                    // Error statuses still go through the generic handler, which throws for them,
                    // so this return yields a value only for 200, 201 or 204.
                    return HandleResponse<Tresponse>((HttpWebResponse)ex.Response);
                }
                else
                {
                    throw;
                }
            }

        }
        /// <summary>
        /// Calls POST asynchronously
        /// </summary>
        /// <typeparam name="Tresponse"></typeparam>
        /// <param name="strEndpoint"></param>
        /// <param name="objRequest"></param>
        /// <param name="apParams"></param>
        /// <returns></returns>
        public async Task<Tresponse> ExecutePostAsync<Tresponse>(String strEndpoint, Object objRequest, params Param[] apParams)
        {
            var strRequest = JsonConvert.SerializeObject(objRequest);
            Uri uri = GetUri(strEndpoint, apParams);
            HttpResponseMessage hrmResponse;
            using (var hcClient = new System.Net.Http.HttpClient())
            using (var scContent = new StringContent(strRequest, Encoding.UTF8, "application/json"))
            {
                if (!string.IsNullOrEmpty(this.AuthScheme) && !string.IsNullOrEmpty(this.AuthValue))
                {
                    hcClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(this.AuthScheme, this.AuthValue);
                }
                hcClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                hcClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("text/json"));
                scContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                // The request body and headers are fixed before sending; the same client and
                // content setup is repeated in each awaitable POST and PUT method.
                hrmResponse = await hcClient.PostAsync(uri, scContent);
            }


            // Any 2xx status deserializes the body into Tresponse; other statuses throw one of the
            // Api exceptions.
            return await HandleResponseAsync<Tresponse>(hrmResponse);

        }
        /// <summary>
        /// Calls PUT
        /// </summary>
        /// <param name="strEndpoint"></param>
        /// <param name="objRequest"></param>
        /// <param name="apParams"></param>
        public void ExecutePut(String strEndpoint, Object objRequest, params Param[] apParams)
        {
            var strRequest = JsonConvert.SerializeObject(objRequest);
            Uri uri = GetUri(strEndpoint, apParams);


            try
            {
                // Same flow as the blocking POST with the method set to PUT; the body is JSON and
                // the reply goes through the result-less handler.
                var hwrRequest = (HttpWebRequest)WebRequest.Create(uri);

                hwrRequest.Method = "PUT";
                hwrRequest.Accept = "application/json,text/json";
                hwrRequest.ContentType = "application/json";

                if (!string.IsNullOrEmpty(this.AuthScheme) && !string.IsNullOrEmpty(this.AuthValue))
                {
                    hwrRequest.Headers.Add("Authorization", string.Format("{0} {1}", this.AuthScheme, this.AuthValue));
                }

                // The body must be fully written and the stream closed before GetResponse sends
                // the request.
                using (var streamRequest = hwrRequest.GetRequestStream())
                {
                    using (var sw = new StreamWriter(streamRequest, Encoding.UTF8))
                    {
                        sw.Write(strRequest);
                    }

                }

                // Only 200, 201 and 204 succeed here; any other answered status throws an Api
                // exception.
                HandleResponse((HttpWebResponse)hwrRequest.GetResponse());

            }
            catch (WebException ex)
            {
                if (ex.Response is HttpWebResponse)
                {
                    HandleResponse((HttpWebResponse)ex.Response);
                }
                else
                {
                    throw;
                }
            }
        }
        /// <summary>
        /// Calls PUT asynchronously
        /// </summary>
        /// <param name="strEndpoint"></param>
        /// <param name="objRequest"></param>
        /// <param name="apParams"></param>
        /// <returns></returns>
        public async Task ExecutePutAsync(String strEndpoint, Object objRequest, params Param[] apParams)
        {
            var strRequest = JsonConvert.SerializeObject(objRequest);
            Uri uri = GetUri(strEndpoint, apParams);
            HttpResponseMessage hrmResponse;
            using (var hcClient = new System.Net.Http.HttpClient())
            using (var scContent = new StringContent(strRequest, Encoding.UTF8, "application/json"))
            {
                if (!string.IsNullOrEmpty(this.AuthScheme) && !string.IsNullOrEmpty(this.AuthValue))
                {
                    hcClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(this.AuthScheme, this.AuthValue);
                }
                hcClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                hcClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("text/json"));
                // Drops the charset parameter the constructor added, leaving Content-Type as
                // application/json.
                scContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

                hrmResponse = await hcClient.PutAsync(uri, scContent);
            }


            // Any 2xx status passes; the body is read but not returned.
            await HandleResponseAsync(hrmResponse);

        }
        /// <summary>
        /// Calls PUT
        /// </summary>
        /// <typeparam name="Tresponse"></typeparam>
        /// <param name="strEndpoint"></param>
        /// <param name="objRequest"></param>
        /// <param name="apParams"></param>
        /// <returns></returns>
        public Tresponse ExecutePut<Tresponse>(String strEndpoint, Object objRequest, params Param[] apParams)
        {
            var strRequest = JsonConvert.SerializeObject(objRequest);
            Uri uri = GetUri(strEndpoint, apParams);
            try
            {
                var hwrRequest = (HttpWebRequest)WebRequest.Create(uri);

                hwrRequest.Method = "PUT";
                hwrRequest.Accept = "application/json,text/json";
                hwrRequest.ContentType = "application/json";

                if (!string.IsNullOrEmpty(this.AuthScheme) && !string.IsNullOrEmpty(this.AuthValue))
                {
                    hwrRequest.Headers.Add("Authorization", string.Format("{0} {1}", this.AuthScheme, this.AuthValue));
                }

                using (var streamRequest = hwrRequest.GetRequestStream())
                {
                    using (var streamWriter = new StreamWriter(streamRequest, Encoding.UTF8))
                    {
                        streamWriter.Write(strRequest);
                    }
                }

                var hwrResponse = (HttpWebResponse)hwrRequest.GetResponse();

                // A 200 or 201 body is deserialized; a 204 yields default(Tresponse).
                return HandleResponse<Tresponse>(hwrResponse);

            }
            catch (WebException ex)
            {
                if (ex.Response is HttpWebResponse)
                {
                    // A body that does not fit Tresponse on a 200 or 201 throws Newtonsoft's own
                    // exception, not an Api one.
                    return HandleResponse<Tresponse>((HttpWebResponse)ex.Response);
                }
                else
                {
                    throw;
                }
            }
        }
        /// <summary>
        /// Calls PUT asynchronously
        /// </summary>
        /// <typeparam name="Tresponse"></typeparam>
        /// <param name="strEndpoint"></param>
        /// <param name="objRequest"></param>
        /// <param name="apParams"></param>
        /// <returns></returns>
        public async Task<Tresponse> ExecutePutAsync<Tresponse>(String strEndpoint, Object objRequest, params Param[] apParams)
        {
            var strRequest = JsonConvert.SerializeObject(objRequest);
            Uri uri = GetUri(strEndpoint, apParams);
            HttpResponseMessage hrmResponse;
            using (var hcClient = new System.Net.Http.HttpClient())
            using (var scContent = new StringContent(strRequest, Encoding.UTF8, "application/json"))
            {
                if (!string.IsNullOrEmpty(this.AuthScheme) && !string.IsNullOrEmpty(this.AuthValue))
                {
                    hcClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(this.AuthScheme, this.AuthValue);
                }
                hcClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                hcClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("text/json"));
                scContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                hrmResponse = await hcClient.PutAsync(uri, scContent);
            }


            // Deserializes on any 2xx status; error statuses map to the Api exceptions.
            return await HandleResponseAsync<Tresponse>(hrmResponse);

        }
        /// <summary>
        /// Calls DELETE
        /// </summary>
        /// <param name="strEndpoint"></param>
        /// <param name="apParams"></param>
        public void ExecuteDelete(String strEndpoint, params Param[] apParams)
        {
            // No body is written for DELETE; parameters travel only in the query string built
            // here.
            Uri uri = GetUri(strEndpoint, apParams);

            try
            {
                var hwrRequest = (HttpWebRequest)WebRequest.Create(uri);

                hwrRequest.Method = "DELETE";
                hwrRequest.Accept = "application/json,text/json";

                if (!string.IsNullOrEmpty(this.AuthScheme) && !string.IsNullOrEmpty(this.AuthValue))
                {
                    hwrRequest.Headers.Add("Authorization", string.Format("{0} {1}", this.AuthScheme, this.AuthValue));
                }

                // Success needs 200, 201 or 204; a 202 throws ApiOtherException in this blocking
                // form.
                HandleResponse((HttpWebResponse)hwrRequest.GetResponse());

            }
            catch (WebException ex)
            {
                if (ex.Response is HttpWebResponse)
                {
                    HandleResponse((HttpWebResponse)ex.Response);
                }
                else
                {
                    throw;
                }
            }
        }
        /// <summary>
        /// Calls DELETE asynchronously
        /// </summary>
        /// <param name="strEndpoint"></param>
        /// <param name="apParams"></param>
        public async Task ExecuteDeleteAsync(String strEndpoint, params Param[] apParams)
        {
            Uri uri = GetUri(strEndpoint, apParams);
            HttpResponseMessage hrmResponse;
            using (var hcClient = new System.Net.Http.HttpClient())
            {
                if (!string.IsNullOrEmpty(this.AuthScheme) && !string.IsNullOrEmpty(this.AuthValue))
                {
                    hcClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(this.AuthScheme, this.AuthValue);
                }
                hcClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                hcClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("text/json"));

                // DeleteAsync sends no content; only the default headers set above accompany the
                // request.
                hrmResponse = await hcClient.DeleteAsync(uri);

            }


            // Any 2xx status counts as success here, unlike the blocking ExecuteDelete.
            await HandleResponseAsync(hrmResponse);
        }
        #region Private Methods


        /// <summary>
        /// Constructs the url with optional parameters that will be appended at the end.
        /// </summary>
        /// <param name="strEndpoint"></param>
        /// <param name="apParams"></param>
        /// <returns></returns>
        private Uri GetUri(string strEndpoint, params Param[] apParams)
        {

            // Resolves strEndpoint against BaseUri: an endpoint starting with / replaces the whole
            // base path, and an absolute endpoint replaces the base entirely.
            var ubUrl = new UriBuilder(new Uri(BaseUri, strEndpoint));


            // A null or empty parameter array leaves any query written in strEndpoint untouched;
            // otherwise the assignment below replaces that query.
            if (apParams != null && apParams.Length > 0)
            {
                // Each name and value is URL-encoded and the pairs are joined with &; q with value
                // a b and page with value 2 give q=a+b&page=2. Duplicate names are kept in their
                // given order.
                ubUrl.Query = String.Join("&", apParams.Select(pParam => HttpUtility.UrlEncode(pParam.Name) + "=" + HttpUtility.UrlEncode(pParam.Value)));
            }


            // UriBuilder prefixes the query with ? itself, so the joined string has none.
            return ubUrl.Uri;
        }
        /// <summary>
        /// Handle for a void return
        /// </summary>
        /// <param name="hwrResponse"></param>
        private static void HandleResponse(HttpWebResponse hwrResponse)
        {

            // The body is read fully before the status is checked, so each thrown exception can
            // carry the server's text.
            string strResponse;
            using (var streamResponse = hwrResponse.GetResponseStream())
            {
                Encoding encResponse;
                // CharacterSet is compared case-sensitively against two spellings; any other
                // value, such as UTF-8 in capitals, falls back to UTF-8, so only the exact
                // ISO-8859-1 spelling selects Latin-1.
                switch (hwrResponse.CharacterSet)
                {
                    case "utf-8":
                        encResponse = Encoding.UTF8;
                        break;
                    case "ISO-8859-1":
                        encResponse = Encoding.GetEncoding("ISO-8859-1");
                        break;
                    default:
                        encResponse = Encoding.UTF8;
                        break;
                }


                using (var srResponse = new StreamReader(streamResponse, encResponse))
                {
                    strResponse = srResponse.ReadToEnd();
                }
            }

            // Only 200, 201 and 204 count as success; four statuses map to dedicated exceptions
            // and every other one, such as 202 or any 3xx, throws ApiOtherException with the body.
            switch (hwrResponse.StatusCode)
            {
                case System.Net.HttpStatusCode.OK:
                case System.Net.HttpStatusCode.Created:
                case System.Net.HttpStatusCode.NoContent:
                    break;
                case System.Net.HttpStatusCode.NotFound:
                    throw new ApiNotFoundException(strResponse);
                case System.Net.HttpStatusCode.Unauthorized:
                    throw new ApiUnauthorizedException(strResponse);
                case System.Net.HttpStatusCode.BadRequest:
                    throw new ApiBadRequestException(strResponse);
                case System.Net.HttpStatusCode.InternalServerError:
                    throw new ApiInternalServerErrorException(strResponse);
                default:
                    throw new ApiOtherException(strResponse);
            }
        }
        /// <summary>
        /// Awaitable handler for result-less calls: it reads the body as text, then
        /// IsSuccessStatusCode, true for 200 to 299, decides the outcome. A success body is read
        /// but otherwise ignored.
        /// </summary>
        private static async Task HandleResponseAsync(HttpResponseMessage hrmResponse)
        {

            var strResponse = await hrmResponse.Content.ReadAsStringAsync();

            if (!hrmResponse.IsSuccessStatusCode)
            {
                // Same status-to-exception mapping as the blocking handler, each exception
                // receiving the body text.
                switch (hrmResponse.StatusCode)
                {
                    case System.Net.HttpStatusCode.NotFound:
                        throw new ApiNotFoundException(strResponse);
                    case System.Net.HttpStatusCode.Unauthorized:
                        throw new ApiUnauthorizedException(strResponse);
                    case System.Net.HttpStatusCode.BadRequest:
                        throw new ApiBadRequestException(strResponse);
                    case System.Net.HttpStatusCode.InternalServerError:
                        throw new ApiInternalServerErrorException(strResponse);
                    default:
                        throw new ApiOtherException(strResponse);
                }
            }

        }
        /// <summary>
        /// Handles response and returns with
        /// </summary>
        /// <typeparam name="Tresponse"></typeparam>
        /// <param name="hwrResponse"></param>
        /// <returns></returns>
        private Tresponse HandleResponse<Tresponse>(HttpWebResponse hwrResponse)
        {
            // Blocking handler that returns a value: it decodes the body with the same charset
            // choice as the result-less handler, then lets the status decide between
            // deserializing, returning default, or throwing.
            string strResponse;

            using (var streamResponse = hwrResponse.GetResponseStream())
            {
                Encoding encResponse;
                switch (hwrResponse.CharacterSet)
                {
                    case "utf-8":
                        encResponse = Encoding.UTF8;
                        break;
                    case "ISO-8859-1":
                        encResponse = Encoding.GetEncoding("ISO-8859-1");
                        break;
                    default:
                        encResponse = Encoding.UTF8;
                        break;
                }
                using (var sr = new StreamReader(streamResponse, encResponse))
                {
                    strResponse = sr.ReadToEnd();
                }
            }




            // 200 and 201 deserialize the body and 204 returns default without reading JSON; every
            // other status throws, so 202 with a JSON body still ends in ApiOtherException.
            switch (hwrResponse.StatusCode)
            {
                case System.Net.HttpStatusCode.OK:
                case System.Net.HttpStatusCode.Created:
                    return JsonConvert.DeserializeObject<Tresponse>(strResponse);
                case System.Net.HttpStatusCode.NoContent:
                    return default(Tresponse);
                case System.Net.HttpStatusCode.NotFound:
                    throw new ApiNotFoundException(strResponse);
                case System.Net.HttpStatusCode.Unauthorized:
                    throw new ApiUnauthorizedException(strResponse);
                case System.Net.HttpStatusCode.BadRequest:
                    throw new ApiBadRequestException(strResponse);
                case System.Net.HttpStatusCode.InternalServerError:
                    throw new ApiInternalServerErrorException(strResponse);
                default:
                    throw new ApiOtherException(strResponse);
            }
        }
        /// <summary>
        /// Awaitable handler that returns a value: it reads the body as text, patches one exact
        /// body string, then deserializes on any 2xx status or throws an Api exception otherwise.
        /// </summary>
        private async Task<Tresponse> HandleResponseAsync<Tresponse>(HttpResponseMessage hrmResponse)
        {

            var strResponse = await hrmResponse.Content.ReadAsStringAsync();
            // A body of exactly [}] is swapped for the empty array [] before deserialization; any
            // other body, including one that merely contains [}], passes unchanged.
            if (strResponse == "[}]")
            {
                strResponse = "[]";
            }

            if (hrmResponse.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<Tresponse>(strResponse);
            }
            else
            {
                // Reached only for statuses outside 200 to 299; NotFound, Unauthorized, BadRequest
                // and InternalServerError get their own exception types and the rest
                // ApiOtherException.
                switch (hrmResponse.StatusCode)
                {
                    case System.Net.HttpStatusCode.NoContent:
                        return default(Tresponse);
                    case System.Net.HttpStatusCode.NotFound:
                        throw new ApiNotFoundException(strResponse);
                    case System.Net.HttpStatusCode.Unauthorized:
                        throw new ApiUnauthorizedException(strResponse);
                    case System.Net.HttpStatusCode.BadRequest:
                        throw new ApiBadRequestException(strResponse);
                    case System.Net.HttpStatusCode.InternalServerError:
                        throw new ApiInternalServerErrorException(strResponse);
                    default:
                        throw new ApiOtherException(strResponse);
                }
            }

        }
        #endregion

    }
}

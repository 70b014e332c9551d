/*
 * Holds an error's HTTP status, code, message, parameters and extra data, and turns them into one
 * JSON object for a response body.
 */
using System;
using Newtonsoft.Json.Linq;

namespace QuaveRen.Server.RestApi
{
    public class ErrorInfo
    {
        public int HttpStatus { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string[] ErrorParameters { get; set; }
        public Object ExtraData { get; set; }

        public JObject ToJson()
        {
            // ExtraData's properties form the base object; the three fixed keys are written
            // afterwards, so they replace any same-named properties from it.
            var result = ExtraData.IfNotNull(data => JObject.FromObject(data), new JObject());

            result["ErrorCode"] = ErrorCode;
            result["Error"] = ErrorMessage;
            result["ErrorParameters"] = ErrorParameters.IfNotNull(parameters => JArray.FromObject(parameters), new JArray());

            return result;
        }
    }
}

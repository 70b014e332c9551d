/*
 * Holds an error's status, code, message and parameters, and turns all but the status into a JSON
 * object merged over any extra data.
 */
namespace QuaveRen.Server.RestApi
{
  using Newtonsoft.Json.Linq;

  public class ErrorInfo
  {
    public int HttpStatus { get; set; }

    public string ErrorCode { get; set; }

    public string ErrorMessage { get; set; }

    public string[] ErrorParameters { get; set; }

    public object ExtraData { get; set; }

    public JObject ToJson()
    {
      // When ExtraData is set, its serialized properties form the base object, and the keys
      // written below overwrite any with the same names.
      var result = ExtraData.IfNotNull(data => JObject.FromObject(data), new JObject());
      result["ErrorCode"] = ErrorCode;
      result["Error"] = ErrorMessage;
      result["ErrorParameters"] = ErrorParameters.IfNotNull(parameters => JArray.FromObject(parameters), new JArray());

      return result;
    }
  }
}

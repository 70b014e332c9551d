/*
 * Fetches text over HTTP or HTTPS for one URL argument and stores the response body as the cell
 * value. The argument must be non-empty text of at most 2048 characters that forms an absolute
 * http or https URI; anything else ends in the Value error. A GET request is sent with a 3000 ms
 * timeout. Bodies of 65536 characters or more, non-OK replies and any exception all give
 * NotAvailable.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class WEBSERVICEFunctionExpression : OneArgumentFunctionExpression
    {
        public WEBSERVICEFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            var url = operand.GetText(context);
            System.Uri uri;
            // If GetText already set an error, the checks fail and control falls through to the
            // last line, which replaces that error with Value.
            if (context.Error is 0
                && operand._valueType is ValueType.Text
                && url.Length <= 2048
                && url.Length > 0
                && System.Uri.TryCreate(url, System.UriKind.Absolute, out uri))
            {
                if (uri.Scheme == System.Uri.UriSchemeHttp || uri.Scheme == System.Uri.UriSchemeHttps)
                {
                    var webRequest = System.Net.WebRequest.CreateDefault(uri);
                    webRequest.Method = "GET";
                    webRequest.Timeout = 3000;
                    System.Net.HttpWebResponse webResponse = null;
                    try
                    {
                        webResponse = (System.Net.HttpWebResponse)webRequest.GetResponse();
                        // ContentLength >> 1 < 32768 admits declared lengths below 65536. An
                        // unknown length of -1 also passes (-1 >> 1 is -1), which leaves the read
                        // loop to enforce the cap.
                        if (webResponse.StatusCode is System.Net.HttpStatusCode.OK && (webResponse.ContentLength >> 1) < 32 * 1024)
                        {
                            var stream = webResponse.GetResponseStream();
                            var characterSet = webResponse.CharacterSet;
                            using (var streamReader = string.IsNullOrEmpty(characterSet)
                                ? new System.IO.StreamReader(stream)
                                : new System.IO.StreamReader(stream, System.Text.Encoding.GetEncoding(characterSet)))
                            {
                                var buffer = new char[4096];
                                var builder = new System.Text.StringBuilder();
                                int read;
                                while ((read = streamReader.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    // The check runs before appending. For example, 61440
                                    // characters buffered plus 4096 read makes 65536, and 65536 >>
                                    // 1 = 32768 reaches the limit, so the partial text is
                                    // discarded.
                                    if (((builder.Length + read) >> 1) >= 32 * 1024)
                                    {
                                        context.Error = CalcError.NotAvailable;
                                        return;
                                    }
                                    builder.Append(buffer, 0, read);
                                }
                                result.SetValue(context, builder.ToString());
                            }
                        }
                        else
                        {
                            context.Error = CalcError.NotAvailable;
                        }
                        // Every path inside the try returns, so the Value line at the end is
                        // reached only when validation failed.
                        return;
                    }
                    catch
                    {
                        context.Error = CalcError.NotAvailable;
                        return;
                    }
                    finally
                    {
                        // The finally block closes the response on every path that got one,
                        // including the early returns from inside the using block.
                        if (webResponse is not null)
                        {
                            webResponse.Close();
                        }
                    }
                }
            }
            context.Error = CalcError.Value;
        }
    }
}

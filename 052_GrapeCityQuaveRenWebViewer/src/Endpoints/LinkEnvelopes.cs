using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
    // The JSON objects HtmlLinkProvider writes into the data-action attribute of the HTML view:
    // {type, data}, {href, page}, {type, href, parameters} and {type, action, data}.
    internal sealed class LinkEnvelope<TType, TData>
    {
        public LinkEnvelope(TType type, TData data) { Type = type; Data = data; }

        [JsonPropertyName("type")] public TType Type { get; }

        [JsonPropertyName("data")] public TData Data { get; }
    }

    internal sealed class LinkTarget<THref, TPage>
    {
        public LinkTarget(THref href, TPage page) { Href = href; Page = page; }

        [JsonPropertyName("href")] public THref Href { get; }

        [JsonPropertyName("page")] public TPage Page { get; }
    }

    internal sealed class DrillthroughEnvelope<TType, THref, TParameters>
    {
        public DrillthroughEnvelope(TType type, THref href, TParameters parameters) { Type = type; Href = href; Parameters = parameters; }

        [JsonPropertyName("type")] public TType Type { get; }

        [JsonPropertyName("href")] public THref Href { get; }

        [JsonPropertyName("parameters")] public TParameters Parameters { get; }
    }

    internal sealed class ActionEnvelope<TType, TAction, TData>
    {
        public ActionEnvelope(TType type, TAction action, TData data) { Type = type; Action = action; Data = data; }

        [JsonPropertyName("type")] public TType Type { get; }

        [JsonPropertyName("action")] public TAction Action { get; }

        [JsonPropertyName("data")] public TData Data { get; }
    }
}

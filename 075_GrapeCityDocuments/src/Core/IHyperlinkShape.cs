using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// A drawing whose non-visual properties carry an id and the click and hover hyperlinks.
    /// </summary>
    internal interface IHyperlinkShape
    {
        uint ID { get; set; }

        HyperlinkOnAction HyperlinkOnClick { get; }

        HyperlinkOnAction HyperlinkOnHover { get; }

        AdjustValueCollection NonVisualDrawingPropertiesExtensionList { get; set; }

        bool HasHyperlinkOnClick { get; }

        bool HasHyperlinkOnHover { get; }
    }
}

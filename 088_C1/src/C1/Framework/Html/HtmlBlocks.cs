namespace C1.Framework.Html
{
    /// <summary>Block for the "table" tag: its rows and cells (tr, td, th) are parsed as the nested blocks of HtmlDiv.</summary>
    internal class HtmlTable : HtmlDiv
    {
    }

    /// <summary>Block for centered content; its named style is not split into span styles (see HtmlDiv.Parse).</summary>
    internal class HtmlCenter : HtmlDiv
    {
    }

    /// <summary>A block that only holds other blocks: a rule ("hr") inside it opens no new paragraph (see InlineSpanParser).</summary>
    internal class DivContainerElement : HtmlDiv
    {
    }
}

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Terminals.WikiTerminals {
  /// <summary>
  /// EscapedText is zero and is the default block type.
  /// </summary>
  internal enum WikiBlockType {
    EscapedText, //to avoid escaping (could get confused with formatting symbols)
    CodeBlock,
    Anchor,
    LinkToAnchor,
    Url,
    FileLink,
    Image
  }
}

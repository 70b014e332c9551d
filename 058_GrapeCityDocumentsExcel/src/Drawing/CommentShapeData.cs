/*
 * Pairs a comment's VML shape with its rich-text paragraphs, the form CommentShape.Apply reads and
 * its IConverter Create returns.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class CommentShapeData
  {
    private VmlShape m_model;
    private IList<DefaultRichTextFormat> m_anchors;

    public VmlShape Model
    {
      get
      {
        return m_model;
      }
      set
      {
        m_model = value;
      }
    }

    public IList<DefaultRichTextFormat> Anchors
    {
      get
      {
        return m_anchors;
      }
      set
      {
        m_anchors = value;
      }
    }
  }
}

/*
 * Named metadata property with a settable value, a type, and an optional link-to-content source.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IDocumentProperty
  {
    string Name { get; }

    object Value { get; set; }

    bool LinkToContent { get; }

    string LinkSource { get; }

    PropertyType Type { get; }
  }
}

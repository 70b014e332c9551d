/*
 * Holds one entry of a package content-type list. A Default entry is keyed by file extension and
 * an Override entry is keyed by part name, and each is paired with a content type. The two factory
 * methods set Kind and fill only the key that belongs to that kind.
 */
namespace GrapeCity.Documents.Excel
{
  internal class ContentTypeEntry
  {
    private static readonly string DefaultKind = "Default";
    private static readonly string OverrideKind = "Override";
    private string kind;
    private string partName;
    private string extension;
    private string contentType;

    public string Kind
    {
      get
      {
        return this.kind;
      }
      set
      {
        this.kind = value;
      }
    }

    public string PartName
    {
      get
      {
        return this.partName;
      }
      set
      {
        this.partName = value;
      }
    }

    public string Extension
    {
      get
      {
        return this.extension;
      }
      set
      {
        this.extension = value;
      }
    }

    public string ContentType
    {
      get
      {
        return this.contentType;
      }
      set
      {
        this.contentType = value;
      }
    }

    public static ContentTypeEntry CreateDefault(string extension, string contentType)
    {
      return new ContentTypeEntry()
      {
        Kind = ContentTypeEntry.DefaultKind,
        Extension = extension,
        ContentType = contentType
      };
    }

    public static ContentTypeEntry CreateOverride(string partName, string contentType)
    {
      return new ContentTypeEntry()
      {
        Kind = ContentTypeEntry.OverrideKind,
        PartName = partName,
        ContentType = contentType
      };
    }

    public override string ToString()
    {
      // The factories set only one of Extension and PartName, and the other stays null. A null
      // concatenates as empty, so joining both with no separator prints just the one key.
      return this.Kind + " " + this.Extension + this.PartName + " " + this.ContentType;
    }
  }
}

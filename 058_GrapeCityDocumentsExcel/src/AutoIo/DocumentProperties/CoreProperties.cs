/*
 * Carries the fourteen core document properties as plain strings, the shape that
 * DocumentPropertiesConverter.ReadCoreProperties produces and WriteCoreProperties consumes. Null
 * means absent: the writer skips null members and records a name in BuiltInDocumentProperties for
 * each non-null one, so an empty string still counts as set. When the reader produces them,
 * CreatedDate, LastSavedTime and LastPrinted hold UTC text in the sortable pattern with a trailing
 * Z. The writer parses those three with DateTime.Parse, so any text placed there must parse or the
 * write throws. No member is validated here.
 */
namespace GrapeCity.Documents.Excel.AutoIo.DocumentProperties
{
  internal class CoreProperties
  {
    private string title;
    private string subject;
    private string author;
    private string keywords;
    private string comments;
    private string lastSavedBy;
    private string revisionNumber;
    private string createdDate;
    private string lastSavedTime;
    private string category;
    private string contentStatus;
    private string lastPrinted;
    private string language;
    private string documentVersion;

    public string Title
    {
      get => this.title;
      set => this.title = value;
    }

    public string Subject
    {
      get => this.subject;
      set => this.subject = value;
    }

    public string Author
    {
      get => this.author;
      set => this.author = value;
    }

    public string Keywords
    {
      get => this.keywords;
      set => this.keywords = value;
    }

    public string Comments
    {
      get => this.comments;
      set => this.comments = value;
    }

    public string LastSavedBy
    {
      get => this.lastSavedBy;
      set => this.lastSavedBy = value;
    }

    public string RevisionNumber
    {
      get => this.revisionNumber;
      set => this.revisionNumber = value;
    }

    public string CreatedDate
    {
      get => this.createdDate;
      set => this.createdDate = value;
    }

    public string LastSavedTime
    {
      get => this.lastSavedTime;
      set => this.lastSavedTime = value;
    }

    public string Category
    {
      get => this.category;
      set => this.category = value;
    }

    public string ContentStatus
    {
      get => this.contentStatus;
      set => this.contentStatus = value;
    }

    public string LastPrinted
    {
      get => this.lastPrinted;
      set => this.lastPrinted = value;
    }

    public string Language
    {
      get => this.language;
      set => this.language = value;
    }

    public string DocumentVersion
    {
      get => this.documentVersion;
      set => this.documentVersion = value;
    }
  }
}

/*
 * Adds typed accessors for standard workbook metadata, such as title, author, company, dates, and
 * page and word counts, on top of the general property collection, which looks properties up by
 * name or index.
 */
using System;

namespace GrapeCity.Documents.Excel
{
  public interface IBuiltInDocumentPropertyCollection : IDocumentPropertyCollection
  {
    string Manager { get; set; }

    string NameOfApplication { get; set; }

    int Pages { get; set; }

    string RevisionNumber { get; set; }
    
    string Template { get; set; }

    string Title { get; set; }

    int TotalEditingTime { get; set; }

    string DocumentVersion { get; set; }

    bool ScaleCrop { get; set; }

    string Subject { get; set; }

    /// <summary>
    /// Date-valued properties such as this one use System.DateTime, which is why System is
    /// imported.
    /// </summary>
    DateTime LastSavedTime { get; set; }

    string LastSavedBy { get; set; }

    DateTime LastPrinted { get; set; }

    string Language { get; set; }

    string Author { get; set; }

    string Comments { get; set; }

    string Category { get; set; }

    string ContentType { get; set; }

    string ContentStatus { get; set; }

    string Company { get; set; }

    string HyperlinkBase { get; set; }

    DateTime CreatedDate { get; set; }

    string Keywords { get; set; }

    bool LinksUpToDate { get; set; }

    int Words { get; set; }
  }
}

/*
 * Fills workbook document properties from the three docProps parts of the package. app.xml and
 * core.xml are read with the same forward-only pattern. Each recognised element's text is stored
 * in a workbook property, and a label for it is added to BuiltInDocumentProperties. custom.xml
 * gives CustomDocumentProperty objects. A property linked to a defined name can take its value
 * from a cell in a workbook sheet or in an external link.
 */
using System;
using System.IO;
using System.Xml;
using Microsoft.Extensions.Logging;

namespace GrapeCity.Documents.Excel
{
	internal static class DocumentPropertiesReader
	{
		/// <summary>
		/// Parts are read as app, core, then custom, each only when present. Only an XmlException
		/// from custom.xml is caught and logged as a warning. Errors from app.xml or core.xml, such
		/// as non-numeric counts or unparsable dates, reach the caller.
		/// </summary>
		internal static void ReadDocumentProperties(IPackageArchive archive, WorkbookDocument workbook)
		{
			IPackageEntry appEntry = archive.OpenEntry("docProps/app.xml");
			if (appEntry != null)
			{
				DocumentPropertiesReader.ReadExtendedProperties(workbook, appEntry);
			}
			IPackageEntry coreEntry = archive.OpenEntry("docProps/core.xml");
			if (coreEntry != null)
			{
				DocumentPropertiesReader.ReadCoreProperties(workbook, coreEntry);
			}
			IPackageEntry customEntry = archive.OpenEntry("docProps/custom.xml");
			try
			{
				if (customEntry != null)
				{
					DocumentPropertiesReader.ReadCustomProperties(workbook, customEntry);
				}
			}
			catch (XmlException ex)
			{
				DocumentPropertiesReader.Logger.LogWarning(new EventId(ex.HResult, null), ex, "The xml structure of custom.xml is abnormal.", Array.Empty<object>());
			}
		}

		private static void ReadExtendedProperties(WorkbookDocument workbook, IPackageEntry entry)
		{
			using (Stream stream = entry.OpenStream())
			{
				using (XmlReader xmlReader = XmlReader.Create(stream))
				{
					// flag is set after a recognised element because ReadElementContentAs… leaves
					// the reader on the node after that element's end tag. Calling Read again
					// would skip that node, which may be the next property.
					bool flag = false;
					while (flag || xmlReader.Read())
					{
						if (xmlReader.NodeType == XmlNodeType.EndElement || xmlReader.NodeType == XmlNodeType.Whitespace)
						{
							flag = false;
						}
						else if (xmlReader.NodeType == XmlNodeType.Element)
						{
							// An unrecognised element leaves flag false, so the next Read steps
							// into its children, and their elements are checked against the same
							// names.
							string localName = xmlReader.LocalName;
							string text = null;
							// Each branch writes the workbook property named in it, which often
							// differs from the element: Template goes to Author and Application to
							// Company. Several labels also differ from the element name: TotalTime
							// is recorded as TotalEditingTime, Application as NameOfApplication,
							// DocSecurity as Security and AppVersion as ApplicationVersion.
							if (localName.Equals("Template"))
							{
								workbook.Author = xmlReader.ReadElementContentAsString();
								text = "Template";
							}
							else if (localName.Equals("TotalTime"))
							{
								workbook.Revision = xmlReader.ReadElementContentAsInt();
								text = "TotalEditingTime";
							}
							else if (localName.Equals("Pages"))
							{
								// Pages is the only count parsed with TryParse. Non-integer
								// content leaves Pages and its label unset instead of throwing;
								// the other counts and flags throw XmlException on bad content.
								int num;
								if (int.TryParse(xmlReader.ReadElementContentAsString(), out num))
								{
									workbook.Pages = num;
									text = "Pages";
								}
							}
							else if (localName.Equals("Words"))
							{
								workbook.Words = xmlReader.ReadElementContentAsInt();
								text = "Words";
							}
							else if (localName.Equals("Characters"))
							{
								workbook.Characters = xmlReader.ReadElementContentAsInt();
								text = "Characters";
							}
							else if (localName.Equals("Application"))
							{
								workbook.Company = xmlReader.ReadElementContentAsString();
								text = "NameOfApplication";
							}
							else if (localName.Equals("DocSecurity"))
							{
								workbook.Lines = xmlReader.ReadElementContentAsInt();
								text = "Security";
							}
							else if (localName.Equals("PresentationFormat"))
							{
								workbook.Format = xmlReader.ReadElementContentAsString();
								text = "PresentationFormat";
							}
							else if (localName.Equals("Lines"))
							{
								workbook.Bytes = xmlReader.ReadElementContentAsInt();
								text = "Lines";
							}
							else if (localName.Equals("Paragraphs"))
							{
								workbook.Paragraphs = xmlReader.ReadElementContentAsInt();
								text = "Paragraphs";
							}
							else if (localName.Equals("Slides"))
							{
								workbook.HiddenSlides = xmlReader.ReadElementContentAsInt();
								text = "Slides";
							}
							else if (localName.Equals("Notes"))
							{
								workbook.Notes = xmlReader.ReadElementContentAsInt();
								text = "Notes";
							}
							else if (localName.Equals("HiddenSlides"))
							{
								workbook.MultimediaClips = xmlReader.ReadElementContentAsInt();
								text = "HiddenSlides";
							}
							else if (localName.Equals("MMClips"))
							{
								workbook.Presentations = xmlReader.ReadElementContentAsInt();
								text = "MMClips";
							}
							else if (localName.Equals("ScaleCrop"))
							{
								workbook.IsShared = xmlReader.ReadElementContentAsBoolean();
								text = "ScaleCrop";
							}
							else if (localName.Equals("Manager"))
							{
								workbook.Manager = xmlReader.ReadElementContentAsString();
								text = "Manager";
							}
							else if (localName.Equals("Company"))
							{
								workbook.Category = xmlReader.ReadElementContentAsString();
								text = "Company";
							}
							else if (localName.Equals("LinksUpToDate"))
							{
								workbook.IsLinked = xmlReader.ReadElementContentAsBoolean();
								text = "LinksUpToDate";
							}
							else if (localName.Equals("CharactersWithSpaces"))
							{
								workbook.Slides = xmlReader.ReadElementContentAsInt();
								text = "CharactersWithSpaces";
							}
							else if (localName.Equals("SharedDoc"))
							{
								workbook.HasHyperlinks = xmlReader.ReadElementContentAsBoolean();
								text = "SharedDoc";
							}
							else if (localName.Equals("HyperlinkBase"))
							{
								workbook.Subject = xmlReader.ReadElementContentAsString();
								text = "HyperlinkBase";
							}
							else if (localName.Equals("HyperlinksChanged"))
							{
								workbook.IsTemplate = xmlReader.ReadElementContentAsBoolean();
								text = "HyperlinksChanged";
							}
							else if (localName.Equals("AppVersion"))
							{
								workbook.Keywords = xmlReader.ReadElementContentAsString();
								text = "ApplicationVersion";
							}
							// Only recognised elements add a label, in document order.
							if (!string.IsNullOrEmpty(text))
							{
								workbook.BuiltInDocumentProperties.Add(text);
								flag = true;
							}
							else
							{
								flag = false;
							}
						}
						else
						{
							flag = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses the same flag pattern and unknown-element descent as ReadExtendedProperties, for
		/// the core properties; the element-to-property pairs are as coded in each branch.
		/// </summary>
		private static void ReadCoreProperties(WorkbookDocument workbook, IPackageEntry entry)
		{
			using (Stream stream = entry.OpenStream())
			{
				using (XmlReader xmlReader = XmlReader.Create(stream))
				{
					bool flag = false;
					while (flag || xmlReader.Read())
					{
						if (xmlReader.NodeType == XmlNodeType.EndElement || xmlReader.NodeType == XmlNodeType.Whitespace)
						{
							flag = false;
						}
						else if (xmlReader.NodeType == XmlNodeType.Element)
						{
							string localName = xmlReader.LocalName;
							string text = null;
							if (localName.Equals("title"))
							{
								workbook.Title = xmlReader.ReadElementContentAsString();
								text = "Title";
							}
							else if (localName.Equals("subject"))
							{
								workbook.Description = xmlReader.ReadElementContentAsString();
								text = "Subject";
							}
							else if (localName.Equals("creator"))
							{
								workbook.ActiveSheetName = xmlReader.ReadElementContentAsString();
								text = "Author";
							}
							else if (localName.Equals("keywords"))
							{
								workbook.LastAuthor = xmlReader.ReadElementContentAsString();
								text = "Keywords";
							}
							else if (localName.Equals("description"))
							{
								workbook.Comments = xmlReader.ReadElementContentAsString();
								text = "Comments";
							}
							else if (localName.Equals("lastModifiedBy"))
							{
								workbook.Language = xmlReader.ReadElementContentAsString();
								text = "LastSavedBy";
							}
							else if (localName.Equals("revision"))
							{
								workbook.Version = xmlReader.ReadElementContentAsString();
								text = "RevisionNumber";
							}
							else if (localName.Equals("lastPrinted"))
							{
								// Dates go through DateTime.Parse with the current culture, then
								// ToLocalTime. A value with Z or an offset is already local after
								// Parse, while one with no zone is treated as UTC by ToLocalTime.
								// A value Parse cannot read throws FormatException, which is not
								// caught.
								workbook.CreatedDate = DateTime.Parse(xmlReader.ReadElementContentAsString()).ToLocalTime();
								text = "LastPrinted";
							}
							else if (localName.Equals("created"))
							{
								workbook.ModifiedDate = DateTime.Parse(xmlReader.ReadElementContentAsString()).ToLocalTime();
								text = "CreatedDate";
							}
							else if (localName.Equals("modified"))
							{
								workbook.PrintedDate = DateTime.Parse(xmlReader.ReadElementContentAsString()).ToLocalTime();
								text = "LastSavedTime";
							}
							else if (localName.Equals("category"))
							{
								workbook.Owner = xmlReader.ReadElementContentAsString();
								text = "Category";
							}
							else if (localName.Equals("contentType"))
							{
								workbook.Location = xmlReader.ReadElementContentAsString();
								text = "ContentType";
							}
							else if (localName.Equals("contentStatus"))
							{
								workbook.Tags = xmlReader.ReadElementContentAsString();
								text = "ContentStatus";
							}
							else if (localName.Equals("language"))
							{
								workbook.Status = xmlReader.ReadElementContentAsString();
								text = "Language";
							}
							else if (localName.Equals("version"))
							{
								workbook.Identifier = xmlReader.ReadElementContentAsString();
								text = "DocumentVersion";
							}
							if (!string.IsNullOrEmpty(text))
							{
								workbook.BuiltInDocumentProperties.Add(text);
								flag = true;
							}
							else
							{
								flag = false;
							}
						}
						else
						{
							flag = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds one CustomDocumentProperty per property element. Attributes give i, m, l and j,
		/// and the typed value child gives h and k. A linked property may then replace k with a
		/// cell's value.
		/// </summary>
		private static void ReadCustomProperties(WorkbookDocument workbook, IPackageEntry entry)
		{
			using (Stream stream = entry.OpenStream())
			{
				using (XmlReader xmlReader = XmlReader.Create(stream))
				{
					while (xmlReader.Read())
					{
						if (xmlReader.NodeType != XmlNodeType.EndElement && xmlReader.NodeType != XmlNodeType.Whitespace && xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "property")
						{
							CustomDocumentProperty property = new CustomDocumentProperty();
							// name sets i, fmtid sets j, and linkTarget sets m and marks l true;
							// any other attribute is ignored.
							if (xmlReader.MoveToFirstAttribute())
							{
								do
								{
									if (xmlReader.LocalName == "name")
									{
										property.i = xmlReader.ReadContentAsString();
									}
									else if (xmlReader.LocalName == "linkTarget")
									{
										property.m = xmlReader.ReadContentAsString();
										property.l = true;
									}
									else if (xmlReader.LocalName == "fmtid")
									{
										property.j = xmlReader.ReadContentAsString();
									}
								}
								while (xmlReader.MoveToNextAttribute());
							}
							xmlReader.MoveToElement();
							// Reads the property's children until the first end tag. After
							// ReadElementContentAs… the reader already sits past the value's end
							// tag, usually on the property's own end tag, so the check below stops
							// there. lpwstr, i4, r8, filetime and bool set h and k; other value
							// elements leave both unset.
							while (xmlReader.Read())
							{
								if (xmlReader.NodeType != XmlNodeType.Whitespace)
								{
									if (xmlReader.NodeType == XmlNodeType.Element)
									{
										if (xmlReader.LocalName == "lpwstr")
										{
											property.h = CellValueType.String;
											property.k = xmlReader.ReadElementContentAsString();
										}
										else if (xmlReader.LocalName == "i4")
										{
											property.h = CellValueType.Int32;
											property.k = xmlReader.ReadElementContentAsInt();
										}
										else if (xmlReader.LocalName == "r8")
										{
											property.h = CellValueType.Double;
											property.k = xmlReader.ReadElementContentAsDouble();
										}
										else if (xmlReader.LocalName == "filetime")
										{
											property.h = CellValueType.DateTime;
											property.k = xmlReader.ReadElementContentAsDateTime();
										}
										else if (xmlReader.LocalName == "bool")
										{
											property.h = CellValueType.Boolean;
											property.k = xmlReader.ReadElementContentAsBoolean();
										}
									}
									if (xmlReader.NodeType == XmlNodeType.EndElement)
									{
										break;
									}
								}
							}
							// Properties without a name are not added.
							if (!string.IsNullOrEmpty(property.i))
							{
								// linkTarget is looked up with CalculationEngine.FindSheet. When
								// the result has a Value and its Extra is a plain reference with
								// at least one range, the first cell of that reference supplies k.
								// This replaces the value read from the XML, unless the external
								// sheet cannot be found.
								if (property.m != null)
								{
									ViewState2 definedName = workbook.CalculationEngine.FindSheet(property.m);
									if (property.l && definedName != null && definedName.Value != null)
									{
										CalcReferenceBase reference = definedName.Extra as CalcReferenceBase;
										if (reference != null && reference.RefKind == ReferenceKind2.Reference && reference.Ranges != null && System.Linq.Enumerable.Count<CellReference>(reference.Ranges) > 0)
										{
											CellReference cell = System.Linq.Enumerable.First<CellReference>(reference.Ranges);
											// SheetIndex is 1-based: an index of 1 uses ExternalLinks[0].
											// Other indexes look up the sheet by name.
											if (cell.SheetIndex > 0 && cell.SheetIndex - 1 < workbook.kv)
											{
												Worksheet3 sheet = workbook.ExternalLinks[cell.SheetIndex - 1].FindSheet(cell.SheetName);
												if (sheet != null)
												{
													property.k = sheet.CellData.GetCellValue(cell.Row, cell.Column, true);
												}
											}
											else
											{
												property.k = workbook.Sheets[cell.SheetName].CellData.GetCellValue(cell.Row, cell.Column, true);
											}
											// h is re-derived from the cell value's runtime type.
											// A value of any other type, such as null, keeps the h
											// read from the XML while k holds the new value.
											if (property.k is string)
											{
												property.h = CellValueType.String;
											}
											else if (property.k is DateTime)
											{
												property.h = CellValueType.DateTime;
											}
											else if (property.k is int)
											{
												property.h = CellValueType.Int32;
											}
											else if (property.k is double)
											{
												property.h = CellValueType.Double;
											}
											else if (property.k is bool)
											{
												property.h = CellValueType.Boolean;
											}
										}
									}
								}
								workbook.CustomDocumentProperties.Add(property);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Per-type logger, used only for the custom.xml warning above.
		/// </summary>
		private static readonly ILogger Logger = LogHelper.GetTypeLogger(typeof(DocumentPropertiesReader));
	}
}

/*
 * Reads xl/persons/person.xml, when present, into workbook.Cache.Entries as a NamedEntryCollection
 * with one NamedEntry per person element. displayName goes to DisplayName, providerId to Status,
 * userId to Name, and id, with its first and last characters removed, to Id. Without the part,
 * Cache is left unchanged.
 */
using System;
using System.IO;
using System.Xml;

namespace GrapeCity.Documents.Excel
{
	internal class PersonsPartReader
	{
		public static void ReadPersons(IPackageArchive archive, WorkbookDocument workbook)
		{
			IPackageEntry entry = archive.OpenEntry(PersonsPartReader.PersonsPartPath);
			if (entry == null)
			{
				return;
			}
			EntryOwner owner = workbook.Cache;
			using (XmlReader xmlReader = XmlReader.Create(entry.OpenStream()))
			{
				xmlReader.MoveToContent();
				owner.Entries = PersonsPartReader.ReadPersonList(xmlReader);
			}
		}

		private static NamedEntryCollection ReadPersonList(XmlReader reader)
		{
			NamedEntryCollection collection = new NamedEntryCollection();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return collection;
			}
			if (reader.IsEmptyElement)
			{
				return collection;
			}
			int depth = reader.Depth;
			while (reader.Read())
			{
				if (reader.Depth <= depth)
				{
					break;
				}
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.LocalName.Equals("person"))
					{
						collection.Entries.Add(PersonsPartReader.ReadPerson(reader));
					}
				}
				if (reader.Depth <= depth)
				{
					break;
				}
			}
			reader.MoveToElement();
			return collection;
		}

		private static NamedEntry ReadPerson(XmlReader reader)
		{
			NamedEntry person = new NamedEntry();
			// An empty person element with no attributes is returned as a blank NamedEntry.
			if (!reader.IsEmptyElement || reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					string localName = reader.LocalName;
					if (localName != null)
					{
						if (!(localName == "displayName"))
						{
							if (!(localName == "providerId"))
							{
								if (!(localName == "id"))
								{
									if (localName == "userId")
									{
										person.Name = reader.ReadContentAsString();
									}
								}
								else
								{
									string text = reader.ReadContentAsString();
									// Drops the first and last character, so "{ABC}" becomes
									// "ABC". A value shorter than two characters makes Substring
									// throw ArgumentOutOfRangeException.
									person.Id = text.Substring(1, text.Length - 2);
								}
							}
							else
							{
								person.Status = reader.ReadContentAsString();
							}
						}
						else
						{
							person.DisplayName = reader.ReadContentAsString();
						}
					}
				}
				reader.MoveToElement();
			}
			return person;
		}

		private static string PersonsPartPath = "xl/persons/person.xml";
	}
}

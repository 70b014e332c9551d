/*
 * Reads a persons part into an Authors list, creating a new list when none is passed in. One
 * Author is added for each person element that has attributes: displayName, id, userId and
 * providerId fill its fields, other attributes are ignored, and any child content is skipped.
 */
using GrapeCity.IO.Packaging;
using System;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
  internal class PersonsReader : PackagePartReader<Authors>
  {
    public override Authors Load(PackagePart packagePart, ImportContext context, Authors personList = null)
    {
      personList ??= new();

      using XmlReader reader = GetReader(packagePart, false);
      while(reader.Read() && reader.NodeType != XmlNodeType.EndElement)
      {
        if(reader.NodeType != XmlNodeType.Element)
          continue;

        if(reader.LocalName == "person")
        {
          // Captured before moving to the attributes, because IsEmptyElement no longer describes
          // the person element once the reader sits on an attribute.
          bool isEmpty = reader.IsEmptyElement;
          if(reader.MoveToFirstAttribute())
          {
            var person = new Author();
            do
            {
              switch(reader.LocalName)
              {
                case "displayName":
                  person._displayName = reader.Value;
                  break;
                case "id":
                  // id must be a GUID wrapped in braces (the "B" format); any other text leaves
                  // _id as Guid.Empty, because TryParseExact sets its out value to empty when
                  // parsing fails.
                  Guid.TryParseExact(reader.Value, "B", out person._id);
                  break;
                case "userId":
                  person._userId = reader.Value;
                  break;
                case "providerId":
                  person._providerId = reader.Value;
                  break;
              }
            } while(reader.MoveToNextAttribute());

            // A person element without attributes adds nothing to the list.
            personList.Add(person);
          }

          if(!isEmpty)
            OpenXmlHelper.IgnoreReadingElement(reader);
        }
        else OpenXmlHelper.IgnoreReadingElement(reader);
      }

      return personList;
    }
  }
}

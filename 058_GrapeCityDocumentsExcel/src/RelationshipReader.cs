/*
 * Reads the Relationship elements of a relationships part, either as a map from Id to Target or as
 * a list of full entries. Both methods scan every element and match by local name only, so the
 * namespace is ignored. A null entry yields an empty result instead of an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
namespace GrapeCity.Documents.Excel
{
  internal static class RelationshipReader
  {
    public static Dictionary<string, string> ReadRelationships(IPackageEntry a)
    {
      Dictionary<string, string> dictionary = new Dictionary<string, string>();
      if (a != null)
      {
        using (XmlReader reader = XmlReader.Create(a.OpenStream()))
        {
          while (reader.Read())
          {
            if (reader.NodeType == XmlNodeType.Element)
            {
              // Only the local name is compared, so a Relationship element in any namespace is
              // accepted.
              if (!(reader.LocalName != "Relationship"))
              {
                string str1 = (string) null;
                if (reader.MoveToAttribute("Id"))
                  str1 = reader.ReadContentAsString();
                string str2 = (string) null;
                if (reader.MoveToAttribute("Target"))
                  str2 = reader.ReadContentAsString();
                // Entries missing Id or Target are skipped, and a repeated Id throws from
                // Dictionary.Add.
                if (str1 != null && str2 != null)
                  dictionary.Add(str1, str2);
                // MoveToElement returns the reader from the attribute to its element, so the next
                // Read continues past that element.
                reader.MoveToElement();
              }
            }
          }
        }
      }
      return dictionary;
    }

    public static IList<Relationship> ReadRelationshipList(IPackageEntry a)
    {
      List<Relationship> relationshipList = new List<Relationship>();
      if (a != null)
      {
        using (XmlReader reader = XmlReader.Create(a.OpenStream()))
        {
          while (reader.Read())
          {
            if (reader.NodeType == XmlNodeType.Element)
            {
              if (!(reader.LocalName != "Relationship"))
              {
                // Unlike ReadRelationships, this keeps every Relationship element; any missing
                // attribute stays null.
                Relationship relationship = new Relationship();
                if (reader.MoveToAttribute("Id"))
                  relationship.Id = reader.ReadContentAsString();
                if (reader.MoveToAttribute("Type"))
                  relationship.Type = reader.ReadContentAsString();
                if (reader.MoveToAttribute("Target"))
                  relationship.Target = reader.ReadContentAsString();
                relationshipList.Add(relationship);
                reader.MoveToElement();
              }
            }
          }
        }
      }
      return (IList<Relationship>) relationshipList;
    }
  }
}

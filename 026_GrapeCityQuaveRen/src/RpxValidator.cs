/*
 * Walks a report layout XML tree and reads the name attributes of Section, Control, Parameter,
 * Field and Object elements. It rewrites any name that ARControl rejects. All acceptable names are
 * collected first, in lowercase. Each corrected name can then be made distinct from them, ignoring
 * case.
 */
using GrapeCity.QuaveRen.SectionReportModel;
using System.Collections;
using System.Xml;

namespace GrapeCity.QuaveRen
{

	internal class RpxValidator
	{
		private static void ProcessComponentsNodeList(XmlNodeList list, ArrayList nodeNames, ref ArrayList namedComponents, ref ArrayList namesList)
		{
			if (list == null || list.Count == 0 || namedComponents == null || namesList == null) return;
			// Whether names are read is decided once per sibling list, from the first node's
			// element name, so every sibling follows that choice; children are still walked either
			// way.
			bool parseNames = nodeNames.Contains(list[0].Name);

			foreach (XmlNode node in list)
			{
				if (node == null)
					continue;
				if (parseNames && node.Attributes != null)
				{
					XmlNode nameAtt = GetNodeNameAttribute(node);
					if (nameAtt != null && nameAtt.Value != null)
					{
						if (!ARControl.IsNameValid(nameAtt.Value))
						{
							namedComponents.Add(nameAtt);
						}
						else
						{
							namesList.Add(nameAtt.Value.ToLower());
						}
					}
				}
				ProcessComponentsNodeList(node.ChildNodes, nodeNames, ref namedComponents, ref namesList);
			}
		}

		private static XmlNode GetNodeNameAttribute(XmlNode node)
		{
			// Lookup order is Name, then name, then Key; the first attribute found wins.
			XmlNode nameAtt = node.Attributes.GetNamedItem("Name");
			if (nameAtt == null)
				nameAtt = node.Attributes.GetNamedItem("name");
			if (nameAtt == null)
				nameAtt = node.Attributes.GetNamedItem("Key");
			return nameAtt;
		}
		public static void ValidateAndCorrectComponentNames(XmlDocument layoutDoc)
		{
			ArrayList nodeNames = new ArrayList();
			nodeNames.Add("Section");
			nodeNames.Add("Control");
			nodeNames.Add("Parameter");
			nodeNames.Add("Field");
			nodeNames.Add("Object");
			XmlElement rootNode = layoutDoc.DocumentElement;
			ArrayList currentNames = new ArrayList();
			ArrayList namedComponents = new ArrayList();
			ProcessComponentsNodeList(rootNode.ChildNodes, nodeNames, ref namedComponents, ref currentNames);
			if (namedComponents != null && namedComponents.Count > 0)
			{
				foreach (object obj in namedComponents)
				{
					XmlNode node = obj as XmlNode;
					if (node != null)
					{
						//convert the name
						string nameString = ARControl.ParseAndCorrectName(node.Value);
						// Comparison is on lowercase, so a corrected "Text1" collides with an
						// existing "text1"; adding each corrected name to the list keeps later
						// corrections from reusing it.
						if (currentNames.Contains(nameString.ToLower()))
							nameString = ARControl.IncrementallyNameItem(nameString, currentNames);
						currentNames.Add(nameString.ToLower());
						node.Value = nameString;
					}
				}
			}
		}
	}
}

/*
 * Finds and repairs invalid component names in a layout XML document. A recursive walk over every
 * element gathers the Name, name or Key attribute of Section, Control, Parameter, Field and Object
 * elements. Valid names go into a lowercased list and invalid ones into a list of attribute nodes.
 * Corrections start only after the whole walk, so each corrected name is checked against every
 * valid name in the document.
 */
using System;
using System.Collections;
using System.Xml;

namespace GrapeCity.QuaveRen
{
    internal class RpxValidator
    {
        private static void ProcessComponentsNodeList(XmlNodeList list, ArrayList nodeNames, ref ArrayList namedComponents, ref ArrayList namesList)
        {
            if (list == null || list.Count == 0 ||
                namedComponents == null || namesList == null)
                return;
            // The first node's element name decides, once for the whole sibling list, whether name
            // attributes are read; every node is still descended into either way.
            bool nonNamedNode = !nodeNames.Contains(list[0].Name);

            foreach (XmlNode node in list)
            {
                if (node != null)
                {
                    if (!nonNamedNode)
                    {
                        XmlNode name = GetNodeNameAttribute(node);
                        if (name != null && name.Value != null)
                        {
                            // Invalid names keep their attribute node so it can be rewritten in
                            // place later; valid ones are stored lowercased so clash checks ignore
                            // case.
                            if (!SectionReportModel.ARControl.IsNameValid(name.Value))
                                namedComponents.Add(name);
                            else
                                namesList.Add(name.Value.ToLower());
                        }

                    }
                    ProcessComponentsNodeList(node.ChildNodes, nodeNames, ref namedComponents, ref namesList);
                }
            }
        }
        private static XmlNode GetNodeNameAttribute(XmlNode node)
        {
            // Lookup is case-sensitive, so Name is tried first, then name, then Key.
            XmlNode name = node.Attributes.GetNamedItem("Name");

            if (name == null)
            {
                name = node.Attributes.GetNamedItem("name");
            
                if (name == null)
                    name = node.Attributes.GetNamedItem("Key");
            }
            return name;
        }

        public static void ValidateAndCorrectComponentNames(XmlDocument layoutDoc)
        {
            ArrayList nodeNames = new ArrayList(); // name, name attribute of which need to be validated and corrected
            nodeNames.Add("Section");
            nodeNames.Add("Control");
            nodeNames.Add("Parameter");
            nodeNames.Add("Field");
            nodeNames.Add("Object");
            XmlElement root = layoutDoc.DocumentElement;
            ArrayList names = new ArrayList();
            ArrayList invalidNamedComponents = new ArrayList();
            ProcessComponentsNodeList(root.ChildNodes, nodeNames, ref invalidNamedComponents, ref names);
            if (invalidNamedComponents != null && invalidNamedComponents.Count > 0)
            {
                foreach (var component in invalidNamedComponents)
                {
                    XmlNode oldNameAttributeNode = component as XmlNode;
                    if (oldNameAttributeNode != null)
                    {
                        string validName = SectionReportModel.ARControl.ParseAndCorrectName(oldNameAttributeNode.Value);
                        // Each chosen name is added to the list before the next correction, so two
                        // invalid names that correct to the same text do not both keep it.
                        if (names.Contains(validName.ToLower()))
                            validName = SectionReportModel.ARControl.IncrementallyNameItem(validName, names);
                        names.Add(validName.ToLower());
                        oldNameAttributeNode.Value = validName;
                    }
                }
            }
        }
    }
}

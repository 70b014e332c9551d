/*
 * Reads ReportItem child elements into parallel arrays of names and resolved types, so index i of
 * one array matches index i of the other. An entry is added only when both attributes are
 * non-empty and the type resolves. Duplicate names are passed on unchanged to
 * ReportItemsConfigurationDictionary.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Xml;

namespace GrapeCity.QuaveRen.Configuration
{
	internal sealed class ReportItemsConfigurationSectionHandler : IConfigurationSectionHandler
	{
		object IConfigurationSectionHandler.Create(object parent, object configContext, XmlNode section)
		{
			var settingNames = new List<string>();
			var settingValues = new List<Type>();
			foreach (XmlNode node in section.SelectNodes("ReportItem"))
			{
				XmlAttribute nameAttribute = node.Attributes["Name"];
				XmlAttribute typeAttribute = node.Attributes["Type"];
				if (IsValidAttribute(nameAttribute) && IsValidAttribute(typeAttribute))
				{
					var type = System.Type.GetType(typeAttribute.Value, false);
					if (type != null)
					{
						settingNames.Add(nameAttribute.Value);
						settingValues.Add(type);
					}
				}
			}
			return new ReportItemsConfigurationDictionary(settingNames.ToArray(), settingValues.ToArray());
		}

		private static bool IsValidAttribute(XmlAttribute attribute)
		{
			return attribute != null && !string.IsNullOrEmpty(attribute.Value);
		}
	}
}

/*
 * Maps custom report item type names to report item types and back, using two Hashtables that
 * AddEntry keeps in step. The constructor loads the built-in custom report item types first and
 * then the configured name/type pairs, so a configured name replaces a built-in one. Both lookups
 * return null for unknown keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Configuration
{
	public sealed class ReportItemsConfigurationDictionary
	{
		private readonly IDictionary _typeNameToReportItemType = new Hashtable();
		private readonly IDictionary _reportItemTypeToTypeName = new Hashtable();

		internal ReportItemsConfigurationDictionary(string[] typeNames, Type[] reportItemTypes)
		{
			foreach (var buildInCustomReportItemType in RenderReportItemFactory.GetBuildInCustomReportItemTypes())
			{
				AddEntry(buildInCustomReportItemType.Key, buildInCustomReportItemType.Value);
			}

			if (typeNames != null && typeNames.Length > 0 && reportItemTypes != null && reportItemTypes.Length > 0)
			{
				// Pairs are matched by index, and extra entries in the longer array are ignored.
				// For example, with 3 names and 2 types, only the first 2 names are registered.
				int cnt = Math.Min(typeNames.Length, reportItemTypes.Length);
				for (int i = 0; i < cnt; i++)
				{
					AddEntry(typeNames[i], reportItemTypes[i]);
				}
			}
		}

		private void AddEntry(string customReportItemTypeName, Type customReportItemType)
		{
			System.Diagnostics.Trace.TraceInformation("Adding custom ReportItem configuration entry: '{0}':'{1}'.",
												  customReportItemTypeName, customReportItemType.AssemblyQualifiedName);
			// Assigning through the indexer overwrites an existing key. So when two names share
			// one type, the reverse map keeps only the last name while the forward map keeps both
			// names.
			_typeNameToReportItemType[customReportItemTypeName] = customReportItemType;
			_reportItemTypeToTypeName[customReportItemType] = customReportItemTypeName;
		}

		public Type GetReportItemForCustomTypeName(string customReportItemTypeName)
		{
			return _typeNameToReportItemType[customReportItemTypeName] as Type;
		}

		public string GetCustomTypeNameForReportItem(Type reportItemType)
		{
			return _reportItemTypeToTypeName[reportItemType] as string;
		}
	}
}

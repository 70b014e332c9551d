/*
 * Helpers for inserting library items: making names unique by adding a numeric suffix, renaming an
 * item tree, and turning serialized text into a readable stream.
 */
using System;
using System.ComponentModel;
using System.IO;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
	internal static class ReportsLibraryHelper
	{
		internal static void RenameRecursively(ReportItem reportItem, PageReport report, IContainer container)
		{
			if (reportItem == null)
				return;
			// The name must be free both in the report (ignoring the item itself) and in the
			// designer container.
			reportItem.Name = GetNewName(reportItem.Name, name => !NameCreationService.NameExists(report, name, reportItem) && !NameCreationService.NameExists(container, name));
			RenameRecursively(reportItem as IReportComponentContainer, report, container);
		}

		private static void RenameRecursively(IReportComponentContainer reportComponentContainer, PageReport report, IContainer container)
		{
			if (reportComponentContainer == null)
				return;
			foreach (object component in reportComponentContainer.Components)
			{
				if (component is ReportItem)
					RenameRecursively(component as ReportItem, report, container);
				else
					RenameRecursively(component as IReportComponentContainer, report, container);
			}
		}

		internal static Stream ToStream(string str)
		{
			var ms = new MemoryStream();
			// The writer is not disposed because that would close the MemoryStream. Position is
			// reset to 0 so the deserializer reads from the start.
			var writer = new StreamWriter(ms);
			writer.Write(str);
			writer.Flush();
			ms.Position = 0;
			return ms;
		}

		/// <summary>
		/// Example: with "Chart" and "Chart_1" taken, it returns "Chart_2". The loop ends only when
		/// the predicate accepts a candidate.
		/// </summary>
		internal static string GetNewName(string name, Func<string, bool> isNameUnique)
		{
			if (isNameUnique(name)) return name;
			var idx = 1;
			while (true)
			{
				var iName = name + "_" + idx;
				if (isNameUnique(iName)) return iName;
				++idx;
			}
		}
	}
}

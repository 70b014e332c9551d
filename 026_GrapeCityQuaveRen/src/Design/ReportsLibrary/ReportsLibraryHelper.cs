/*
 * Renames report items so their names clash with no other name in the report or in the design
 * container, walking down through nested component containers, and also turns a string into a
 * readable stream.
 */
namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
	using System;
	using System.ComponentModel;
	using System.IO;
	using PageReportModel;
	
	static class ReportsLibraryHelper
	{
		internal static void RenameRecursively(ReportItem reportItem, PageReport report, IContainer container)
		{
			if (reportItem == null)
				return;

			// A name counts as free only if no other item in the report and no component in the
			// container uses it.
			reportItem.Name = GetNewName(reportItem.Name,
				name => !NameCreationService.NameExists(report, name, reportItem) 
					&& !NameCreationService.NameExists(container, name));

			// The item may itself hold components; if not, this cast gives null and the overload
			// returns at once.
			RenameRecursively(reportItem as IReportComponentContainer, report, container);
		}

		static void RenameRecursively(IReportComponentContainer reportComponentContainer, PageReport report, IContainer container)
		{
			if (reportComponentContainer == null)
				return;

			foreach (var component in reportComponentContainer.Components)
			{
				if (component is ReportItem)
				{
					RenameRecursively(component as ReportItem, report, container);
				}
				else
				{
					RenameRecursively(component as IReportComponentContainer, report, container);
				}
			}
		}

		internal static Stream ToStream(this string str)
		{
			var stream = new MemoryStream();
			StreamWriter writer = new StreamWriter(stream);
			writer.Write(str);
			writer.Flush();
			// Rewind so readers start at the first written byte.
			stream.Position = 0;
			return stream;
		}

		internal static string GetNewName(string name, Func<string, bool> isNameUnique)
		{
			if (isNameUnique(name))
			{
				return name;
			}

			// Suffixes always attach to the original name: if "Box" and "Box_1" are taken, the
			// result is "Box_2".
			var count = 1;
			while (true)
			{
				var newName = $"{name}_{count.ToString()}";
				if (isNameUnique(newName))
				{
					return newName;
				}
				count++;
			}
		}
	}
}

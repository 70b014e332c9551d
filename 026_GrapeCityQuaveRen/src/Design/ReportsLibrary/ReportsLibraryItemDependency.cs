using System;

namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
	/// <summary>
	/// A part that a stored report item needs (data source, data set, image, style sheet, parameter):
	/// its type, its name and its serialized content.
	/// </summary>
	internal sealed class ReportsLibraryItemDependency
	{
		public ReportsLibraryItemDependency(ReportsLibraryItemDependencyType type, string name, string data)
		{
			Type = type;
			Name = name;
			Data = data;
		}

		public ReportsLibraryItemDependencyType Type { get; }

		public string Name { get; }

		public string Data { get; }
	}

	/// <summary>
	/// Thrown when a report item names a part that the report does not hold.
	/// </summary>
	internal sealed class ReportsLibraryDependencyException : Exception
	{
		public ReportsLibraryDependencyException(ReportsLibraryItemDependencyType type, string name)
			: base(type + " '" + name + "'")
		{
			Type = type;
			Name = name;
		}

		public ReportsLibraryItemDependencyType Type { get; }

		public string Name { get; }
	}
}
